/*
 * Presents sleep findings in an EEG report as checkboxes in a normal and an abnormal column, each
 * with a newborn subgroup. Every tick change goes through checkBox_CheckedChanged, which keeps the
 * "All these 6" box in step with its six findings. Once Initialize has supplied the editor, it
 * also asks the editor to Compare the changed box and enables Done. KeyDownImpl moves focus along
 * a fixed Enter chain, passing over the newborn groups when they are disabled and ending with
 * LastControlLeave on the editor. The task buttons forward Done, Next, Prev and Undo to the report
 * control's task array, which SetupButtons attaches.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using EEGServices;
using EEGControls;

namespace EEGTasks
{
	public class FormSleep : System.Windows.Forms.UserControl, EEGReportControl.IEditorsForm, EEGReportControl.ITaskForm 
	{
		/// <summary>
		/// Docked at the bottom; its click events are wired in InitializeComponent, but its
		/// EegReportControl stays null until SetupButtons assigns one.
		/// </summary>
		private EEGControls.ControlTaskButtons m_TaskButtons;
		public System.Windows.Forms.ImageList imageList1; 
		private Label LabelAlpha;
		private System.ComponentModel.IContainer components;
		private GroupBox groupBox1;
		/// <summary>
		/// Not a finding of its own: ticking or unticking it sets the six boxes in groupBox2, and
		/// SetupCheckBoxAll6 recomputes it from those six.
		/// </summary>
		public CheckBox checkBoxAll6;
		public CheckBox checkBoxHypnopompic;
		public CheckBox checkBoxHypnogogic;
		public CheckBox checkBoxPOSTs;
		private GroupBox groupBox2;
		public CheckBox checkBoxSpindles;
		public CheckBox checkBoxKComplexes;
		public CheckBox checkBoxVertexWaves;
		public CheckBox checkBoxCentralSlow;
		public CheckBox checkBoxSleep;
		public CheckBox checkBoxDrowsiness;
		private GroupBox groupBox3;
		public CheckBox checkBoxActiveSleep;
		public CheckBox checkBoxTraceAlternant;
		public CheckBox checkBoxDeltaBrushes;
		private GroupBox groupBox4;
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
		/// Set only by Initialize; each dereference in this class checks it for null first.
		/// </summary>
		private EEGServices.EditorImpl m_ParentDoc;


		public FormSleep()
		{
			InitializeComponent();
		}
		/// <summary>
		/// components owns imageList1, so disposing it releases the image list; the child controls
		/// are disposed by the base UserControl.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if( components != null ) components.Dispose();
			}
			base.Dispose( disposing );
		}

		#region Component Designer generated code
		/// <summary>
		/// Every checkbox gets KeyDownImpl for Enter navigation; checkBoxAll6 alone gets its own
		/// CheckedChanged handler, and all the others share checkBox_CheckedChanged.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(FormSleep));
			this.m_TaskButtons = new EEGControls.ControlTaskButtons();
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
			// m_TaskButtons
			// 
			this.m_TaskButtons.DoneEnabled = true;
			this.m_TaskButtons.Dock = System.Windows.Forms.DockStyle.Bottom;
			this.m_TaskButtons.EegReportControl = null;
			this.m_TaskButtons.Location = new System.Drawing.Point(0, 457);
			this.m_TaskButtons.Name = "m_TaskButtons";
			this.m_TaskButtons.Size = new System.Drawing.Size(469, 40);
			this.m_TaskButtons.TabIndex = 2;
			this.m_TaskButtons.UndoEnabled = true;
			this.m_TaskButtons.PrevClicked += new System.EventHandler(this.m_TaskButtons_PrevClicked);
			this.m_TaskButtons.UndoClicked += new System.EventHandler(this.m_TaskButtons_UndoClicked);
			this.m_TaskButtons.NextClicked += new System.EventHandler(this.m_TaskButtons_NextClicked);
			this.m_TaskButtons.DoneClicked += new System.EventHandler(this.m_TaskButtons_DoneClicked);
			// 
			// imageList1
			// 
			this.imageList1.ImageSize = new System.Drawing.Size(16, 16);
			this.imageList1.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageList1.ImageStream")));
			this.imageList1.TransparentColor = System.Drawing.Color.Transparent;
			// 
			// LabelAlpha
			// 
			this.LabelAlpha.BackColor = System.Drawing.Color.FromArgb(((System.Byte)(128)), ((System.Byte)(255)), ((System.Byte)(255)));
			this.LabelAlpha.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this.LabelAlpha.Dock = System.Windows.Forms.DockStyle.Top;
			this.LabelAlpha.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Bold);
			this.LabelAlpha.ImeMode = System.Windows.Forms.ImeMode.NoControl;
			this.LabelAlpha.Location = new System.Drawing.Point(0, 0);
			this.LabelAlpha.Name = "LabelAlpha";
			this.LabelAlpha.Size = new System.Drawing.Size(469, 24);
			this.LabelAlpha.TabIndex = 3;
			this.LabelAlpha.Text = "Sleep:";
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
			this.checkBoxActiveSleep.TabIndex = 2;
			this.checkBoxActiveSleep.Text = "Active Sleep";
			this.checkBoxActiveSleep.KeyDown += new System.Windows.Forms.KeyEventHandler(this.KeyDownImpl);
			this.checkBoxActiveSleep.CheckedChanged += new System.EventHandler(this.checkBox_CheckedChanged);
			// 
			// checkBoxTraceAlternant
			// 
			this.checkBoxTraceAlternant.Location = new System.Drawing.Point(8, 36);
			this.checkBoxTraceAlternant.Name = "checkBoxTraceAlternant";
			this.checkBoxTraceAlternant.Size = new System.Drawing.Size(144, 16);
			this.checkBoxTraceAlternant.TabIndex = 1;
			this.checkBoxTraceAlternant.Text = "Trace Alternant";
			this.checkBoxTraceAlternant.KeyDown += new System.Windows.Forms.KeyEventHandler(this.KeyDownImpl);
			this.checkBoxTraceAlternant.CheckedChanged += new System.EventHandler(this.checkBox_CheckedChanged);
			// 
			// checkBoxDeltaBrushes
			// 
			this.checkBoxDeltaBrushes.Location = new System.Drawing.Point(8, 16);
			this.checkBoxDeltaBrushes.Name = "checkBoxDeltaBrushes";
			this.checkBoxDeltaBrushes.Size = new System.Drawing.Size(144, 16);
			this.checkBoxDeltaBrushes.TabIndex = 0;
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
			this.checkBoxHypnopompic.TabIndex = 4;
			this.checkBoxHypnopompic.Text = "Hypnopompic Hypersynchrony";
			this.checkBoxHypnopompic.KeyDown += new System.Windows.Forms.KeyEventHandler(this.KeyDownImpl);
			this.checkBoxHypnopompic.CheckedChanged += new System.EventHandler(this.checkBox_CheckedChanged);
			// 
			// checkBoxHypnogogic
			// 
			this.checkBoxHypnogogic.Location = new System.Drawing.Point(15, 204);
			this.checkBoxHypnogogic.Name = "checkBoxHypnogogic";
			this.checkBoxHypnogogic.Size = new System.Drawing.Size(177, 16);
			this.checkBoxHypnogogic.TabIndex = 3;
			this.checkBoxHypnogogic.Text = "Hypnogogic Hypersynchrony";
			this.checkBoxHypnogogic.KeyDown += new System.Windows.Forms.KeyEventHandler(this.KeyDownImpl);
			this.checkBoxHypnogogic.CheckedChanged += new System.EventHandler(this.checkBox_CheckedChanged);
			// 
			// checkBoxPOSTs
			// 
			this.checkBoxPOSTs.Location = new System.Drawing.Point(15, 184);
			this.checkBoxPOSTs.Name = "checkBoxPOSTs";
			this.checkBoxPOSTs.Size = new System.Drawing.Size(177, 16);
			this.checkBoxPOSTs.TabIndex = 2;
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
			this.checkBoxSpindles.TabIndex = 5;
			this.checkBoxSpindles.Text = "Sleep Spindles";
			this.checkBoxSpindles.KeyDown += new System.Windows.Forms.KeyEventHandler(this.KeyDownImpl);
			this.checkBoxSpindles.CheckedChanged += new System.EventHandler(this.checkBox_CheckedChanged);
			// 
			// checkBoxKComplexes
			// 
			this.checkBoxKComplexes.Location = new System.Drawing.Point(8, 92);
			this.checkBoxKComplexes.Name = "checkBoxKComplexes";
			this.checkBoxKComplexes.Size = new System.Drawing.Size(144, 16);
			this.checkBoxKComplexes.TabIndex = 4;
			this.checkBoxKComplexes.Text = "Sleep K Complexes";
			this.checkBoxKComplexes.KeyDown += new System.Windows.Forms.KeyEventHandler(this.KeyDownImpl);
			this.checkBoxKComplexes.CheckedChanged += new System.EventHandler(this.checkBox_CheckedChanged);
			// 
			// checkBoxVertexWaves
			// 
			this.checkBoxVertexWaves.Location = new System.Drawing.Point(8, 72);
			this.checkBoxVertexWaves.Name = "checkBoxVertexWaves";
			this.checkBoxVertexWaves.Size = new System.Drawing.Size(144, 16);
			this.checkBoxVertexWaves.TabIndex = 3;
			this.checkBoxVertexWaves.Text = "Sleep Vertex Waves";
			this.checkBoxVertexWaves.KeyDown += new System.Windows.Forms.KeyEventHandler(this.KeyDownImpl);
			this.checkBoxVertexWaves.CheckedChanged += new System.EventHandler(this.checkBox_CheckedChanged);
			// 
			// checkBoxCentralSlow
			// 
			this.checkBoxCentralSlow.Location = new System.Drawing.Point(8, 52);
			this.checkBoxCentralSlow.Name = "checkBoxCentralSlow";
			this.checkBoxCentralSlow.Size = new System.Drawing.Size(144, 16);
			this.checkBoxCentralSlow.TabIndex = 2;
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
			this.checkBoxDrowsiness.TabIndex = 0;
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
			this.checkBoxDynamicPattern.TabIndex = 1;
			this.checkBoxDynamicPattern.Text = "Dynamic Sleep Pattern";
			this.checkBoxDynamicPattern.KeyDown += new System.Windows.Forms.KeyEventHandler(this.KeyDownImpl);
			this.checkBoxDynamicPattern.CheckedChanged += new System.EventHandler(this.checkBox_CheckedChanged);
			// 
			// checkBoxTraceDiscontinu
			// 
			this.checkBoxTraceDiscontinu.Location = new System.Drawing.Point(8, 16);
			this.checkBoxTraceDiscontinu.Name = "checkBoxTraceDiscontinu";
			this.checkBoxTraceDiscontinu.Size = new System.Drawing.Size(144, 16);
			this.checkBoxTraceDiscontinu.TabIndex = 0;
			this.checkBoxTraceDiscontinu.Text = "Trace Discontinuity";
			this.checkBoxTraceDiscontinu.KeyDown += new System.Windows.Forms.KeyEventHandler(this.KeyDownImpl);
			this.checkBoxTraceDiscontinu.CheckedChanged += new System.EventHandler(this.checkBox_CheckedChanged);
			// 
			// checkBoxVertexWavesShifting
			// 
			this.checkBoxVertexWavesShifting.Location = new System.Drawing.Point(15, 88);
			this.checkBoxVertexWavesShifting.Name = "checkBoxVertexWavesShifting";
			this.checkBoxVertexWavesShifting.Size = new System.Drawing.Size(161, 16);
			this.checkBoxVertexWavesShifting.TabIndex = 3;
			this.checkBoxVertexWavesShifting.Text = "Vertex Waves Shifting";
			this.checkBoxVertexWavesShifting.KeyDown += new System.Windows.Forms.KeyEventHandler(this.KeyDownImpl);
			this.checkBoxVertexWavesShifting.CheckedChanged += new System.EventHandler(this.checkBox_CheckedChanged);
			// 
			// checkBoxVertexWavesDecreasedL
			// 
			this.checkBoxVertexWavesDecreasedL.Location = new System.Drawing.Point(15, 68);
			this.checkBoxVertexWavesDecreasedL.Name = "checkBoxVertexWavesDecreasedL";
			this.checkBoxVertexWavesDecreasedL.Size = new System.Drawing.Size(161, 16);
			this.checkBoxVertexWavesDecreasedL.TabIndex = 2;
			this.checkBoxVertexWavesDecreasedL.Text = "Vertex Waves L<R";
			this.checkBoxVertexWavesDecreasedL.KeyDown += new System.Windows.Forms.KeyEventHandler(this.KeyDownImpl);
			this.checkBoxVertexWavesDecreasedL.CheckedChanged += new System.EventHandler(this.checkBox_CheckedChanged);
			// 
			// checkBoxVertexWavesDecreasedR
			// 
			this.checkBoxVertexWavesDecreasedR.Location = new System.Drawing.Point(15, 48);
			this.checkBoxVertexWavesDecreasedR.Name = "checkBoxVertexWavesDecreasedR";
			this.checkBoxVertexWavesDecreasedR.Size = new System.Drawing.Size(161, 16);
			this.checkBoxVertexWavesDecreasedR.TabIndex = 1;
			this.checkBoxVertexWavesDecreasedR.Text = "Vertex Waves R<L";
			this.checkBoxVertexWavesDecreasedR.KeyDown += new System.Windows.Forms.KeyEventHandler(this.KeyDownImpl);
			this.checkBoxVertexWavesDecreasedR.CheckedChanged += new System.EventHandler(this.checkBox_CheckedChanged);
			// 
			// checkBoxAbnormalCycling
			// 
			this.checkBoxAbnormalCycling.Location = new System.Drawing.Point(15, 22);
			this.checkBoxAbnormalCycling.Name = "checkBoxAbnormalCycling";
			this.checkBoxAbnormalCycling.Size = new System.Drawing.Size(161, 16);
			this.checkBoxAbnormalCycling.TabIndex = 0;
			this.checkBoxAbnormalCycling.Text = "Abnormal Cycling";
			this.checkBoxAbnormalCycling.KeyDown += new System.Windows.Forms.KeyEventHandler(this.KeyDownImpl);
			this.checkBoxAbnormalCycling.CheckedChanged += new System.EventHandler(this.checkBox_CheckedChanged);
			// 
			// checkBoxSpindlesShifting
			// 
			this.checkBoxSpindlesShifting.Location = new System.Drawing.Point(15, 154);
			this.checkBoxSpindlesShifting.Name = "checkBoxSpindlesShifting";
			this.checkBoxSpindlesShifting.Size = new System.Drawing.Size(161, 16);
			this.checkBoxSpindlesShifting.TabIndex = 6;
			this.checkBoxSpindlesShifting.Text = "Sleep Spidles Shifting";
			this.checkBoxSpindlesShifting.KeyDown += new System.Windows.Forms.KeyEventHandler(this.KeyDownImpl);
			this.checkBoxSpindlesShifting.CheckedChanged += new System.EventHandler(this.checkBox_CheckedChanged);
			// 
			// checkBoxSpindlesL
			// 
			this.checkBoxSpindlesL.Location = new System.Drawing.Point(15, 134);
			this.checkBoxSpindlesL.Name = "checkBoxSpindlesL";
			this.checkBoxSpindlesL.Size = new System.Drawing.Size(161, 16);
			this.checkBoxSpindlesL.TabIndex = 5;
			this.checkBoxSpindlesL.Text = "Sleep Spindles L>R";
			this.checkBoxSpindlesL.KeyDown += new System.Windows.Forms.KeyEventHandler(this.KeyDownImpl);
			this.checkBoxSpindlesL.CheckedChanged += new System.EventHandler(this.checkBox_CheckedChanged);
			// 
			// checkBoxSpindlesR
			// 
			this.checkBoxSpindlesR.Location = new System.Drawing.Point(15, 114);
			this.checkBoxSpindlesR.Name = "checkBoxSpindlesR";
			this.checkBoxSpindlesR.Size = new System.Drawing.Size(161, 16);
			this.checkBoxSpindlesR.TabIndex = 4;
			this.checkBoxSpindlesR.Text = "Sleep Spindles R>L";
			this.checkBoxSpindlesR.KeyDown += new System.Windows.Forms.KeyEventHandler(this.KeyDownImpl);
			this.checkBoxSpindlesR.CheckedChanged += new System.EventHandler(this.checkBox_CheckedChanged);
			// 
			// FormSleep
			// 
			this.Controls.Add(this.groupBox4);
			this.Controls.Add(this.groupBox1);
			this.Controls.Add(this.m_TaskButtons);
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

		#region ITaskForm
		public bool OnShow()
		{
			// Focus starts on checkBoxAll6, the first item in the Enter chain.
			ActiveControl = checkBoxAll6;
			return false;
		}
		/// <summary>
		/// Hands focus to whichever control the caller passes, so outside code can place the cursor
		/// on this panel.
		/// </summary>
		public void OnChangeControl(Control sender)
		{
			ActiveControl = sender;
		}

		public void KeyDownImpl(object sender, KeyEventArgs e)
		{
			// Enter with Shift, Ctrl or Alt is ignored and falls through to the default key
			// handling.
			if(e.KeyCode == Keys.Enter && e.Modifiers == Keys.None)
			{
				// The chain goes by the active control's name, not by sender, so any renamed box
				// drops out of the Enter order.
				Control sendControl = ActiveControl;
				String strSendControlName= sendControl.Name;
				// The order runs down the normal column, then its newborn group, then the abnormal
				// column, matching the on-screen layout rather than TabIndex.
				switch(strSendControlName)
				{
					case "checkBoxAll6":
						checkBoxDrowsiness.Select();
						return;
					case "checkBoxDrowsiness":
						checkBoxSleep.Select();
						return;
					case "checkBoxSleep":
						checkBoxCentralSlow.Select();
						return;
					case "checkBoxCentralSlow":
						checkBoxVertexWaves.Select();
						return;
					case "checkBoxVertexWaves":
						checkBoxKComplexes.Select();
						return;
					case "checkBoxKComplexes":
						checkBoxSpindles.Select();
						return;
					case "checkBoxSpindles":
						checkBoxPOSTs.Select();
						return;
					case "checkBoxPOSTs":
						checkBoxHypnogogic.Select();
						return;
					case "checkBoxHypnogogic":
						checkBoxHypnopompic.Select();
						return;
					case "checkBoxHypnopompic":
						// NewBorn disables all newborn boxes together, so a disabled Delta Brushes
						// means the whole newborn group is skipped and focus jumps to the abnormal
						// column.
						if (checkBoxDeltaBrushes.Enabled)
							checkBoxDeltaBrushes.Select();
						else
							checkBoxAbnormalCycling.Select();
						return;
					case "checkBoxDeltaBrushes":
						checkBoxTraceAlternant.Select();
						return;
					case "checkBoxTraceAlternant":
						checkBoxActiveSleep.Select();
						return;
					case "checkBoxActiveSleep":
						checkBoxAbnormalCycling.Select();
						return;
					case "checkBoxAbnormalCycling":
						checkBoxVertexWavesDecreasedR.Select();
						return;
					case "checkBoxVertexWavesDecreasedR":
						checkBoxVertexWavesDecreasedL.Select();
						return;
					case "checkBoxVertexWavesDecreasedL":
						checkBoxVertexWavesShifting.Select();
						return;
					case "checkBoxVertexWavesShifting":
						checkBoxSpindlesR.Select();
						return;
					case "checkBoxSpindlesR":
						checkBoxSpindlesL.Select();
						return;
					case "checkBoxSpindlesL":
						checkBoxSpindlesShifting.Select();
						return;
					case "checkBoxSpindlesShifting":
						// When the newborn boxes are disabled, this is the end of the chain and
						// focus goes back to the editor.
						if (checkBoxTraceDiscontinu.Enabled)
							checkBoxTraceDiscontinu.Select();
						else if (m_ParentDoc != null)
							m_ParentDoc.LastControlLeave();
						return;
					case "checkBoxTraceDiscontinu":
						checkBoxDynamicPattern.Select();
						return;
					case "checkBoxDynamicPattern":
						// The last box hands focus back to the editor instead of wrapping; without
						// a parent document Enter does nothing here.
						if (m_ParentDoc != null)
							m_ParentDoc.LastControlLeave();
						return;
				}
			}
		}
		#endregion

		#region Implementation
		/// <summary>
		/// Exposes the button strip so callers can reach the same control that SetupButtons and
		/// EnableDoneButton adjust.
		/// </summary>
		public EEGControls.ControlTaskButtons TaskButtons { get {return m_TaskButtons;}}
		public EEGServices.EditorImpl ParentDoc {get {return m_ParentDoc;}}
		/// <summary>
		/// Next and More are hidden and Undo disabled for this panel; Done is always shown. Adjust
		/// must run after the visibility changes so the buttons are laid out again.
		/// </summary>
		public void SetupButtons(EEGControls.EegReportControl eegReportControl)
		{
			EEGControls.ControlTaskButtons buttons = m_TaskButtons;
			buttons.EegReportControl = eegReportControl;
			Button button;
			// Prev is not touched here, so it keeps whatever state ControlTaskButtons gives it by
			// default.
			button = buttons[EEGReportControl.TTaskButtons.More];
			button.Visible=false;
			button = buttons[EEGReportControl.TTaskButtons.Next];
			button.Visible=false;
			button = buttons[EEGReportControl.TTaskButtons.Undo];
			button.Enabled=false;
			button = buttons[EEGReportControl.TTaskButtons.Done];
			button.Visible=true;
			button.Enabled=true;
			buttons.Adjust();
		}
		public void EnableDoneButton(bool enabled)
		{
			EEGControls.ControlTaskButtons buttons = m_TaskButtons;
			Button button;
			button = buttons[EEGReportControl.TTaskButtons.Done];
			// Done is made visible again here as well, so any change that marks the report also
			// brings back a hidden Done button.
			button.Visible=true;
			button.Enabled=enabled;
		}

		/// <summary>
		/// This panel has no combo boxes, so no name matches.
		/// </summary>
		public EEGControls.DBComboBox GetComboByCboName(String cboName)
		{
			return null;
		}

		/// <summary>
		/// Until this is called, m_ParentDoc is null and checkbox changes are neither compared nor
		/// enable Done.
		/// </summary>
		public void Initialize(EEGServices.EditorImpl pParentDoc)
		{
			m_ParentDoc = pParentDoc;
		}


		#region private methods
		/// <summary>
		/// Sets exactly the six boxes inside groupBox2; POSTs and the two hypersynchrony boxes
		/// share the Normal Patterns group but are left alone.
		/// </summary>
		private void SetCheckedAll6Fields(bool bCheckedAll6)
		{
			checkBoxDrowsiness.Checked = bCheckedAll6;
			checkBoxSleep.Checked = bCheckedAll6;
			checkBoxCentralSlow.Checked = bCheckedAll6;
			checkBoxVertexWaves.Checked = bCheckedAll6;
			checkBoxKComplexes.Checked = bCheckedAll6;
			checkBoxSpindles.Checked = bCheckedAll6;
		}

		private void SetupCheckBoxAll6()
		{
			// Detach the handler while syncing, or setting Checked would fire
			// checkBoxAll6_CheckedChanged and overwrite all six boxes. Example: unticking Spindles
			// alone would untick the other five too.
			checkBoxAll6.CheckedChanged -= new System.EventHandler(this.checkBoxAll6_CheckedChanged);
			// The box is ticked only when all six findings are ticked; any one unticked clears it
			// without touching the rest.
			checkBoxAll6.Checked =
				checkBoxDrowsiness.Checked &&
				checkBoxSleep.Checked &&
				checkBoxCentralSlow.Checked &&
				checkBoxVertexWaves.Checked &&
				checkBoxKComplexes.Checked &&
				checkBoxSpindles.Checked;
			// The handler is reattached whatever the result, so the next user click on
			// checkBoxAll6 still fans out to the six boxes.
			checkBoxAll6.CheckedChanged += new System.EventHandler(this.checkBoxAll6_CheckedChanged);
		}
		#endregion
		#endregion
		/// <summary>
		/// Write-only; nothing here reads back the newborn state, which lives only in the Enabled
		/// flags of the five boxes.
		/// </summary>
		public bool NewBorn
		{
			set
			{
				// Clear before disabling so a record switched to not newborn keeps no newborn
				// findings that the user can no longer untick.
				if (!value)
				{
					// Each box that actually changes raises checkBox_CheckedChanged, so after
					// Initialize these clears are also compared and enable Done.
					checkBoxDeltaBrushes.Checked = false;
					checkBoxTraceAlternant.Checked = false;
					checkBoxActiveSleep.Checked = false;
					checkBoxTraceDiscontinu.Checked = false;
					checkBoxDynamicPattern.Checked = false;
				}
				// Setting true only re-enables the boxes; their checked state is left as it was.
				checkBoxDeltaBrushes.Enabled = value;
				checkBoxTraceAlternant.Enabled = value;
				checkBoxActiveSleep.Enabled = value;
				checkBoxTraceDiscontinu.Enabled = value;
				checkBoxDynamicPattern.Enabled = value;
			}
		}

		#region Callbacks
		/// <summary>
		/// These handlers need SetupButtons to have run first; until then EegReportControl is null.
		/// </summary>
		private void m_TaskButtons_DoneClicked(object sender, System.EventArgs e)
		{
			// Done, Next, Prev and Undo all act on the report control's shared task array rather
			// than on this panel.
			m_TaskButtons.EegReportControl.TasksArray.Done();
		}

		private void m_TaskButtons_NextClicked(object sender, System.EventArgs e)
		{
			m_TaskButtons.EegReportControl.TasksArray.Next();

		}

		private void m_TaskButtons_PrevClicked(object sender, System.EventArgs e)
		{
			m_TaskButtons.EegReportControl.TasksArray.Prev();
		}

		private void m_TaskButtons_UndoClicked(object sender, System.EventArgs e)
		{
			m_TaskButtons.EegReportControl.TasksArray.Undo();
		}

		private void checkBox_CheckedChanged(object sender, System.EventArgs e)
		{
			// The hard cast relies on this handler being attached only to CheckBox controls, as
			// InitializeComponent does.
			string strCbName = ((System.Windows.Forms.CheckBox)sender).Name;
			// Only the six findings covered by checkBoxAll6 resync it; the other boxes leave it
			// alone.
			if (strCbName == checkBoxDrowsiness.Name ||
				strCbName == checkBoxSleep.Name ||
				strCbName == checkBoxCentralSlow.Name ||
				strCbName == checkBoxVertexWaves.Name ||
				strCbName == checkBoxKComplexes.Name ||
				strCbName == checkBoxSpindles.Name)
				SetupCheckBoxAll6();

			// Compare and the Done button wait for Initialize; before that, changes made while
			// building the form update the ticks only.
			if (m_ParentDoc != null)
			{
				// The box name is the key handed to the editor's Compare.
				CheckBox combo = sender as CheckBox;
				m_ParentDoc.Compare(combo.Name);
				EnableDoneButton(true);
			}
		}

		private void checkBoxAll6_CheckedChanged(object sender, System.EventArgs e)
		{
			// Each assignment raises checkBox_CheckedChanged, which calls SetupCheckBoxAll6 and
			// Compare for every one of the six boxes whose state actually changes.
			SetCheckedAll6Fields(checkBoxAll6.Checked);
			// By now the handler for the last changed box has recomputed checkBoxAll6 to match the
			// six. Midway it can be cleared briefly: ticking it with all six unticked makes the
			// Drowsiness handler set it false until the sixth box is ticked.
			if (m_ParentDoc != null)
			{
				CheckBox combo = sender as CheckBox;
				// Done is not enabled directly here; the handlers of the six boxes do that when a
				// box changes.
				m_ParentDoc.Compare(combo.Name);
			}
		}

		#endregion
		}
}
