/*
 * Writes EEG report values into bookmarks of a Word report document, and reads edited bookmark
 * text back. FillTextReport pulls a fresh snapshot from the EegReport into the new parameter set
 * and compares it field by field against the old set. It rewrites the bookmarks whose values
 * differ, and once anything changes the old set becomes a copy of what the document now holds.
 * GetParamsFromTextReport works the other way: it loads bookmark text into the old set and pushes
 * it to the report, so the next fill compares against what was typed into the document.
 */
using System;
using WordReport;
using EEGReportControl.Tasks;
using EEGReportControl.Services;

namespace EEGReportControl.Controls
{
	//***********************************************************************
	public class TextReportFiller
	{
		// Variables
		private FillerParams m_OldParams;
		/// <summary>
		/// Refilled from the EegReport on every fill and compared against m_OldParams, which
		/// mirrors what was last written to or read from the document.
		/// </summary>
		private FillerParams m_NewParams;
		private EegReport m_EegReport;

		// Get the eeg report
		public EegReport EegReport
		{
			get { return m_EegReport; }
		}


		// Functions
		// Ctor.
		public TextReportFiller(EegReport eegReport)
		{
			m_EegReport = eegReport;
			// Both sets are created up front, so the first fill compares against a freshly
			// constructed set, and any field still equal to its initial value is not written.
			m_OldParams = new FillerParams(this);
			m_NewParams = new FillerParams(this);
		}

		// This functions fills the report from the params.
		// This function isn't a member because it doesn't
		// requires a present object throughout its calls.
		static bool FillReportWordDocument(
			FillerParams fpNew,
			FillerParams fpOld,
			ReportWordDocument reportWordDocument
			)
		{
			// Set to true as soon as any compared bookmark is rewritten; FillTextReport uses it to
			// decide whether to copy the new set over the old one.
			bool bParamsChanged = false;

			// Replace the text in the sctipt to the new text and
			// delete PB's if the text is blank and add one if the
			// text was blank.

			if (fpNew.EegName != fpOld.EegName)
			{
				// The EEG name appears in both the body and the footer, so both bookmarks are
				// rewritten together; the patient name, medical record and report date follow the
				// same pattern.
				reportWordDocument.do_SetTextToBookmark("eegnumber", fpNew.EegName);
				reportWordDocument.do_SetTextToBookmark("eegfooter", fpNew.EegName);
				bParamsChanged = true;
			}

			if (fpNew.PatientName != fpOld.PatientName)
			{
				reportWordDocument.do_SetTextToBookmark("name", fpNew.PatientName);
				reportWordDocument.do_SetTextToBookmark("patientnamefooter", fpNew.PatientName);
				bParamsChanged = true;
			}

			if (fpNew.DOB != fpOld.DOB)
			{
				reportWordDocument.do_SetTextToBookmark("dob", fpNew.DOB);
				bParamsChanged = true;
			}

			if (fpNew.Age != fpOld.Age)
			{
				reportWordDocument.do_SetTextToBookmark("age", fpNew.Age);
				bParamsChanged = true;
			}

			if (fpNew.Sex != fpOld.Sex)
			{
				reportWordDocument.do_SetTextToBookmark("sex", fpNew.Sex);
				bParamsChanged = true;
			}

			if (fpNew.EEGDateTime != fpOld.EEGDateTime)
			{
				reportWordDocument.do_SetTextToBookmark("testdate", fpNew.EEGDateTime);
				bParamsChanged = true;
			}

			if (fpNew.Location != fpOld.Location)
			{
				reportWordDocument.do_SetTextToBookmark("location1", fpNew.Location);
				bParamsChanged = true;
			}

			if (fpNew.Protocol != fpOld.Protocol)
			{
				reportWordDocument.do_SetTextToBookmark("protocol", fpNew.Protocol);
				bParamsChanged = true;
			}

			if (fpNew.ProtocolFieldName != fpOld.ProtocolFieldName)
			{
				reportWordDocument.do_SetTextToBookmark("protocolFieldName", fpNew.ProtocolFieldName);
				bParamsChanged = true;
			}

			if (fpNew.MedRecord != fpOld.MedRecord)
			{
				reportWordDocument.do_SetTextToBookmark("medrec", fpNew.MedRecord);
				reportWordDocument.do_SetTextToBookmark("medrecfooter", fpNew.MedRecord);
				bParamsChanged = true;
			}

			if (fpNew.Account != fpOld.Account)
			{
				reportWordDocument.do_SetTextToBookmark("account", fpNew.Account);
				bParamsChanged = true;
			}

			if (fpNew.AccountFieldName != fpOld.AccountFieldName)
			{
				reportWordDocument.do_SetTextToBookmark("accountFieldName", fpNew.AccountFieldName);
				bParamsChanged = true;
			}

			if (fpNew.Sedation != fpOld.Sedation)
			{
				reportWordDocument.do_SetTextToBookmark("sedation", fpNew.Sedation);
				bParamsChanged = true;
			}

			if (fpNew.Technical != fpOld.Technical)
			{
				reportWordDocument.do_SetTextToBookmark("technical", fpNew.Technical);
				bParamsChanged = true;
			}

			if (fpNew.History != fpOld.History)
			{
				reportWordDocument.do_SetTextToBookmark("history", fpNew.History);
				bParamsChanged = true;
			}

			if (fpNew.Medications != fpOld.Medications)
			{
				reportWordDocument.do_SetTextToBookmark("medications", fpNew.Medications);
				bParamsChanged = true;
			}

			if (fpNew.Alertness != fpOld.Alertness)
			{
				reportWordDocument.do_SetTextToBookmark("alertness", fpNew.Alertness);
				bParamsChanged = true;
			}

			if (fpNew.Activation != fpOld.Activation)
			{
				reportWordDocument.do_SetTextToBookmark("activation", fpNew.Activation);
				bParamsChanged = true;
			}

			if (fpNew.Indication != fpOld.Indication)
			{
				reportWordDocument.do_SetTextToBookmark("indication", fpNew.Indication);
				bParamsChanged = true;
			}

			if (fpNew.ReportDate != fpOld.ReportDate)
			{
				reportWordDocument.do_SetTextToBookmark("reportdate", fpNew.ReportDate);
				reportWordDocument.do_SetTextToBookmark("datefooter", fpNew.ReportDate);
				bParamsChanged = true;
			}

			if (fpNew.Findings != fpOld.Findings)
			{
				// Each section has a heading bookmark besides its text bookmark. An empty section
				// also clears its heading, so a blank findings block leaves no stray "FINDINGS:"
				// label; conclusion, comment and comparison work the same way.
				string str;
				if (fpNew.Findings == "") str = "";
				else str = "FINDINGS:";
				reportWordDocument.do_SetTextToBookmark("findings", fpNew.Findings);
				reportWordDocument.do_SetTextToBookmark("noPB_After_05", str);
				bParamsChanged = true;
			}

			if (fpNew.Conclusion != fpOld.Conclusion)
			{
				string str;
				if (fpNew.Conclusion == "") str = "";
				else str = "CONCLUSION:";
				reportWordDocument.do_SetTextToBookmark("conclusion", fpNew.Conclusion);
				reportWordDocument.do_SetTextToBookmark("noPB_After_04", str);
				bParamsChanged = true;
			}

			if (fpNew.Comment != fpOld.Comment)
			{
				string str;
				if (fpNew.Comment == "") str = "";
				else str = "COMMENT:";
				reportWordDocument.do_SetTextToBookmark("comment", fpNew.Comment);
				reportWordDocument.do_SetTextToBookmark("noPB_After_03", str);
				bParamsChanged = true;
			}

			if (fpNew.Comparison != fpOld.Comparison)
			{
				string str;
				if (fpNew.Comparison == "") str = "";
				else str = "COMPARISON:";
				reportWordDocument.do_SetTextToBookmark("comparison", fpNew.Comparison);
				reportWordDocument.do_SetTextToBookmark("noPB_After_01", str);
				bParamsChanged = true;
			}

			if (fpNew.FreeText != fpOld.FreeText)
			{
				reportWordDocument.do_SetTextToBookmark("freetext", fpNew.FreeText);
				bParamsChanged = true;
			}

			if (fpNew.FirstReader != fpOld.FirstReader)
			{
				// A non-empty reader name writes the signature block, a label followed by a blank
				// line and an underline, and a cleared name removes the block. Either branch marks
				// a change, and the name bookmark is written after the block in both cases.
				if (fpNew.FirstReader != "")
				{
					reportWordDocument.do_SetTextToBookmark("noPB_BeforeAndAfter_02", "Interpreted and reviewed by:\n\n_________________________________");
					bParamsChanged = true;
				}
				else
				{
					reportWordDocument.do_SetTextToBookmark("noPB_BeforeAndAfter_02", "");
					bParamsChanged = true;
				}
				reportWordDocument.do_SetTextToBookmark("firstreader", fpNew.FirstReader);
			}

			// Same pattern for the second reader, using its own signature bookmark.
			if (fpNew.SecondReader != fpOld.SecondReader)
			{
				if (fpNew.SecondReader != "")
				{
					reportWordDocument.do_SetTextToBookmark("secondreaderSignature", "Second reader:\n\n_________________________________");
					bParamsChanged = true;
				}
				else
				{
					reportWordDocument.do_SetTextToBookmark("secondreaderSignature", "");
					bParamsChanged = true;
				}
				reportWordDocument.do_SetTextToBookmark("secondreader", fpNew.SecondReader);
			}

			// The referring-physician heading is written on every call whether or not it changed,
			// and on its own it never sets bParamsChanged.
			reportWordDocument.do_SetTextToBookmark("noPB_After_06", fpNew.RefPhysTitle);

			// The loop bound comes from the new set's RefPhys length, while the old set's RefPhys
			// and both RefPhysPhone arrays are indexed with the same i, so all four must be at
			// least that long. Bookmark names are 1-based: i = 0 writes referingphys1 and
			// referingphysphone1.
			for (int i = 0; i < fpNew.RefPhys.Length; i++)
			{
				string str = (i + 1).ToString();

				if (fpNew.RefPhys[i] != fpOld.RefPhys[i])
				{
					reportWordDocument.do_SetTextToBookmark("referingphys" + str, fpNew.RefPhys[i]);
					bParamsChanged = true;
				}

				if (fpNew.RefPhysPhone[i] != fpOld.RefPhysPhone[i])
				{
					reportWordDocument.do_SetTextToBookmark("referingphysphone" + str, fpNew.RefPhysPhone[i]);
					bParamsChanged = true;
				}
			}

			return bParamsChanged;
		}

		// Reset the text report filler
		public void Reset()
		{
			// After a reset both sets start from the same reset values, so the next FillTextReport
			// writes only fields whose fresh values differ from them.
			m_OldParams.Reset();
			m_NewParams.Reset();
		}

		// Fill the report text
		public bool FillTextReport(ReportWordDocument reportWordDocument, ParamsTypes paramsType)
		{
			// Only the new set is refreshed here; the old set still describes the document.
			m_NewParams.GetParamsFromEegReport(paramsType);
			if (FillReportWordDocument(m_NewParams, m_OldParams, reportWordDocument))
			{
				// Copying only on change keeps the old set in step with the document; when nothing
				// changed, the two already agree on every compared field.
				m_NewParams.CopyTo(m_OldParams);
				return true;
			}

			return false;
		}

		// Gets the parameters from the text report
		public void GetParamsFromTextReport(
			EditorIDParams editorIDParams,
			DerivativeParams derivativeParams,
			ReportWordDocument reportWordDocument
			)
		{
			// Loading into m_OldParams rather than a scratch set means the next FillTextReport
			// compares against the document's edited text instead of what was last filled.
			GetParamsFromReportWordDocument(m_OldParams, reportWordDocument);
			m_OldParams.CopyParamsToEegReport(editorIDParams, derivativeParams);
		}

		// Get the parameters from the text report
		public void GetParamsFromReportWordDocument(
			FillerParams fp, ReportWordDocument reportWordDocument)
		{
			// Each bookmark's text is read straight into the matching field through a ref
			// argument. Only the primary bookmark of each value is read; the footers, field-name
			// bookmarks, headings and signature blocks are not.
			reportWordDocument.GetTextFromBookmark("findings", ref fp.m_Findings);
			reportWordDocument.GetTextFromBookmark("conclusion", ref fp.m_Conclusion);
			reportWordDocument.GetTextFromBookmark("comment", ref fp.m_Comment);
			reportWordDocument.GetTextFromBookmark("comparison", ref fp.m_Comparison);
			reportWordDocument.GetTextFromBookmark("freetext", ref fp.m_FreeText);
			reportWordDocument.GetTextFromBookmark("eegnumber", ref fp.m_EegName);
			reportWordDocument.GetTextFromBookmark("name", ref fp.m_PatientName);
			reportWordDocument.GetTextFromBookmark("dob", ref fp.m_DOB);
			reportWordDocument.GetTextFromBookmark("age", ref fp.m_Age);
			reportWordDocument.GetTextFromBookmark("sex", ref fp.m_Sex);
			reportWordDocument.GetTextFromBookmark("testdate", ref fp.m_EEGDateTime);
			reportWordDocument.GetTextFromBookmark("location1", ref fp.m_Location);
			reportWordDocument.GetTextFromBookmark("protocol", ref fp.m_Protocol);
			reportWordDocument.GetTextFromBookmark("medrec", ref fp.m_MedRecord);
			reportWordDocument.GetTextFromBookmark("account", ref fp.m_Account);
			reportWordDocument.GetTextFromBookmark("sedation", ref fp.m_Sedation);
			reportWordDocument.GetTextFromBookmark("technical", ref fp.m_Technical);
			reportWordDocument.GetTextFromBookmark("history", ref fp.m_History);
			reportWordDocument.GetTextFromBookmark("medications", ref fp.m_Medications);
			reportWordDocument.GetTextFromBookmark("alertness", ref fp.m_Alertness);
			reportWordDocument.GetTextFromBookmark("activation", ref fp.m_Activation);
			reportWordDocument.GetTextFromBookmark("indication", ref fp.m_Indication);
			reportWordDocument.GetTextFromBookmark("reportdate", ref fp.m_ReportDate);
			reportWordDocument.GetTextFromBookmark("firstreader", ref fp.m_FirstReader);
			reportWordDocument.GetTextFromBookmark("secondreader", ref fp.m_SecondReader);
			// Exactly three referring physicians are read, from bookmarks 1 to 3, so fp's RefPhys
			// and RefPhysPhone arrays need at least three entries.
			for (int i = 0; i < 3; i++)
			{
				reportWordDocument.GetTextFromBookmark("referingphys" + (i + 1).ToString(), ref fp.m_RefPhys[i]);
				reportWordDocument.GetTextFromBookmark("referingphysphone" + (i + 1).ToString(), ref fp.m_RefPhysPhone[i]);
			}
		}

		// Static readonly array of chars to trim
		static char[] s_charsToTrim = { '\r', '\n', (char)7, '\t', ' ', '.' };
		/// <summary>
		/// Same trim set as s_charsToTrim without the period, for text where a trailing dot must
		/// survive; both strip CR, LF, tab, space and control character 7.
		/// </summary>
		static char[] s_charsToTrimNoDot = { '\r', '\n', (char)7, '\t', ' ' };

	}


}
