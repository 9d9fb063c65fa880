/*
 * A preview window for an EEG report: it loads a rich-text template into an editable box, fills in
 * patient, exam, section and reader data after the template's labels, and later parses the edited
 * text back into section strings. Call Initialize before RefreshReport, because RefreshReport and
 * the Accept and Archive handlers read the parent document as an EditorEEGReport. The text box,
 * the section strings and the three flags are shared by the handlers. Accept turns the text into
 * sections, and Archive copies those sections to the parent and archives them. Print renders the
 * box page by page, and SetupButtons recomputes which buttons are enabled after each change.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.IO;
using System.Drawing.Printing;

using EEGControls;
using EEGDocInterface;
using EEGServices;
using EEGDatabase;

namespace EEGTasks
{
    public class FormEEGReport : Form
    {
        /// <summary>
        /// Characters stripped from both ends of the parent document's section text before
        /// RefreshReport inserts it. The Accept parser uses its own set, which also strips '-'.
        /// </summary>
        private static char[] s_charsToTrim = new char[] {'\r', '\n', '\t', '\a',  ' ' };

        /// <summary>
        /// The five action buttons below are wired to MouseUp, not Click, in InitializeComponent,
        /// so they react only to a mouse release and not to keyboard activation.
        /// </summary>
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
        private EEGControls.RichTextBoxEx textBoxEEGReport;
        private System.Windows.Forms.ToolTip toolTip1;
        private System.Windows.Forms.PrintDialog printDialog1;
        private System.Drawing.Printing.PrintDocument printDocument1;
        private System.Windows.Forms.StatusBarPanel statusBarInstitution;
        private System.ComponentModel.IContainer components;

        /// <summary>
        /// Set by Initialize. RefreshReport, Accept and Archive all cast it to EditorEEGReport and
        /// read or write its section fields through that cast.
        /// </summary>
        private EditorImpl m_ParentDoc = null;
        private EegReportControl m_EegReportControl = null;

        /// <summary>
        /// Set by the TextChanged handler and cleared by Regenerate and Accept. It alone decides
        /// whether Accept is enabled. The edits RefreshReport makes to the box also raise
        /// TextChanged, so a refresh leaves this flag set until a handler clears it.
        /// </summary>
        private bool m_bTextChanged = false;
        /// <summary>
        /// Set after a successful reader change and never cleared in this class, so from then on
        /// Archive stays enabled for the life of the form.
        /// </summary>
        private bool m_bReadersChanged = false;
        /// <summary>
        /// True once Accept has parsed the current text into the section fields, and false again
        /// after Regenerate. Archive runs Accept first while it is false.
        /// </summary>
        private bool m_bSectionsParsed = false;

        /// <summary>
        /// These section strings are filled only by Accept and copied to the parent document by
        /// Archive. Until Accept runs they stay empty.
        /// </summary>
        private string m_Findings = "";
        private string m_Conclusion = "";
        private string m_Comment = "";
        private string m_Comparison = "";
        private string m_FreeText = "";

        /// <summary>
        /// Path of the RTF file shown in the box. Empty means no template has been created yet;
        /// once it is set, every later refresh reloads the same file.
        /// </summary>
        private string m_ReportPath = "";
        private Font m_PrintFont = null;
        /// <summary>
        /// Index of the first report character not yet printed. BeginPrint resets it and each
        /// PrintPage advances it.
        /// </summary>
        private int m_nFirstChar = 0;

        /// <summary>
        /// The text box is made read-only when bReadOnly is true. The parent document is not known
        /// until Initialize is called.
        /// </summary>
        public FormEEGReport(EegReportControl eegReportControl, bool bReadOnly)
        {
            InitializeComponent();

            m_EegReportControl = eegReportControl;
            textBoxEEGReport.ReadOnly = bReadOnly;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Designer layout. It also hooks the print document's BeginPrint, PrintPage and EndPrint
        /// events, and links the print dialog to that document so the dialog's choice of printer
        /// applies to it.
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
            this.textBoxEEGReport = new EEGControls.RichTextBoxEx();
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
            this.toolTip1.SetToolTip(this.buttonArchive, "Archive Report in the database");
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

        // --- public functions ---
        public void Initialize(EditorImpl pParentDoc)
        {
            m_ParentDoc = pParentDoc;
        }
        /// <summary>
        /// Rebuilds the preview from the template file and returns false only when no template path
        /// can be obtained. Each label is found in turn, and its trailing colon is replaced by ": "
        /// plus the value. Empty report sections and reader lines have their labels removed
        /// instead. The method finishes by updating the status bar and the buttons.
        /// </summary>
        public bool RefreshReport()
        {
            // Empties the box before the file is loaded into it.
            textBoxEEGReport.Text = "";

            if (m_ReportPath == "")
            {
                // Only the first refresh creates the template file. The path it returns is then
                // switched to its .rtf sibling, for example "r.txt" becomes "r.rtf", and that file
                // is loaded from then on.
                m_ReportPath = m_EegReportControl.CreateReportTemplateFile(true);
                if (m_ReportPath == "")
                {
                    return false;
                }
                m_ReportPath = Path.ChangeExtension(m_ReportPath, ".rtf");
            }

            textBoxEEGReport.LoadFile(m_ReportPath, RichTextBoxStreamType.RichText);
            EditorEEGReport pParentEEGDoc = m_ParentDoc as EditorEEGReport;

            // startPos carries over from key to key, so each label is searched for from where the
            // previous one was found. The labels are therefore expected in this order in the
            // template. After a miss, startPos is reset to 0 so the next key is searched for from
            // the start.
            string           key = "";
            int startPos = 0;
            EEGReportControl.IDocID eegDocID = m_EegReportControl.DocID;

            key = "EEG Number:";
            if ( (startPos = textBoxEEGReport.Text.IndexOf(key, startPos)) != -1)
            {
                // Replaces only the label's last character, its colon. For "EEG Number:" found at
                // 100, length 11, index 110 is selected and becomes ": " plus the EEG name, so the
                // label text is kept and the value follows it.
                textBoxEEGReport.Select(startPos + key.Length - 1, 1);
                textBoxEEGReport.SelectedText = ": " + eegDocID.EEGName;
            }
            else {
                startPos = 0;
            }
            key = "MedRec:";
            if ((startPos = textBoxEEGReport.Text.IndexOf(key, startPos)) != -1)
            {
                textBoxEEGReport.Select(startPos + key.Length - 1, 1);
                textBoxEEGReport.SelectedText = ": " + eegDocID.MedRecord;
            }
            else {
                startPos = 0;
            }
            key = "Name:";
            if ((startPos = textBoxEEGReport.Text.IndexOf(key, startPos)) != -1)
            {
                textBoxEEGReport.Select(startPos + key.Length - 1, 1);
                textBoxEEGReport.SelectedText = ": " + eegDocID.PatientName;
            }
            else {
                startPos = 0;
            }
            key = "DOB:";
            if ((startPos = textBoxEEGReport.Text.IndexOf(key, startPos)) != -1)
            {
                textBoxEEGReport.Select(startPos + key.Length - 1, 1);
                textBoxEEGReport.SelectedText = ": " + eegDocID.DOB.ToShortDateString();
            }
            else {
                startPos = 0;
            }
            key = "Sex:";
            if ((startPos = textBoxEEGReport.Text.IndexOf(key, startPos)) != -1)
            {
                textBoxEEGReport.Select(startPos + key.Length - 1, 1);
                textBoxEEGReport.SelectedText = ": " + eegDocID.Sex.ToString();
            }
            else {
                startPos = 0;
            }
            key = "Test Date:";
            if ((startPos = textBoxEEGReport.Text.IndexOf(key, startPos)) != -1)
            {
                textBoxEEGReport.Select(startPos + key.Length - 1, 1);
                textBoxEEGReport.SelectedText = ": " + eegDocID.Date.ToShortDateString();
            }
            else {
                startPos = 0;
            }
            key = "Report Date:";
            if ((startPos = textBoxEEGReport.Text.IndexOf(key, startPos)) != -1)
            {
                textBoxEEGReport.Select(startPos + key.Length - 1, 1);
                textBoxEEGReport.SelectedText = ": " + eegDocID.DateModified.ToShortDateString();
            }
            else {
                startPos = 0;
            }
            key = "Age:";
            if ((startPos = textBoxEEGReport.Text.IndexOf(key, startPos)) != -1)
            {
                string strAge = "";
                // Picks an age format. 12 years gives "12 years", and 4 years 7 months gives "4
                // yr7 mo". With 0 years, 5 months gives "5 months", and 2 months falls through to
                // a count of days from ToDays().
                if (eegDocID.Age.Years >= 10)
                {
                    strAge = eegDocID.Age.Years.ToString() + " years";
                }
                else if (eegDocID.Age.Years >= 1)
                {
                    strAge = eegDocID.Age.Years.ToString() + " yr" +
                        eegDocID.Age.Months.ToString() + " mo";
                }
                else if (eegDocID.Age.Months >= 3)
                {
                    strAge = eegDocID.Age.Months.ToString() + " months";
                }
                else {
                    strAge = eegDocID.Age.ToDays().ToString() + " days";
                }
                textBoxEEGReport.Select(startPos + key.Length - 1, 1);
                textBoxEEGReport.SelectedText = ": " + strAge;
            }
            else {
                startPos = 0;
            }
            key = "Location:";
            if ((startPos = textBoxEEGReport.Text.IndexOf(key, startPos)) != -1)
            {
                textBoxEEGReport.Select(startPos + key.Length - 1, 1);
                textBoxEEGReport.SelectedText = ": " + eegDocID.Location;
            }
            else {
                startPos = 0;
            }
            key = "Account:";
            if ((startPos = textBoxEEGReport.Text.IndexOf(key, startPos)) != -1)
            {
                textBoxEEGReport.Select(startPos + key.Length - 1, 1);
                textBoxEEGReport.SelectedText = ": " + eegDocID.Account;
            }
            else {
                startPos = 0;
            }
            key = "Sedation:";
            if ((startPos = textBoxEEGReport.Text.IndexOf(key, startPos)) != -1)
            {
                textBoxEEGReport.Select(startPos + key.Length - 1, 1);
                textBoxEEGReport.SelectedText = ": " + eegDocID.Sedation;
            }
            else {
                startPos = 0;
            }
            key = "Alertness:";
            if ((startPos = textBoxEEGReport.Text.IndexOf(key, startPos)) != -1)
            {
                textBoxEEGReport.Select(startPos + key.Length - 1, 1);
                textBoxEEGReport.SelectedText = ": " + eegDocID.Alertness;
            }
            else {
                startPos = 0;
            }
            key = "Activation:";
            if ((startPos = textBoxEEGReport.Text.IndexOf(key, startPos)) != -1)
            {
                textBoxEEGReport.Select(startPos + key.Length - 1, 1);
                textBoxEEGReport.SelectedText = ": " + eegDocID.Activation;
            }
            else {
                startPos = 0;
            }
            key = "Indication:";
            if ((startPos = textBoxEEGReport.Text.IndexOf(key, startPos)) != -1)
            {
                textBoxEEGReport.Select(startPos + key.Length - 1, 1);
                textBoxEEGReport.SelectedText = ": " + eegDocID.Indication;
            }
            else {
                startPos = 0;
            }
            key = "Technical:";
            if ((startPos = textBoxEEGReport.Text.IndexOf(key, startPos)) != -1)
            {
                textBoxEEGReport.Select(startPos + key.Length - 1, 1);
                textBoxEEGReport.SelectedText = ": " + eegDocID.Technical;
            }
            else {
                startPos = 0;
            }
            key = "Protocol:";
            if ((startPos = textBoxEEGReport.Text.IndexOf(key, startPos)) != -1)
            {
                textBoxEEGReport.Select(startPos + key.Length - 1, 1);
                // The Protocol label is filled with the document's ID value.
                textBoxEEGReport.SelectedText = ": " + eegDocID.ID;
            }
            else {
                startPos = 0;
            }
            key = "Medications:";
            if ((startPos = textBoxEEGReport.Text.IndexOf(key, startPos)) != -1)
            {
                textBoxEEGReport.Select(startPos + key.Length - 1, 1);
                textBoxEEGReport.SelectedText = ": " + eegDocID.Medications;
            }
            else {
                startPos = 0;
            }
            key = "History:";
            if ((startPos = textBoxEEGReport.Text.IndexOf(key, startPos)) != -1)
            {
                textBoxEEGReport.Select(startPos + key.Length - 1, 1);
                textBoxEEGReport.SelectedText = ": " + eegDocID.History;
            }
            else {
                startPos = 0;
            }
            key = "FINDINGS:";
            if ((startPos = textBoxEEGReport.Text.IndexOf(key, startPos)) != -1)
            {
                // The FINDINGS label is kept when either the findings or the free text is
                // non-blank after trimming. The inserted text is the findings, a blank line, then
                // the free text, so free text ends up inside the FINDINGS section.
                if (pParentEEGDoc.m_Findings.Trim(s_charsToTrim) != "" || pParentEEGDoc.m_FreeText.Trim(s_charsToTrim) != "")
                {
                    textBoxEEGReport.Select(startPos + key.Length - 1, 1);
                    textBoxEEGReport.SelectedText = ": " + pParentEEGDoc.m_Findings.Trim(s_charsToTrim) + "\n\n" + pParentEEGDoc.m_FreeText.Trim(s_charsToTrim);
                }
                else
                {
                    // With no findings and no free text, the FINDINGS: label itself is deleted so
                    // the report shows no empty heading.
                    textBoxEEGReport.Select(startPos, key.Length);
                    textBoxEEGReport.SelectedText = "";
                }
            }
            else {
                startPos = 0;
            }
            key = "CONCLUSION:";
            if ((startPos = textBoxEEGReport.Text.IndexOf(key, startPos)) != -1)
            {
                if (pParentEEGDoc.m_Conclusion.Trim(s_charsToTrim) != "")
                {
                    textBoxEEGReport.Select(startPos + key.Length - 1, 1);
                    textBoxEEGReport.SelectedText = ": " + pParentEEGDoc.m_Conclusion.Trim(s_charsToTrim);
                }
                else
                {
                    // With an empty conclusion the CONCLUSION: label is deleted, as for the
                    // FINDINGS label above.
                    textBoxEEGReport.Select(startPos, key.Length);
                    textBoxEEGReport.SelectedText = "";
                }
            }
            else {
                startPos = 0;
            }
            key = "COMMENT:";
            if ((startPos = textBoxEEGReport.Text.IndexOf(key, startPos)) != -1)
            {
                if (pParentEEGDoc.m_Comment.Trim(s_charsToTrim) != "")
                {
                    textBoxEEGReport.Select(startPos + key.Length - 1, 1);
                    textBoxEEGReport.SelectedText = ": " + pParentEEGDoc.m_Comment.Trim(s_charsToTrim);
                }
                else
                {
                    textBoxEEGReport.Select(startPos, key.Length);
                    textBoxEEGReport.SelectedText = "";
                }
            }
            else {
                startPos = 0;
            }
            key = "COMPARISON:";
            if ((startPos = textBoxEEGReport.Text.IndexOf(key, startPos)) != -1)
            {
                if (pParentEEGDoc.m_Comparison.Trim(s_charsToTrim) != "")
                {
                    textBoxEEGReport.Select(startPos + key.Length - 1, 1);
                    textBoxEEGReport.SelectedText = ": " + pParentEEGDoc.m_Comparison.Trim(s_charsToTrim);
                }
                else
                {
                    textBoxEEGReport.Select(startPos, key.Length);
                    textBoxEEGReport.SelectedText = "";
                }
            }
            else {
                startPos = 0;
            }
            key = "Interpreted and Reviewed by:";
            if ((startPos = textBoxEEGReport.Text.IndexOf(key, startPos)) != -1)
            {
                // The signature line is the first run of 30 underscores after the label. With a
                // first-reader name, its last underscore becomes "_ \t" plus the name, so the line
                // keeps its length and the name follows a space and a tab. With no name, the
                // underscores are deleted first and then the label. This order keeps foundPos
                // valid, because deleting the label first would shift the underscores to a lower
                // index.
                string seachStr = "______________________________";
                int foundPos;
                if ((foundPos = textBoxEEGReport.Text.IndexOf(seachStr, startPos)) != -1)
                {
                    if (m_EegReportControl.ExamReaders.FirstReaderNameFL != "")
                    {
                        textBoxEEGReport.Select(foundPos + seachStr.Length - 1, 1);
                        textBoxEEGReport.SelectedText = "_ \t" + m_EegReportControl.ExamReaders.FirstReaderNameFL;
                    }
                    else
                    {
                        textBoxEEGReport.Select(foundPos, seachStr.Length);
                        textBoxEEGReport.SelectedText = "";
                        textBoxEEGReport.Select(startPos, key.Length);
                        textBoxEEGReport.SelectedText = "";
                    }
                }
                else {
                    // With no underscore line after the label, the search for the next key
                    // restarts from the start of the text.
                    startPos = 0;
                }
            }
            else {
                startPos = 0;
            }
            // Handled like the first reader, but the search for the underscore line starts from
            // this label, so it finds the line after "Second Reader:" rather than the first
            // reader's line.
            key = "Second Reader:";
            if ((startPos = textBoxEEGReport.Text.IndexOf(key, startPos)) != -1)
            {
                string seachStr = "______________________________";
                int foundPos;
                if ((foundPos = textBoxEEGReport.Text.IndexOf(seachStr, startPos)) != -1)
                {
                    if (m_EegReportControl.ExamReaders.SecondReaderNameFL != "")
                    {
                        textBoxEEGReport.Select(foundPos + seachStr.Length - 1, 1);
                        textBoxEEGReport.SelectedText = "_ \t" + m_EegReportControl.ExamReaders.SecondReaderNameFL;
                    }
                    else
                    {
                        textBoxEEGReport.Select(foundPos, seachStr.Length);
                        textBoxEEGReport.SelectedText = "";
                        textBoxEEGReport.Select(startPos, key.Length);
                        textBoxEEGReport.SelectedText = "";
                    }
                }
                else {
                    startPos = 0;
                }
            }
            else {
                startPos = 0;
            }
            key = "Referring physicians:";
            if ((startPos = textBoxEEGReport.Text.IndexOf(key, startPos)) != -1)
            {
                // Referring physicians are inserted after a colon, a space and a tab. With no
                // value, the label is removed.
                if (eegDocID.ReferMD != "")
                {
                    textBoxEEGReport.Select(startPos + key.Length - 1, 1);
                    textBoxEEGReport.SelectedText = ": \t" + eegDocID.ReferMD;
                }
                else
                {
                    textBoxEEGReport.Select(startPos, key.Length);
                    textBoxEEGReport.SelectedText = "";
                }
            }
            else {
                startPos = 0;
            }
            // Runs after all text edits so the status bar and the buttons reflect the refreshed
            // report.
            OutputReadersAndInstitution();
            SetupButtons();

            return true;
        }
        // --- private functions ---
        private void OutputReadersAndInstitution()
        {
            OutputReaders();
            OutputInstitution();
        }
        /// <summary>
        /// Writes the two reader names to the status bar. A name that is not yet in the reporter's
        /// readers list is added to it as a new CReader with the first unused ID, built from
        /// "name;degree;title". If the exam readers or the list is null, the panels keep their
        /// earlier text.
        /// </summary>
        private void OutputReaders()
        {
            CExamReaders ExamReaders = m_EegReportControl.ExamReaders;
            if (ExamReaders == null)
                return;

            ReadersArray ReadersArray = m_EegReportControl.EegReporter.ReadersArray;
            if (ReadersArray == null)
                return;

            string StrReader1 = ExamReaders.FirstReaderNameFL;
            int Reader1Indx = ReadersArray.IndexByFullName(StrReader1);
            CReader Reader1 = null;
            if (Reader1Indx >= 0)
                Reader1 = ReadersArray[Reader1Indx];

            // An empty name creates no reader, so its panel shows only the caption.
            if (Reader1 == null && StrReader1 != "")
            {
                int newID = ReadersArray.GetFirstUnusedID();
                Reader1 = new CReader(m_EegReportControl.EegReporter, newID, StrReader1 + ";" + ExamReaders.FirstReaderDegree + ";" + ExamReaders.FirstReaderTitle);
                ReadersArray.Add(Reader1);
            }

            string StrReader2 = ExamReaders.SecondReaderNameFL;
            int Reader2Indx = ReadersArray.IndexByFullName(StrReader2);
            CReader Reader2 = null;
            if (Reader2Indx >= 0)
                Reader2 = ReadersArray[Reader2Indx];

            if (Reader2 == null && StrReader2 != "")
            {
                int newID = ReadersArray.GetFirstUnusedID();
                Reader2 = new CReader(m_EegReportControl.EegReporter, newID, StrReader2 + ";" + ExamReaders.SecondReaderDegree + ";" + ExamReaders.SecondReaderTitle);
                ReadersArray.Add(Reader2);
            }

            statusBarFirstReader.Text = "First report reader:  ";
            // Panel text example: a reader with degree D shows as "First report reader:  " plus
            // the first-last name, then ",  D".
            if (Reader1 != null && Reader1.FullName != "")
            {
                statusBarFirstReader.Text += Reader1.FullNameFL;
                if (Reader1.Degree != "")
                    statusBarFirstReader.Text += ",  " + Reader1.Degree;
            }

            statusBarSecondReader.Text = "Second report reader:  ";
            if (Reader2 != null && Reader2.FullName != "")
            {
                statusBarSecondReader.Text += Reader2.FullNameFL;
                if (Reader2.Degree != "")
                    statusBarSecondReader.Text += ",  " + Reader2.Degree;
            }
        }
        /// <summary>
        /// Same pattern as OutputReaders for the institution: an unknown non-empty name is added to
        /// the reporter's institutions list. The panel caption becomes "Institution:  ", which
        /// replaces the designer's "Report institution:".
        /// </summary>
        private void OutputInstitution()
        {
            CExamReaders ExamReaders = m_EegReportControl.ExamReaders;
            if (ExamReaders == null)
                return;

            InstitutionsArray InstitutionsArray = m_EegReportControl.EegReporter.InstitutionsArray;
            if (InstitutionsArray == null)
                return;

            string StrReader = ExamReaders.Institution;
            int ReaderIndx = InstitutionsArray.IndexByName(StrReader);
            CInstitution ReporterInstitution = null;
            if (ReaderIndx >= 0)
                ReporterInstitution = InstitutionsArray[ReaderIndx];

            if (ReporterInstitution == null && StrReader != "")
            {
                ReporterInstitution = new CInstitution(m_EegReportControl.EegReporter, StrReader);
                InstitutionsArray.Add(ReporterInstitution);
            }

            statusBarInstitution.Text = "Institution:  ";
            if (ReporterInstitution != null && ReporterInstitution.Name != "")
            {
                statusBarInstitution.Text += ReporterInstitution.Name;
            }
        }
        /// <summary>
        /// Regenerate follows the task list's generate-required flag. Accept is enabled only while
        /// the box has edits not yet accepted. Archive is enabled when the report is not archived,
        /// when its data changed, or when readers were changed in this window. Print and Close are
        /// never disabled here.
        /// </summary>
        private void SetupButtons()
        {
            bool bReportDataChanged = m_EegReportControl.TasksArray.ReportDataChanged;
            bool bReportGenerateRequired = m_EegReportControl.TasksArray.ReportGenerateRequired;
            bool bNotInArchive = m_EegReportControl.TasksArray.NotInArchive;

            buttonRegenerate.Enabled = bReportGenerateRequired;
            buttonAccept.Enabled = m_bTextChanged;
            buttonArchive.Enabled = bNotInArchive || bReportDataChanged || m_bReadersChanged;
        }

        // Message Handlers
        private void buttonChangeReaders_MouseUp(object sender, MouseEventArgs e)
        {
            // The status bar and the Archive button are updated only when ChangeReaders reports a
            // change.
            if (m_EegReportControl.OptionsArray.ChangeReaders(EEGReportControl.ReadersType.ExamReaders))
            {
                OutputReadersAndInstitution();
                // This forces update even if we don't close the window
                m_bReadersChanged = true;
                SetupButtons();
            }
        }

        private void buttonRegenerate_MouseUp(object sender, MouseEventArgs e)
        {
            // Sets the flag first, so GenerateReport is called with generation marked as required
            // whatever its earlier state was. If generation fails, the box keeps its old text but
            // the flags below are still reset.
            m_EegReportControl.TasksArray.ReportGenerateRequired = true;
            if (m_EegReportControl.TasksArray.GenerateReport())
            {
                RefreshReport();
            }
            // Cleared after RefreshReport, whose own edits set it through TextChanged. Clearing it
            // marks the new text as having no edits to accept, and clearing m_bSectionsParsed
            // means the next Archive parses again.
            m_bTextChanged = false;
            m_bSectionsParsed = false;
            SetupButtons();
        }

        private void buttonAccept_MouseUp(object sender, MouseEventArgs e)
        {
            // Snapshot of the parent's current section strings, compared with the newly parsed
            // ones to detect a real change.
            EditorEEGReport pParentEEGDoc = m_ParentDoc as EditorEEGReport;
            
            string user_Findings = "";
            user_Findings = pParentEEGDoc.m_Findings;
            string user_FreeText = "";
            user_FreeText = pParentEEGDoc.m_FreeText;
            string user_Conclusion = "";
            user_Conclusion = pParentEEGDoc.m_Conclusion;
            string user_Comment = "";
            user_Comment = pParentEEGDoc.m_Comment;
            string user_Comparison = "";
            user_Comparison = pParentEEGDoc.m_Comparison;

            // LastIndexOf takes the last occurrence of each heading, so any earlier copy of a
            // heading word in the text is ignored when the sections are located.
            string StrText = textBoxEEGReport.Text;
            string keyFind = "FINDINGS:";
            int findFindings = StrText.LastIndexOf(keyFind);
            string keyConcl = "CONCLUSION:";
            int findConclusion = StrText.LastIndexOf(keyConcl);
            string keyCmnt = "COMMENT:";
            int findComment = StrText.LastIndexOf(keyCmnt);
            string keyComp = "COMPARISON:";
            int findComparison = StrText.LastIndexOf(keyComp);

            // Unlike s_charsToTrim, this set also strips leading and trailing dashes from each
            // parsed section.
            char[] charsToTrim = new char[] { ' ', '\r', '\n', '\a', '\t', '-' };

            // Sections are expected in the order FINDINGS, CONCLUSION, COMMENT, COMPARISON.
            // Findings end at the first of CONCLUSION, COMMENT or COMPARISON that comes later;
            // otherwise they run to the end of the text.
            if (findFindings == -1)
                m_Findings = "";
            else if (findConclusion > findFindings)
                m_Findings = StrText.Substring(findFindings + keyFind.Length, findConclusion - (findFindings + keyFind.Length));
            else if (findComment > findFindings)
                m_Findings = StrText.Substring(findFindings + keyFind.Length, findComment - (findFindings + keyFind.Length));
            else if (findComparison > findFindings)
                m_Findings = StrText.Substring(findFindings + keyFind.Length, findComparison - (findFindings + keyFind.Length));
            else
                m_Findings = StrText.Substring(findFindings + keyFind.Length);
            
            // Trim the string at both ends
            m_Findings = m_Findings.Trim(charsToTrim);
            // Add a couple of newlines to the end
            if (m_Findings != "")
                m_Findings += "\n\n";
            // We need to do this so the RTF controls counts as two characters
            m_Findings = m_Findings.Replace("\n\n", "\r\n\r\n");

            // Always blank after parsing. RefreshReport placed the free text inside the FINDINGS
            // section, so the parse above has already captured it as part of m_Findings.
            m_FreeText = "";

            // Conclusion runs up to COMMENT if present, else up to COMPARISON, else to the end.
            // Each section is then trimmed and, if non-empty, has a blank line appended, with
            // every "\n\n" turned into "\r\n\r\n". For example, " ok\n" becomes "ok", then
            // "ok\n\n", then "ok\r\n\r\n".
            if (findConclusion == -1)
                m_Conclusion = "";
            else if (findComment != -1)
                m_Conclusion = StrText.Substring(findConclusion + keyConcl.Length, findComment - (findConclusion + keyConcl.Length));
            else if (findComparison != -1)
                m_Conclusion = StrText.Substring(findConclusion + keyConcl.Length, findComparison - (findConclusion + keyConcl.Length));
            else
                m_Conclusion = StrText.Substring(findConclusion + keyConcl.Length, StrText.Length - (findConclusion + keyConcl.Length));

            // Trim the string at both ends
            m_Conclusion = m_Conclusion.Trim(charsToTrim);
            // Add a couple of newlines to the end
            if (m_Conclusion != "")
                m_Conclusion += "\n\n";
            // We need to do this so the RTF controls counts as two characters
            m_Conclusion = m_Conclusion.Replace("\n\n", "\r\n\r\n");

            // The comment section ends at COMPARISON when present, otherwise at the end of the
            // text.
            if (findComment == -1)
                m_Comment = "";
            else if (findComparison != -1)
                m_Comment = StrText.Substring(findComment + keyCmnt.Length, findComparison - (findComment + keyCmnt.Length));
            else
                m_Comment = StrText.Substring(findComment + keyCmnt.Length, StrText.Length - (findComment + keyCmnt.Length));

            // Trim the string at both ends
            m_Comment = m_Comment.Trim(charsToTrim);
            // Add a couple of newlines to the end
            if (m_Comment != "")
                m_Comment += "\n\n";
            // We need to do this so the RTF controls counts as two characters
            m_Comment = m_Comment.Replace("\n\n", "\r\n\r\n");
            // Comparison takes everything after its heading up to the end of the text.
            if (findComparison != -1)
                m_Comparison = StrText.Substring(findComparison + keyComp.Length, StrText.Length - (findComparison + keyComp.Length));
            else
                m_Comparison = "";

            // Trim the string at both ends
            m_Comparison = m_Comparison.Trim(charsToTrim);
            // Add a couple of newlines to the end
            if (m_Comparison != "")
                m_Comparison += "\n\n";
            // We need to do this so the RTF controls counts as two characters
            m_Comparison = m_Comparison.Replace("\n\n", "\r\n\r\n");

            // The parent is refreshed and the report data marked changed only when some parsed
            // section differs from the snapshot. The parent's own section fields are not assigned
            // here; Archive does that.
            if (user_Findings != m_Findings ||
                user_FreeText != m_FreeText ||
                user_Conclusion != m_Conclusion ||
                user_Comment != m_Comment ||
                user_Comparison != m_Comparison)
            {
                pParentEEGDoc.Refresh();	//many functions are setup to handle chages in the report text
                m_EegReportControl.TasksArray.ReportDataChanged = true;
            }
            // The current text now counts as accepted and parsed, so Accept is disabled until the
            // next edit.
            m_bTextChanged = false;
            m_bSectionsParsed = true;
            SetupButtons();
        }

        private void buttonArchive_MouseUp(object sender, MouseEventArgs e)
        {
            // Parses first when there are unaccepted edits or the text has not been parsed since
            // loading or regenerating, so the values archived match the box.
            if (m_bTextChanged || !m_bSectionsParsed)
                buttonAccept_MouseUp(sender, e);

            EditorEEGReport pParentEEGDoc = m_ParentDoc as EditorEEGReport;
            // Copies the parsed sections into the parent document before archiving, since Accept
            // does not write them there itself.
            pParentEEGDoc.m_Findings = m_Findings;
            pParentEEGDoc.m_Conclusion = m_Conclusion;
            pParentEEGDoc.m_Comment = m_Comment;
            pParentEEGDoc.m_Comparison = m_Comparison;
            pParentEEGDoc.m_FreeText = m_FreeText;	//saved in Refresh when accept button is pressed

            // The archive call is given the document's EEG name.
            m_EegReportControl.ArchiveEEGReport(m_EegReportControl.DocID.EEGName);

			// Because m_bReadersChanged is never reset, Archive stays enabled here after any
			// reader change.
			SetupButtons();
        }

        /// <summary>
        /// A new 10-point Arial font is created on each click. Print runs only if the dialog
        /// returns OK, and that raises BeginPrint, a PrintPage per page, then EndPrint. Any
        /// exception from the dialog or from printing is shown in a message box instead of
        /// propagating.
        /// </summary>
        private void buttonPrint_MouseUp(object sender, MouseEventArgs e)
        {
            try
            {
                m_PrintFont = new System.Drawing.Font("Arial", 10);

                DialogResult result = printDialog1.ShowDialog();
                if (result == DialogResult.OK)
                    printDocument1.Print();

            }
            catch (System.Exception exc)
            {
                MessageBox.Show(exc.Message, "EEG Reporter");
            }

        }

        private void printDocument1_BeginPrint(object sender, PrintEventArgs e)
        {
            // Resets the position for each print job so every job starts at the first character.
            m_nFirstChar = 0;

        }

        /// <summary>
        /// Draws a blue outline of the margin area, then renders text from m_nFirstChar. The
        /// returned index becomes the next page's start. For example, with 5000 characters, a first
        /// page returning 2100 sets HasMorePages, and the next page starts at 2100. Printing ends
        /// once the returned index reaches TextLength.
        /// </summary>
        private void printDocument1_PrintPage(object sender, PrintPageEventArgs e)
        {
            // Draw a rectangle representing the printed area of the page
            e.Graphics.DrawRectangle(Pens.Blue, e.MarginBounds);

            m_nFirstChar = textBoxEEGReport.FormatRange(false,
                e, m_nFirstChar, textBoxEEGReport.TextLength);

            // Check for more pages
            if (m_nFirstChar < textBoxEEGReport.TextLength)
                e.HasMorePages = true;
            else
                e.HasMorePages = false;
        }

        private void printDocument1_EndPrint(object sender, PrintEventArgs e)
        {
            // Called once per job after the last page has been rendered.
            textBoxEEGReport.FormatRangeDone();
        }

        private void buttonClose_MouseUp(object sender, MouseEventArgs e)
        {
            this.Close();
        }

        /// <summary>
        /// Also fires for the programmatic edits RefreshReport makes, not only for user typing.
        /// </summary>
        private void textBoxEEGReport_TextChanged(object sender, EventArgs e)
        {
            m_bTextChanged = true;
            SetupButtons();
        }

        /// <summary>
        /// Does nothing, so closing is never cancelled and unaccepted edits are not parsed or
        /// archived.
        /// </summary>
        private void FormEEGReport_Closing(object sender, CancelEventArgs e)
        {
        }
    }
}
