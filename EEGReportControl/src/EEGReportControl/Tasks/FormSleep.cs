/*
 * Builds the sleep-findings panel of check boxes for a task editor and passes each box change on
 * to the parent editor through AddParamsFromFormIfDifferent. RefreshFromParams loads the boxes
 * from an EditorSleepParams. The All6 box and six normal-pattern boxes (Sleep, Drowsiness,
 * CentralSlow, VertexWaves, KComplexes, Spindles) drive each other both ways, so whichever side is
 * being rewritten has its handlers detached first. The five newborn-only boxes are enabled only
 * when the editor's age value from ToYears is in range; that check reruns on each OnShow. Enter
 * moves through the tab stops and hands focus back to the editor after the last one.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

using System.Diagnostics;

namespace EEGReportControl.Tasks
{
	/// <summary>
	/// Summary description for FormSleep.
	/// </summary>
	public class FormSleep : UserControl, IEditorsForm
	{
        public System.Windows.Forms.ImageList imageList1;
		/// <summary> 
		/// Required designer variable.	
		/// </summary> 
		private System.ComponentModel.IContainer components;
 
		private System.Windows.Forms.Label LabelAlpha; 
		private System.Windows.Forms.GroupBox groupBox1;
		/// <summary>
		/// Checked only when all six normal-pattern boxes are checked. Checking or unchecking it
		/// rewrites all six.
		/// </summary>
		public System.Windows.Forms.CheckBox checkBoxAll6;
		public System.Windows.Forms.CheckBox checkBoxHypnopompic;
		public System.Windows.Forms.CheckBox checkBoxHypnogogic;
		public System.Windows.Forms.CheckBox checkBoxPOSTs;
		private System.Windows.Forms.GroupBox groupBox2;
		public System.Windows.Forms.CheckBox checkBoxSpindles;
		public System.Windows.Forms.CheckBox checkBoxKComplexes;
		public System.Windows.Forms.CheckBox checkBoxVertexWaves;
		public System.Windows.Forms.CheckBox checkBoxCentralSlow;
		public System.Windows.Forms.CheckBox checkBoxSleep;
		public System.Windows.Forms.CheckBox checkBoxDrowsiness;
		private System.Windows.Forms.GroupBox groupBox3;
		/// <summary>
		/// This box, checkBoxTraceAlternant, checkBoxDeltaBrushes, checkBoxTraceDiscontinu and
		/// checkBoxDynamicPattern are the newborn-only boxes that RefreshNewBorn clears and enables
		/// or disables.
		/// </summary>
		public System.Windows.Forms.CheckBox checkBoxActiveSleep;
		public System.Windows.Forms.CheckBox checkBoxTraceAlternant;
		public System.Windows.Forms.CheckBox checkBoxDeltaBrushes;
		private System.Windows.Forms.GroupBox groupBox4;
        public CheckBox checkBoxVertexWavesShifting;
        public CheckBox checkBoxAbnormalCycling;
        public CheckBox checkBoxSpindlesShifting;
        public CheckBox checkBoxSpindlesL;
        public CheckBox checkBoxSpindlesR;
        private GroupBox groupBox5;
        public CheckBox checkBoxDynamicPattern;
        public CheckBox checkBoxTraceDiscontinu;
        public CheckBox checkBoxVertexWavesDecreasedL;
        public CheckBox checkBoxVertexWavesDecreasedR;
 

		/// <summary> 
		/// Clean up any resources being used.
		/// </summary> 
		protected override void Dispose( bool disposing ) 
		{ 
			// components owns imageList1, so disposing it releases the image list. The child
			// controls in Controls are released by base.Dispose.
			if( disposing ) 
			{ 
				if (components != null) 
				{ 
					components.Dispose(); 
				} 
			} 
			base.Dispose( disposing ); 
		} 

		#region Windows Form Designer generated code 
		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.	
		/// </summary> 
		private void InitializeComponent() 
		{
            this.components = new System.ComponentModel.Container();
            System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(FormSleep));
            this.imageList1 = new System.Windows.Forms.ImageList(this.components);
            this.LabelAlpha = new System.Windows.Forms.Label();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.groupBox3 = new System.Windows.Forms.GroupBox();
            this.checkBoxActiveSleep = new System.Windows.Forms.CheckBox();
            this.checkBoxTraceAlternant = new System.Windows.Forms.CheckBox();
            this.checkBoxDeltaBrushes = new System.Windows.Forms.CheckBox();
            this.checkBoxAll6 = new System.Windows.Forms.CheckBox();
            this.checkBoxHypnopompic = new System.Windows.Forms.CheckBox();
            this.checkBoxHypnogogic = new System.Windows.Forms.CheckBox();
            this.checkBoxPOSTs = new System.Windows.Forms.CheckBox();
            this.groupBox2 = new System.Windows.Forms.GroupBox();
            this.checkBoxSpindles = new System.Windows.Forms.CheckBox();
            this.checkBoxKComplexes = new System.Windows.Forms.CheckBox();
            this.checkBoxVertexWaves = new System.Windows.Forms.CheckBox();
            this.checkBoxCentralSlow = new System.Windows.Forms.CheckBox();
            this.checkBoxSleep = new System.Windows.Forms.CheckBox();
            this.checkBoxDrowsiness = new System.Windows.Forms.CheckBox();
            this.groupBox4 = new System.Windows.Forms.GroupBox();
            this.groupBox5 = new System.Windows.Forms.GroupBox();
            this.checkBoxDynamicPattern = new System.Windows.Forms.CheckBox();
            this.checkBoxTraceDiscontinu = new System.Windows.Forms.CheckBox();
            this.checkBoxVertexWavesShifting = new System.Windows.Forms.CheckBox();
            this.checkBoxVertexWavesDecreasedL = new System.Windows.Forms.CheckBox();
            this.checkBoxVertexWavesDecreasedR = new System.Windows.Forms.CheckBox();
            this.checkBoxAbnormalCycling = new System.Windows.Forms.CheckBox();
            this.checkBoxSpindlesShifting = new System.Windows.Forms.CheckBox();
            this.checkBoxSpindlesL = new System.Windows.Forms.CheckBox();
            this.checkBoxSpindlesR = new System.Windows.Forms.CheckBox();
            this.groupBox1.SuspendLayout();
            this.groupBox3.SuspendLayout();
            this.groupBox2.SuspendLayout();
            this.groupBox4.SuspendLayout();
            this.groupBox5.SuspendLayout();
            this.SuspendLayout();
            // 
            // imageList1
            // 
            this.imageList1.ImageSize = new System.Drawing.Size(16, 16);
            this.imageList1.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageList1.ImageStream")));
            this.imageList1.TransparentColor = System.Drawing.Color.Transparent;
            // 
            // LabelAlpha
            // 
            this.LabelAlpha.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(128)))), ((int)(((byte)(255)))), ((int)(((byte)(255)))));
            this.LabelAlpha.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.LabelAlpha.Dock = System.Windows.Forms.DockStyle.Top;
            this.LabelAlpha.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.LabelAlpha.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.LabelAlpha.Location = new System.Drawing.Point(0, 0);
            this.LabelAlpha.Name = "LabelAlpha";
            this.LabelAlpha.Size = new System.Drawing.Size(469, 24);
            this.LabelAlpha.TabIndex = 3;
            this.LabelAlpha.Text = "Sleep";
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this.groupBox3);
            this.groupBox1.Controls.Add(this.checkBoxAll6);
            this.groupBox1.Controls.Add(this.checkBoxHypnopompic);
            this.groupBox1.Controls.Add(this.checkBoxHypnogogic);
            this.groupBox1.Controls.Add(this.checkBoxPOSTs);
            this.groupBox1.Controls.Add(this.groupBox2);
            this.groupBox1.Location = new System.Drawing.Point(26, 48);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(200, 336);
            this.groupBox1.TabIndex = 0;
            this.groupBox1.TabStop = false;
            this.groupBox1.Text = "Normal Patterns";
            // 
            // groupBox3
            // 
            this.groupBox3.Controls.Add(this.checkBoxActiveSleep);
            this.groupBox3.Controls.Add(this.checkBoxTraceAlternant);
            this.groupBox3.Controls.Add(this.checkBoxDeltaBrushes);
            this.groupBox3.Location = new System.Drawing.Point(13, 246);
            this.groupBox3.Name = "groupBox3";
            this.groupBox3.Size = new System.Drawing.Size(164, 80);
            this.groupBox3.TabIndex = 5;
            this.groupBox3.TabStop = false;
            this.groupBox3.Text = "Newborn Patterns";
            // 
            // checkBoxActiveSleep
            // 
            this.checkBoxActiveSleep.Location = new System.Drawing.Point(8, 56);
            this.checkBoxActiveSleep.Name = "checkBoxActiveSleep";
            this.checkBoxActiveSleep.Size = new System.Drawing.Size(144, 16);
            this.checkBoxActiveSleep.TabIndex = 12;
            this.checkBoxActiveSleep.Text = "Active Sleep";
            this.checkBoxActiveSleep.KeyDown += new System.Windows.Forms.KeyEventHandler(this.KeyDownImpl);
            this.checkBoxActiveSleep.CheckedChanged += new System.EventHandler(this.checkBox_CheckedChanged);
            // 
            // checkBoxTraceAlternant
            // 
            this.checkBoxTraceAlternant.Location = new System.Drawing.Point(8, 36);
            this.checkBoxTraceAlternant.Name = "checkBoxTraceAlternant";
            this.checkBoxTraceAlternant.Size = new System.Drawing.Size(144, 16);
            this.checkBoxTraceAlternant.TabIndex = 11;
            this.checkBoxTraceAlternant.Text = "Trace Alternant";
            this.checkBoxTraceAlternant.KeyDown += new System.Windows.Forms.KeyEventHandler(this.KeyDownImpl);
            this.checkBoxTraceAlternant.CheckedChanged += new System.EventHandler(this.checkBox_CheckedChanged);
            // 
            // checkBoxDeltaBrushes
            // 
            this.checkBoxDeltaBrushes.Location = new System.Drawing.Point(8, 16);
            this.checkBoxDeltaBrushes.Name = "checkBoxDeltaBrushes";
            this.checkBoxDeltaBrushes.Size = new System.Drawing.Size(144, 16);
            this.checkBoxDeltaBrushes.TabIndex = 10;
            this.checkBoxDeltaBrushes.Text = "Delta Brushes";
            this.checkBoxDeltaBrushes.KeyDown += new System.Windows.Forms.KeyEventHandler(this.KeyDownImpl);
            this.checkBoxDeltaBrushes.CheckedChanged += new System.EventHandler(this.checkBox_CheckedChanged);
            // 
            // checkBoxAll6
            // 
            this.checkBoxAll6.Location = new System.Drawing.Point(15, 22);
            this.checkBoxAll6.Name = "checkBoxAll6";
            this.checkBoxAll6.Size = new System.Drawing.Size(80, 16);
            this.checkBoxAll6.TabIndex = 0;
            this.checkBoxAll6.Text = "All these 6:";
            this.checkBoxAll6.KeyDown += new System.Windows.Forms.KeyEventHandler(this.KeyDownImpl);
            this.checkBoxAll6.CheckedChanged += new System.EventHandler(this.checkBoxAll6_CheckedChanged);
            // 
            // checkBoxHypnopompic
            // 
            this.checkBoxHypnopompic.Location = new System.Drawing.Point(15, 224);
            this.checkBoxHypnopompic.Name = "checkBoxHypnopompic";
            this.checkBoxHypnopompic.Size = new System.Drawing.Size(177, 16);
            this.checkBoxHypnopompic.TabIndex = 9;
            this.checkBoxHypnopompic.Text = "Hypnopompic Hypersynchrony";
            this.checkBoxHypnopompic.KeyDown += new System.Windows.Forms.KeyEventHandler(this.KeyDownImpl);
            this.checkBoxHypnopompic.CheckedChanged += new System.EventHandler(this.checkBox_CheckedChanged);
            // 
            // checkBoxHypnogogic
            // 
            this.checkBoxHypnogogic.Location = new System.Drawing.Point(15, 204);
            this.checkBoxHypnogogic.Name = "checkBoxHypnogogic";
            this.checkBoxHypnogogic.Size = new System.Drawing.Size(177, 16);
            this.checkBoxHypnogogic.TabIndex = 8;
            this.checkBoxHypnogogic.Text = "Hypnogogic Hypersynchrony";
            this.checkBoxHypnogogic.KeyDown += new System.Windows.Forms.KeyEventHandler(this.KeyDownImpl);
            this.checkBoxHypnogogic.CheckedChanged += new System.EventHandler(this.checkBox_CheckedChanged);
            // 
            // checkBoxPOSTs
            // 
            this.checkBoxPOSTs.Location = new System.Drawing.Point(15, 184);
            this.checkBoxPOSTs.Name = "checkBoxPOSTs";
            this.checkBoxPOSTs.Size = new System.Drawing.Size(177, 16);
            this.checkBoxPOSTs.TabIndex = 7;
            this.checkBoxPOSTs.Text = "Sleep POSTs";
            this.checkBoxPOSTs.KeyDown += new System.Windows.Forms.KeyEventHandler(this.KeyDownImpl);
            this.checkBoxPOSTs.CheckedChanged += new System.EventHandler(this.checkBox_CheckedChanged);
            // 
            // groupBox2
            // 
            this.groupBox2.Controls.Add(this.checkBoxSpindles);
            this.groupBox2.Controls.Add(this.checkBoxKComplexes);
            this.groupBox2.Controls.Add(this.checkBoxVertexWaves);
            this.groupBox2.Controls.Add(this.checkBoxCentralSlow);
            this.groupBox2.Controls.Add(this.checkBoxSleep);
            this.groupBox2.Controls.Add(this.checkBoxDrowsiness);
            this.groupBox2.Location = new System.Drawing.Point(13, 37);
            this.groupBox2.Name = "groupBox2";
            this.groupBox2.Size = new System.Drawing.Size(164, 136);
            this.groupBox2.TabIndex = 1;
            this.groupBox2.TabStop = false;
            // 
            // checkBoxSpindles
            // 
            this.checkBoxSpindles.Location = new System.Drawing.Point(8, 112);
            this.checkBoxSpindles.Name = "checkBoxSpindles";
            this.checkBoxSpindles.Size = new System.Drawing.Size(144, 16);
            this.checkBoxSpindles.TabIndex = 6;
            this.checkBoxSpindles.Text = "Sleep Spindles";
            this.checkBoxSpindles.KeyDown += new System.Windows.Forms.KeyEventHandler(this.KeyDownImpl);
            this.checkBoxSpindles.CheckedChanged += new System.EventHandler(this.checkBox_CheckedChanged);
            // 
            // checkBoxKComplexes
            // 
            this.checkBoxKComplexes.Location = new System.Drawing.Point(8, 92);
            this.checkBoxKComplexes.Name = "checkBoxKComplexes";
            this.checkBoxKComplexes.Size = new System.Drawing.Size(144, 16);
            this.checkBoxKComplexes.TabIndex = 5;
            this.checkBoxKComplexes.Text = "Sleep K Complexes";
            this.checkBoxKComplexes.KeyDown += new System.Windows.Forms.KeyEventHandler(this.KeyDownImpl);
            this.checkBoxKComplexes.CheckedChanged += new System.EventHandler(this.checkBox_CheckedChanged);
            // 
            // checkBoxVertexWaves
            // 
            this.checkBoxVertexWaves.Location = new System.Drawing.Point(8, 72);
            this.checkBoxVertexWaves.Name = "checkBoxVertexWaves";
            this.checkBoxVertexWaves.Size = new System.Drawing.Size(144, 16);
            this.checkBoxVertexWaves.TabIndex = 4;
            this.checkBoxVertexWaves.Text = "Sleep Vertex Waves";
            this.checkBoxVertexWaves.KeyDown += new System.Windows.Forms.KeyEventHandler(this.KeyDownImpl);
            this.checkBoxVertexWaves.CheckedChanged += new System.EventHandler(this.checkBox_CheckedChanged);
            // 
            // checkBoxCentralSlow
            // 
            this.checkBoxCentralSlow.Location = new System.Drawing.Point(8, 52);
            this.checkBoxCentralSlow.Name = "checkBoxCentralSlow";
            this.checkBoxCentralSlow.Size = new System.Drawing.Size(144, 16);
            this.checkBoxCentralSlow.TabIndex = 3;
            this.checkBoxCentralSlow.Text = "Sleep Central Slow";
            this.checkBoxCentralSlow.KeyDown += new System.Windows.Forms.KeyEventHandler(this.KeyDownImpl);
            this.checkBoxCentralSlow.CheckedChanged += new System.EventHandler(this.checkBox_CheckedChanged);
            // 
            // checkBoxSleep
            // 
            this.checkBoxSleep.Location = new System.Drawing.Point(8, 12);
            this.checkBoxSleep.Name = "checkBoxSleep";
            this.checkBoxSleep.Size = new System.Drawing.Size(144, 16);
            this.checkBoxSleep.TabIndex = 1;
            this.checkBoxSleep.Text = "Sleep present";
            this.checkBoxSleep.KeyDown += new System.Windows.Forms.KeyEventHandler(this.KeyDownImpl);
            this.checkBoxSleep.CheckedChanged += new System.EventHandler(this.checkBox_CheckedChanged);
            // 
            // checkBoxDrowsiness
            // 
            this.checkBoxDrowsiness.Location = new System.Drawing.Point(8, 32);
            this.checkBoxDrowsiness.Name = "checkBoxDrowsiness";
            this.checkBoxDrowsiness.Size = new System.Drawing.Size(144, 16);
            this.checkBoxDrowsiness.TabIndex = 2;
            this.checkBoxDrowsiness.Text = "Drowsiness present";
            this.checkBoxDrowsiness.KeyDown += new System.Windows.Forms.KeyEventHandler(this.KeyDownImpl);
            this.checkBoxDrowsiness.CheckedChanged += new System.EventHandler(this.checkBox_CheckedChanged);
            // 
            // groupBox4
            // 
            this.groupBox4.Controls.Add(this.groupBox5);
            this.groupBox4.Controls.Add(this.checkBoxVertexWavesShifting);
            this.groupBox4.Controls.Add(this.checkBoxVertexWavesDecreasedL);
            this.groupBox4.Controls.Add(this.checkBoxVertexWavesDecreasedR);
            this.groupBox4.Controls.Add(this.checkBoxAbnormalCycling);
            this.groupBox4.Controls.Add(this.checkBoxSpindlesShifting);
            this.groupBox4.Controls.Add(this.checkBoxSpindlesL);
            this.groupBox4.Controls.Add(this.checkBoxSpindlesR);
            this.groupBox4.Location = new System.Drawing.Point(250, 48);
            this.groupBox4.Name = "groupBox4";
            this.groupBox4.Size = new System.Drawing.Size(192, 336);
            this.groupBox4.TabIndex = 1;
            this.groupBox4.TabStop = false;
            this.groupBox4.Text = "Abnormal Patterns";
            // 
            // groupBox5
            // 
            this.groupBox5.Controls.Add(this.checkBoxDynamicPattern);
            this.groupBox5.Controls.Add(this.checkBoxTraceDiscontinu);
            this.groupBox5.Location = new System.Drawing.Point(13, 246);
            this.groupBox5.Name = "groupBox5";
            this.groupBox5.Size = new System.Drawing.Size(164, 80);
            this.groupBox5.TabIndex = 7;
            this.groupBox5.TabStop = false;
            this.groupBox5.Text = "Newborn Patterns";
            // 
            // checkBoxDynamicPattern
            // 
            this.checkBoxDynamicPattern.Location = new System.Drawing.Point(8, 36);
            this.checkBoxDynamicPattern.Name = "checkBoxDynamicPattern";
            this.checkBoxDynamicPattern.Size = new System.Drawing.Size(144, 16);
            this.checkBoxDynamicPattern.TabIndex = 21;
            this.checkBoxDynamicPattern.Text = "Dynamic Sleep Pattern";
            this.checkBoxDynamicPattern.KeyDown += new System.Windows.Forms.KeyEventHandler(this.KeyDownImpl);
            this.checkBoxDynamicPattern.CheckedChanged += new System.EventHandler(this.checkBox_CheckedChanged);
            // 
            // checkBoxTraceDiscontinu
            // 
            this.checkBoxTraceDiscontinu.Location = new System.Drawing.Point(8, 16);
            this.checkBoxTraceDiscontinu.Name = "checkBoxTraceDiscontinu";
            this.checkBoxTraceDiscontinu.Size = new System.Drawing.Size(144, 16);
            this.checkBoxTraceDiscontinu.TabIndex = 20;
            this.checkBoxTraceDiscontinu.Text = "Trace Discontinuity";
            this.checkBoxTraceDiscontinu.KeyDown += new System.Windows.Forms.KeyEventHandler(this.KeyDownImpl);
            this.checkBoxTraceDiscontinu.CheckedChanged += new System.EventHandler(this.checkBox_CheckedChanged);
            // 
            // checkBoxVertexWavesShifting
            // 
            this.checkBoxVertexWavesShifting.Location = new System.Drawing.Point(15, 88);
            this.checkBoxVertexWavesShifting.Name = "checkBoxVertexWavesShifting";
            this.checkBoxVertexWavesShifting.Size = new System.Drawing.Size(161, 16);
            this.checkBoxVertexWavesShifting.TabIndex = 16;
            this.checkBoxVertexWavesShifting.Text = "Vertex Waves Shifting";
            this.checkBoxVertexWavesShifting.KeyDown += new System.Windows.Forms.KeyEventHandler(this.KeyDownImpl);
            this.checkBoxVertexWavesShifting.CheckedChanged += new System.EventHandler(this.checkBox_CheckedChanged);
            // 
            // checkBoxVertexWavesDecreasedL
            // 
            this.checkBoxVertexWavesDecreasedL.Location = new System.Drawing.Point(15, 68);
            this.checkBoxVertexWavesDecreasedL.Name = "checkBoxVertexWavesDecreasedL";
            this.checkBoxVertexWavesDecreasedL.Size = new System.Drawing.Size(161, 16);
            this.checkBoxVertexWavesDecreasedL.TabIndex = 15;
            this.checkBoxVertexWavesDecreasedL.Text = "Vertex Waves L<R";
            this.checkBoxVertexWavesDecreasedL.KeyDown += new System.Windows.Forms.KeyEventHandler(this.KeyDownImpl);
            this.checkBoxVertexWavesDecreasedL.CheckedChanged += new System.EventHandler(this.checkBox_CheckedChanged);
            // 
            // checkBoxVertexWavesDecreasedR
            // 
            this.checkBoxVertexWavesDecreasedR.Location = new System.Drawing.Point(15, 48);
            this.checkBoxVertexWavesDecreasedR.Name = "checkBoxVertexWavesDecreasedR";
            this.checkBoxVertexWavesDecreasedR.Size = new System.Drawing.Size(161, 16);
            this.checkBoxVertexWavesDecreasedR.TabIndex = 14;
            this.checkBoxVertexWavesDecreasedR.Text = "Vertex Waves R<L";
            this.checkBoxVertexWavesDecreasedR.KeyDown += new System.Windows.Forms.KeyEventHandler(this.KeyDownImpl);
            this.checkBoxVertexWavesDecreasedR.CheckedChanged += new System.EventHandler(this.checkBox_CheckedChanged);
            // 
            // checkBoxAbnormalCycling
            // 
            this.checkBoxAbnormalCycling.Location = new System.Drawing.Point(15, 22);
            this.checkBoxAbnormalCycling.Name = "checkBoxAbnormalCycling";
            this.checkBoxAbnormalCycling.Size = new System.Drawing.Size(161, 16);
            this.checkBoxAbnormalCycling.TabIndex = 13;
            this.checkBoxAbnormalCycling.Text = "Abnormal Cycling";
            this.checkBoxAbnormalCycling.KeyDown += new System.Windows.Forms.KeyEventHandler(this.KeyDownImpl);
            this.checkBoxAbnormalCycling.CheckedChanged += new System.EventHandler(this.checkBox_CheckedChanged);
            // 
            // checkBoxSpindlesShifting
            // 
            this.checkBoxSpindlesShifting.Location = new System.Drawing.Point(15, 154);
            this.checkBoxSpindlesShifting.Name = "checkBoxSpindlesShifting";
            this.checkBoxSpindlesShifting.Size = new System.Drawing.Size(161, 16);
            this.checkBoxSpindlesShifting.TabIndex = 19;
            this.checkBoxSpindlesShifting.Text = "Sleep Spidles Shifting";
            this.checkBoxSpindlesShifting.KeyDown += new System.Windows.Forms.KeyEventHandler(this.KeyDownImpl);
            this.checkBoxSpindlesShifting.CheckedChanged += new System.EventHandler(this.checkBox_CheckedChanged);
            // 
            // checkBoxSpindlesL
            // 
            this.checkBoxSpindlesL.Location = new System.Drawing.Point(15, 134);
            this.checkBoxSpindlesL.Name = "checkBoxSpindlesL";
            this.checkBoxSpindlesL.Size = new System.Drawing.Size(161, 16);
            this.checkBoxSpindlesL.TabIndex = 18;
            this.checkBoxSpindlesL.Text = "Sleep Spindles L>R";
            this.checkBoxSpindlesL.KeyDown += new System.Windows.Forms.KeyEventHandler(this.KeyDownImpl);
            this.checkBoxSpindlesL.CheckedChanged += new System.EventHandler(this.checkBox_CheckedChanged);
            // 
            // checkBoxSpindlesR
            // 
            this.checkBoxSpindlesR.Location = new System.Drawing.Point(15, 114);
            this.checkBoxSpindlesR.Name = "checkBoxSpindlesR";
            this.checkBoxSpindlesR.Size = new System.Drawing.Size(161, 16);
            this.checkBoxSpindlesR.TabIndex = 17;
            this.checkBoxSpindlesR.Text = "Sleep Spindles R>L";
            this.checkBoxSpindlesR.KeyDown += new System.Windows.Forms.KeyEventHandler(this.KeyDownImpl);
            this.checkBoxSpindlesR.CheckedChanged += new System.EventHandler(this.checkBox_CheckedChanged);
            // 
            // FormSleep
            // 
            this.Controls.Add(this.groupBox4);
            this.Controls.Add(this.groupBox1);
            this.Controls.Add(this.LabelAlpha);
            this.Name = "FormSleep";
            this.Size = new System.Drawing.Size(469, 497);
            this.groupBox1.ResumeLayout(false);
            this.groupBox3.ResumeLayout(false);
            this.groupBox2.ResumeLayout(false);
            this.groupBox4.ResumeLayout(false);
            this.groupBox5.ResumeLayout(false);
            this.ResumeLayout(false);

		}
		#endregion

        public bool OnShow ()
        {
            // Runs on every show, so the newborn boxes follow the current age.
            RefreshNewBorn();

            // All6 has TabIndex 0 in the first group, so keyboard entry and Enter navigation start
            // from it.
            this.ActiveControl = checkBoxAll6;
            this.ActiveControl.Focus() ;

            return false;
        }

        public void OnChangeControl (
            Control sender )
        {
        }

        /// <summary>
        /// Attached to the KeyDown event of every check box, so Enter advances from whichever box
        /// has focus.
        /// </summary>
        public void KeyDownImpl ( System.Object sender, System.Windows.Forms.KeyEventArgs e )
        {
            // Enter with no modifier moves to the next tab stop and never wraps. Past the last
            // control, the editor is told to leave the form instead.
            if ( e.KeyCode == System.Windows.Forms.Keys.Enter && e.Modifiers == 0 )
            {
                // The arguments mean forward, tab stops only, nested children included and no
                // wrap. SelectNextControl returns false only when no later tab stop exists, and
                // that is the case that hands control back to the editor.
                if ( ! this.SelectNextControl( this.ActiveControl, true, true, true, false) && m_ParentEditor != null )
                    m_ParentEditor.LastControlLeave();
            }
        }
    
        /// <summary>
        /// May be null. The handlers check it before they report a change.
        /// </summary>
        private TaskEditorImpl m_ParentEditor;

		#region Construction
 
		/// <summary>
		/// InitializeComponent wires the CheckedChanged and KeyDown handlers but sets no Checked
		/// values, so no handler runs before m_ParentEditor is assigned.
		/// </summary>
		public FormSleep(TaskEditorImpl editor)
		{
			// Required for Windows Form Designer support
			InitializeComponent();
            // A null editor is accepted. The handlers then update only the boxes, and
            // RefreshNewBorn leaves the newborn boxes untouched.
            m_ParentEditor = editor;
 
		}

		#endregion

        #region FormSleep Members

        void EnableAll6FieldsEvents ( bool enable )
        {
            // Calls must come in pairs, false and then true. A second += without a matching -=
            // attaches the handler twice, so each change would be handled twice.
            if ( enable )
            {
                // These are the same handlers InitializeComponent attached, so after a
                // false-then-true pair each of the seven boxes again has exactly one handler.
                checkBoxAll6.CheckedChanged             += new System.EventHandler ( this.checkBoxAll6_CheckedChanged );
                checkBoxSleep.CheckedChanged            += new System.EventHandler ( this.checkBox_CheckedChanged );
                checkBoxDrowsiness.CheckedChanged       += new System.EventHandler ( this.checkBox_CheckedChanged );
                checkBoxCentralSlow.CheckedChanged      += new System.EventHandler ( this.checkBox_CheckedChanged );
                checkBoxVertexWaves.CheckedChanged      += new System.EventHandler ( this.checkBox_CheckedChanged );
                checkBoxKComplexes.CheckedChanged       += new System.EventHandler ( this.checkBox_CheckedChanged );
                checkBoxSpindles.CheckedChanged         += new System.EventHandler ( this.checkBox_CheckedChanged );
            }
            else
            {
                // Each -= removes one delegate with the same target and method. Removing one that
                // is not attached does nothing.
                checkBoxAll6.CheckedChanged             -= new System.EventHandler ( this.checkBoxAll6_CheckedChanged );
                checkBoxSleep.CheckedChanged            -= new System.EventHandler ( this.checkBox_CheckedChanged );
                checkBoxDrowsiness.CheckedChanged       -= new System.EventHandler ( this.checkBox_CheckedChanged );
                checkBoxCentralSlow.CheckedChanged      -= new System.EventHandler ( this.checkBox_CheckedChanged );
                checkBoxVertexWaves.CheckedChanged      -= new System.EventHandler ( this.checkBox_CheckedChanged );
                checkBoxKComplexes.CheckedChanged       -= new System.EventHandler ( this.checkBox_CheckedChanged );
                checkBoxSpindles.CheckedChanged         -= new System.EventHandler ( this.checkBox_CheckedChanged );
            }
        }

        void SetCheckedAll6Fields(bool bCheckedAll6)
        {
            // The six handlers are detached so that setting the boxes neither recomputes All6
            // partway through nor reports each box on its own. Only the All6 change reaches the
            // editor.
            EnableAll6FieldsEvents(false);

            checkBoxSleep.Checked     = bCheckedAll6;
            checkBoxDrowsiness.Checked    = bCheckedAll6;
            checkBoxCentralSlow.Checked  = bCheckedAll6;
            checkBoxVertexWaves.Checked  = bCheckedAll6;
            checkBoxKComplexes.Checked     = bCheckedAll6;
            checkBoxSpindles.Checked   = bCheckedAll6;

            EnableAll6FieldsEvents(true);
        }

        void SetupCheckBoxAll6()
        {
            // Detached while All6 is recomputed, because its handler rewrites all six boxes.
            // Example: with all six checked, unchecking Spindles turns All6 off; with the handler
            // attached, the other five would be unchecked too.
            checkBoxAll6.CheckedChanged             -= new System.EventHandler ( this.checkBoxAll6_CheckedChanged );
            checkBoxAll6.Checked                    = checkBoxDrowsiness.Checked && checkBoxSleep.Checked && checkBoxCentralSlow.Checked &&
                                                            checkBoxVertexWaves.Checked && checkBoxKComplexes.Checked && checkBoxSpindles.Checked;
            // Reattaching after the single -= keeps the handler count at one. Only the assignment
            // above, which runs while the handler is detached, escapes
            // checkBoxAll6_CheckedChanged.
            checkBoxAll6.CheckedChanged             += new System.EventHandler ( this.checkBoxAll6_CheckedChanged );
        }

        public void RefreshFromParams ( EditorSleepParams sleepParams )
        {
            // Only All6 and the six boxes are detached here. Changes to the other boxes still run
            // checkBox_CheckedChanged during the load.
            EnableAll6FieldsEvents(false);

            // Each of these boxes whose value changes still calls checkBox_CheckedChanged, and the
            // editor hears about it. For the six All6 boxes the handler is detached, so they load
            // silently.
            checkBoxDrowsiness.Checked              = sleepParams.DrowsinessPresent;
            checkBoxSleep.Checked                   = sleepParams.SleepPresent;
            checkBoxCentralSlow.Checked             = sleepParams.CentralSlow;
            checkBoxPOSTs.Checked                   = sleepParams.POSTs;
            checkBoxVertexWaves.Checked             = sleepParams.VertexWaves;
            checkBoxKComplexes.Checked              = sleepParams.KComplexes;
            checkBoxSpindles.Checked                = sleepParams.Spindles;
            checkBoxSpindlesL.Checked               = sleepParams.SpindlesL;
            checkBoxSpindlesR.Checked               = sleepParams.SpindlesR;
            checkBoxSpindlesShifting.Checked        = sleepParams.SpindlesShifting;
            checkBoxVertexWavesDecreasedL.Checked   = sleepParams.VertexWavesDecreasedL;
            checkBoxVertexWavesDecreasedR.Checked   = sleepParams.VertexWavesDecreasedR;
            checkBoxVertexWavesShifting.Checked     = sleepParams.VertexWavesShifting;
            checkBoxHypnogogic.Checked              = sleepParams.Hypnogogic;
            checkBoxHypnopompic.Checked             = sleepParams.Hypnopompic;
            checkBoxDeltaBrushes.Checked            = sleepParams.DeltaBrushes;
            checkBoxAbnormalCycling.Checked         = sleepParams.AbnormalCycling;
            checkBoxTraceAlternant.Checked          = sleepParams.TraceAlternant;
            checkBoxActiveSleep.Checked             = sleepParams.ActiveSleep;
            checkBoxTraceDiscontinu.Checked         = sleepParams.TraceDiscontinu;
            // The DynamicPattern box takes its value from the Dysmature param, not from a param of
            // its own name.
            checkBoxDynamicPattern.Checked          = sleepParams.Dysmature;

            // Set directly, because its handler is detached and would otherwise overwrite the six
            // loaded values.
            checkBoxAll6.Checked                    = checkBoxDrowsiness.Checked && checkBoxSleep.Checked && checkBoxCentralSlow.Checked &&
                                                            checkBoxVertexWaves.Checked && checkBoxKComplexes.Checked && checkBoxSpindles.Checked;
            EnableAll6FieldsEvents(true);
        }

        public void RefreshNewBorn()
        {
            // Without an editor there is no age to read, so the newborn boxes keep their current
            // values and enabled state.
            if (m_ParentEditor == null)
                return;
            // Worked cases: 0.1 and 0.25 give newborn, so the boxes are enabled and their values
            // kept; 0.3 or 0 give not newborn, so the boxes are cleared and disabled.
            double months = m_ParentEditor.EegReport.EditorID.Params.Age.ToYears();
            // Newborn means a value in (0, 0.25] from ToYears. Zero or a negative value counts as
            // not newborn.
            bool bNewborn = months <= 0.25 && months > 0;

            // The boxes are cleared before they are disabled. Their handlers stay attached, so
            // each cleared box is reported to the editor.
            if ( ! bNewborn )
            {
                checkBoxDeltaBrushes.Checked = false;
                checkBoxTraceAlternant.Checked = false;
                checkBoxActiveSleep.Checked = false;
                checkBoxTraceDiscontinu.Checked = false;
                checkBoxDynamicPattern.Checked = false;
            }

            // For a newborn the boxes are only re-enabled, and any values loaded earlier stay as
            // they were.
            checkBoxDeltaBrushes.Enabled    = bNewborn;
            checkBoxTraceAlternant.Enabled  = bNewborn;
            checkBoxActiveSleep.Enabled     = bNewborn;
            checkBoxTraceDiscontinu.Enabled = bNewborn;
            checkBoxDynamicPattern.Enabled  = bNewborn;
        }

        /// <summary>
        /// Shared CheckedChanged handler for every box except All6. It keeps All6 in step and then
        /// reports the change.
        /// </summary>
        void checkBox_CheckedChanged(object sender, EventArgs e)
        {
            // The sender is matched by Name, not by reference, so two controls with equal names
            // would be treated alike.
            string name = ((Control)sender).Name;

            // Only the six boxes covered by All6 can change its state. The senders are matched by
            // Name.
            if (   name == checkBoxDrowsiness.Name || name == checkBoxSleep.Name || name == checkBoxCentralSlow.Name
                || name == checkBoxVertexWaves.Name || name == checkBoxKComplexes.Name || name == checkBoxSpindles.Name
                )
                SetupCheckBoxAll6();

            // If SetupCheckBoxAll6 has just flipped All6, that flip is not reported, because its
            // handler was detached. The editor hears only about the box in sender.
            if (m_ParentEditor != null)
            {
                CheckBox checkBox = sender as CheckBox;
                m_ParentEditor.AddParamsFromFormIfDifferent(checkBox);
            }
        }

        private void checkBoxAll6_CheckedChanged(object sender, EventArgs e)
        {
            // Rewrites the six boxes to match All6, including unchecking all of them when All6 is
            // cleared.
            SetCheckedAll6Fields(checkBoxAll6.Checked);

            // Example: with three of the six boxes checked, checking All6 checks the other three
            // without reporting them one by one. This call then reports All6 alone.
            if (m_ParentEditor != null)
            {
                CheckBox checkBox = sender as CheckBox;
                m_ParentEditor.AddParamsFromFormIfDifferent(checkBox);
            }
        }



        #endregion
    }
}
