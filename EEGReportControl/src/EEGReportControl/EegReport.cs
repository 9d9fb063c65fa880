/*
 * Connects the EEG report data held by an EegReportControl to a Word document hosted by a
 * WbWordReportEngine, and registers itself with that engine as its client. The expected order of
 * calls is: construct, then CreateWordReportEngine, then StartWordReportEngine, then LoadReport.
 * Pending refill requests are kept as one flag per TFillMode value in a shared array.
 * ChangeReaders, FillReportDocument and Derivatives.Generate set these flags, and
 * FillGeneratedReportWordDocument reports and clears them. Text the user edits in Word comes back
 * through AcceptManualChanges, which reads bookmarks, normalizes them and writes only the
 * differing values into the task editors and exam readers, setting ReportDataChanged or
 * ReportReadersChanged. The small helper classes at the end pass their fill calls on to
 * EegReportControl refresh methods, and ArchiveEEGReportThreadTask runs archiving as a queued
 * task.
 */
using System;
using System.Xml.Serialization;
using System.Drawing.Printing;
using System.Windows.Forms;
using EEGTasks;
using EEGServices;
using EEGControls;
using WordReport;


namespace EEGReportControl
{
	public class EegReport : IWbWordReportEngineClient
	{
		/// <summary>
		/// The control is stored before the three helpers are built, and each helper keeps that
		/// same control. The engine is not created here: CreateWordReportEngine must run before
		/// StartWordReportEngine, ChangeReaders or Archive, because until then m_WordReportEngine
		/// is null.
		/// </summary>
		public EegReport(EegReportControl eegReportControl, QueuedThreadClass workingThreadClass)
		{
			m_WorkingThreadClass = workingThreadClass;
			m_EegReportControl = eegReportControl;

			m_ReportDataSet = new ReportDataSet(m_EegReportControl);
			m_Derivatives = new Derivatives(m_EegReportControl);
			m_Readers = new Readers(m_EegReportControl);
		}

		public void CreateWordReportEngine()
		{
			// The engine receives this object as its client, and the close event is wired so that
			// closing the Word form pulls the manual edits back through AcceptManualChanges.
			m_WordReportEngine = new WbWordReportEngine(this, m_EegReportControl.ParentForm);
			m_WordReportEngine.WordReportFormClosedEvent += new WbWordReportEngine.WordReportFormClosedHandler(AcceptManualChangesHandler);
		}

		public void StartWordReportEngine(bool bThreaded)
		{
			StartMSWordMode startMode = (bThreaded) ? StartMSWordMode.Threaded : StartMSWordMode.Simple;
			// An OS version string starting with this prefix forces Simple mode even when
			// bThreaded is true.
			if(Environment.OSVersion.ToString().StartsWith("Microsoft Windows NT 4"))
				startMode = StartMSWordMode.Simple;

			m_WordReportEngine.StartEngine(m_WorkingThreadClass, startMode);
		}

		public void LoadReport()
		{
			// Without an engine the load is skipped silently and none of the loading state below
			// is touched.
			if(m_WordReportEngine == null)
				return;

			if(m_EegReportControl.EegReporter.Options.DebugMessage)
			{
				string wordVersion = "MS Word version: " + m_WordReportEngine.WordVersion + "\n" +
					"IE version: " + WbWordReportEngine.IEVersion + "\n\n" +
					"Build for Word2000.";
				MessageBox.Show(wordVersion, "EEG Reporter");
			}

			// The rejected flag is cleared and the loading flag set before the loaded event is
			// subscribed, so both are already in place when the control's ReportLoaded handler
			// runs.
			m_ArchiveRejected = false;
			m_IsLoading = true;
			m_WordReportEngine.ReportLoadedEvent += new WbWordReportEngine.ReportLoadedHandler(m_EegReportControl.ReportLoaded);

			// Pending fill flags are cleared before Generate, so after this point the
			// fmDerivatives flag only shows whether this regeneration produced something.
			ResetWhatToFill();
			m_Derivatives.Generate();

			if(m_EegReportControl.EegReporter.Options.DebugMessage)
				MessageBox.Show("Word version: " + m_WordReportEngine.WordVersion, "EEG Reporter");

			// An empty version string skips creating the template and loading the report.
			if(m_WordReportEngine.WordVersion != "")
			{
				// The template is created first; an empty path stops the load before the engine is
				// asked for anything.
				m_ReportPath = m_EegReportControl.CreateReportTemplateFile(false);
				if(m_ReportPath == "")
					return;

				// Fill mode is used when there is no report plugin; otherwise EditAndFill. The
				// report type is ArchivedEEGReport unless TasksArray reports the exam as not in
				// the archive.
				LoadReportMode mode = (m_EegReportControl.ReportPlugin == null) ? LoadReportMode.Fill : LoadReportMode.EditAndFill;
				ReportType rtType = m_EegReportControl.TasksArray.NotInArchive ? ReportType.EEGReport : ReportType.ArchivedEEGReport;
				m_WordReportEngine.LoadReport(m_ReportPath, rtType, mode);
			}
		}

		/// <summary>
		/// Only exposed through the property; no code here sets it apart from that setter.
		/// </summary>
		private bool m_IsArchiving = false;
		public bool IsArchiving
		{
			get { return m_IsArchiving; }
			set { m_IsArchiving = value; }
		}

		private bool m_IsLoading = false;
		public bool IsLoading
		{
			get { return m_IsLoading; }
			set { m_IsLoading = value; }
		}

		/// <summary>
		/// LoadReport resets this to false at the start of every load.
		/// </summary>
		private bool m_ArchiveRejected = false;
		public bool ArchiveRejected
		{
			get { return m_ArchiveRejected; }
			set { m_ArchiveRejected = value; }
		}

		/// <summary>
		/// Edits are taken from the document before archiving. If AcceptManualChanges fails, it has
		/// already called DoneWithArchive(false). DoneWithArchive(true) is sent only when
		/// ArchiveEEGReport succeeds; if archiving fails, this method sends nothing to the engine.
		/// </summary>
		public void Archive(ReportWordDocument reportWordDocument)
		{
			if(!AcceptManualChanges(reportWordDocument))
				return;

			if(m_EegReportControl.ArchiveEEGReport(m_EegReportControl.DocID.EEGName))
				m_WordReportEngine.DoneWithArchive(true);
		}

		public void ChangeReaders()
		{
			// Only a confirmed change marks the readers as changed, flags fmReaders and rewrites
			// the reader bookmarks in the open document from generated data.
			if(m_EegReportControl.OptionsArray.ChangeReaders(ReadersType.ExamReaders))
			{
				m_EegReportControl.TasksArray.ReportReadersChanged = true;
				m_WhatToFill[(int)TFillMode.fmReaders] = true;
				m_EegReportControl.RefreshWordReportReaders(m_WordReportEngine.ReportWordDocument, false, this, TDataSet.Generated);
			}
		}

		// For Exporter.
		public string ExportFolder
		{
			get { return m_EegReportControl.EegReporter.Options.ExportDirectory; }
			set { m_EegReportControl.EegReporter.Options.ExportDirectory = value; }
		}

		/// <summary>
		/// Name comes from the patient's last and first name and the modified date. If that gives
		/// an empty string, a new GUID is used instead, so each such call returns a different name.
		/// bRtf is a local false, so the extension is always ".doc". Angle brackets are removed
		/// after the extension is added.
		/// </summary>
		public string ExportFilename
		{
			get
			{
				IDocID docID = m_EegReportControl.DocID;

				string exportFilename = "";
				bool bRtf = false;

				string eegName = EEGControlsUtils.CreateNewEEGName(docID.LastName, docID.FirstName, docID.DateModified);
				if(eegName != "")
					exportFilename = eegName + ((bRtf) ? ".rtf" : ".doc");
				else
					exportFilename = Guid.NewGuid().ToString() + ((bRtf) ? ".rtf" : ".doc");

				exportFilename = exportFilename.Replace("<", "");
				exportFilename = exportFilename.Replace(">", "");

				return exportFilename;
			}
		}

		/// <summary>
		/// Each read runs OutputReaders, which works out both reader lines and may add new entries
		/// to the reporter's ReadersArray; only the first line is returned.
		/// </summary>
		public string FirstReader
		{
			get
			{
				string firstReaderText = "";
				string secondReaderText = "";
				OutputReaders(ref firstReaderText, ref secondReaderText);

				return firstReaderText;
			}
		}

		/// <summary>
		/// Works the same way as FirstReader, including the possible additions to ReadersArray, and
		/// returns only the second line.
		/// </summary>
		public string SecondReader
		{
			get
			{
				string firstReaderText = "";
				string secondReaderText = "";
				OutputReaders(ref firstReaderText, ref secondReaderText);

				return secondReaderText;
			}
		}

		/// <summary>
		/// A null or empty institution gives "Institution:  (None)".
		/// </summary>
		public string Institution
		{
			get
			{
				string institution = m_EegReportControl.ExamReaders.Institution;
				if(institution == null || institution == "")
					institution = "(None)";

				return "Institution:  " + institution;
			}
		}

		public string WordReportCaption
		{
			get
			{
				IDocID docID = m_EegReportControl.DocID;
				return "EEG Report - " + docID.PatientName + " - " + docID.EEGName;
			}
		}


		/// <summary>
		/// Fills ID data, then derivatives, then readers from archived data. Unlike the generated
		/// fill, it leaves the pending fill flags untouched.
		/// </summary>
		public void FillArchivedReportWordDocument(ReportWordDocument rwd)
		{
			m_ReportDataSet.FillReportWordDocument(rwd, this, TDataSet.Archived);
			m_Derivatives.FillReportWordDocument(rwd, this, TDataSet.Archived);
			m_Readers.FillReportWordDocument(rwd, this, TDataSet.Archived);
		}

		/// <summary>
		/// After the same three fills from generated data, returns true if any fill flag was set
		/// since the last reset, and clears all flags.
		/// </summary>
		public bool FillGeneratedReportWordDocument(ReportWordDocument rwd)
		{
			m_ReportDataSet.FillReportWordDocument(rwd, this, TDataSet.Generated);
			m_Derivatives.FillReportWordDocument(rwd, this, TDataSet.Generated);
			m_Readers.FillReportWordDocument(rwd, this, TDataSet.Generated);

			return ResetWhatToFill();
		}

		public WbWordReportEngine WordReportEngine
		{
			get { return m_WordReportEngine; }
		}

		public ReportDataSet ReportDataSet
		{
			get { return m_ReportDataSet; }
		}

		public Derivatives Derivatives
		{
			get { return m_Derivatives; }
		}

		public Readers Readers
		{
			get { return m_Readers; }
		}

		/// <summary>
		/// Returns the live array rather than a copy; Derivatives.Generate writes its fmDerivatives
		/// flag into it through this property.
		/// </summary>
		public bool[] WhatToFill
		{
			get { return m_WhatToFill; }
		}

		public string ReportPath
		{
			set { m_ReportPath = value; }
		}

		/// <summary>
		/// Only records the request, plus an optional regeneration; nothing is written to the
		/// document here. The flag stays set until ResetWhatToFill clears it.
		/// </summary>
		public void FillReportDocument(TFillMode fillMode, TRegenerateEegReport regenerate)
		{
			if(regenerate == TRegenerateEegReport.regenerateEegReport)
				m_Derivatives.Generate();

			m_WhatToFill[(int)fillMode] = true;
		}

		private WbWordReportEngine m_WordReportEngine = null;

		private ReportDataSet m_ReportDataSet = null;
		private Derivatives m_Derivatives = null;
		private Readers m_Readers = null;

		private QueuedThreadClass m_WorkingThreadClass = null;
		private EegReportControl m_EegReportControl = null;
		private string m_ReportPath = "";

		/// <summary>
		/// One flag for each TFillMode value below fmMaxEnum, indexed by casting the enum to int.
		/// </summary>
		private bool[] m_WhatToFill = new bool[(int)TFillMode.fmMaxEnum];

		private void AcceptManualChangesHandler()
		{
			// Runs when the Word form closes, so edits made in Word are copied into the editors
			// even without archiving.
			bool bChanges = AcceptManualChanges(m_WordReportEngine.ReportWordDocument);
			if(bChanges)
			{
				bool bChange = m_EegReportControl.TasksArray.ReportReadersChanged;
			}
		}

		/// <summary>
		/// Copies bookmark text back into the report editor, the ID editor and the exam readers,
		/// changing only values that differ. It returns false only when an editor node cannot be
		/// found, and in that case it first calls DoneWithArchive(false). It returns true whether
		/// or not anything changed.
		/// </summary>
		private bool AcceptManualChanges(ReportWordDocument reportWordDocument)
		{
			string findings = "";
			string freeText = "";
			string conclusion = "";
			string comment = "";
			string comparison = "";

			reportWordDocument.GetTextFromBookmark("findings", ref findings);
			reportWordDocument.GetTextFromBookmark("freetext", ref freeText);
			reportWordDocument.GetTextFromBookmark("conclusion", ref conclusion);
			reportWordDocument.GetTextFromBookmark("comment", ref comment);
			reportWordDocument.GetTextFromBookmark("comparison", ref comparison);

			// Needed for MS Word2000.
			findings = findings.Trim(s_charsToTrim);
			// Each text field is trimmed, then doubled line breaks of a single kind become CRLF
			// pairs. For example, "a\r\rb" becomes "a\r\n\r\nb".
			string whatToReplace = WhatToReplace(findings);
			if(whatToReplace != "")
				findings = findings.Replace(whatToReplace, "\r\n\r\n");

			freeText = freeText.Trim(s_charsToTrim);
			whatToReplace = WhatToReplace(freeText);
			if(whatToReplace != "")
				freeText = freeText.Replace(whatToReplace, "\r\n\r\n");

			conclusion = conclusion.Trim(s_charsToTrim);
			whatToReplace = WhatToReplace(conclusion);
			if(whatToReplace != "")
				conclusion = conclusion.Replace(whatToReplace, "\r\n\r\n");

			comment = comment.Trim(s_charsToTrim);
			whatToReplace = WhatToReplace(comment);
			if(whatToReplace != "")
				comment = comment.Replace(whatToReplace, "\r\n\r\n");

			comparison = comparison.Trim(s_charsToTrim);
			whatToReplace = WhatToReplace(comparison);
			if(whatToReplace != "")
				comparison = comparison.Replace(whatToReplace, "\r\n\r\n");

			// Update the Editor for EEG Report element.
			EEGServices.EditorsArray tasksArray = m_EegReportControl.TasksArray;
			// If no report editor node exists, the engine is told archiving is not done and
			// nothing has been written to any editor yet.
			int id = tasksArray.IndexByPrototypeID((int)EEGServicesTypes.TTaskID.taskEegReport, NodeType.Leaf);
			if(id == -1)
			{
				m_WordReportEngine.DoneWithArchive(false);
				return false;
			}

			EditorEEGReport editorReport = (EditorEEGReport)tasksArray.Nodes[id].Editor;
			// The stored value is trimmed before comparing, so a difference only in leading or
			// trailing whitespace does not count as a change. On a real change, the trimmed
			// bookmark text replaces the stored value.
			if(editorReport.m_Findings.Trim(s_charsToTrim) != findings)
			{
				editorReport.m_Findings = findings;
				m_EegReportControl.TasksArray.ReportDataChanged = true;
			}
			if(editorReport.m_Conclusion.Trim(s_charsToTrim) != conclusion)
			{
				editorReport.m_Conclusion = conclusion;
				m_EegReportControl.TasksArray.ReportDataChanged = true;
			}
			if(editorReport.m_Comment.Trim(s_charsToTrim) != comment)
			{
				editorReport.m_Comment = comment;
				m_EegReportControl.TasksArray.ReportDataChanged = true;
			}
			if(editorReport.m_Comparison.Trim(s_charsToTrim) != comparison)
			{
				editorReport.m_Comparison = comparison;
				m_EegReportControl.TasksArray.ReportDataChanged = true;
			}
			if(editorReport.m_FreeText.Trim(s_charsToTrim) != freeText)
			{
				editorReport.m_FreeText = freeText;
				m_EegReportControl.TasksArray.ReportDataChanged = true;
			}
			// Refreshed once, after all five text fields have been compared.
			editorReport.Refresh();

			// Update the editor for Info element.
			string eegNumber = "";
			string name = "";
			string dob = "";
			string age = "";
			string sex = "";
			string testDate = "";
			string referred = "";
			string protocol = "";
			string medRecord = "";
			string account = "";
			string sedation = "";
			string technical = "";
			string history = "";
			string medications = "";
			string alertness = "";
			string activation = "";
			string indication = "";
			string reportDate = "";

			// The dob, sex, testdate and reportdate bookmarks are not trimmed when read. They are
			// trimmed later, where they are parsed or normalized.
			reportWordDocument.GetTextFromBookmark("eegnumber", ref eegNumber);
			eegNumber = eegNumber.Trim(s_charsToTrim);
			reportWordDocument.GetTextFromBookmark("name", ref name);
			name = name.Trim(s_charsToTrim);
			reportWordDocument.GetTextFromBookmark("dob", ref dob);
			reportWordDocument.GetTextFromBookmark("age", ref age);
			age = age.Trim(s_charsToTrim);
			reportWordDocument.GetTextFromBookmark("sex", ref sex);
			reportWordDocument.GetTextFromBookmark("testdate", ref testDate);
			reportWordDocument.GetTextFromBookmark("location1", ref referred);
			referred = referred.Trim(s_charsToTrim);
			reportWordDocument.GetTextFromBookmark("protocol", ref protocol);
			protocol = protocol.Trim(s_charsToTrim);
			reportWordDocument.GetTextFromBookmark("medrec", ref medRecord);
			medRecord = medRecord.Trim(s_charsToTrim);
			reportWordDocument.GetTextFromBookmark("account", ref account);
			account = account.Trim(s_charsToTrim);
			reportWordDocument.GetTextFromBookmark("sedation", ref sedation);
			sedation = sedation.Trim(s_charsToTrim);
			reportWordDocument.GetTextFromBookmark("technical", ref technical);
			technical = technical.Trim(s_charsToTrim);
			reportWordDocument.GetTextFromBookmark("history", ref history);
			history = history.Trim(s_charsToTrim);
			reportWordDocument.GetTextFromBookmark("medications", ref medications);
			medications = medications.Trim(s_charsToTrim);
			reportWordDocument.GetTextFromBookmark("alertness", ref alertness);
			alertness = alertness.Trim(s_charsToTrim);
			reportWordDocument.GetTextFromBookmark("activation", ref activation);
			activation = activation.Trim(s_charsToTrim);
			reportWordDocument.GetTextFromBookmark("indication", ref indication);
			indication = indication.Trim(s_charsToTrim);
			reportWordDocument.GetTextFromBookmark("reportdate", ref reportDate);

			// Update the Editor for Info element.
			id = tasksArray.IndexByPrototypeID((int)EEGServicesTypes.TTaskID.taskID, NodeType.Leaf);
			// A missing ID editor returns false here, but the report editor above has already been
			// updated and refreshed.
			if(id == -1)
			{
				m_WordReportEngine.DoneWithArchive(false);
				return false;
			}

			EditorID editorID = (EditorID)tasksArray.Nodes[id].Editor;
			if(editorID.EEGName != eegNumber)
			{
				editorID.EEGName = eegNumber;
				m_EegReportControl.TasksArray.ReportDataChanged = true;
			}

			// Parse name on Last and First.
			string firstName = "";
			string lastName = "";
			// Only the first and last name parts are kept; the other two parts that come out of
			// the parse are thrown away.
			StripPatientName(name, ref firstName, ref lastName);
			if(editorID.FirstName != firstName)
			{
				editorID.FirstName = firstName;
				m_EegReportControl.TasksArray.ReportDataChanged = true;
			}
			if(editorID.LastName != lastName)
			{
				editorID.LastName = lastName;
				m_EegReportControl.TasksArray.ReportDataChanged = true;
			}

			// If the "dob" bookmark text does not parse, the stored DOB is kept.
			DateTime birthday = editorID.DOB;
			try
			{
				birthday = DateTime.Parse(dob.Trim(s_charsToTrim));
			}
			catch
			{
				;
			}
			// The dates are compared as short date strings, so a difference only in time of day
			// does not flag a change.
			if(editorID.DOB.ToShortDateString() != birthday.ToShortDateString())
			{
				editorID.DOB = birthday;
				m_EegReportControl.TasksArray.ReportDataChanged = true;
			}

			// The stored age is compared as its ToSmartString text with the trimmed bookmark text.
			// On a mismatch, a new CAge is built from that text.
			if(editorID.Age.ToSmartString() != age)
			{
				CAge Age = new CAge(age);
				editorID.Age = Age;
				m_EegReportControl.TasksArray.ReportDataChanged = true;
			}

			// Both sides are normalized before comparing, so "female" in the document and a stored
			// "F" count as equal. Text that is not recognized becomes "Unknown", and that is what
			// gets stored.
			string xSex = NormalizeSex(sex.Trim(s_charsToTrim));
			string oSex = NormalizeSex(editorID.Sex);
			if(oSex != xSex)
			{
				editorID.Sex = xSex;
				m_EegReportControl.TasksArray.ReportDataChanged = true;
			}

			// Unparsable text in the "testdate" bookmark keeps the stored test date.
			DateTime eegDate = editorID.Date;
			try
			{
				eegDate = DateTime.Parse(testDate.Trim(s_charsToTrim));
			}
			catch
			{
				;
			}
			if(editorID.Date.ToShortDateString() != eegDate.ToShortDateString())
			{
				editorID.Date = eegDate;
				m_EegReportControl.TasksArray.ReportDataChanged = true;
			}
			if(editorID.Location != referred)
			{
				editorID.Location = referred;
				m_EegReportControl.TasksArray.ReportDataChanged = true;
			}
			// An empty protocol bookmark never clears the stored ID. Account follows the same rule
			// below, while the other text fields can be set to empty.
			if(protocol != "" && editorID.ID != protocol)
			{
				editorID.ID = protocol;
				m_EegReportControl.TasksArray.ReportDataChanged = true;
			}
			if(editorID.MedRecord != medRecord)
			{
				editorID.MedRecord = medRecord;
				m_EegReportControl.TasksArray.ReportDataChanged = true;
			}
			if(account != "" && editorID.Account != account)
			{
				editorID.Account = account;
				m_EegReportControl.TasksArray.ReportDataChanged = true;
			}
			if(editorID.Sedation != sedation)
			{
				editorID.Sedation = sedation;
				m_EegReportControl.TasksArray.ReportDataChanged = true;
			}
			if(editorID.Technical != technical)
			{
				editorID.Technical = technical;
				m_EegReportControl.TasksArray.ReportDataChanged = true;
			}
			if(editorID.History != history)
			{
				editorID.History = history;
				m_EegReportControl.TasksArray.ReportDataChanged = true;
			}
			if(editorID.Medications != medications)
			{
				editorID.Medications = medications;
				m_EegReportControl.TasksArray.ReportDataChanged = true;
			}
			if(editorID.Alertness != alertness)
			{
				editorID.Alertness = alertness;
				m_EegReportControl.TasksArray.ReportDataChanged = true;
			}
			if(editorID.Activation != activation)
			{
				editorID.Activation = activation;
				m_EegReportControl.TasksArray.ReportDataChanged = true;
			}
			if(editorID.Indication != indication)
			{
				editorID.Indication = indication;
				m_EegReportControl.TasksArray.ReportDataChanged = true;
			}
			// As with the test date, unparsable text in "reportdate" keeps the stored date.
			DateTime dateModified = editorID.DateModified;
			try
			{
				dateModified = DateTime.Parse(reportDate.Trim(s_charsToTrim));
			}
			catch
			{
				;
			}
			// Like the other dates, compared at short-date precision, after parsing falls back to
			// the stored value.
			if(editorID.DateModified.ToShortDateString() != dateModified.ToShortDateString())
			{
				editorID.DateModified = dateModified;
				m_EegReportControl.TasksArray.ReportDataChanged = true;
			}

			editorID.Refresh();

			// Update the Editor for Exam Readers element.
			string firstReaderRaw = "";
			reportWordDocument.GetTextFromBookmark("firstreader", ref firstReaderRaw);
			string secondReaderRaw = "";
			reportWordDocument.GetTextFromBookmark("secondreader", ref secondReaderRaw);

			// Reader edits raise ReportReadersChanged, not ReportDataChanged.
			CExamReaders editorExamReaders = m_EegReportControl.ExamReaders;

			string firstReaderFName = "";
			string firstReaderLName = "";
			string firstReaderDegree = "";
			string firstReaderTitle = "";
			// Nothing is changed for this reader when ParseFullNameFL returns false; otherwise
			// each of the four parts is compared and updated on its own.
			if(EEGControlsUtils.ParseFullNameFL(firstReaderRaw.Trim(s_charsToTrim),
				ref firstReaderFName, ref firstReaderLName, ref firstReaderDegree, ref firstReaderTitle))
			{
				if(editorExamReaders.FirstReaderFName != firstReaderFName)
				{
					editorExamReaders.FirstReaderFName = firstReaderFName;
					m_EegReportControl.TasksArray.ReportReadersChanged = true;
				}
				if(editorExamReaders.FirstReaderLName != firstReaderLName)
				{
					editorExamReaders.FirstReaderLName = firstReaderLName;
					m_EegReportControl.TasksArray.ReportReadersChanged = true;
				}
				if(editorExamReaders.FirstReaderDegree != firstReaderDegree)
				{
					editorExamReaders.FirstReaderDegree = firstReaderDegree;
					m_EegReportControl.TasksArray.ReportReadersChanged = true;
				}
				if(editorExamReaders.FirstReaderTitle != firstReaderTitle)
				{
					editorExamReaders.FirstReaderTitle = firstReaderTitle;
					m_EegReportControl.TasksArray.ReportReadersChanged = true;
				}
			}

			string secondReaderFName = "";
			string secondReaderLName = "";
			string secondReaderDegree = "";
			string secondReaderTitle = "";
			// Handled the same way as the first reader, using the secondreader bookmark.
			if(EEGControlsUtils.ParseFullNameFL(secondReaderRaw.Trim(s_charsToTrim),
				ref secondReaderFName, ref secondReaderLName, ref secondReaderDegree, ref secondReaderTitle))
			{
				if(editorExamReaders.SecondReaderFName != secondReaderFName)
				{
					editorExamReaders.SecondReaderFName = secondReaderFName;
					m_EegReportControl.TasksArray.ReportReadersChanged = true;
				}
				if(editorExamReaders.SecondReaderLName != secondReaderLName)
				{
					editorExamReaders.SecondReaderLName = secondReaderLName;
					m_EegReportControl.TasksArray.ReportReadersChanged = true;
				}
				if(editorExamReaders.SecondReaderDegree != secondReaderDegree)
				{
					editorExamReaders.SecondReaderDegree = secondReaderDegree;
					m_EegReportControl.TasksArray.ReportReadersChanged = true;
				}
				if(editorExamReaders.SecondReaderTitle != secondReaderTitle)
				{
					editorExamReaders.SecondReaderTitle = secondReaderTitle;
					m_EegReportControl.TasksArray.ReportReadersChanged = true;
				}
			}

			return true;
		}

		// Line feeds different in 2000 and XP/Windows 2003.
		private string WhatToReplace(string str)
		{
			string whatToReplace = "";
			if(str.IndexOf("\r\r") != -1 && str.IndexOf("\n\n") == -1)
				whatToReplace = "\r\r";
			else if(str.IndexOf("\r\r") == -1 && str.IndexOf("\n\n") != -1)
				whatToReplace = "\n\n";

			return whatToReplace;
		}


		/// <summary>
		/// Returns true if any flag was set, and clears every flag whatever the result.
		/// </summary>
		private bool ResetWhatToFill()
		{
			bool changedData = false;
			for(int xxx = 0; xxx < m_WhatToFill.Length; xxx++)
			{
				if(m_WhatToFill[xxx])
					changedData = true;
				m_WhatToFill[xxx] = false;
			}

			return changedData;
		}


		/// <summary>
		/// Characters removed from both ends of bookmark text and stored values: CR, LF, bell,
		/// horizontal tab and space.
		/// </summary>
		private static char[] s_charsToTrim = new char[] {'\r', '\n', (char)TStandardAscii.bell,
											  (char)TStandardAscii.ht, ' '};
		private static char[] s_charsToTrimWithDot = new char[] {'\r', '\n', (char)TStandardAscii.bell,
													 (char)TStandardAscii.ht, ' ', '.'};
		/// <summary>
		/// If ExamReaders or ReadersArray is null, the ref strings are left as the caller passed
		/// them, so the reader getters return "". Each reader name is looked up by full name. A
		/// non-empty name with no match is added as a new CReader, with the first unused ID and a
		/// "name;degree;title" string. The output looks like "First reader:  Name,  Degree",
		/// without the degree part when the degree is empty, or "(None)".
		/// </summary>
		private void OutputReaders(ref string firstReaderText, ref string secondReaderText)
		{
			CExamReaders examReaders = m_EegReportControl.ExamReaders;
			if(examReaders == null)
				return;

			ReadersArray readersArray = m_EegReportControl.EegReporter.ReadersArray;
			if(readersArray == null)
				return;

			string firstReader = examReaders.FirstReaderNameFL;
			int firstIndex = readersArray.IndexByFullName(firstReader);
			CReader firstCReader = null;
			if(firstIndex >= 0)
				firstCReader = readersArray[firstIndex];
			if(firstCReader == null && firstReader != "")
			{
				int firstReaderID = readersArray.GetFirstUnusedID();
				firstCReader = new CReader(m_EegReportControl.EegReporter, firstReaderID,
					firstReader.Trim(s_charsToTrim) + ";" + examReaders.FirstReaderDegree.Trim(s_charsToTrim)
					+ ";" + examReaders.FirstReaderTitle.Trim(s_charsToTrim));
				readersArray.Add(firstCReader);
			}

			string secondReader = examReaders.SecondReaderNameFL;
			int secondIndex = readersArray.IndexByFullName(secondReader);
			CReader secondCReader = null;
			if(secondIndex >= 0)
				secondCReader = readersArray[secondIndex];
			if(secondCReader == null && secondReader != "")
			{
				int secondReaderID = readersArray.GetFirstUnusedID();
				secondCReader = new CReader(m_EegReportControl.EegReporter, secondReaderID,
					secondReader.Trim(s_charsToTrim) + ";" + examReaders.SecondReaderDegree.Trim(s_charsToTrim)
					+ ";" + examReaders.SecondReaderTitle.Trim(s_charsToTrim));
				readersArray.Add(secondCReader);
			}

			firstReaderText = "First reader:  ";
			if(firstCReader != null && firstCReader.FullNameFL != "")
			{
				firstReaderText += firstCReader.FullNameFL;
				if(firstCReader.Degree != "")
				{
					firstReaderText += ",  " + firstCReader.Degree;
				}
			}
			else
				firstReaderText += "(None)";

			secondReaderText = "Second reader:  ";
			if(secondCReader != null && secondCReader.FullNameFL != "")
			{
				secondReaderText += secondCReader.FullNameFL;
				if(secondCReader.Degree != "")
				{
					secondReaderText += ",  " + secondCReader.Degree;
				}
			}
			else
				secondReaderText += "(None)";
		}

		/// <summary>
		/// Splits text into first and last name with ParseFullNameFL and discards the other two
		/// parts it returns.
		/// </summary>
		public static void StripPatientName(string firstAndLast, ref string firstName, ref string lastName)
		{
			string title = "";
			string degree = "";
			EEGControlsUtils.ParseFullNameFL(firstAndLast, ref firstName, ref lastName, ref title, ref degree);
		}

		/// <summary>
		/// Only exact matches are mapped. For example, " M" with padding or "mALE" both return
		/// "Unknown", which is why callers trim first.
		/// </summary>
		public static string NormalizeSex(string sex)
		{
			switch (sex)
			{
				case "Male": return "M";
				case "MALE": return "M";
				case "male": return "M";
				case "M"   : return "M";
				case "m"   : return "M";
				case "Female": return "F";
				case "FEMALE": return "F";
				case "female": return "F";
				case "F"     : return "F";
				case "f"     : return "F";
				default:
					return "Unknown";
			}
		}
	}

	/// <summary>
	/// Runs do_ArchiveEEGReport for a single EEG name as a queued task, then passes the result to
	/// ReportArchived if anything is subscribed.
	/// </summary>
	public class ArchiveEEGReportThreadTask : QueuedThreadTask
	{
		public event ReportArchivedHandler ReportArchived;

        public ArchiveEEGReportThreadTask(EegReportControl eegReportControl, string eegName)
		{
			m_EegReportControl = eegReportControl;
			m_EegName = eegName;
		}

        public override void Execute()
		{
			bool bArchived = m_EegReportControl.do_ArchiveEEGReport(m_EegName);

			if(ReportArchived != null)
				ReportArchived(bArchived);
		}

		private EegReportControl m_EegReportControl = null;
		private string m_EegName = "";
    }


	/// <summary>
	/// Passes ID-data fills on to RefreshWordReportID, forwarding the report and the data set type.
	/// </summary>
	public class ReportDataSet
	{
        public ReportDataSet(EegReportControl eegReportControl)
		{
			m_EegReportControl = eegReportControl;
		}


        public void FillReportWordDocument(ReportWordDocument reportWordDocument, EegReport eegReport, TDataSet dataSetType)
		{
            m_EegReportControl.RefreshWordReportID(reportWordDocument, false, eegReport, dataSetType);
		}

        private EegReportControl m_EegReportControl = null;
    }

	public class Derivatives
	{
        public Derivatives(EegReportControl eegReportControl)
		{
            m_EegReportControl = eegReportControl;
		}

		/// <summary>
		/// ReportGenerateRequired is set before GenerateReport, so a regeneration is always
		/// requested. The result is OR-ed into the fmDerivatives flag of the report reached through
		/// m_EegReportControl.EegReport, so a flag that is already pending is never cleared here.
		/// </summary>
		public bool Generate()
		{
			m_EegReportControl.TasksArray.ReportGenerateRequired = true;
			bool bRegenerated = m_EegReportControl.TasksArray.GenerateReport();

			m_EegReportControl.EegReport.WhatToFill[(int)TFillMode.fmDerivatives] =
				(m_EegReportControl.EegReport.WhatToFill[(int)TFillMode.fmDerivatives] || bRegenerated);

			return bRegenerated;
		}


        public void FillReportWordDocument(ReportWordDocument reportWordDocument, EegReport eegReport, TDataSet dataSetType)
		{
            m_EegReportControl.RefreshWordReportDerivatives(reportWordDocument, false, eegReport, dataSetType);
		}

        private EegReportControl m_EegReportControl = null;
    }

	/// <summary>
	/// Passes reader fills on to RefreshWordReportReaders, the same call ChangeReaders makes
	/// directly.
	/// </summary>
	public class Readers
	{
        public Readers(EegReportControl eegReportControl)
		{
            m_EegReportControl = eegReportControl;
		}

		public void FillReportWordDocument(ReportWordDocument reportWordDocument, EegReport eegReport, TDataSet dataSetType)
		{
            m_EegReportControl.RefreshWordReportReaders(reportWordDocument, false, eegReport, dataSetType);
		}

        private EegReportControl m_EegReportControl = null;
	}
}
