/*
 * Shows an EEG report as editable rich text and lets the user regenerate, accept, archive and
 * print it. RefreshReport loads an RTF template into the text box and fills each label with
 * patient parameters and the generated report sections. Accepting reads the possibly edited text
 * back into per-section fields, and Archive copies those fields into the DerivativesGenerator
 * before archiving. Printing pages through the text box's FormatRange, with m_nFirstChar carrying
 * the position from one page to the next. m_bTextChanged is set by every text change, cleared by
 * Accept and Regenerate, and decides through SetupEditorToolbar whether Accept is enabled.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.Drawing.Printing;
using System.IO;

namespace EEGReportControl.Controls
{
	public class FormEEGReport : System.Windows.Forms.Form
	{
		/// <summary>
		/// Owning control; supplies EegReport, the reader-change dialog and the archive call used
		/// by every button handler.
		/// </summary>
		private EegReportControl m_EegReportControl;
		/// <summary>
		/// True from any TextChanged event, including the edits RefreshReport makes itself, until
		/// Accept or Regenerate clears it.
		/// </summary>
		private bool m_bTextChanged;
		private System.Windows.Forms.Button buttonRegenerate;
		private System.Windows.Forms.Button buttonAccept;
		private System.Windows.Forms.Button buttonPrint;
		private System.Windows.Forms.Button buttonClose;
        internal System.Windows.Forms.ImageList imageList1;
		private System.Windows.Forms.StatusBar statusBar1;
		private System.Windows.Forms.StatusBarPanel statusBarFirstReader;
		private System.Windows.Forms.StatusBarPanel statusBarSecondReader;
		private System.Windows.Forms.Button buttonArchive;
		private System.Windows.Forms.Button buttonChangeReaders;
		private EEGReportControl.Controls.RichTextBoxEx textBoxEEGReport;
		private System.Windows.Forms.ToolTip toolTip1;
		private System.Windows.Forms.PrintDialog printDialog1;
		private System.Drawing.Font m_PrintFont;
		/// <summary>
		/// Character index where the next printed page starts; BeginPrint resets it and each
		/// PrintPage advances it.
		/// </summary>
		private int m_nFirstChar;
		private System.Drawing.Printing.PrintDocument printDocument1;
		private System.Windows.Forms.StatusBarPanel statusBarInstitution;
        private System.ComponentModel.IContainer components;

		/// <summary>
		/// Stripped from both ends of generated section text before it is inserted: CR, LF, the
		/// U+0007 character, tab and space.
		/// </summary>
		static private char[] s_charsToTrim = { '\r', '\n', '\u0007', '\t', ' ' };

		/// <summary>
		/// Section texts parsed from the editor by Accept and written back to the generator by
		/// Archive; each non-empty one ends with "\r\n\r\n".
		/// </summary>
		private string m_Findings = "";
		private string m_Conclusion = "";
		private string m_Comment = "";
		private string m_Comparison = "";
		/// <summary>
		/// Accept always sets this to empty, because RefreshReport puts free text under FINDINGS
		/// and it comes back as part of m_Findings.
		/// </summary>
		private string m_FreeText = "";

		/// <summary>
		/// Empty until the first RefreshReport creates the template; later refreshes reload the
		/// same RTF file.
		/// </summary>
		private string m_ReportPath = "";

		public FormEEGReport(EegReportControl eegReportControl, bool bReadOnly)
		{
            //
            // Required for Windows Form Designer support
            //
            this.InitializeComponent();

			this.m_EegReportControl = eegReportControl;

			// Only the text is locked; the buttons stay active either way.
			this.textBoxEEGReport.ReadOnly = bReadOnly;
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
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
            System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(FormEEGReport));
            this.buttonRegenerate = new System.Windows.Forms.Button();
            this.buttonArchive = new System.Windows.Forms.Button();
            this.buttonAccept = new System.Windows.Forms.Button();
            this.buttonPrint = new System.Windows.Forms.Button();
            this.buttonClose = new System.Windows.Forms.Button();
            this.imageList1 = new System.Windows.Forms.ImageList(this.components);
            this.statusBar1 = new System.Windows.Forms.StatusBar();
            this.statusBarFirstReader = new System.Windows.Forms.StatusBarPanel();
            this.statusBarSecondReader = new System.Windows.Forms.StatusBarPanel();
            this.statusBarInstitution = new System.Windows.Forms.StatusBarPanel();
            this.buttonChangeReaders = new System.Windows.Forms.Button();
            this.textBoxEEGReport = new EEGReportControl.Controls.RichTextBoxEx();
            this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
            this.printDialog1 = new System.Windows.Forms.PrintDialog();
            this.printDocument1 = new System.Drawing.Printing.PrintDocument();
            ((System.ComponentModel.ISupportInitialize)(this.statusBarFirstReader)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.statusBarSecondReader)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.statusBarInstitution)).BeginInit();
            this.SuspendLayout();
            // 
            // buttonRegenerate
            // 
            this.buttonRegenerate.Anchor = System.Windows.Forms.AnchorStyles.Bottom;
            this.buttonRegenerate.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
            this.buttonRegenerate.Location = new System.Drawing.Point(204, 600);
            this.buttonRegenerate.Name = "buttonRegenerate";
            this.buttonRegenerate.Size = new System.Drawing.Size(96, 24);
            this.buttonRegenerate.TabIndex = 2;
            this.buttonRegenerate.Text = "Regenerate";
            this.toolTip1.SetToolTip(this.buttonRegenerate, "Regenerate Report");
            this.buttonRegenerate.MouseUp += new System.Windows.Forms.MouseEventHandler(this.buttonRegenerate_MouseUp);
            // 
            // buttonArchive
            // 
            this.buttonArchive.Anchor = System.Windows.Forms.AnchorStyles.Bottom;
            this.buttonArchive.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
            this.buttonArchive.Location = new System.Drawing.Point(396, 600);
            this.buttonArchive.Name = "buttonArchive";
            this.buttonArchive.Size = new System.Drawing.Size(80, 24);
            this.buttonArchive.TabIndex = 4;
            this.buttonArchive.Text = "Archive";
            this.toolTip1.SetToolTip(this.buttonArchive, "Archive Report in Data Base");
            this.buttonArchive.MouseUp += new System.Windows.Forms.MouseEventHandler(this.buttonArchive_MouseUp);
            // 
            // buttonAccept
            // 
            this.buttonAccept.Anchor = System.Windows.Forms.AnchorStyles.Bottom;
            this.buttonAccept.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
            this.buttonAccept.Location = new System.Drawing.Point(308, 600);
            this.buttonAccept.Name = "buttonAccept";
            this.buttonAccept.Size = new System.Drawing.Size(80, 24);
            this.buttonAccept.TabIndex = 3;
            this.buttonAccept.Text = "Accept";
            this.toolTip1.SetToolTip(this.buttonAccept, "Accept changes to Report");
            this.buttonAccept.MouseUp += new System.Windows.Forms.MouseEventHandler(this.buttonAccept_MouseUp);
            // 
            // buttonPrint
            // 
            this.buttonPrint.Anchor = System.Windows.Forms.AnchorStyles.Bottom;
            this.buttonPrint.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
            this.buttonPrint.Location = new System.Drawing.Point(484, 600);
            this.buttonPrint.Name = "buttonPrint";
            this.buttonPrint.Size = new System.Drawing.Size(80, 24);
            this.buttonPrint.TabIndex = 5;
            this.buttonPrint.Text = "Print";
            this.toolTip1.SetToolTip(this.buttonPrint, "Print and Export Report");
            this.buttonPrint.MouseUp += new System.Windows.Forms.MouseEventHandler(this.buttonPrint_MouseUp);
            // 
            // buttonClose
            // 
            this.buttonClose.Anchor = System.Windows.Forms.AnchorStyles.Bottom;
            this.buttonClose.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
            this.buttonClose.Location = new System.Drawing.Point(572, 600);
            this.buttonClose.Name = "buttonClose";
            this.buttonClose.Size = new System.Drawing.Size(80, 24);
            this.buttonClose.TabIndex = 6;
            this.buttonClose.Text = "Close";
            this.toolTip1.SetToolTip(this.buttonClose, "Exit Report preview");
            this.buttonClose.MouseUp += new System.Windows.Forms.MouseEventHandler(this.buttonClose_MouseUp);
            // 
            // imageList1
            // 
            this.imageList1.ImageSize = new System.Drawing.Size(16, 16);
            this.imageList1.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageList1.ImageStream")));
            this.imageList1.TransparentColor = System.Drawing.Color.Transparent;
            // 
            // statusBar1
            // 
            this.statusBar1.Location = new System.Drawing.Point(0, 631);
            this.statusBar1.Name = "statusBar1";
            this.statusBar1.Panels.AddRange(new System.Windows.Forms.StatusBarPanel[] {
            this.statusBarFirstReader,
            this.statusBarSecondReader,
            this.statusBarInstitution});
            this.statusBar1.ShowPanels = true;
            this.statusBar1.Size = new System.Drawing.Size(736, 22);
            this.statusBar1.TabIndex = 7;
            this.statusBar1.Text = "statusBar1";
            // 
            // statusBarFirstReader
            // 
            this.statusBarFirstReader.AutoSize = System.Windows.Forms.StatusBarPanelAutoSize.Spring;
            this.statusBarFirstReader.Text = "First report reader:";
            this.statusBarFirstReader.ToolTipText = "First reader for current report";
            this.statusBarFirstReader.Width = 240;
            // 
            // statusBarSecondReader
            // 
            this.statusBarSecondReader.AutoSize = System.Windows.Forms.StatusBarPanelAutoSize.Spring;
            this.statusBarSecondReader.Text = "Second report reader:";
            this.statusBarSecondReader.ToolTipText = "Second reader for current report";
            this.statusBarSecondReader.Width = 240;
            // 
            // statusBarInstitution
            // 
            this.statusBarInstitution.AutoSize = System.Windows.Forms.StatusBarPanelAutoSize.Spring;
            this.statusBarInstitution.Text = "Report institution:";
            this.statusBarInstitution.ToolTipText = "Institution for current report";
            this.statusBarInstitution.Width = 240;
            // 
            // buttonChangeReaders
            // 
            this.buttonChangeReaders.Anchor = System.Windows.Forms.AnchorStyles.Bottom;
            this.buttonChangeReaders.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
            this.buttonChangeReaders.Location = new System.Drawing.Point(84, 600);
            this.buttonChangeReaders.Name = "buttonChangeReaders";
            this.buttonChangeReaders.Size = new System.Drawing.Size(112, 24);
            this.buttonChangeReaders.TabIndex = 1;
            this.buttonChangeReaders.Text = "Change Readers";
            this.toolTip1.SetToolTip(this.buttonChangeReaders, "Change Readers and Institution");
            this.buttonChangeReaders.MouseUp += new System.Windows.Forms.MouseEventHandler(this.buttonChangeReaders_MouseUp);
            // 
            // textBoxEEGReport
            // 
            this.textBoxEEGReport.AcceptsTab = true;
            this.textBoxEEGReport.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.textBoxEEGReport.Location = new System.Drawing.Point(8, 8);
            this.textBoxEEGReport.Name = "textBoxEEGReport";
            this.textBoxEEGReport.Size = new System.Drawing.Size(720, 576);
            this.textBoxEEGReport.TabIndex = 0;
            this.textBoxEEGReport.Text = "";
            this.textBoxEEGReport.TextChanged += new System.EventHandler(this.textBoxEEGReport_TextChanged);
            // 
            // toolTip1
            // 
            this.toolTip1.ShowAlways = true;
            // 
            // printDialog1
            // 
            this.printDialog1.Document = this.printDocument1;
            // 
            // printDocument1
            // 
            this.printDocument1.BeginPrint += new System.Drawing.Printing.PrintEventHandler(this.printDocument1_BeginPrint);
            this.printDocument1.EndPrint += new System.Drawing.Printing.PrintEventHandler(this.printDocument1_EndPrint);
            this.printDocument1.PrintPage += new System.Drawing.Printing.PrintPageEventHandler(this.printDocument1_PrintPage);
            // 
            // FormEEGReport
            // 
            this.AutoScale = false;
            this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
            this.ClientSize = new System.Drawing.Size(736, 653);
            this.Controls.Add(this.textBoxEEGReport);
            this.Controls.Add(this.buttonChangeReaders);
            this.Controls.Add(this.statusBar1);
            this.Controls.Add(this.buttonClose);
            this.Controls.Add(this.buttonPrint);
            this.Controls.Add(this.buttonAccept);
            this.Controls.Add(this.buttonArchive);
            this.Controls.Add(this.buttonRegenerate);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.Name = "FormEEGReport";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Preview and Print EEG Report";
            this.Closing += new System.ComponentModel.CancelEventHandler(this.FormEEGReport_Closing);
            ((System.ComponentModel.ISupportInitialize)(this.statusBarFirstReader)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.statusBarSecondReader)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.statusBarInstitution)).EndInit();
            this.ResumeLayout(false);

        }
		#endregion

		/// <summary>
		/// Returns false only when template creation yields an empty path; otherwise reloads the
		/// file and returns true. Any unaccepted edits in the text box are discarded.
		/// </summary>
		public bool RefreshReport()
		{
			this.textBoxEEGReport.Text = "";

			if ( this.m_ReportPath == "" )
			{
				this.m_ReportPath = m_EegReportControl.EegReport.CreateReportTemplateFile();
				if ( this.m_ReportPath == "" )
				{
					return false;
				}
				// The RTF file loaded is the one beside the returned template path; only the
				// extension differs.
				this.m_ReportPath = Path.ChangeExtension ( this.m_ReportPath, ".rtf");
			}

			// load file
			this.textBoxEEGReport.LoadFile ( this.m_ReportPath, System.Windows.Forms.RichTextBoxStreamType.RichText );

			///////////// fill file
			EEGReportControl.Tasks.DerivativesGenerator derivativesGenerator = m_EegReportControl.EegReport.DerivativesGenerator;

			string strSearch = "";
			// Search start shared by all labels: each lookup begins where the previous label was
			// found, so labels are expected in template order, and a missing label resets it to 0
			// so the next lookup scans the whole text.
			int nElementPosition = 0;

			EEGReportControl.Tasks.EditorID editorID   = m_EegReportControl.EegReport.EditorID;

			strSearch = "EEG Number:";
			nElementPosition = this.textBoxEEGReport.Text.IndexOf( strSearch, nElementPosition);
			if ( nElementPosition != -1 )
			{
				// Example: "EEG Number:" found at index 10 selects index 20, its colon, and
				// replaces it with ": " plus the value, so the label keeps its colon and the value
				// follows after one space.
				this.textBoxEEGReport.Select ( nElementPosition+strSearch.Length - 1 , 1); 
				this.textBoxEEGReport.SelectedText = ": " +editorID.Params.EEGName;
			}
			else
				nElementPosition = 0;

			strSearch = "MedRec:";
			nElementPosition = this.textBoxEEGReport.Text.IndexOf( strSearch, nElementPosition);
			if ( nElementPosition != -1 )
			{
				this.textBoxEEGReport.Select ( nElementPosition+strSearch.Length - 1 , 1); 
				this.textBoxEEGReport.SelectedText = ": " + editorID.Params.MedRecord;
			}
			else 
				nElementPosition = 0;

			strSearch = "Name:";
			nElementPosition = this.textBoxEEGReport.Text.IndexOf( strSearch, nElementPosition);
			if ( nElementPosition != -1 )
			{
				this.textBoxEEGReport.Select ( nElementPosition + strSearch.Length - 1 , 1); 
				this.textBoxEEGReport.SelectedText = ": " + editorID.Params.PatientName;
			}
			else 
				nElementPosition = 0;

			strSearch = "DOB:";
			nElementPosition = this.textBoxEEGReport.Text.IndexOf( strSearch, nElementPosition);
			if ( nElementPosition != -1 )
			{
				this.textBoxEEGReport.Select ( nElementPosition+strSearch.Length - 1 , 1); 
				this.textBoxEEGReport.SelectedText = ": " + editorID.Params.DOB.ToShortDateString();
			}
			else 
				nElementPosition = 0;

			strSearch = "Sex:";
			nElementPosition = this.textBoxEEGReport.Text.IndexOf( strSearch, nElementPosition);
			if ( nElementPosition != -1 )
			{
				this.textBoxEEGReport.Select ( nElementPosition+strSearch.Length - 1 , 1); 
				this.textBoxEEGReport.SelectedText = ": " + editorID.Params.Sex.ToString();
			}
			else 
				nElementPosition = 0;

			strSearch = "Test Date:";
			nElementPosition = this.textBoxEEGReport.Text.IndexOf( strSearch, nElementPosition);
			if ( nElementPosition != -1 )
			{
				this.textBoxEEGReport.Select ( nElementPosition+strSearch.Length - 1 , 1); 
				this.textBoxEEGReport.SelectedText = ": " + editorID.Params.EEGDateTime.ToShortDateString();
			}
			else
				nElementPosition = 0;

			strSearch = "Report Date:";
			nElementPosition = this.textBoxEEGReport.Text.IndexOf( strSearch, nElementPosition);
			if ( nElementPosition != -1 )
			{
				this.textBoxEEGReport.Select ( nElementPosition+strSearch.Length - 1 , 1); 
				this.textBoxEEGReport.SelectedText = ": " + editorID.Params.DateModified.ToShortDateString();
			}
			else 
				nElementPosition = 0;

			strSearch = "Age:";
			nElementPosition = this.textBoxEEGReport.Text.IndexOf( strSearch, nElementPosition);
			if ( nElementPosition != -1 )
			{
				// Chooses the age format: 12 years gives "12 years"; 1 to 9 years uses the "yr"
				// and "mo" form with both numbers; under a year with 3 or more months gives e.g.
				// "5 months"; anything younger gives the ToDays() count, e.g. "20 days".
				string age = "";
				if ( editorID.Params.Age.Years >= 10 )
				{
					age = editorID.Params.Age.Years.ToString() + " years";
				} 
				else if ( ( editorID.Params.Age.Years >= 1 ) )
				{
					age = editorID.Params.Age.Years.ToString() + " yr" + 
						editorID.Params.Age.Months.ToString() + " mo";
				} 
				else if ( editorID.Params.Age.Months >= 3 )
				{
					age = editorID.Params.Age.Months.ToString () + " months";
				} 
				else
				{
					age = ( editorID.Params.Age.ToDays() ).ToString() + " days";
				}
				this.textBoxEEGReport.Select ( nElementPosition+strSearch.Length - 1 , 1); 
				this.textBoxEEGReport.SelectedText = ": " + age;
			}
			else 
				nElementPosition = 0;

			strSearch = "Location:";
			nElementPosition = this.textBoxEEGReport.Text.IndexOf( strSearch, nElementPosition);
			if ( nElementPosition != -1 )
			{
				this.textBoxEEGReport.Select ( nElementPosition+strSearch.Length - 1 , 1); 
				this.textBoxEEGReport.SelectedText = ": " + editorID.Params.Location;
			}
			else 
				nElementPosition = 0;

			strSearch = "Account:";
			nElementPosition = this.textBoxEEGReport.Text.IndexOf( strSearch, nElementPosition);
			if ( nElementPosition != -1 )
			{
				this.textBoxEEGReport.Select ( nElementPosition+strSearch.Length - 1 , 1); 
				this.textBoxEEGReport.SelectedText = ": " + editorID.Params.Account;
			}
			else 
				nElementPosition = 0;

			strSearch = "Sedation:";
			nElementPosition = this.textBoxEEGReport.Text.IndexOf( strSearch, nElementPosition);
			if ( nElementPosition != -1 )
			{
				this.textBoxEEGReport.Select ( nElementPosition + strSearch.Length - 1 , 1); 
				this.textBoxEEGReport.SelectedText = ": " + editorID.Params.Sedation;
			}
			else 
				nElementPosition = 0;

			strSearch = "Alertness:";
			nElementPosition = this.textBoxEEGReport.Text.IndexOf( strSearch, nElementPosition);
			if ( nElementPosition != -1 )
			{
				this.textBoxEEGReport.Select ( nElementPosition + strSearch.Length - 1 , 1); 
				this.textBoxEEGReport.SelectedText = ": " + editorID.Params.Alertness;
			}
			else 
				nElementPosition = 0;

			strSearch = "Activation:";
			nElementPosition = this.textBoxEEGReport.Text.IndexOf( strSearch, nElementPosition);
			if ( nElementPosition != -1 )
			{
				this.textBoxEEGReport.Select ( nElementPosition + strSearch.Length - 1 , 1); 
				this.textBoxEEGReport.SelectedText = ": " + editorID.Params.Activation;
			}
			else 
				nElementPosition = 0;

			strSearch = "Indication:";
			nElementPosition = this.textBoxEEGReport.Text.IndexOf( strSearch, nElementPosition);
			if ( nElementPosition != -1 )
			{
				this.textBoxEEGReport.Select ( nElementPosition + strSearch.Length - 1 , 1); 
				this.textBoxEEGReport.SelectedText = ": " + editorID.Params.Indication;
			}
			else 
				nElementPosition = 0;

			strSearch = "Technical:";
			nElementPosition = this.textBoxEEGReport.Text.IndexOf( strSearch, nElementPosition);
			if ( nElementPosition != -1 )
			{
				this.textBoxEEGReport.Select ( nElementPosition + strSearch.Length - 1 , 1); 
				this.textBoxEEGReport.SelectedText = ": " + editorID.Params.Technical;
			}
			else 
				nElementPosition = 0;

			strSearch = "Protocol:";
			nElementPosition = this.textBoxEEGReport.Text.IndexOf( strSearch, nElementPosition);
			if ( nElementPosition != -1 )
			{
				this.textBoxEEGReport.Select ( nElementPosition + strSearch.Length - 1 , 1); 
				this.textBoxEEGReport.SelectedText = ": " + editorID.Params.Protocol;
			}
			else 
				nElementPosition = 0;

			strSearch = "Medications:";
			nElementPosition = this.textBoxEEGReport.Text.IndexOf( strSearch, nElementPosition);
			if ( nElementPosition != -1 )
			{
				this.textBoxEEGReport.Select ( nElementPosition + strSearch.Length - 1 , 1); 
				this.textBoxEEGReport.SelectedText = ": " + editorID.Params.Medications;
			}
			else 
				nElementPosition = 0;

			strSearch = "History:";
			nElementPosition = this.textBoxEEGReport.Text.IndexOf( strSearch, nElementPosition);
			if ( nElementPosition != -1 )
			{
				this.textBoxEEGReport.Select ( nElementPosition + strSearch.Length - 1 , 1); 
				this.textBoxEEGReport.SelectedText = ": " + editorID.Params.History;
			}
			else 
				nElementPosition = 0;

			strSearch = "FINDINGS:";
			nElementPosition = this.textBoxEEGReport.Text.IndexOf( strSearch, nElementPosition);
			if ( nElementPosition != -1 )
			{
				// Free text is placed under FINDINGS, separated by a blank line, also when
				// Findings trims to empty.
				if ( derivativesGenerator.Findings.Trim(s_charsToTrim) != "" || derivativesGenerator.FreeText.Trim(s_charsToTrim) != "" )
				{
					this.textBoxEEGReport.Select ( nElementPosition + strSearch.Length - 1, 1 ); 
					this.textBoxEEGReport.SelectedText = ": " + derivativesGenerator.Findings.Trim(s_charsToTrim) + "\n\n" + derivativesGenerator.FreeText.Trim(s_charsToTrim);
				} 
				else
				{
					// With no findings and no free text the label itself is deleted, so the report
					// shows no empty heading.
					this.textBoxEEGReport.Select ( nElementPosition, strSearch.Length ); 
					this.textBoxEEGReport.SelectedText = "";
				}
			}
			else 
				nElementPosition = 0;

			strSearch = "CONCLUSION:";
			nElementPosition = this.textBoxEEGReport.Text.IndexOf( strSearch, nElementPosition);
			if ( nElementPosition != -1 )
			{
				// An empty CONCLUSION after trimming removes the whole label, colon included,
				// leaving the surrounding lines in place.
				if ( derivativesGenerator.Conclusion.Trim(s_charsToTrim) != "" )
				{
					this.textBoxEEGReport.Select ( nElementPosition+strSearch.Length - 1 , 1); 
					this.textBoxEEGReport.SelectedText = ": " + derivativesGenerator.Conclusion.Trim(s_charsToTrim);
				}
				else
				{
					this.textBoxEEGReport.Select ( nElementPosition, strSearch.Length ); 
					this.textBoxEEGReport.SelectedText = "";
				}
			}
			else 
				nElementPosition = 0;

			strSearch = "COMMENT:";
			nElementPosition = this.textBoxEEGReport.Text.IndexOf( strSearch, nElementPosition);
			if ( nElementPosition != -1 )
			{
				if ( derivativesGenerator.Comment.Trim(s_charsToTrim) != "" )
				{
					this.textBoxEEGReport.Select ( nElementPosition+strSearch.Length - 1 , 1); 
					this.textBoxEEGReport.SelectedText = ": " + derivativesGenerator.Comment.Trim(s_charsToTrim);
				}
				else
				{
					this.textBoxEEGReport.Select ( nElementPosition, strSearch.Length ); 
					this.textBoxEEGReport.SelectedText = "";
				}
			}
			else 
				nElementPosition = 0;

			strSearch = "COMPARISON:";
			nElementPosition = this.textBoxEEGReport.Text.IndexOf( strSearch, nElementPosition);
			if ( nElementPosition != -1 )
			{
				if ( derivativesGenerator.Comparison.Trim(s_charsToTrim) != "" )
				{
					this.textBoxEEGReport.Select ( nElementPosition+strSearch.Length - 1 , 1); 
					this.textBoxEEGReport.SelectedText = ": " + derivativesGenerator.Comparison.Trim(s_charsToTrim);
				} 
				else
				{
					this.textBoxEEGReport.Select ( nElementPosition, strSearch.Length ); 
					this.textBoxEEGReport.SelectedText = "";
				}
			}
			else 
				nElementPosition = 0;

			// Without readers data, both signature blocks are left untouched and the
			// referring-physician lookup continues from the last position found.
			EEGReportControl.Services.CReadersAndInstitution readersAndInstitution = this.m_EegReportControl.EegReport.EditorID.Params.ReadersAndInstitution;
			if ( readersAndInstitution != null )
			{
				strSearch = "Interpreted and Reviewed by:";
				nElementPosition = this.textBoxEEGReport.Text.IndexOf( strSearch, nElementPosition);
				if ( nElementPosition != -1 )
				{
					// The signature line is the first run of exactly these 30 underscores after
					// the label.
					string underlines = "______________________________";
					int underlinePosition = this.textBoxEEGReport.Text.IndexOf( underlines, nElementPosition);
					if ( underlinePosition != -1 )
					{
						string firstReader = "";
						if ( readersAndInstitution.FirstReader != null)
						{
							firstReader = readersAndInstitution.FirstReader.FullNameFL;
						}
						if ( firstReader != "" )
						{
							this.textBoxEEGReport.Select ( underlinePosition+underlines.Length - 1 , 1); 
							// Only the last underscore is replaced, with "_ \t" and the name, so
							// the line keeps its length and the name follows after a tab.
							this.textBoxEEGReport.SelectedText = "_ \t" +  firstReader;
						} 
						else
						{
							// The underline is deleted before the label because it lies later in
							// the text, so deleting it leaves the label's index valid.
							this.textBoxEEGReport.Select ( underlinePosition, underlines.Length ); 
							this.textBoxEEGReport.SelectedText = "";
							this.textBoxEEGReport.Select ( nElementPosition, strSearch.Length );
							this.textBoxEEGReport.SelectedText = "";
						}
					}
					else 
						nElementPosition = 0;
				}
				else 
					nElementPosition = 0;

				strSearch = "Second Reader:";
				// Starts from the first-reader label's position; if that label was deleted, the
				// text after it shifted left and the second label still lies after this index.
				nElementPosition = this.textBoxEEGReport.Text.IndexOf( strSearch, nElementPosition);
				if ( nElementPosition != -1 )
				{
					string underlines = "______________________________";
					int underlinePosition = this.textBoxEEGReport.Text.IndexOf( underlines, nElementPosition);
					if ( underlinePosition != -1 )
					{
						string secondReader = "";
						if ( readersAndInstitution.SecondReader != null )
						{
							secondReader = readersAndInstitution.SecondReader.FullNameFL;
						}
						if ( secondReader != "" )
						{
							this.textBoxEEGReport.Select ( underlinePosition + underlines.Length - 1 , 1); 
							this.textBoxEEGReport.SelectedText = "_ \t" +  secondReader;
						} 
						else
						{
							this.textBoxEEGReport.Select( underlinePosition, underlines.Length ); 
							this.textBoxEEGReport.SelectedText = "";

							this.textBoxEEGReport.Select( nElementPosition, strSearch.Length );
							this.textBoxEEGReport.SelectedText = "";
						}
					}
					else 
						nElementPosition = 0;
				}
				else 
					nElementPosition = 0;
			}

			strSearch = "Referring physicians:";
			nElementPosition = this.textBoxEEGReport.Text.IndexOf( strSearch, nElementPosition);
			if ( nElementPosition != -1 )
			{
				// Only the first referring physician is printed, cast to CPhysician; an empty list
				// removes the label.
				if ( editorID.Params.ReferringPhysicians.Items.Count > 0 )
				{
					this.textBoxEEGReport.Select ( nElementPosition+strSearch.Length - 1 , 1); 
					this.textBoxEEGReport.SelectedText = ": \t" + ( (EEGReportControl.Services.CPhysician) editorID.Params.ReferringPhysicians.Items[0] ).FullNameFL;
				}
				else 
				{
					this.textBoxEEGReport.Select ( nElementPosition, strSearch.Length ); 
					this.textBoxEEGReport.SelectedText = "";
				}
			}
			else 
				nElementPosition = 0;

			SetupEditorToolbar();

			return true;
		}

		/// <summary>
		/// Accept is enabled only while there are unaccepted edits; Archive is enabled when the
		/// report data differs from the archive or the tasks are not yet archived.
		/// </summary>
		private void SetupEditorToolbar()
		{
			this.buttonAccept.Enabled = this.m_bTextChanged;
			this.buttonArchive.Enabled = m_EegReportControl.EegReport.ReportDataChangedCompareToArchive()
				|| m_EegReportControl.EegReport.TasksArray.NotInArchive;
		}

		private void buttonChangeReaders_MouseUp(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			// The toolbar is refreshed only when the reader change reports success; the report
			// text itself is not reloaded here.
			if ( m_EegReportControl.ChangeReportReaders() == true )
			{
				SetupEditorToolbar();
			}
		}

		private void buttonRegenerate_MouseUp(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			// On success, regenerates the text and accepts it straight away, so the section fields
			// match the fresh text.
			if ( m_EegReportControl.EegReport.GenerateDerivatives() == true )
			{
				if ( RefreshReport() )
				{
					buttonAccept_MouseUp( sender, e );
				}
				// Cleared here as well because the reload's own edits raised TextChanged, and
				// Accept is skipped when RefreshReport fails.
				this.m_bTextChanged = false;
			}
			SetupEditorToolbar();
		}

		private void buttonAccept_MouseUp(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			// Generator values are captured before parsing so they can be compared with the parsed
			// sections afterwards; the generator itself is not changed here.
			EEGReportControl.Tasks.DerivativesGenerator derivativesGenerator = m_EegReportControl.EegReport.DerivativesGenerator;

			string findings = "";
			findings = derivativesGenerator.Findings;

			string freeText = "";
			freeText = derivativesGenerator.FreeText;

			string Conclusion = "";
			Conclusion = derivativesGenerator.Conclusion;

			string Comment = "";
			Comment = derivativesGenerator.Comment;

			string Comparison = "";
			Comparison = derivativesGenerator.Comparison;

			string text = this.textBoxEEGReport.Text;

			string strFindings = "FINDINGS:";
			// Sections are located by their last occurrence. A missing label gives an empty
			// section, and each section ends at the next label found.
			int nFindingsPosition = text.LastIndexOf( strFindings );

			string strConclusion = "CONCLUSION:";
			int nConclusionPosition = text.LastIndexOf( strConclusion );

			string strComment = "COMMENT:";
			int nCommentPosition = text.LastIndexOf( strComment );

			string strComparison = "COMPARISON:";
			int nComparisonPosition = text.LastIndexOf( strComparison );

			// Unlike s_charsToTrim, this set also strips leading and trailing '-' characters from
			// each section.
			char[] charsToTrim = { ' ', '\r', '\n', '\u0007', '\t', '-' };

			// find Findings in text and trim them
			int nFindingsEnd = nConclusionPosition != -1 ? nConclusionPosition : nCommentPosition != -1 ? nCommentPosition : nComparisonPosition != -1 ? nComparisonPosition : text.Length;
			// Precondition: labels appear in the order FINDINGS, CONCLUSION, COMMENT, COMPARISON;
			// otherwise the computed length is negative and Substring throws. Example: "FINDINGS:
			// a\n\nCONCLUSION: b" yields " a\n\n", which trims to "a".
			this.m_Findings = nFindingsPosition == -1 ? "" : text.Substring( nFindingsPosition + strFindings.Length , nFindingsEnd - (nFindingsPosition + strFindings.Length) );
			this.m_Findings = this.m_Findings.Trim( charsToTrim );
			if ( this.m_Findings != "" )
			{
				// Example continued: "a" becomes "a\n\n" here, then "a\r\n\r\n" after the Replace
				// below.
				this.m_Findings += "\n\n";
			}
			// Every double LF is converted, including blank lines inside the section as well as
			// the terminator just appended.
			this.m_Findings =  this.m_Findings.Replace( "\n\n", "\r\n\r\n" );
			// Free text is already part of the findings text parsed above.
			this.m_FreeText = "";

			// find Conclusion in text and trim them
			if ( nConclusionPosition == -1 )
			{
				// A missing CONCLUSION label gives an empty section; otherwise the section ends at
				// COMMENT, else COMPARISON, else the end of the text.
				this.m_Conclusion = "";
			}
			else if ( nCommentPosition != -1 )
			{
				this.m_Conclusion = text.Substring( nConclusionPosition + strConclusion.Length , nCommentPosition - (nConclusionPosition + strConclusion.Length) );
			} 
			else if ( nComparisonPosition != -1 )
			{
				this.m_Conclusion = text.Substring( nConclusionPosition + strConclusion.Length , nComparisonPosition - (nConclusionPosition + strConclusion.Length) );
			} 
			else
			{
				this.m_Conclusion = text.Substring( nConclusionPosition + strConclusion.Length  );
			}
			this.m_Conclusion = this.m_Conclusion.Trim( charsToTrim);
			if ( this.m_Conclusion != "" )
			{
				this.m_Conclusion  += "\n\n";
			}
			this.m_Conclusion = this.m_Conclusion.Replace( "\n\n", "\r\n\r\n" );

			// find Comment in text and trim them	
			if ( nCommentPosition == -1 )
			{
				// COMMENT ends at COMPARISON when present, else at the end of the text.
				this.m_Comment = "";
			}
			else if ( nComparisonPosition != -1 )
			{
				this.m_Comment =  text.Substring( nCommentPosition + strComment.Length , nComparisonPosition - (nCommentPosition + strComment.Length) );
			}
			else
			{
				this.m_Comment =  text.Substring( nCommentPosition + strComment.Length );
			}
			this.m_Comment = this.m_Comment.Trim( charsToTrim);
			if ( this.m_Comment != "" )
			{
				this.m_Comment += "\n\n";
			}
			this.m_Comment = this.m_Comment.Replace( "\n\n", "\r\n\r\n" );

			// find Comparison in text and trim them
			if ( nComparisonPosition != -1 )
			{
				// COMPARISON is always the last section and runs to the end of the text.
				this.m_Comparison = text.Substring( nComparisonPosition + strComparison.Length );
			}
			else
			{
				this.m_Comparison = "";
			}
			this.m_Comparison = this.m_Comparison.Trim( charsToTrim );
			if ( this.m_Comparison != "" )
			{
				this.m_Comparison += "\n\n";
			}
			this.m_Comparison =  this.m_Comparison.Replace( "\n\n", "\r\n\r\n" );

			// If text was changed externally, mark for invalidation.
			if ( findings != this.m_Findings || freeText != this.m_FreeText || Conclusion != this.m_Conclusion
				|| Comment != this.m_Comment || Comparison != this.m_Comparison )	
			{
				// Only repaints the form; the generator is not updated until Archive copies the
				// fields.
				this.Invalidate();
			}

			this.m_bTextChanged = false;
			SetupEditorToolbar();
		}

		private void buttonArchive_MouseUp(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			// Pending edits are parsed first so the archived fields match the current text.
			// Without any Accept in this form, the fields keep their initial empty strings.
			if ( this.m_bTextChanged )
			{
				buttonAccept_MouseUp( sender, e );
			}

			EEGReportControl.Tasks.DerivativesGenerator derivativesGenerator = m_EegReportControl.EegReport.DerivativesGenerator;
			// Overwrites every generator section with the parsed text; FreeText gets the empty
			// m_FreeText because its text is already inside m_Findings.
			derivativesGenerator.Findings = this.m_Findings;
			derivativesGenerator.Conclusion = this.m_Conclusion;
			derivativesGenerator.Comment = this.m_Comment;
			derivativesGenerator.Comparison = this.m_Comparison;
			derivativesGenerator.FreeText = this.m_FreeText;

			// The report is archived under the EEG name from the editor parameters.
			m_EegReportControl.ArchiveEEGReport(m_EegReportControl.EegReport.EditorID.Params.EEGName);
			SetupEditorToolbar();
		}

		private void buttonPrint_MouseUp(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			// Assign a predefined font - Arial 10.0
			try
			{
				m_PrintFont = new Font("Arial",10);
			
				// The dialog is bound to printDocument1, so OK starts the BeginPrint, PrintPage
				// and EndPrint sequence.
				DialogResult result = this.printDialog1.ShowDialog();
				if ( result == DialogResult.OK )
				{
					this.printDocument1.Print();
				}
			}
			catch ( Exception ex )
			{
				// Errors from creating the font, showing the dialog or printing are shown in a
				// message box and not rethrown.
				MessageBox.Show( ex.Message, "EEG Reporter" );
			}
		}

		private void printDocument1_BeginPrint(object sender, System.Drawing.Printing.PrintEventArgs e)
		{
			// Every print job restarts at the first character, even if an earlier job stopped
			// partway.
			this.m_nFirstChar = 0;
		}

		private void printDocument1_PrintPage(object sender, System.Drawing.Printing.PrintPageEventArgs e)
		{
			// Draw Box around
			e.Graphics.DrawRectangle( System.Drawing.Pens.Blue, e.MarginBounds );

			// The return value is taken as the first character not yet printed. Example: with 5000
			// characters, if the first page returns 2300, then 2300 < 5000 requests another page
			// that starts at 2300.
			this.m_nFirstChar = this.textBoxEEGReport.FormatRange( false, e, this.m_nFirstChar, this.textBoxEEGReport.TextLength );

			// Print each page of the document.
			if ( this.m_nFirstChar < this.textBoxEEGReport.TextLength )
			{
				e.HasMorePages = true;
			} 
			else
			{
				e.HasMorePages = false;
			}
		}

		private void printDocument1_EndPrint(object sender, System.Drawing.Printing.PrintEventArgs e)
		{
			// Called once per job, after the last page has been requested.
			this.textBoxEEGReport.FormatRangeDone();
		}


		private void buttonClose_MouseUp(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			Close();
		}

		private void textBoxEEGReport_TextChanged(object sender, System.EventArgs e)
		{
			// Programmatic changes count too, so loading or filling the report enables Accept
			// until it is cleared.
			this.m_bTextChanged = true;
			SetupEditorToolbar();
		}

		/// <summary>
		/// Does nothing, so the form closes even while edits are unaccepted.
		/// </summary>
		private void FormEEGReport_Closing(object sender, System.ComponentModel.CancelEventArgs e)
		{
		}
	}
}
