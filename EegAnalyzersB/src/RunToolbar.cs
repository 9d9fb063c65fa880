/*
 * A Windows Forms toolbar control that lays out a row of custom buttons beside a one-panel status
 * bar and forwards each button click to an assigned EegAnalyzer. The displayed run state comes
 * only from outside, through SetRunState. That method relabels and recolours the Run button,
 * enables or disables Home, Reset and Step, and rewrites the status panel text. The constructor
 * builds the controls, captures the Run button's starting colours, then shows the Reset state so
 * later Reset calls can restore those colours. The public properties expose the child controls to
 * the designer and to owning code.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Resources;

using EegControls;

namespace EegAnalyzersB {
    /// <summary>
    /// Hides this type from COM even if the assembly is COM-visible.
    /// </summary>
    [System.Runtime.InteropServices.ComVisible(false)]
    public class RunToolbar : System.Windows.Forms.UserControl {
        /// <summary>
        /// The buttons are 75 pixels wide and docked Left, so they read Home, Reset, Run, Step,
        /// Setup, Preview, Print, Help, matching their designer locations 0 to 525 in 75-pixel
        /// steps.
        /// </summary>
        private EegControls.CustomButton btHome;
        private EegControls.CustomButton btReset;
        private EegControls.CustomButton btRun;
        private EegControls.CustomButton btStep;
        private EegControls.CustomButton btSetup;
        private EegControls.CustomButton btPrint;
        private EegControls.CustomButton btPrintPreview;
        /// <summary>
        /// The status bar is not docked but anchored Top, Bottom and Right at x 620 in the 744-wide
        /// control, so it keeps to the right edge while the buttons stack from the left.
        /// </summary>
        private System.Windows.Forms.StatusBar statusBar;
        private System.Windows.Forms.StatusBarPanel statusBarPanelStatus;
        private EegControls.CustomButton btHelp;
        private System.ComponentModel.Container components = null;

        /// <summary>
        /// This must be assigned before any button is clicked, because every click handler calls
        /// through it.
        /// </summary>
        EegAnalyzer		m_eegAnalyzer;
        /// <summary>
        /// The setter stores the reference with no check, so a null value makes the next button
        /// click throw NullReferenceException.
        /// </summary>
        public EegAnalyzer EegAnalyzer {
            get { return m_eegAnalyzer; }
            set { m_eegAnalyzer = value; }
        }

        /// <summary>
        /// Each button setter swaps only the field: the new button is not added to Controls and
        /// gets no Click handler, yet SetRunState and HideReviewOnlyControls then act on the new
        /// object.
        /// </summary>
        [System.ComponentModel.Category("Buttons")]
        [System.ComponentModel.Description("ButtonReset access.")]
        public EegControls.CustomButton ButtonReset {
            get { return btReset; }
            set { btReset = value; }
        }

        [System.ComponentModel.Category("Buttons")]
        [System.ComponentModel.Description("ButtonRun access.")]
        public EegControls.CustomButton ButtonRun {
            get { return btRun; }
            set { btRun = value; }
        }

        [System.ComponentModel.Category("Buttons")]
        [System.ComponentModel.Description("ButtonStep access.")]
        public EegControls.CustomButton ButtonStep
        {
            get { return btStep; }
            set { btStep = value; }
        }

        [System.ComponentModel.Category("Buttons")]
        [System.ComponentModel.Description("ButtonPrint access.")]
        public EegControls.CustomButton ButtonPrint
        {
            get { return btPrint; }
            set { btPrint = value; }
        }

        [System.ComponentModel.Category("Buttons")]
        [System.ComponentModel.Description("ButtonStep access.")]
        public EegControls.CustomButton ButtonSetup
        {
            get { return btSetup; }
            set { btSetup = value; }
        }

        [System.ComponentModel.Category("Buttons")]
        [System.ComponentModel.Description("ButtonPrintPreview access.")]
        public EegControls.CustomButton ButtonPrintPreview
        {
            get { return btPrintPreview; }
            set { btPrintPreview = value; }
        }

        [System.ComponentModel.Category("Buttons")]
        [System.ComponentModel.Description("ButtonHome access.")]
        public EegControls.CustomButton ButtonHome
        {
            get { return btHome; }
            set { btHome = value; }
        }

        [System.ComponentModel.Category("Buttons")]
        [System.ComponentModel.Description("ButtonHelp access.")]
        public EegControls.CustomButton ButtonHelp
        {
            get { return btHelp; }
            set { btHelp = value; }
        }

        /// <summary>
        /// SetRunState writes its text to whatever panel this field holds, which need not be the
        /// panel inside statusBar.Panels once the setter is used.
        /// </summary>
        [System.ComponentModel.Category("Infoline")]
        [System.ComponentModel.Description("Status info line.")]
        public System.Windows.Forms.StatusBarPanel StatusPanel {
            get { return statusBarPanelStatus; }
            set { statusBarPanelStatus = value; }
        }

        [System.ComponentModel.Category("Infoline")]
        [System.ComponentModel.Description("Status bar.")]
        public System.Windows.Forms.StatusBar StatusBar {
            get { return statusBar; }
            set { statusBar = value; }
        }

        /// <summary>
        /// Colours restored on the Run button on Reset. The constructor copies them from the light
        /// colours set in InitializeComponent.
        /// </summary>
        private Color btRunInnerColor1 = Control.DefaultForeColor;
        private Color btRunInnerColor2 = Control.DefaultForeColor;

        public RunToolbar() {
            InitializeComponent();
            // Read before the SetRunState call below, so the stored pair is the designer's pale
            // colours and never the green Running pair.
            btRunInnerColor1 = btRun.InnerColor1;
            btRunInnerColor2 = btRun.InnerColor2;
            // This must follow InitializeComponent, which creates the buttons and status panel. It
            // also replaces the designer's "Running" status text with "Reset".
            SetRunState(RunAnalyzerState.Reset);
        }
        /// <summary>
        /// Child components are disposed only on the disposing path; the finalizer path leaves
        /// managed objects alone and runs only base cleanup.
        /// </summary>
        protected override void Dispose(bool disposing) {
            if (disposing) {
                if (components != null) {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        #region HideReviewOnlyControls
        /// <summary>
        /// Step and Home are only hidden here. SetRunState still changes their Enabled state.
        /// </summary>
        public void HideReviewOnlyControls() {
            // Invisible docked controls take no layout space, so the remaining Left-docked buttons
            // close up toward the left edge.
            btStep.Visible = false;
            btHome.Visible = false;
		}
		#endregion

        #region Toolbar Display Controls
        /// <summary>
        /// The Run button's text names its next action: "Pause" while running, "Resume" while
        /// paused and "Run" after a reset. Home, Reset and Step are disabled only while running.
        /// Any other state value leaves the toolbar unchanged.
        /// </summary>
        public void SetRunState(RunAnalyzerState state) {
            // Example sequence Reset, Running, Paused, Reset: the Run text goes Run, Pause,
            // Resume, Run; colours go stored, green, green, stored; Home, Reset and Step go
            // enabled, disabled, enabled, enabled.
            switch (state) {
                case RunAnalyzerState.Running:
                    // Running and Paused share the same green pair, so only the button text and
                    // the status line tell these two states apart.
                    btRun.InnerColor1 = Color.LightGreen;
                    btRun.InnerColor2 = Color.Honeydew;
                    btRun.Text = "Pause";
                    // Setup, Preview, Print and Help are never touched here, so they stay enabled
                    // in every state.
                    btHome.Enabled = false;
                    btReset.Enabled = false;
                    btStep.Enabled = false;
                    statusBarPanelStatus.Text = "Analyzer state: Running";
                    break;
                case RunAnalyzerState.Reset:
                    // Only Reset restores the stored colours; Running and Paused both use the
                    // green pair.
                    btRun.InnerColor1 = btRunInnerColor1;
                    btRun.InnerColor2 = btRunInnerColor2;
                    btRun.Text = "Run";
                    btHome.Enabled = true;
                    btReset.Enabled = true;
                    btStep.Enabled = true;
                    statusBarPanelStatus.Text = "Analyzer state: Reset";
                    break;
                case RunAnalyzerState.Paused:
                    btRun.InnerColor1 = Color.LightGreen;
                    btRun.InnerColor2 = Color.Honeydew;
                    btRun.Text = "Resume";
                    btHome.Enabled = true;
                    btReset.Enabled = true;
                    btStep.Enabled = true;
                    statusBarPanelStatus.Text = "Analyzer state: Paused";
                    break;
            }
		}

        #endregion

        #region Component Designer generated code
        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent() 
        {
            this.btHome = new EegControls.CustomButton();
            this.btReset = new EegControls.CustomButton();
            this.btRun = new EegControls.CustomButton();
            this.btStep = new EegControls.CustomButton();
            this.btSetup = new EegControls.CustomButton();
            this.btPrint = new EegControls.CustomButton();
            this.btPrintPreview = new EegControls.CustomButton();
            this.btHelp = new EegControls.CustomButton();
            this.statusBar = new System.Windows.Forms.StatusBar();
            this.statusBarPanelStatus = new System.Windows.Forms.StatusBarPanel();
            ((System.ComponentModel.ISupportInitialize)(this.statusBarPanelStatus)).BeginInit();
            this.SuspendLayout();
            // 
            // btHome
            // 
            this.btHome.AdjustImageLocation = new System.Drawing.Point(0, 0);
            this.btHome.BtnShape = ((EegControls.enumType.BtnShape)(0));
            this.btHome.BtnStyle = ((EegControls.enumType.BtnStyle)(3));
            this.btHome.Cursor = System.Windows.Forms.Cursors.Arrow;
            this.btHome.Dock = System.Windows.Forms.DockStyle.Left;
            this.btHome.InnerColor1 = System.Drawing.Color.FromArgb(((System.Byte)(250)), ((System.Byte)(250)), ((System.Byte)(248)));
            this.btHome.InnerColor2 = System.Drawing.Color.FromArgb(((System.Byte)(240)), ((System.Byte)(240)), ((System.Byte)(234)));
            this.btHome.Location = new System.Drawing.Point(0, 0);
            this.btHome.Name = "btHome";
            this.btHome.Size = new System.Drawing.Size(75, 24);
            this.btHome.TabIndex = 0;
            this.btHome.Text = "Home";
            this.btHome.Click += new System.EventHandler(this.btHome_Click);
            // 
            // btReset
            // 
            this.btReset.AdjustImageLocation = new System.Drawing.Point(0, 0);
            this.btReset.BtnShape = ((EegControls.enumType.BtnShape)(0));
            this.btReset.BtnStyle = ((EegControls.enumType.BtnStyle)(3));
            this.btReset.Cursor = System.Windows.Forms.Cursors.Arrow;
            this.btReset.Dock = System.Windows.Forms.DockStyle.Left;
            this.btReset.InnerColor1 = System.Drawing.Color.FromArgb(((System.Byte)(250)), ((System.Byte)(250)), ((System.Byte)(248)));
            this.btReset.InnerColor2 = System.Drawing.Color.FromArgb(((System.Byte)(240)), ((System.Byte)(240)), ((System.Byte)(234)));
            this.btReset.Location = new System.Drawing.Point(75, 0);
            this.btReset.Name = "btReset";
            this.btReset.Size = new System.Drawing.Size(75, 24);
            this.btReset.TabIndex = 1;
            this.btReset.Text = "Reset";
            this.btReset.Click += new System.EventHandler(this.btReset_Click);
            // 
            // btRun
            // 
            this.btRun.AdjustImageLocation = new System.Drawing.Point(0, 0);
            this.btRun.BtnShape = ((EegControls.enumType.BtnShape)(0));
            this.btRun.BtnStyle = ((EegControls.enumType.BtnStyle)(3));
            this.btRun.Cursor = System.Windows.Forms.Cursors.Arrow;
            this.btRun.Dock = System.Windows.Forms.DockStyle.Left;
            this.btRun.InnerColor1 = System.Drawing.Color.FromArgb(((System.Byte)(250)), ((System.Byte)(250)), ((System.Byte)(248)));
            this.btRun.InnerColor2 = System.Drawing.Color.FromArgb(((System.Byte)(240)), ((System.Byte)(240)), ((System.Byte)(234)));
            this.btRun.Location = new System.Drawing.Point(150, 0);
            this.btRun.Name = "btRun";
            this.btRun.Size = new System.Drawing.Size(75, 24);
            this.btRun.TabIndex = 2;
            this.btRun.Text = "Run";
            this.btRun.Click += new System.EventHandler(this.btRun_Click);
            // 
            // btStep
            // 
            this.btStep.AdjustImageLocation = new System.Drawing.Point(0, 0);
            this.btStep.BtnShape = ((EegControls.enumType.BtnShape)(0));
            this.btStep.BtnStyle = ((EegControls.enumType.BtnStyle)(3));
            this.btStep.Cursor = System.Windows.Forms.Cursors.Arrow;
            this.btStep.Dock = System.Windows.Forms.DockStyle.Left;
            this.btStep.InnerColor1 = System.Drawing.Color.FromArgb(((System.Byte)(250)), ((System.Byte)(250)), ((System.Byte)(248)));
            this.btStep.InnerColor2 = System.Drawing.Color.FromArgb(((System.Byte)(240)), ((System.Byte)(240)), ((System.Byte)(234)));
            this.btStep.Location = new System.Drawing.Point(225, 0);
            this.btStep.Name = "btStep";
            this.btStep.Size = new System.Drawing.Size(75, 24);
            this.btStep.TabIndex = 3;
            this.btStep.Text = "Step";
            this.btStep.Click += new System.EventHandler(this.btStep_Click);
            // 
            // btSetup
            // 
            this.btSetup.AdjustImageLocation = new System.Drawing.Point(0, 0);
            this.btSetup.BtnShape = ((EegControls.enumType.BtnShape)(0));
            this.btSetup.BtnStyle = ((EegControls.enumType.BtnStyle)(3));
            this.btSetup.Cursor = System.Windows.Forms.Cursors.Arrow;
            this.btSetup.Dock = System.Windows.Forms.DockStyle.Left;
            this.btSetup.InnerColor1 = System.Drawing.Color.FromArgb(((System.Byte)(250)), ((System.Byte)(250)), ((System.Byte)(248)));
            this.btSetup.InnerColor2 = System.Drawing.Color.FromArgb(((System.Byte)(240)), ((System.Byte)(240)), ((System.Byte)(234)));
            this.btSetup.Location = new System.Drawing.Point(300, 0);
            this.btSetup.Name = "btSetup";
            this.btSetup.Size = new System.Drawing.Size(75, 24);
            this.btSetup.TabIndex = 4;
            this.btSetup.Text = "Setup...";
            this.btSetup.Click += new System.EventHandler(this.btSetup_Click);
            // 
            // btPrint
            // 
            this.btPrint.AdjustImageLocation = new System.Drawing.Point(0, 0);
            this.btPrint.BtnShape = ((EegControls.enumType.BtnShape)(0));
            this.btPrint.BtnStyle = ((EegControls.enumType.BtnStyle)(3));
            this.btPrint.Cursor = System.Windows.Forms.Cursors.Arrow;
            this.btPrint.Dock = System.Windows.Forms.DockStyle.Left;
            this.btPrint.InnerColor1 = System.Drawing.Color.FromArgb(((System.Byte)(250)), ((System.Byte)(250)), ((System.Byte)(248)));
            this.btPrint.InnerColor2 = System.Drawing.Color.FromArgb(((System.Byte)(240)), ((System.Byte)(240)), ((System.Byte)(234)));
            this.btPrint.Location = new System.Drawing.Point(450, 0);
            this.btPrint.Name = "btPrint";
            this.btPrint.Size = new System.Drawing.Size(75, 24);
            this.btPrint.TabIndex = 6;
            this.btPrint.Text = "Print";
            this.btPrint.Click += new System.EventHandler(this.btPrint_Click);
            // 
            // btPrintPreview
            // 
            this.btPrintPreview.AdjustImageLocation = new System.Drawing.Point(0, 0);
            this.btPrintPreview.BtnShape = ((EegControls.enumType.BtnShape)(0));
            this.btPrintPreview.BtnStyle = ((EegControls.enumType.BtnStyle)(3));
            this.btPrintPreview.Cursor = System.Windows.Forms.Cursors.Arrow;
            this.btPrintPreview.Dock = System.Windows.Forms.DockStyle.Left;
            this.btPrintPreview.InnerColor1 = System.Drawing.Color.FromArgb(((System.Byte)(250)), ((System.Byte)(250)), ((System.Byte)(248)));
            this.btPrintPreview.InnerColor2 = System.Drawing.Color.FromArgb(((System.Byte)(240)), ((System.Byte)(240)), ((System.Byte)(234)));
            this.btPrintPreview.Location = new System.Drawing.Point(375, 0);
            this.btPrintPreview.Name = "btPrintPreview";
            this.btPrintPreview.Size = new System.Drawing.Size(75, 24);
            this.btPrintPreview.TabIndex = 5;
            this.btPrintPreview.Text = "Preview";
            this.btPrintPreview.Click += new System.EventHandler(this.btPrintPreview_Click);
            // 
            // btHelp
            // 
            this.btHelp.AdjustImageLocation = new System.Drawing.Point(0, 0);
            this.btHelp.BtnShape = ((EegControls.enumType.BtnShape)(0));
            this.btHelp.BtnStyle = ((EegControls.enumType.BtnStyle)(3));
            this.btHelp.Cursor = System.Windows.Forms.Cursors.Arrow;
            this.btHelp.Dock = System.Windows.Forms.DockStyle.Left;
            this.btHelp.InnerColor1 = System.Drawing.Color.FromArgb(((System.Byte)(250)), ((System.Byte)(250)), ((System.Byte)(248)));
            this.btHelp.InnerColor2 = System.Drawing.Color.FromArgb(((System.Byte)(240)), ((System.Byte)(240)), ((System.Byte)(234)));
            this.btHelp.Location = new System.Drawing.Point(525, 0);
            this.btHelp.Name = "btHelp";
            this.btHelp.Size = new System.Drawing.Size(75, 24);
            this.btHelp.TabIndex = 7;
            this.btHelp.Text = "Help";
            this.btHelp.Click += new System.EventHandler(this.btHelp_Click);
            // 
            // statusBar
            // 
            this.statusBar.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) | System.Windows.Forms.AnchorStyles.Right)));
            this.statusBar.Dock = System.Windows.Forms.DockStyle.None;
            this.statusBar.Location = new System.Drawing.Point(620, 0);
            this.statusBar.Name = "statusBar";
            this.statusBar.Panels.AddRange(new System.Windows.Forms.StatusBarPanel[] {
            this.statusBarPanelStatus});
            this.statusBar.ShowPanels = true;
            this.statusBar.Size = new System.Drawing.Size(122, 22);
            this.statusBar.SizingGrip = false;
            this.statusBar.TabIndex = 8;
            // 
            // statusBarPanelStatus
            // 
            this.statusBarPanelStatus.Alignment = System.Windows.Forms.HorizontalAlignment.Right;
            this.statusBarPanelStatus.AutoSize = System.Windows.Forms.StatusBarPanelAutoSize.Spring;
            this.statusBarPanelStatus.Name = "statusBarPanelStatus";
            this.statusBarPanelStatus.Style = System.Windows.Forms.StatusBarPanelStyle.Text;
            this.statusBarPanelStatus.Text = "Analyzer state: Running";
            this.statusBarPanelStatus.ToolTipText = "Analyzer state";
            this.statusBarPanelStatus.Width = 122;
            // 
            // RunToolbar
            // 
            this.Controls.Add(this.statusBar);
            this.Controls.Add(this.btHelp);
            this.Controls.Add(this.btPrint);
            this.Controls.Add(this.btPrintPreview);
            this.Controls.Add(this.btSetup);
            this.Controls.Add(this.btStep);
            this.Controls.Add(this.btRun);
            this.Controls.Add(this.btReset);
            this.Controls.Add(this.btHome);
            this.Name = "RunToolbar";
            this.Size = new System.Drawing.Size(744, 24);
            ((System.ComponentModel.ISupportInitialize)(this.statusBarPanelStatus)).EndInit();
            this.ResumeLayout(false);
        }
        #endregion

        #region Button Events
        /// <summary>
        /// The click handlers never call SetRunState, so the displayed state changes only when
        /// SetRunState is called from outside.
        /// </summary>
        private void btReset_Click(object sender, System.EventArgs e) {
            m_eegAnalyzer.ResetClick();
		}

        private void btRun_Click(object sender, System.EventArgs e) {
            // Run stays enabled in all three states, and no state is passed along, so whether a
            // click means run, pause or resume is left to the analyzer.
            m_eegAnalyzer.RunClick();
		}

        private void btStep_Click(object sender, System.EventArgs e) {
            // SetRunState disables Step while Running, so by its rules this fires only in the
            // Reset or Paused state.
            m_eegAnalyzer.StepClick();
		}

        private void btPrint_Click(object sender, System.EventArgs e) {
			m_eegAnalyzer.PrintClick();
		}

        private void btPrintPreview_Click(object sender, System.EventArgs e) {
			m_eegAnalyzer.PrintPreviewClick();
		}

        private void btSetup_Click(object sender, System.EventArgs e) {
			m_eegAnalyzer.SetupClick();
		}

        private void btHome_Click(object sender, System.EventArgs e) {
			// Like Step, Home is disabled while Running and may also be hidden by
			// HideReviewOnlyControls, in which case it cannot be clicked.
			m_eegAnalyzer.HomeClick();
		}

        private void btHelp_Click(object sender, System.EventArgs e)
        {
            // Help is never disabled by SetRunState, so this call can arrive while the analyzer is
            // running.
            m_eegAnalyzer.HelpClick();
        }

        #endregion
    }
}
