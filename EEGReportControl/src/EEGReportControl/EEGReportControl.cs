/*
 * Defines the contracts that report editors implement, one interface per section of the report.
 * Most interfaces are plain sets of string or bool properties. IDocID and IDocIDArchived mirror
 * the same identification fields, with the archived copy read-only plus one method that stores the
 * current values into it. IControlID ties an identification control to the owning
 * EegReportControl, and IDocReaders exposes reader IDs and names.
 */
using System;
using System.Data;

using EEGServices;
using EEGControls;

namespace EEGReportControl
{
	/// <summary>
	/// A control compares itself against a name, handles leaving the control, and exposes its
	/// owning report control and EEG name.
	/// </summary>
	public interface IControlID
	{
		bool CompareIDControl(string name);
		void LeaveIDControl();
		EEGControls.EegReportControl EegReportControl { get; }
		string EEGName { get; }
	}

	/// <summary>
	/// Exposes only a DataSet, with no members for editing it.
	/// </summary>
	public interface IDocAbbrevs
	{
		DataSet DataSet { get; }
	}

	public interface IDocAlpha
	{
		string Amount { get; set; }
		string Amplitude { get; set; }
		string Frequency { get; set; }
		string Laterality { get; set; }
		string Location { get; set; }
	}

	public interface IDocBackground
	{
		string Amplitude { get; set; }
		string Symmetry { get; set; }
		string Continuity { get; set; }
		bool NoWakingEEG { get; set; }
	}

	/// <summary>
	/// Both flags are read-only, so callers can query these defaults but cannot change them through
	/// this interface.
	/// </summary>
	public interface IDocDefaults
	{
		bool GradeMany { get; }
		bool ScoreShow { get; }
	}

	public interface IDocFocalSlow
	{
		string Amount { get; set; }
		string Amplitude { get; set; }
		string Laterality { get; set; }
		string Location { get; set; }
		string Duration { get; set; }
	}

	public interface IDocHyperventilation
	{
		string Amount { get; set; }
		string Character { get; set; }
		string Amplitude { get; set; }
		string Laterality { get; set; }
		string Location { get; set; }
	}

	/// <summary>
	/// Most fields are read-write. EEGNamePrev and PatientName are get-only, so implementers supply
	/// them rather than callers setting them.
	/// </summary>
	public interface IDocID
	{
		string EEGName { get; set; }
		string EEGNamePrev { get; }
		DateTime Date { get; set; }
		string ID { get; set; }
		string LastName { get; set; }
		string FirstName { get; set; }
		string PatientName { get; }
		DateTime DOB { get; set; }
		/// <summary>
		/// Age uses the CAge type, not an integer, and is settable on its own, separately from DOB.
		/// </summary>
		CAge Age { get; set; }
		string Sex { get; set; }
		string Account { get; set; }
		string MedRecord { get; set; }
		string Location { get; set; }
		string ReferMD { get; set; }
		string Technical { get; set; }
		string Alertness { get; set; }
		string Sedation { get; set; }
		string Activation { get; set; }
		string Indication { get; set; }
		string History { get; set; }
		string Medications { get; set; }
		DateTime DateModified { get; set; }
	}

	/// <summary>
	/// Each member mirrors an IDocID field with an Archived suffix, all read-only. The only way to
	/// change them through this interface is SaveItemsToArchived.
	/// </summary>
	public interface IDocIDArchived
	{
		string EEGNameArchived { get; }
		DateTime DateArchived { get; }
		string IDArchived { get; }
		string LastNameArchived { get; }
		string FirstNameArchived { get; }
		string PatientNameArchived { get; }
		DateTime DOBArchived { get; }
		CAge AgeArchived { get; }
		string SexArchived { get; }
		string AccountArchived { get; }
		string MedRecordArchived { get; }
		string LocationArchived { get; }
		string ReferMDArchived { get; }
		string TechnicalArchived { get; }
		string AlertnessArchived { get; }
		string SedationArchived { get; }
		string ActivationArchived { get; }
		string IndicationArchived { get; }
		string HistoryArchived { get; }
		string MedicationsArchived { get; }
		DateTime DateModifiedArchived { get; }
		/// <summary>
		/// Copies the current values into the archived set. Call it after a successful save so both
		/// sets agree.
		/// </summary>
		void SaveItemsToArchived();
	}

	public interface IDocNormtorsaNornt
	{
		string Amount { get; set; }
		string Character { get; set; }
		string Amplitude { get; set; }
		string Laterality { get; set; }
		string Location { get; set; }
	}

	public interface IDocPhotic
	{
		string Amount { get; set; }
		string Character { get; set; }
		string Amplitude { get; set; }
		string Laterality { get; set; }
		string Location { get; set; }
	}

	/// <summary>
	/// Read-only pair of reader IDs and names plus an institution name. Nothing here sets them.
	/// </summary>
	public interface IDocReaders
	{
		int FirstID { get; }
		string FirstName { get; }
		int SecondID { get; }
		string SecondName { get; }
		string InstitutionName { get; }
	}

	public interface IDocSeizures
	{
		string Amount { get; set; }
		string Character { get; set; }
		string Laterality { get; set; }
		string Location { get; set; }
	}

	/// <summary>
	/// Every field is a bool, unlike the other section interfaces, which mostly use strings.
	/// </summary>
	public interface IDocSleep
	{
		bool DrowsinessPresent { get; set; }
		bool SleepPresent { get; set; }
		bool CentralSlow { get; set; }
		bool POSTs { get; set; }
		bool VertexWaves { get; set; }
		bool KComplexes { get; set; }
		bool Spindles { get; set; }
		bool SpindlesL { get; set; }
		bool SpindlesR { get; set; }
		bool SpindlesShifting { get; set; }
		bool VertexWavesDecreasedL { get; set; }
		bool VertexWavesDecreasedR { get; set; }
		bool VertexWavesShifting { get; set; }
		bool Hypnogogic { get; set; }
		bool Hypnopompic { get; set; }
		bool DeltaBrushes { get; set; }
		bool AbnormalCycling { get; set; }
		bool TraceAlternant { get; set; }
		bool ActiveSleep { get; set; }
		bool TraceDiscontinu { get; set; }
		bool Dysmature { get; set; }
	}

	public interface IDocSpectrum
	{
		string Beta { get; set; }
		string Theta { get; set; }
		string Delta { get; set; }
		string SpecialSlow { get; set; }
	}

	public interface IDocSpikes
	{
		string Amount { get; set; }
		string Character { get; set; }
		string Amplitude { get; set; }
		string Laterality { get; set; }
		string Location { get; set; }
	}
}
