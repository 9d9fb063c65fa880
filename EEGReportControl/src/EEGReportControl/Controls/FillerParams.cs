/*
 * Holds the text of every field shown on an EEG report as plain strings, with the label strings
 * worked out from them. The constructor keeps the filler and calls Reset to set defaults.
 * GetParamsFromEegReport reads the filler's EegReport (EditorID and DerivativesGenerator params
 * for one ParamsTypes) into these strings. While doing so it trims values, blanks placeholder
 * values and sets each label to empty when its value is empty. CopyParamsToEegReport goes the
 * other way: it parses the strings back into the EditorIDParams and DerivativeParams it is given,
 * writing some values only when they differ. CopyTo duplicates one instance into another,
 * including the three fixed referring-physician slots.
 */
using System;
using EEGReportControl.Services;
using EEGReportControl.Tasks;

namespace EEGReportControl.Controls
{
    /// <summary>
    /// Contain all data that appears on EEG Report (in particular these data will be reported to Word document)
    /// </summary>
    public class FillerParams
    {
      // FillerParams
      //****************************************
      private TextReportFiller m_Filler;

      /// <summary>
      /// Fields are internal so code in the same assembly, such as CopyTo on another instance, can
      /// write them directly, while the public properties stay read-only.
      /// </summary>
      internal string m_EegName;
      public string EegName
      {
         get { return m_EegName; }
      }

      internal string m_PatientName;
      public string PatientName
      {
         get { return m_PatientName; }
      }

      internal string m_DOB;
      public string DOB
      {
         get { return m_DOB; }
      }

      internal string m_Age;
      public string Age
      {
         get { return m_Age; }
      }

      internal string m_Sex;
      public string Sex
      {
         get { return m_Sex; }
      }

      internal string m_EEGDateTime;
      public string EEGDateTime
      {
         get { return m_EEGDateTime; }
      }

      internal string m_Location;
      public string Location
      {
         get { return m_Location; }
      }

      internal string m_Protocol;
      public string Protocol
      {
         get { return m_Protocol; }
      }

      /// <summary>
      /// Either "Protocol:" or empty; GetParamsFromEegReport blanks it together with an empty
      /// protocol so the label and value disappear as a pair.
      /// </summary>
      internal string m_ProtocolFieldName;
      public string ProtocolFieldName
      {
         get { return m_ProtocolFieldName; }
      }

      internal string m_MedRecord;
      public string MedRecord
      {
         get { return m_MedRecord; }
      }

      internal string m_Account;
      public string Account
      {
         get { return m_Account; }
      }

      /// <summary>
      /// Either "Account:" or empty, kept in step with m_Account the same way as the protocol
      /// label.
      /// </summary>
      internal string m_AccountFieldName;
      public string AccountFieldName
      {
         get { return m_AccountFieldName; }
      }

      internal string m_Sedation;
      public string Sedation
      {
         get { return m_Sedation; }
      }

      internal string m_Technical;
      public string Technical
      {
         get { return m_Technical; }
      }

      internal string m_History;
      public string History
      {
         get { return m_History; }
      }

      internal string m_Medications;
      public string Medications
      {
         get { return m_Medications; }
      }

      internal string m_Alertness;
      public string Alertness
      {
         get { return m_Alertness; }
      }

      internal string m_Activation;
      public string Activation
      {
         get { return m_Activation; }
      }

      internal string m_Indication;
      public string Indication
      {
         get { return m_Indication; }
      }

      internal string m_ReportDate;
      public string ReportDate
      {
         get { return m_ReportDate; }
      }

      /// <summary>
      /// After GetParamsFromEegReport each section title holds its heading only when the matching
      /// body has text beyond whitespace and dots; otherwise it is empty.
      /// </summary>
      internal string m_FindingsTitle = "";
      public string FindingsTitle
      {
         get { return m_FindingsTitle; }
      }
      internal string m_ConclusionTitle = "";
      public string ConclusionTitle
      {
         get { return m_ConclusionTitle; }
      }
      internal string m_CommentTitle = "";
      public string CommentTitle
      {
         get { return m_CommentTitle; }
      }
      internal string m_ComparisonTitle = "";
      public string ComparisonTitle
      {
         get { return m_ComparisonTitle; }
      }

      internal string m_Findings = "";
      public string Findings
      {
         get { return m_Findings; }
      }
      internal string m_Conclusion = "";
      public string Conclusion
      {
         get { return m_Conclusion; }
      }

      internal string m_Comment = "";
      public string Comment
      {
         get { return m_Comment; }
      }

      internal string m_Comparison = "";
      public string Comparison
      {
         get { return m_Comparison; }
      }

      internal string m_FreeText = "";
      public string FreeText
      {
         get { return m_FreeText; }
      }

      // reader addresible for Word (as one line, with spaces and CR/LF's)
      internal string m_FirstReader;
      public string FirstReader
      {
         get { return m_FirstReader; }
      }
      internal string m_SecondReader;
      public string SecondReader
      {
         get { return m_SecondReader; }
      }

      // referred phys addresible for Word
      internal string m_RefPhysTitle;
      public string RefPhysTitle
      {
         get { return m_RefPhysTitle;  }
      }
      /// <summary>
      /// Three slots paired by index with m_RefPhysPhone; unused slots hold empty strings after
      /// GetParamsFromEegReport.
      /// </summary>
      internal string[] m_RefPhys;
      public string[] RefPhys
      {
         get { return m_RefPhys; }
      }
      internal string[] m_RefPhysPhone;
      public string[] RefPhysPhone
      {
         get { return m_RefPhysPhone; }
      }

      public FillerParams(TextReportFiller filler)
      {
         m_Filler = filler;
         Reset();
      }

      /// <summary>
      /// Restores defaults: labels hold their heading text while values are empty. New
      /// three-element arrays are made whose elements stay null until GetParamsFromEegReport fills
      /// them.
      /// </summary>
      public void Reset()
      {
         m_EegName = "";
         m_PatientName = "";
         m_DOB = "";
         m_Age = "";
         m_Sex = "";
         m_EEGDateTime = "";
         m_Location = "";

         m_Protocol = "";
         m_ProtocolFieldName = "Protocol:";
         m_MedRecord = "";
         m_Account = "";
         m_AccountFieldName = "Account:";
         m_Sedation = "";
         m_Technical = "";
         m_History = "";
         m_Medications = "";
         m_Alertness = "";
         m_Activation = "";
         m_Indication = "";
         m_ReportDate = "";
         m_FindingsTitle = "FINDINGS:";
         m_ConclusionTitle = "CONCLUSION:";
         m_CommentTitle = "COMMENT:";
         m_ComparisonTitle = "COMPARISON:";
         // Section bodies default to a single space rather than an empty string.
         m_Findings = " ";
         m_Conclusion = " ";
         m_Comment = " ";
         m_Comparison = " ";
         m_FreeText = "";
         m_FirstReader = "";
         m_SecondReader = "";
         m_RefPhysTitle = "";
         m_RefPhys = new string[3];
         m_RefPhysPhone = new string[3];
      }

      // Operations
      //-----------

      static char[] s_charsToTrim = new char[] { '\r', '\n', '\a', '\t', ' ', '.' };
      /// <summary>
      /// The no-dot set is used for History and Medications so a closing period is kept. The full
      /// set is used for Protocol and for the section emptiness tests, so a body of just "." or
      /// "\r\n." counts as empty.
      /// </summary>
      static char[] s_charsToTrimNoDot = new char[] { '\r', '\n', '\a', '\t', ' ' };

      public void GetParamsFromEegReport(ParamsTypes paramsType)
      {
         EegReport eegReport = m_Filler.EegReport;
         m_EegName = eegReport.EditorID.GetParams(paramsType).EEGName;
         m_PatientName = eegReport.EditorID.GetParams(paramsType).PatientName;
         DateTime dob = eegReport.EditorID.GetParams(paramsType).DOB;
         // DateTime.MinValue marks an unset birth date and is shown as EditorIDParams.DefaultDOB
         // instead of a formatted date.
         m_DOB = dob == DateTime.MinValue ? EditorIDParams.DefaultDOB : dob.ToShortDateString();
         CAge age = eegReport.EditorID.GetParams(paramsType).Age;
         m_Age = age.ToSmartString();
         m_Sex = eegReport.EditorID.GetParams(paramsType).Sex;
         // Sex is normalized through the same helper that CopyParamsToEegReport uses when it
         // compares values.
         m_Sex = EegReport.NormalizeSexFromDB(m_Sex);
         m_EEGDateTime = eegReport.EditorID.GetParams(paramsType).EEGDateTime.ToShortDateString();
         m_Location = eegReport.EditorID.GetParams(paramsType).Location;

         m_Protocol = eegReport.EditorID.GetParams(paramsType).Protocol;
         if (m_Protocol != null)
         {
            // Example: " user defined.\r\n" trims to "user defined" and is then blanked by the
            // next test.
            m_Protocol = m_Protocol.Trim(s_charsToTrim);
         }
         if (m_Protocol == null || m_Protocol == "user defined" || m_Protocol == "not specified")
         {
            m_Protocol = "";
         }
         m_ProtocolFieldName = m_Protocol == "" ? "" : "Protocol:";
         m_MedRecord = eegReport.EditorID.GetParams(paramsType).MedRecord;
         m_Account = eegReport.EditorID.GetParams(paramsType).Account;
         // The default account value is treated as no account, so both the value and its label
         // come out empty.
         if (m_Account == EditorIDParams.DefaultAccount)
         {
            m_Account = "";
         }
         m_AccountFieldName = m_Account == "" ? "" : "Account:";
         m_Sedation = eegReport.EditorID.GetParams(paramsType).Sedation;
         m_Technical = eegReport.EditorID.GetParams(paramsType).Technical;
         m_History = eegReport.EditorID.GetParams(paramsType).History;
         m_History = m_History.Trim(s_charsToTrimNoDot);
         m_Medications = eegReport.EditorID.GetParams(paramsType).Medications;
         m_Medications = m_Medications.Trim(s_charsToTrimNoDot);
         m_Alertness = eegReport.EditorID.GetParams(paramsType).Alertness;
         m_Activation = eegReport.EditorID.GetParams(paramsType).Activation;
         m_Indication = eegReport.EditorID.GetParams(paramsType).Indication;
         m_ReportDate = eegReport.EditorID.GetParams(paramsType).DateModified.ToShortDateString();
         //
         m_Findings = eegReport.DerivativesGenerator.GetParams(paramsType).Findings;
         // Example: Findings "\r\n." trims to "", so FindingsTitle becomes "" while m_Findings
         // keeps the raw text.
         m_FindingsTitle = m_Findings.Trim(s_charsToTrim) == "" ? "" : "FINDINGS:";
         m_Conclusion = eegReport.DerivativesGenerator.GetParams(paramsType).Conclusion;
         m_ConclusionTitle = m_Conclusion.Trim(s_charsToTrim) == "" ? "" : "CONCLUSION:";
         m_Comment = eegReport.DerivativesGenerator.GetParams(paramsType).Comment;
         m_CommentTitle = m_Comment.Trim(s_charsToTrim) == "" ? "" : "COMMENT:";
         m_Comparison = eegReport.DerivativesGenerator.GetParams(paramsType).Comparison;
         m_ComparisonTitle = m_Comparison.Trim(s_charsToTrim) == "" ? "" : "COMPARISON:";
         m_FreeText = eegReport.DerivativesGenerator.GetParams(paramsType).FreeText;

         // Readers
         CReadersAndInstitution readersAndInstitution = eegReport.EditorID.GetParams(paramsType).ReadersAndInstitution;
         // Each reader becomes "FullNameFL, Degree\nTitle". It stays empty when the reader is null
         // or its name is empty. Example: name "A B", degree "MD", title "Head" gives "A B,
         // MD\nHead".
         m_FirstReader = "";
         if (readersAndInstitution.FirstReader != null)
         {
            m_FirstReader = readersAndInstitution.FirstReader.FullNameFL;
         }
         if (m_FirstReader != "")
         {
            m_FirstReader += ", " + readersAndInstitution.FirstReader.Degree + "\n" +
                             readersAndInstitution.FirstReader.Title;
         }
         m_SecondReader = "";
         if (readersAndInstitution.SecondReader != null)
         {
            m_SecondReader = readersAndInstitution.SecondReader.FullNameFL;
         }
         if (m_SecondReader != "")
         {
            m_SecondReader += ", " + readersAndInstitution.SecondReader.Degree + "\n" +
                              readersAndInstitution.SecondReader.Title;
         }

         // ref phys
         ReportReferringPhysicians refPhys =
             eegReport.EditorID.GetParams(paramsType).ReferringPhysicians;
         // The title carries two leading line breaks so the list starts after a blank line; it is
         // empty when there are no physicians.
         m_RefPhysTitle = refPhys.Items.Count == 0 ? "" : "\n\nReferring physicians:\n";
         int i;
         for (i = 0; i < refPhys.Items.Count; i++)
         {
            CPhysician phys = (CPhysician)refPhys.Items[i];
            // Degree and title are each added with a comma only when non-empty. Example: degree ""
            // and title "Head" give "Name, Head".
            string s = phys.FullNameFL +
                (phys.Degree == "" ? "" : ", " + phys.Degree) +
                (phys.Title == "" ? "" : ", " + phys.Title);
            string s1 = phys.AddressAndPhone;
            m_RefPhys[i] = s;
            m_RefPhysPhone[i] = s1;
         }
         // Continues from the physician count to blank the remaining slots, so entries from an
         // earlier call do not stay behind.
         for (; i < 3; i++)
         {
            m_RefPhys[i] = "";
            m_RefPhysPhone[i] = "";
         }
      }

      /*
        Each time when any parameter could be changed in model, it must be changed here also
       */
      public void CopyParamsToEegReport(EditorIDParams editorIDParams,
         DerivativeParams derivativeParams)
      {
         EegReport model = m_Filler.EegReport;

         editorIDParams.EEGName = m_EegName;
         editorIDParams.PatientName = m_PatientName;
         // A date that fails to parse leaves DateTime.MinValue. An empty or placeholder DOB is
         // therefore written as MinValue, which GetParamsFromEegReport shows as DefaultDOB.
         DateTime dob = DateTime.MinValue;
         try
         {
            dob = DateTime.Parse(m_DOB);
         }
         catch
         {
         }
         editorIDParams.DOB = dob;
         // A new CAge is built from the text only when the displayed age differs, so an unchanged
         // age keeps the model's existing object.
         if (editorIDParams.Age.ToSmartString() != m_Age)
         {
            CAge age = new CAge(m_Age);
            editorIDParams.Age = age;
         }
         // Both sides are normalized before comparing, so a value that differs only in stored form
         // is not rewritten.
         string sex = EegReport.NormalizeSexFromDB(m_Sex);
         string modelSex = EegReport.NormalizeSexFromDB(editorIDParams.Sex);
         if (modelSex != sex)
         {
            editorIDParams.Sex = sex;
         }
         DateTime eegDateTime = DateTime.MinValue;
         try
         {
            eegDateTime = DateTime.Parse(m_EEGDateTime);
         }
         catch
         {
         }
         // Compared at short-date precision, so the model keeps its stored time of day unless the
         // date itself changed.
         if (editorIDParams.EEGDateTime.ToShortDateString() != eegDateTime.ToShortDateString())
         {
            editorIDParams.EEGDateTime = eegDateTime;
         }
         editorIDParams.Location = m_Location;
         // An empty protocol is what GetParamsFromEegReport produces for null or placeholder
         // values, so it is not written back and the model keeps its own value; the account below
         // follows the same rule.
         if (m_Protocol != "" && editorIDParams.Protocol != m_Protocol)
         {
            editorIDParams.Protocol = m_Protocol;
         }
         editorIDParams.MedRecord = m_MedRecord;
         if (m_Account != "" && editorIDParams.Account != m_Account)
         {
            editorIDParams.Account = m_Account;
         }
         editorIDParams.Sedation = m_Sedation;
         editorIDParams.Technical = m_Technical;
         editorIDParams.History = m_History;
         editorIDParams.Medications = m_Medications;
         editorIDParams.Alertness = m_Alertness;
         editorIDParams.Activation = m_Activation;
         editorIDParams.Indication = m_Indication;
         DateTime reportDate = DateTime.MinValue;
         try
         {
            reportDate = DateTime.Parse(m_ReportDate);
         }
         catch
         {
         }
         // Same short-date comparison as EEGDateTime; an unparsable report date writes MinValue
         // when the model's date differs from it.
         if (editorIDParams.DateModified.ToShortDateString() !=
             reportDate.ToShortDateString())
         {
            editorIDParams.DateModified = reportDate;
         }
         // Section bodies are copied as they are; the titles are not written back because they are
         // derived from the bodies.
         derivativeParams.Findings = m_Findings;
         derivativeParams.Conclusion = m_Conclusion;
         derivativeParams.Comment = m_Comment;
         derivativeParams.Comparison = m_Comparison;
         derivativeParams.FreeText = m_FreeText;
         // readers
         CReadersAndInstitution rai = editorIDParams.ReadersAndInstitution;
         // Readers are written only into reader objects the model already has, through
         // FullNameFLDT; the value is the combined "name, degree\ntitle" text built on load.
         if (rai.FirstReader != null)
         {
            rai.FirstReader.FullNameFLDT = m_FirstReader;
         }
         if (rai.SecondReader != null)
         {
            rai.SecondReader.FullNameFLDT = m_SecondReader;
         }
         // ref phys
         ReportReferringPhysicians referringPhysicians = new ReportReferringPhysicians(m_Filler.EegReport);
         referringPhysicians.AddPhysicians(m_RefPhys, m_RefPhysPhone);
         referringPhysicians.CopyTo(editorIDParams.ReferringPhysicians);
      }

      /// <summary>
      /// Strings are shared because they are immutable. The physician arrays are copied element by
      /// element into p's own arrays, so the two instances never share an array. The loop needs p's
      /// arrays to be at least as long as this one's, which holds when both were set up by Reset.
      /// </summary>
      public void CopyTo(FillerParams p)
      {
         p.m_EegName = m_EegName;
         p.m_PatientName = m_PatientName;
         p.m_DOB = m_DOB;
         p.m_Age = m_Age;
         p.m_Sex = m_Sex;
         p.m_EEGDateTime = m_EEGDateTime;
         p.m_Location = m_Location;

         p.m_Protocol = m_Protocol;
         p.m_ProtocolFieldName = m_ProtocolFieldName;
         p.m_MedRecord = m_MedRecord;
         p.m_Account = m_Account;
         p.m_AccountFieldName = m_AccountFieldName;
         p.m_Sedation = m_Sedation;
         p.m_Technical = m_Technical;
         p.m_History = m_History;
         p.m_Medications = m_Medications;
         p.m_Alertness = m_Alertness;
         p.m_Activation = m_Activation;
         p.m_Indication = m_Indication;
         p.m_ReportDate = m_ReportDate;
         p.m_FindingsTitle = m_FindingsTitle;
         p.m_ConclusionTitle = m_ConclusionTitle;
         p.m_CommentTitle = m_CommentTitle;
         p.m_ComparisonTitle = m_ComparisonTitle;

         p.m_Findings = m_Findings;
         p.m_Conclusion = m_Conclusion;
         p.m_Comment = m_Comment;
         p.m_Comparison = m_Comparison;
         p.m_FreeText = m_FreeText;
         p.m_FirstReader = m_FirstReader;
         p.m_SecondReader = m_SecondReader;
         p.m_RefPhysTitle = m_RefPhysTitle;
         for (int i = 0; i < m_RefPhys.Length; i++)
         {
            p.m_RefPhys[i] = m_RefPhys[i];
            p.m_RefPhysPhone[i] = m_RefPhysPhone[i];
         }
      }
   }
}
