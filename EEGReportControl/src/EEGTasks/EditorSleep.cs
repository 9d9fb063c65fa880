/*
 * Holds twenty-one yes/no sleep findings for one EEG report task, each in two copies: a live copy
 * that the editor form and the database read and write, and an archived copy that records the
 * values as last loaded, reset or saved. Loading, inserting or updating a record refreshes the
 * archive. Compare and CompareToArchived check the form's check boxes against that archive to set
 * the changed flag, and Undo copies the archive back into the live fields. Values reach the
 * FormSleep check boxes through Refresh and come back through Store or Compare. CreateEditor has
 * to run before any method that casts m_wndEditor to FormSleep.
 */
using System;

using System.Drawing;
using System.Windows.Forms;


using EEGConsts;
using EEGReportControl;

namespace 	EEGTasks
		{
		/// <summary>
		/// Task editor for the sleep section of a report, and the IDocSleep view of the same
		/// twenty-one flags.
		/// </summary>
		public class EditorSleep : TaskEditorImpl, IDocSleep
			{

			/// <summary>
			/// Live findings, 21 in all. Every load, save, form and interface path reads or writes
			/// these fields. Each one matches one archived field below, one check box on FormSleep
			/// and one table column.
			/// </summary>
			private bool 	m_DrowsinessPresent 		= false;
			private bool 	m_SleepPresent				= false;
			private bool 	m_CentralSlow				= false;
			private bool	m_POSTs						= false;
			private bool	m_VertexWaves				= false;
			private bool	m_KComplexes				= false;
			private bool	m_Spindles					= false;
			private bool 	m_SpindlesL					= false;
			private bool 	m_SpindlesR					= false;
			private bool 	m_SpindlesShifting			= false;
			private bool 	m_VertexWavesDecreasedL		= false;
			private bool 	m_VertexWavesDecreasedR		= false;
			private bool 	m_VertexWavesShifting		= false;
			private bool 	m_Hypnogogic				= false;
			private bool 	m_Hypnopompic				= false;
			private bool 	m_DeltaBrushes				= false;
			private bool 	m_AbnormalCycling			= false;
			private bool 	m_TraceAlternant			= false;
			private bool	m_ActiveSleep				= false;
			private bool	m_TraceDiscontinu			= false;
			private bool	m_Dysmature					= false;
			#region Archived variables
			/// <summary>
			/// Archived copies of the 21 live findings. SaveItemsToArchived alone writes them. Undo
			/// reads them, and CompareToArchived checks the form against them to decide whether the
			/// task counts as changed.
			/// </summary>
			private bool 	m_DrowsinessPresentArchived 		= false;
			private bool 	m_SleepPresentArchived				= false;
			private bool 	m_CentralSlowArchived				= false;
			private bool	m_POSTsArchived						= false;
			private bool	m_VertexWavesArchived				= false;
			private bool	m_KComplexesArchived				= false;
			private bool	m_SpindlesArchived					= false;
			private bool 	m_SpindlesLArchived					= false;
			private bool 	m_SpindlesRArchived					= false;
			private bool 	m_SpindlesShiftingArchived			= false;
			private bool 	m_VertexWavesDecreasedLArchived		= false;
			private bool 	m_VertexWavesDecreasedRArchived		= false;
			private bool 	m_VertexWavesShiftingArchived		= false;
			private bool 	m_HypnogogicArchived				= false;
			private bool 	m_HypnopompicArchived				= false;
			private bool 	m_DeltaBrushesArchived				= false;
			private bool 	m_AbnormalCyclingArchived			= false;
			private bool 	m_TraceAlternantArchived			= false;
			private bool	m_ActiveSleepArchived				= false;
			private bool	m_TraceDiscontinuArchived			= false;
			private bool	m_DysmatureArchived					= false;
			#endregion

			/// <summary>
			/// Sets the identity the base class works with. m_tblArchive names the table that
			/// LoadRecord queries with SELECT.
			/// </summary>
			public EditorSleep():base()
				{
				m_strName      =	"Sleep";
				m_NodeName     =	"EEGTasks.EditorSleep";
				m_TreeIndex    =	11;
				m_PrototypeName = 11;
				// LoadRecord reads this table name. Insert and Update write to whichever table
				// name their caller passes in.
				m_tblArchive	= "tblSleep";
				}

			/// <summary>
			/// Copies every archived value back into its live field, so the task returns to its
			/// last loaded, reset or saved state. Values put in place by Store or Compare since
			/// then are lost.
			/// </summary>
			public override void Undo()
				{
				m_DrowsinessPresent		=	m_DrowsinessPresentArchived;
				m_SleepPresent			=	m_SleepPresentArchived		;
				m_CentralSlow			=	m_CentralSlowArchived		;
				m_POSTs					=	m_POSTsArchived				;
				m_VertexWaves			=	m_VertexWavesArchived		;
				m_KComplexes			=	m_KComplexesArchived		;
				m_Spindles				=	m_SpindlesArchived			;
				m_SpindlesL				=	m_SpindlesLArchived			;
				m_SpindlesR				=	m_SpindlesRArchived			;
				m_SpindlesShifting		=	m_SpindlesShiftingArchived	;
				m_VertexWavesDecreasedL	=	m_VertexWavesDecreasedLArchived	;
				m_VertexWavesDecreasedR	=	m_VertexWavesDecreasedRArchived	;
				m_VertexWavesShifting	=	m_VertexWavesShiftingArchived	;
				m_Hypnogogic			=	m_HypnogogicArchived		;
				m_Hypnopompic			=	m_HypnopompicArchived		;
				m_DeltaBrushes			=	m_DeltaBrushesArchived		;
				m_AbnormalCycling		=	m_AbnormalCyclingArchived	;
				m_TraceAlternant		=	m_TraceAlternantArchived	;
				m_ActiveSleep			=	m_ActiveSleepArchived		;
				m_TraceDiscontinu		= 	m_TraceDiscontinuArchived	;
				m_Dysmature				= 	m_DysmatureArchived			;

				// Runs after the fields are restored, so the check boxes show the restored values
				// before the base class finishes its own undo.
				Refresh();
				base.Undo();
				}

			/// <summary>
			/// Makes the current live values the new baseline, shows them on the form and enables
			/// the form's done button.
			/// </summary>
			public override void Reset()
				{
				// This override has an empty body, so the findings keep their current values at
				// this point.
				SetDefaultValues();

				// Archiving before Refresh means that, once the form is redrawn, CompareToArchived
				// finds every check box equal to its archived value.
				SaveItemsToArchived();

				Refresh();
				
				base.Reset();
				// The cast gives null when no FormSleep editor has been created, and in that case
				// the button step is skipped.
				FormSleep FormSleep = this.m_wndEditor as FormSleep;
				if(null != FormSleep)
					FormSleep.EnableDoneButton(true);
				}

			#region IDocSleep Implementation

			/// <summary>
			/// The IDocSleep properties read and write the live fields directly. They neither
			/// refresh the form nor change the archive or the changed flag, so a value set here is
			/// saved only if a later Store or Compare does not overwrite it from the check boxes
			/// first.
			/// </summary>
			public bool		SpindlesR
				{
				get{ return m_SpindlesR;}
				set{ m_SpindlesR=value;}
				}

			public bool		SpindlesL
				{
				get{ return m_SpindlesL;}
				set{ m_SpindlesL=value;}
				}

			public bool		POSTs
				{
				get{ return m_POSTs;}
				set{ m_POSTs=value;}
				}

			public bool		CentralSlow
				{
				get{ return m_CentralSlow;}
				set{ m_CentralSlow=value;}
				}
			
			public bool		AbnormalCycling
				{
				get{ return m_AbnormalCycling;}
				set{m_AbnormalCycling=value;}
				}

			public bool		DrowsinessPresent
				{
				get{ return m_DrowsinessPresent;}
				set{ m_DrowsinessPresent=value;}
				}
			
			public bool		DeltaBrushes
				{
				get{ return m_DeltaBrushes;}
				set{ m_DeltaBrushes=value;}
				}

			public bool		Hypnopompic
				{
				get{ return m_Hypnopompic;}
				set{ m_Hypnopompic=value;}
				}

			public bool		Dysmature
				{
				get{ return m_Dysmature;}
				set{ m_Dysmature=value;}
				}

			public bool		ActiveSleep
				{
				get{ return m_ActiveSleep;}
				set{ m_ActiveSleep=value;}
				}

			public bool		VertexWavesDecreasedR
				{
				get{ return m_VertexWavesDecreasedR;}
				set{ m_VertexWavesDecreasedR=value;}
				}

			public bool		SpindlesShifting
				{
				get{ return m_SpindlesShifting;}
				set{ m_SpindlesShifting=value;}
				}
			
			public bool		KComplexes
				{
				get{ return m_KComplexes;}
				set{m_KComplexes=value;}
				}

			public bool		Spindles
				{
				get{ return m_Spindles;}
				set{ m_Spindles=value;}
				}

			public bool		TraceAlternant
				{
				get{ return m_TraceAlternant;}
				set{ m_TraceAlternant=value;}
				}

			public bool		SleepPresent
				{
				get{ return m_SleepPresent;}
				set{ m_SleepPresent=value;}
				}

			public bool		TraceDiscontinu
				{
				get{ return m_TraceDiscontinu;}
				set{ m_TraceDiscontinu=value;}
				}

			public bool		VertexWavesShifting
				{
				get{ return m_VertexWavesShifting;}
				set{ m_VertexWavesShifting=value;}
				}

			public bool		VertexWavesDecreasedL
				{
				get{ return m_VertexWavesDecreasedL;}
				set{ m_VertexWavesDecreasedL=value;}
				}

			public bool		Hypnogogic
				{
				get{ return m_Hypnogogic;}
				set{ m_Hypnogogic=value;}
				}

			public bool		VertexWaves
				{
				get{ return m_VertexWaves;}
				set{ m_VertexWaves=value;}
				}
			#endregion
						
			/// <summary>
			/// Builds the FormSleep window, binds it to this task and registers it as m_wndEditor.
			/// Refresh, Store, Compare and CompareToArchived all cast m_wndEditor to FormSleep, so
			/// they rely on this method having run.
			/// </summary>
			public override void CreateEditor(EEGControls.EegReportControl eegReportControl)
				{
				FormSleep wndSleep		=	new FormSleep();

				wndSleep.Initialize(this);

				// Assigned before the base call, which receives the report control and may use the
				// editor window.
				m_wndEditor = (TaskEditorForm)wndSleep;

				base.CreateEditor(eegReportControl);

				// The tree icon is the first image in the form's image list.
				m_Icon = (Bitmap)wndSleep.imageList1.Images[0];
				}

			
			/// <summary>
			/// Handles a change to one named control and returns true when the form still equals
			/// the archived state. It updates the one field that matches the control, regenerates
			/// the report's derived content if that field really changed, then sets the changed
			/// flag from a full comparison against the archive. For example, with m_Spindles and
			/// its archived copy both false, checking checkBoxSpindles sets m_Spindles to true,
			/// regenerates the report, calls SetChanged(true) and returns false. Unchecking it
			/// again regenerates once more, calls SetChanged(false) and returns true.
			/// </summary>
			public override bool Compare(string name)
				{
				// The first switch only sorts names into known and unknown. Any control not listed
				// here gives true while loading and false otherwise, and touches neither fields
				// nor the flag.
				switch (name) 
					{
					case "checkBoxDrowsiness"			: 
					case "checkBoxAbnormalCycling"		: 
					case "checkBoxActiveSleep"			: 
					case "checkBoxCentralSlow"			: 
					case "checkBoxDeltaBrushes"			: 
					case "checkBoxDynamicPattern"		: 
					case "checkBoxHypnogogic"			: 
					case "checkBoxHypnopompic"			: 
					case "checkBoxKComplexes"			: 
					case "checkBoxPOSTs"				: 
					case "checkBoxSleep"				: 
					case "checkBoxSpindles"				: 
					case "checkBoxSpindlesL"			: 
					case "checkBoxSpindlesR"			: 
					case "checkBoxSpindlesShifting"		: 
					case "checkBoxTraceAlternant"		: 
					case "checkBoxTraceDiscontinu"		: 
					case "checkBoxVertexWaves"			: 
					case "checkBoxVertexWavesDecreasedL": 
					case "checkBoxVertexWavesDecreasedR": 
					case "checkBoxVertexWavesShifting"	: 
						break;
					default:
						// An unknown name returns at this point, so the code after the switch runs
						// only for the twenty-one listed check boxes.
						if(true == m_IsLoading)
							return true;
						else
							return false;
					}

				// While a load is under way, known controls report a match without reading the
				// form. Check box changes made by the load itself therefore neither alter fields
				// nor trigger regeneration.
				if(true == m_IsLoading)
					return true;

				bool bDeriveTasks = false;
				// Checking a box against its live field first means that a Checked value equal to
				// what is already stored leaves bDeriveTasks false, so no regeneration follows.
				FormSleep wndSleep		=	this.m_wndEditor as FormSleep;

				switch (name) 
					{
					case "checkBoxDrowsiness"			: 
						if(wndSleep.checkBoxDrowsiness.Checked == m_DrowsinessPresent)
							break;
						m_DrowsinessPresent		= 	wndSleep.checkBoxDrowsiness.Checked;
						bDeriveTasks = true;
						break;
					case "checkBoxAbnormalCycling"		: 
						if(wndSleep.checkBoxAbnormalCycling.Checked == m_AbnormalCycling)
							break;
						m_AbnormalCycling		= 	wndSleep.checkBoxAbnormalCycling.Checked;
						bDeriveTasks = true;
						break;
					case "checkBoxActiveSleep"			: 
						if(wndSleep.checkBoxActiveSleep.Checked == m_ActiveSleep)
							break;
						m_ActiveSleep			= 	wndSleep.checkBoxActiveSleep.Checked;
						bDeriveTasks = true;
						break;
					case "checkBoxCentralSlow"			: 
						if(wndSleep.checkBoxCentralSlow.Checked == m_CentralSlow)
							break;
						m_CentralSlow			= 	wndSleep.checkBoxCentralSlow.Checked;
						bDeriveTasks = true;
						break;
					case "checkBoxDeltaBrushes"			: 
						if(wndSleep.checkBoxDeltaBrushes.Checked == m_DeltaBrushes)
							break;
						m_DeltaBrushes			= 	wndSleep.checkBoxDeltaBrushes.Checked;
						bDeriveTasks = true;
						break;
					// The check box named checkBoxDynamicPattern is paired with m_Dysmature here
					// and in every other method, including CompareToArchived, Refresh and Store.
					case "checkBoxDynamicPattern"		: 
						if(wndSleep.checkBoxDynamicPattern.Checked == m_Dysmature)
							break;
						m_Dysmature				= 	wndSleep.checkBoxDynamicPattern.Checked;
						bDeriveTasks = true;
						break;
					case "checkBoxHypnogogic"			: 
						if(wndSleep.checkBoxHypnogogic.Checked == m_Hypnogogic)
							break;
						m_Hypnogogic			= 	wndSleep.checkBoxHypnogogic.Checked;
						bDeriveTasks = true;
						break;
					case "checkBoxHypnopompic"			: 
						if(wndSleep.checkBoxHypnopompic.Checked == m_Hypnopompic)
							break;
						m_Hypnopompic			= 	wndSleep.checkBoxHypnopompic.Checked;
						bDeriveTasks = true;
						break;
					case "checkBoxKComplexes"			: 
						if(wndSleep.checkBoxKComplexes.Checked == m_KComplexes)
							break;
						m_KComplexes			= 	wndSleep.checkBoxKComplexes.Checked;
						bDeriveTasks = true;
						break;
					case "checkBoxPOSTs"				: 
						if(wndSleep.checkBoxPOSTs.Checked == m_POSTs)
							break;
						m_POSTs					= 	wndSleep.checkBoxPOSTs.Checked;
						bDeriveTasks = true;
						break;
					case "checkBoxSleep"				: 
						if(wndSleep.checkBoxSleep.Checked == m_SleepPresent)
							break;
						m_SleepPresent			= 	wndSleep.checkBoxSleep.Checked;
						bDeriveTasks = true;
						break;
					case "checkBoxSpindles"				: 
						if(wndSleep.checkBoxSpindles.Checked == m_Spindles)
							break;
						m_Spindles				= 	wndSleep.checkBoxSpindles.Checked;
						bDeriveTasks = true;
						break;
					case "checkBoxSpindlesL"			: 
						if(wndSleep.checkBoxSpindlesL.Checked == m_SpindlesL)
							break;
						m_SpindlesL				= 	wndSleep.checkBoxSpindlesL.Checked;
						bDeriveTasks = true;
						break;
					case "checkBoxSpindlesR"			: 
						if(wndSleep.checkBoxSpindlesR.Checked == m_SpindlesR)
							break;
						m_SpindlesR				= 	wndSleep.checkBoxSpindlesR.Checked;
						bDeriveTasks = true;
						break;
					case "checkBoxSpindlesShifting"		: 
						if(wndSleep.checkBoxSpindlesShifting.Checked == m_SpindlesShifting)
							break;
						m_SpindlesShifting		= 	wndSleep.checkBoxSpindlesShifting.Checked;
						bDeriveTasks = true;
						break;
					case "checkBoxTraceAlternant"		: 
						if(wndSleep.checkBoxTraceAlternant.Checked == m_TraceAlternant)
							break;
						m_TraceAlternant= 	wndSleep.checkBoxTraceAlternant.Checked;
						bDeriveTasks = true;
						break;
					case "checkBoxTraceDiscontinu"		: 
						if(wndSleep.checkBoxTraceDiscontinu.Checked == m_TraceDiscontinu)
							break;
						m_TraceDiscontinu		= 	wndSleep.checkBoxTraceDiscontinu.Checked;
						bDeriveTasks = true;
						break;
					case "checkBoxVertexWaves"			: 
						if(wndSleep.checkBoxVertexWaves.Checked == m_VertexWaves)
							break;
						m_VertexWaves			= 	wndSleep.checkBoxVertexWaves.Checked;
						bDeriveTasks = true;
						break;
					case "checkBoxVertexWavesDecreasedL": 
						if(wndSleep.checkBoxVertexWavesDecreasedL.Checked == m_VertexWavesDecreasedL)
							break;
						m_VertexWavesDecreasedL	= 	wndSleep.checkBoxVertexWavesDecreasedL.Checked;
						bDeriveTasks = true;
						break;
					case "checkBoxVertexWavesDecreasedR": 
						if(wndSleep.checkBoxVertexWavesDecreasedR.Checked == m_VertexWavesDecreasedR)
							break;
						m_VertexWavesDecreasedR	= 	wndSleep.checkBoxVertexWavesDecreasedR.Checked;
						bDeriveTasks = true;
						break;
					case "checkBoxVertexWavesShifting"	: 
						if(wndSleep.checkBoxVertexWavesShifting.Checked == m_VertexWavesShifting)
							break;
						m_VertexWavesShifting	= 	wndSleep.checkBoxVertexWavesShifting.Checked;
						bDeriveTasks = true;
						break;
					}

				// Regeneration happens only when a live field actually changed. Repeated calls
				// with the same check box state do not rebuild the report.
				if(bDeriveTasks)
					this.m_EegReportControl.EegReport.FillReportDocument(TFillMode.Derivatives, TRegenerateEegReport.Yes);

				// This check runs even when no field changed. Its result is also the return value,
				// so a true return means every check box equals its archived value.
				bool bCompareToArchived = CompareToArchived();
				SetChanged(!bCompareToArchived);
				return bCompareToArchived;
				}

			/// <summary>
			/// Checks every check box on the form against its archived value, not against the live
			/// fields. The &amp;&amp; chain stops at the first mismatch and is true only when all
			/// 21 pairs are equal. It casts m_wndEditor, so CreateEditor must have run first.
			/// </summary>
			private bool CompareToArchived()
				{
				FormSleep wndSleep		=	this.m_wndEditor as FormSleep;

				return
				(
					wndSleep.checkBoxDrowsiness.Checked			== m_DrowsinessPresentArchived &&
					wndSleep.checkBoxAbnormalCycling.Checked	== m_AbnormalCyclingArchived &&
					wndSleep.checkBoxActiveSleep.Checked		== m_ActiveSleepArchived &&
					wndSleep.checkBoxCentralSlow.Checked		== m_CentralSlowArchived &&
					wndSleep.checkBoxDeltaBrushes.Checked		== m_DeltaBrushesArchived &&
					wndSleep.checkBoxDynamicPattern.Checked		== m_DysmatureArchived &&
					wndSleep.checkBoxHypnogogic.Checked			== m_HypnogogicArchived &&
					wndSleep.checkBoxHypnopompic.Checked		== m_HypnopompicArchived &&
					wndSleep.checkBoxKComplexes.Checked			== m_KComplexesArchived &&
					wndSleep.checkBoxPOSTs.Checked				== m_POSTsArchived &&
					wndSleep.checkBoxSleep.Checked				== m_SleepPresentArchived &&
					wndSleep.checkBoxSpindles.Checked			== m_SpindlesArchived &&
					wndSleep.checkBoxSpindlesL.Checked			== m_SpindlesLArchived &&
					wndSleep.checkBoxSpindlesR.Checked			== m_SpindlesRArchived &&
					wndSleep.checkBoxSpindlesShifting.Checked	== m_SpindlesShiftingArchived &&
					wndSleep.checkBoxTraceAlternant.Checked		== m_TraceAlternantArchived &&
					wndSleep.checkBoxTraceDiscontinu.Checked	== m_TraceDiscontinuArchived &&
					wndSleep.checkBoxVertexWaves.Checked		== m_VertexWavesArchived &&
					wndSleep.checkBoxVertexWavesDecreasedL.Checked	== m_VertexWavesDecreasedLArchived &&
					wndSleep.checkBoxVertexWavesDecreasedR.Checked	== m_VertexWavesDecreasedRArchived &&
					wndSleep.checkBoxVertexWavesShifting.Checked== m_VertexWavesShiftingArchived
				);
				}


			/// <summary>
			/// Fills the live fields for the record named eegName, then archives them as the new
			/// baseline. It uses the shared TransactionEEG when one is present and a query of its
			/// own otherwise. It returns false only when the database or the task array is missing,
			/// or when no query can be created. When no row is found, every finding becomes false
			/// and the method still returns true.
			/// </summary>
			protected override bool LoadRecord(string eegName)
				{
				// A missing database or task array stops the load before any field is touched, so
				// the previous values and archive remain.
				if(null == this.m_EegReportControl.EegReporter.Database || null == this.m_EegReportControl.TasksArray )
					return false;
				if(null == this.m_EegReportControl.TransactionEEG)
					{
					EEGDatabase.QueryImpl query	= this.m_EegReportControl.EegReporter.Database.NewQuery();
					if(null == query)
						return false;
					// The key column name comes from the reporter defaults, and single quotes in
					// eegName are doubled inside the literal. For example, ab'c becomes 'ab''c'.
					query.Add("SELECT * FROM " + this.m_tblArchive);
					query.Add(" WHERE " 
						+ this.m_EegReportControl.EegReporter.Defaults.EEG_or_EMU 
						+ "='" 
						+ eegName.Replace("'", "''") 
						+ "'");
					query.Open();

					// Only the current row is read, so if several rows share the key, the first
					// one returned wins.
					if(false == query.EOF)
						{
						// Boolean.Parse accepts only true or false in any letter case, with
						// surrounding white space, and throws for any other text. A column holding
						// 1 or 0 would stop the load at that field.
						this.m_DrowsinessPresent		=	Boolean.Parse(query.FieldByName("DrowsinessPresent"))	;
						this.m_SleepPresent				=	Boolean.Parse(query.FieldByName("SleepPresent"))		;
						this.m_CentralSlow				=	Boolean.Parse(query.FieldByName("CentralSlow"))		;
						this.m_POSTs						=	Boolean.Parse(query.FieldByName("POSTs"))				;
						// Some column names differ from the field names. Vertex feeds
						// m_VertexWaves, and VertexWavesL and VertexWavesR feed the two Decreased
						// fields. Insert and Update use the same pairing.
						this.m_VertexWaves				=	Boolean.Parse(query.FieldByName("Vertex"))				;
						this.m_KComplexes				=	Boolean.Parse(query.FieldByName("KComplexes"))			;
						this.m_Spindles					=	Boolean.Parse(query.FieldByName("Spindles"))			;
						this.m_SpindlesL					=	Boolean.Parse(query.FieldByName("SpindlesL"))			;
						this.m_SpindlesR					=	Boolean.Parse(query.FieldByName("SpindlesR"))			;
						this.m_SpindlesShifting			=	Boolean.Parse(query.FieldByName("SpindlesShifting"))	;
						this.m_VertexWavesDecreasedL		=	Boolean.Parse(query.FieldByName("VertexWavesL"))		;
						this.m_VertexWavesDecreasedR		=	Boolean.Parse(query.FieldByName("VertexWavesR"))		;
						this.m_VertexWavesShifting		=	Boolean.Parse(query.FieldByName("VertexWavesShifting"));
						this.m_Hypnogogic				=	Boolean.Parse(query.FieldByName("Hypnogogic"))			;
						this.m_Hypnopompic				=	Boolean.Parse(query.FieldByName("Hypnopompic"))		;
						this.m_DeltaBrushes				=	Boolean.Parse(query.FieldByName("DeltaBrushes"))		;
						this.m_AbnormalCycling			=	Boolean.Parse(query.FieldByName("AbnormalCycling"))	;
						this.m_TraceAlternant				=	Boolean.Parse(query.FieldByName("TraceAlternant"))		;
						this.m_ActiveSleep				=	Boolean.Parse(query.FieldByName("ActiveSleep"))		;
						this.m_TraceDiscontinu			=	Boolean.Parse(query.FieldByName("TraceDiscontinu"))	;
						this.m_Dysmature					=	Boolean.Parse(query.FieldByName("Dysmature"))			;
					}
					else
						{
						// With no matching row, all findings are cleared so that values from an
						// earlier record do not carry over.
						this.m_DrowsinessPresent		=	false;
						this.m_SleepPresent				=	false;
						this.m_CentralSlow				=	false;
						this.m_POSTs						=	false;
						this.m_VertexWaves				=	false;
						this.m_KComplexes				=	false;
						this.m_Spindles					=	false;
						this.m_SpindlesL					=	false;
						this.m_SpindlesR					=	false;
						this.m_SpindlesShifting			=	false;
						this.m_VertexWavesDecreasedL		=	false;
						this.m_VertexWavesDecreasedR		=	false;
						this.m_VertexWavesShifting		=	false;
						this.m_Hypnogogic				=	false;
						this.m_Hypnopompic				=	false;
						this.m_DeltaBrushes				=	false;
						this.m_AbnormalCycling			=	false;
						this.m_TraceAlternant			=	false;
						this.m_ActiveSleep				=	false;
						this.m_TraceDiscontinu			=	false;
						this.m_Dysmature					=	false;
						}
					query.Close();
					}
				else
					{
					// The transaction path reads through BoolByName instead of parsing text. When
					// GetData returns false, the fields are cleared just as in the no-row case
					// above.
					if(this.m_EegReportControl.TransactionEEG.GetData())
						{
						this.m_DrowsinessPresent		=	this.m_EegReportControl.TransactionEEG.BoolByName("DrowsinessPresent");
						this.m_SleepPresent				=	this.m_EegReportControl.TransactionEEG.BoolByName("SleepPresent")		;
						this.m_CentralSlow				=	this.m_EegReportControl.TransactionEEG.BoolByName("CentralSlow")		;
						this.m_POSTs						=	this.m_EegReportControl.TransactionEEG.BoolByName("POSTs")				;
						this.m_VertexWaves				=	this.m_EegReportControl.TransactionEEG.BoolByName("Vertex")				;
						this.m_KComplexes				=	this.m_EegReportControl.TransactionEEG.BoolByName("KComplexes")			;
						this.m_Spindles					=	this.m_EegReportControl.TransactionEEG.BoolByName("Spindles")			;
						this.m_SpindlesL					=	this.m_EegReportControl.TransactionEEG.BoolByName("SpindlesL")			;
						this.m_SpindlesR					=	this.m_EegReportControl.TransactionEEG.BoolByName("SpindlesR")			;
						this.m_SpindlesShifting			=	this.m_EegReportControl.TransactionEEG.BoolByName("SpindlesShifting")	;
						this.m_VertexWavesDecreasedL		=	this.m_EegReportControl.TransactionEEG.BoolByName("VertexWavesL")		;
						this.m_VertexWavesDecreasedR		=	this.m_EegReportControl.TransactionEEG.BoolByName("VertexWavesR")		;
						this.m_VertexWavesShifting		=	this.m_EegReportControl.TransactionEEG.BoolByName("VertexWavesShifting");
						this.m_Hypnogogic				=	this.m_EegReportControl.TransactionEEG.BoolByName("Hypnogogic")			;
						this.m_Hypnopompic				=	this.m_EegReportControl.TransactionEEG.BoolByName("Hypnopompic")		;
						this.m_DeltaBrushes				=	this.m_EegReportControl.TransactionEEG.BoolByName("DeltaBrushes")		;
						this.m_AbnormalCycling			=	this.m_EegReportControl.TransactionEEG.BoolByName("AbnormalCycling")	;
						this.m_TraceAlternant				=	this.m_EegReportControl.TransactionEEG.BoolByName("TraceAlternant")		;
						this.m_ActiveSleep				=	this.m_EegReportControl.TransactionEEG.BoolByName("ActiveSleep")		;
						this.m_TraceDiscontinu			=	this.m_EegReportControl.TransactionEEG.BoolByName("TraceDiscontinu")	;
						this.m_Dysmature					=	this.m_EegReportControl.TransactionEEG.BoolByName("Dysmature")			;
						}
					else
						{
						this.m_DrowsinessPresent		=	false;
						this.m_SleepPresent				=	false;
						this.m_CentralSlow				=	false;
						this.m_POSTs						=	false;
						this.m_VertexWaves				=	false;
						this.m_KComplexes				=	false;
						this.m_Spindles					=	false;
						this.m_SpindlesL					=	false;
						this.m_SpindlesR					=	false;
						this.m_SpindlesShifting			=	false;
						this.m_VertexWavesDecreasedL		=	false;
						this.m_VertexWavesDecreasedR		=	false;
						this.m_VertexWavesShifting		=	false;
						this.m_Hypnogogic				=	false;
						this.m_Hypnopompic				=	false;
						this.m_DeltaBrushes				=	false;
						this.m_AbnormalCycling			=	false;
						this.m_TraceAlternant				=	false;
						this.m_ActiveSleep				=	false;
						this.m_TraceDiscontinu			=	false;
						this.m_Dysmature					=	false;
						}
					// Closes the transaction's reader whichever branch ran, so the transaction can
					// take later commands.
					this.m_EegReportControl.TransactionEEG.CloseReader();
					}
				// Archiving after the load makes the loaded values the point that Undo returns to
				// and that Compare measures changes against.
				SetDefaultValues();
				SaveItemsToArchived();
				return true;
				}

			/// <summary>
			/// Loads without a database read. It leaves the live values as they are and archives
			/// them as the baseline. It returns false only when the task array is missing.
			/// </summary>
			protected override bool LoadRecordFromClient()
				{
				if(null == this.m_EegReportControl.TasksArray)
					return false;

				SetDefaultValues();
				SetDefaultValues();

				SaveItemsToArchived();
				return true;
				}

			/// <summary>
			/// Has an empty body, so the calls from LoadRecord, LoadRecordFromClient and Reset
			/// leave every finding unchanged.
			/// </summary>
			protected override void SetDefaultValues()
				{
				}

			/// <summary>
			/// Inserts one row holding the key and the twenty-one live findings, then archives the
			/// findings if the insert succeeds. It returns true on success: the ExecSQL result on
			/// the query path, or at least one affected row on the transaction path.
			/// </summary>
			protected override bool Insert(string tableName, string keyFieldName, string eegName)
				{
				// Only a null keyFieldName falls back to the default key column. An empty string
				// is used as it stands, whereas Update treats empty the same as null.
				string keyField	= (null == keyFieldName) ? this.m_EegReportControl.EegReporter.Defaults.EEG_or_EMU:keyFieldName;
				bool bRet = false;
				if(null == this.m_EegReportControl.TransactionEEG)
					{
					EEGDatabase.QueryImpl query	= this.m_EegReportControl.EegReporter.Database.NewQuery();
					if(null == query)
						return false;
					// The column list here must stay in the same order as the values added below,
					// because the VALUES list is matched by position. There are 23 entries: the
					// key, the 21 findings and DateModified.
					query.Add("INSERT INTO " + tableName + " (" + keyField);
					query.Add(", DrowsinessPresent, SleepPresent");
					query.Add(", CentralSlow, POSTs, Vertex, KComplexes, Spindles, SpindlesL, SpindlesR");
					query.Add(", SpindlesShifting, VertexWavesL, VertexWavesR, VertexWavesShifting");
					query.Add(", Hypnogogic, Hypnopompic, DeltaBrushes, AbnormalCycling, TraceAlternant");
					query.Add(", ActiveSleep, TraceDiscontinu, Dysmature");
					query.Add(", DateModified)");
					// The key value has single quotes doubled, as in LoadRecord.
					query.Add("VALUES('" + eegName.Replace("'", "''") + "'");
					// bool.ToString gives True or False, so the findings go into the SQL as those
					// bare words.
					query.Add(", " + this.m_DrowsinessPresent.ToString());
					query.Add(", " + this.m_SleepPresent.ToString());
					query.Add(", " + this.m_CentralSlow.ToString());
					query.Add(", " + this.m_POSTs.ToString());
					query.Add(", " + this.m_VertexWaves.ToString());
					query.Add(", " + this.m_KComplexes.ToString());
					query.Add(", " + this.m_Spindles.ToString());
					query.Add(", " + this.m_SpindlesL.ToString());
					query.Add(", " + this.m_SpindlesR.ToString());
					query.Add(", " + this.m_SpindlesShifting.ToString());
					query.Add(", " + this.m_VertexWavesDecreasedL.ToString());
					query.Add(", " + this.m_VertexWavesDecreasedR.ToString());
					query.Add(", " + this.m_VertexWavesShifting.ToString());
					query.Add(", " + this.m_Hypnogogic.ToString());
					query.Add(", " + this.m_Hypnopompic.ToString());
					query.Add(", " + this.m_DeltaBrushes.ToString());
					query.Add(", " + this.m_AbnormalCycling.ToString());
					query.Add(", " + this.m_TraceAlternant.ToString());
					query.Add(", " + this.m_ActiveSleep.ToString());
					query.Add(", " + this.m_TraceDiscontinu.ToString());
					query.Add(", " + this.m_Dysmature.ToString());
					// DateModified is written between # signs, using the current culture's default
					// format for DateTime.
					query.Add(", #" + System.DateTime.Now + "#)");
					bRet = query.ExecSQL();
					query.Close();
					}
				else
					{
					DateTime dateModified				= DateTime.Now;
					// Builds the same statement in a single string for the transaction path, with
					// the same column and value order as the query path, and ends it with a
					// semicolon.
					this.m_EegReportControl.TransactionEEG.CommandText	= "INSERT INTO " 
					+ tableName + " (" 
					+ keyField
					+ ", DrowsinessPresent, SleepPresent, CentralSlow, POSTs, Vertex, KComplexes, Spindles, SpindlesL, SpindlesR, SpindlesShifting, VertexWavesL, VertexWavesR, VertexWavesShifting, Hypnogogic, Hypnopompic, DeltaBrushes, AbnormalCycling, TraceAlternant, ActiveSleep, TraceDiscontinu, Dysmature, DateModified)"
					+ "VALUES('"
					+ eegName.Replace("'", "''") 
					+ "', " +	m_DrowsinessPresent.ToString()
					+ ", " +	m_SleepPresent.ToString()
					+ ", " +	m_CentralSlow.ToString()
					+ ", " +	m_POSTs.ToString()
					+ ", " +	m_VertexWaves.ToString()
					+ ", " +	m_KComplexes.ToString()
					+ ", " +	m_Spindles.ToString()
					+ ", " +	m_SpindlesL.ToString()
					+ ", " +	m_SpindlesR.ToString()
					+ ", " +	m_SpindlesShifting.ToString()
					+ ", " +	m_VertexWavesDecreasedL.ToString()
					+ ", " +	m_VertexWavesDecreasedR.ToString()
					+ ", " +	m_VertexWavesShifting.ToString()
					+ ", " +	m_Hypnogogic.ToString()
					+ ", " +	m_Hypnopompic.ToString()
					+ ", " +	m_DeltaBrushes.ToString()
					+ ", " +	m_AbnormalCycling.ToString()
					+ ", " +	m_TraceAlternant.ToString()
					+ ", " +	m_ActiveSleep.ToString()
					+ ", " +	m_TraceDiscontinu.ToString()
					+ ", " +	m_Dysmature.ToString()
					+ ", #" +	dateModified 
					+ "#);";
					System.Exception oledbException	= null;
					// Success is judged only from the returned row count. The exception passed
					// back by reference is not read here.
					int nRecords				= this.m_EegReportControl.TransactionEEG.ExecuteNonQuery(DateTime.MinValue, ref oledbException);

					if(nRecords>0)
						bRet = true;
					}

					// The archive is refreshed only on success, so a failed insert leaves the task
					// still counted as changed compared with its last saved state.
					if(bRet)
						SaveItemsToArchived();
					return bRet;
				}

			/// <summary>
			/// Copies every live finding into its archived copy. After this, Undo restores these
			/// values and CompareToArchived measures changes from them. Any new finding needs a
			/// line here and in Undo to keep the two sets in step.
			/// </summary>
			private void SaveItemsToArchived()
				{
				this.m_DrowsinessPresentArchived			=	this.m_DrowsinessPresent;
				this.m_SleepPresentArchived					=	this.m_SleepPresent		;
				this.m_CentralSlowArchived					=	this.m_CentralSlow		;
				this.m_POSTsArchived							=	this.m_POSTs				;
				this.m_VertexWavesArchived					=	this.m_VertexWaves		;
				this.m_KComplexesArchived					=	this.m_KComplexes			;
				this.m_SpindlesArchived						=	this.m_Spindles			;
				this.m_SpindlesLArchived						=	this.m_SpindlesL			;
				this.m_SpindlesRArchived						=	this.m_SpindlesR			;
				this.m_SpindlesShiftingArchived				=	this.m_SpindlesShifting	;
				this.m_VertexWavesDecreasedLArchived		=	this.m_VertexWavesDecreasedL	;
				this.m_VertexWavesDecreasedRArchived		=	this.m_VertexWavesDecreasedR	;
				this.m_VertexWavesShiftingArchived			=	this.m_VertexWavesShifting	;
				this.m_HypnogogicArchived					=	this.m_Hypnogogic			;
				this.m_HypnopompicArchived					=	this.m_Hypnopompic		;
				this.m_DeltaBrushesArchived					=	this.m_DeltaBrushes		;
				this.m_AbnormalCyclingArchived				=	this.m_AbnormalCycling	;
				this.m_TraceAlternantArchived				=	this.m_TraceAlternant		;
				this.m_ActiveSleepArchived					=	this.m_ActiveSleep		;
				this.m_TraceDiscontinuArchived				=	this.m_TraceDiscontinu	;
				this.m_DysmatureArchived						=	this.m_Dysmature			;
				}

			/// <summary>
			/// Writes the twenty-one live findings and a new DateModified to the row matching
			/// eegName, then archives the findings on success. Success follows the same rule as
			/// Insert: the ExecSQL result, or at least one affected row in the transaction.
			/// </summary>
			protected override bool Update(string tableName, string keyFieldName, string eegName)
				{
				bool bRet = false;

				if(null == this.m_EegReportControl.TransactionEEG)
					{
					EEGDatabase.QueryImpl query	= this.m_EegReportControl.EegReporter.Database.NewQuery();
					if(null == query)
						return false;
					query.Add("UPDATE " + tableName + " SET");
					query.Add("  DrowsinessPresent=" + this.m_DrowsinessPresent.ToString());
					query.Add(", SleepPresent=" + this.m_SleepPresent.ToString());
					query.Add(", CentralSlow=" + this.m_CentralSlow.ToString());
					query.Add(", POSTs=" + this.m_POSTs.ToString());
					query.Add(", Vertex=" + this.m_VertexWaves.ToString());
					query.Add(", KComplexes=" + this.m_KComplexes.ToString());
					query.Add(", Spindles=" + this.m_Spindles.ToString());
					query.Add(", SpindlesL=" + this.m_SpindlesL.ToString());
					query.Add(", SpindlesR=" + this.m_SpindlesR.ToString());
					query.Add(", SpindlesShifting=" + this.m_SpindlesShifting.ToString());
					query.Add(", VertexWavesL=" + this.m_VertexWavesDecreasedL.ToString());
					query.Add(", VertexWavesR=" + this.m_VertexWavesDecreasedR.ToString());
					query.Add(", VertexWavesShifting=" + this.m_VertexWavesShifting.ToString());
					query.Add(", Hypnogogic=" + this.m_Hypnogogic.ToString());
					query.Add(", Hypnopompic=" + this.m_Hypnopompic.ToString());
					query.Add(", DeltaBrushes=" + this.m_DeltaBrushes.ToString());
					query.Add(", AbnormalCycling=" + this.m_AbnormalCycling.ToString());
					query.Add(", TraceAlternant=" + this.m_TraceAlternant.ToString());
					query.Add(", ActiveSleep=" + this.m_ActiveSleep.ToString());
					query.Add(", TraceDiscontinu=" + this.m_TraceDiscontinu.ToString());
					query.Add(", Dysmature=" + this.m_Dysmature.ToString());
					query.Add(", DateModified=#" + System.DateTime.Now + "#");
					// A non-empty keyFieldName chooses the WHERE column. Null or an empty string
					// falls back to the reporter's default key column.
					if(null != keyFieldName && keyFieldName != "")
						query.Add(" WHERE " + keyFieldName + "='" + eegName.Replace("'", "''") + "'");
					else
						query.Add(" WHERE " + this.m_EegReportControl.EegReporter.Defaults.EEG_or_EMU + "='" + eegName.Replace("'", "''") + "'");

					bRet = query.ExecSQL();
					query.Close();
					}
				else
					{
					DateTime dateModified				= DateTime.Now;
					// The transaction version builds the same SET list as the query path,
					// including the Vertex and VertexWavesL or VertexWavesR column names. The
					// WHERE clause and the closing semicolon are added just below.
					this.m_EegReportControl.TransactionEEG.CommandText	= "UPDATE " + tableName + " SET" 
					+ "  DrowsinessPresent=" +	this.m_DrowsinessPresent.ToString()
					+ ", SleepPresent=" +		this.m_SleepPresent.ToString()
					+ ", CentralSlow=" +			this.m_CentralSlow.ToString()
					+ ", POSTs=" +				this.m_POSTs.ToString()
					+ ", Vertex=" +				this.m_VertexWaves.ToString()
					+ ", KComplexes=" +			this.m_KComplexes.ToString()
					+ ", Spindles=" +			this.m_Spindles.ToString()
					+ ", SpindlesL=" +			this.m_SpindlesL.ToString()
					+ ", SpindlesR=" +			this.m_SpindlesR.ToString()
					+ ", SpindlesShifting=" +	this.m_SpindlesShifting.ToString()
					+ ", VertexWavesL=" +		this.m_VertexWavesDecreasedL.ToString()
					+ ", VertexWavesR=" +		this.m_VertexWavesDecreasedR.ToString()
					+ ", VertexWavesShifting=" + this.m_VertexWavesShifting.ToString()
					+ ", Hypnogogic=" +			this.m_Hypnogogic.ToString()
					+ ", Hypnopompic=" +			this.m_Hypnopompic.ToString()
					+ ", DeltaBrushes=" +		this.m_DeltaBrushes.ToString()
					+ ", AbnormalCycling=" +		this.m_AbnormalCycling.ToString()
					+ ", TraceAlternant=" +		this.m_TraceAlternant.ToString()
					+ ", ActiveSleep=" +			this.m_ActiveSleep.ToString()
					+ ", TraceDiscontinu=" +		this.m_TraceDiscontinu.ToString()
					+ ", Dysmature=" +			this.m_Dysmature.ToString()
					+ ", DateModified=#" +		dateModified 
					+ "#";

					// The key choice matches the query path above, and the quote doubling is the
					// same as in LoadRecord.
					if(null != keyFieldName && keyFieldName != "")
						this.m_EegReportControl.TransactionEEG.CommandText += " WHERE " + keyFieldName + "='" + eegName.Replace("'", "''")+ "';";
					else
						this.m_EegReportControl.TransactionEEG.CommandText += " WHERE " + this.m_EegReportControl.EegReporter.Defaults.EEG_or_EMU + "='" + eegName.Replace("'", "''") + "';";
					System.Exception oledbException	= null;
					// When no row matches the key, the count is zero and the method returns false
					// without touching the archive. It does not insert in that case.
					int nRecords				= this.m_EegReportControl.TransactionEEG.ExecuteNonQuery(DateTime.MinValue, ref oledbException);

					if(nRecords>0)
						bRet = true;
					}
					// Archiving only on success keeps the baseline at the last values known to be
					// stored.
					if(bRet)
						SaveItemsToArchived();
					return bRet;
				}


			/// <summary>
			/// Pushes every live finding onto its check box, then sets the form's NewBorn flag from
			/// the patient's age. It casts m_wndEditor, so the editor must already exist.
			/// </summary>
			public override void Refresh()
				{
				FormSleep wndSleep	=	this.m_wndEditor as FormSleep;

				wndSleep.checkBoxDrowsiness.Checked				= m_DrowsinessPresent		;
				wndSleep.checkBoxSleep.Checked						= m_SleepPresent			;
				wndSleep.checkBoxCentralSlow.Checked				= m_CentralSlow			;
				wndSleep.checkBoxPOSTs.Checked						= m_POSTs					;
				wndSleep.checkBoxVertexWaves.Checked				= m_VertexWaves			;
				wndSleep.checkBoxKComplexes.Checked					= m_KComplexes				;
				wndSleep.checkBoxSpindles.Checked					= m_Spindles				;		
				wndSleep.checkBoxSpindlesL.Checked					= m_SpindlesL				;		
				wndSleep.checkBoxSpindlesR.Checked					= m_SpindlesR				;		
				wndSleep.checkBoxSpindlesShifting.Checked			= m_SpindlesShifting		;
				wndSleep.checkBoxVertexWavesDecreasedL.Checked		= m_VertexWavesDecreasedL	;
				wndSleep.checkBoxVertexWavesDecreasedR.Checked		= m_VertexWavesDecreasedR	;	
				wndSleep.checkBoxVertexWavesShifting.Checked		= m_VertexWavesShifting	;
				wndSleep.checkBoxHypnogogic.Checked					= m_Hypnogogic			;	
				wndSleep.checkBoxHypnopompic.Checked					= m_Hypnopompic			;	
				wndSleep.checkBoxDeltaBrushes.Checked				= m_DeltaBrushes			;	
				wndSleep.checkBoxAbnormalCycling.Checked			= m_AbnormalCycling		;
				wndSleep.checkBoxTraceAlternant.Checked				= m_TraceAlternant			;	
				wndSleep.checkBoxActiveSleep.Checked				= m_ActiveSleep			;
				wndSleep.checkBoxTraceDiscontinu.Checked			= m_TraceDiscontinu		;
				wndSleep.checkBoxDynamicPattern.Checked				= m_Dysmature				;
				// Age converted to years. The NewBorn test below depends on it.
				double x = this.m_EegReportControl.DocID.Age.ToYears();

				// NewBorn is true up to and including 0.25 years. An age of 0.2 gives true, while
				// 0.3 gives false.
				wndSleep.NewBorn	= (x <= 0.25)?true:false;

				// Requests a repaint so the form redraws with the new values.
				wndSleep.Invalidate();
				}

			/// <summary>
			/// Copies every check box into its live field and always returns true. It neither
			/// archives the values nor regenerates the report, so a later Undo still goes back to
			/// the last loaded or saved state.
			/// </summary>
			public override bool Store()
				{
				FormSleep wndSleep		=	this.m_wndEditor as FormSleep;

				m_DrowsinessPresent			= wndSleep.checkBoxDrowsiness.Checked			;
				m_SleepPresent				= wndSleep.checkBoxSleep.Checked				;
				m_CentralSlow				= wndSleep.checkBoxCentralSlow.Checked			;
				m_POSTs						= wndSleep.checkBoxPOSTs.Checked				;
				m_VertexWaves				= wndSleep.checkBoxVertexWaves.Checked			;
				m_KComplexes				= wndSleep.checkBoxKComplexes.Checked			;
				m_Spindles					= wndSleep.checkBoxSpindles.Checked				;
				m_SpindlesL					= wndSleep.checkBoxSpindlesL.Checked			;
				m_SpindlesR					= wndSleep.checkBoxSpindlesR.Checked			;
				m_SpindlesShifting			= wndSleep.checkBoxSpindlesShifting.Checked		;
				m_VertexWavesDecreasedL		= wndSleep.checkBoxVertexWavesDecreasedL.Checked;
				m_VertexWavesDecreasedR		= wndSleep.checkBoxVertexWavesDecreasedR.Checked;
				m_VertexWavesShifting		= wndSleep.checkBoxVertexWavesShifting.Checked	;
				m_Hypnogogic				= wndSleep.checkBoxHypnogogic.Checked			;
				m_Hypnopompic				= wndSleep.checkBoxHypnopompic.Checked			;
				m_DeltaBrushes				= wndSleep.checkBoxDeltaBrushes.Checked			;
				m_AbnormalCycling			= wndSleep.checkBoxAbnormalCycling.Checked		;
				m_TraceAlternant				= wndSleep.checkBoxTraceAlternant.Checked			;
				m_ActiveSleep				= wndSleep.checkBoxActiveSleep.Checked			;
				m_TraceDiscontinu			= wndSleep.checkBoxTraceDiscontinu.Checked		;
				m_Dysmature					= wndSleep.checkBoxDynamicPattern.Checked		;


				// Runs after the fields are copied, so the base class sees this task's updated
				// values.
				base.Store();
				return true;
				}
			};
}
