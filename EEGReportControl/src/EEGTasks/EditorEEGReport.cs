/*
 * Holds the parts of an EEG report (findings, free text, conclusion, a numeric badness score,
 * comment and comparison), each beside an archived twin, and moves them between one archive-table
 * row and the sibling editors of the same exam. LoadRecord and Update read and write that row,
 * either through a fresh query or through the control's open transaction, and each success copies
 * the current values into the twins. The Generate methods rebuild text from the other editors,
 * fetched by prototype ID from TasksArray and cast to their IDoc interfaces, and report a change
 * by comparing with the twin. Scores come from EegReporter.GetBadness lookups.
 */
using System;
using System.Data;
using System.Drawing;

using EEGControls;
using EEGServices;
using EEGTasks;

using EEGReportControl;

namespace EEGTasks
{
  /// <summary>
  /// Editor task for the report section of an exam. The report parts are public fields that outside
  /// code can read and set directly. Each has an *Archived twin holding the value as last loaded or
  /// saved. Every Generate method returns true only when its freshly built text differs from that
  /// twin, ignoring the characters in s_CharsToTrim at either end.
  /// </summary>
  public class EditorEEGReport : TaskEditorImpl
  {
    EEGServices.EditorImpl m_ParentDoc = null;

    /// <summary>
    /// Findings text, either built by GenerateFindings from the sibling editors or read from the
    /// Findings column by LoadRecord. Its twin below is the baseline that GenerateFindings compares
    /// against when it reports a change.
    /// </summary>
    public string m_Findings = "";
    public string m_FindingsArchived = "";

    /// <summary>
    /// One-sentence verdict such as "Slightly abnormal record because of ...", written by
    /// GenerateConclusion or loaded from the Conclusion column.
    /// </summary>
    public string m_Conclusion = "";
    public string m_ConclusionArchived = "";

    /// <summary>
    /// Total abnormality score. GenerateConclusion sets it, or it is loaded from the Badness
    /// column. Zero or less grades as normal. GetBadnessRange turns it into a grade, and
    /// GenerateComparison compares it with the scores of prior records.
    /// </summary>
    public int m_Badness = 0;
    public int m_BadnessArchived = 0;

    /// <summary>
    /// Comment text assembled from the reader's phrase list by GenerateComment.
    /// </summary>
    public string m_Comment = "";
    public string m_CommentArchived = "";

    /// <summary>
    /// Comparison text listing prior records of the same patient, built by GenerateComparison.
    /// </summary>
    public string m_Comparison = "";
    public string m_ComparisonArchived = "";

    /// <summary>
    /// Free text is loaded, saved, reset and archived like the other parts, but no Generate method
    /// writes it. Within this class only LoadRecord and Reset assign it.
    /// </summary>
    public string m_FreeText = "";
    public string m_FreeTextArchived = "";


    /// <summary>
    /// Fills in the base-class identity fields. m_tblArchive names the table that LoadRecord and
    /// GenerateComparison query; Update instead receives its table name from the caller.
    /// </summary>
    public EditorEEGReport()
    {
      m_strName = "EEGReport";
      m_NodeName = "EEGTasks.EditorEEGReport";
      m_TreeIndex            = 12;
      m_PrototypeName        = 12;
      m_tblArchive           = "tblArchive";
      m_Hidden = true;
    }

    /// <summary>
    /// Loads the report parts when bFromDB is true and then runs the shared finishing steps. It
    /// returns the result of LoadRecord, or true when nothing was read from the database.
    /// </summary>
    override public bool Load( string eegName, bool bFromDB )
    {
      // A database load needs a key. A null or empty name fails here, before m_IsLoading is raised
      // or any field is touched.
      if (bFromDB)
      {
        if (eegName == null || eegName == "")
        {
          return false;
        }
      }
      // Raised before any data is read. This method never lowers it again.
      m_IsLoading = true;

      bool bOK = true;

      if (bFromDB)
      {
        // When bFromDB is false, the fields keep whatever they already hold, and bOK stays true.
        bOK = LoadRecord( eegName );
      }
      // Refresh and LoadFinalize run even when LoadRecord fails, so a failed read gets the same
      // finishing steps as a good one. Only the returned value carries the failure.
      Refresh();
      LoadFinalize();

      return bOK;
    }

    override public void Undo()
    {
      // Refreshes this task before the base class undoes its own state.
      Refresh();
      base.Undo();
    }

    /// <summary>
    /// Clears every part and sets each twin to the same empty value, so right after Reset no
    /// Generate method counts the cleared state as a change. Refresh then runs before base.Reset.
    /// </summary>
    override public void Reset()
    {
      m_Findings = "";
      m_FindingsArchived = m_Findings;

      m_FreeText = "";
      m_FreeTextArchived = m_FreeText;

      m_Conclusion = "";
      m_ConclusionArchived = m_Conclusion;

      m_Badness = 0;
      m_BadnessArchived = m_Badness;

      m_Comment = "";
      m_CommentArchived = m_Comment;

      m_Comparison = "";
      m_ComparisonArchived = m_Comparison;

      Refresh();
      base.Reset();
    }

    /// <summary>
    /// Builds the FormEEGReport bound to this task and keeps it in m_wndEditor, where ShowEditor
    /// later casts it back. The base class then finishes setup. The icon is read from the form's
    /// image list after the base call. imageList1 must hold at least one image, or the index
    /// throws.
    /// </summary>
    override public void CreateEditor( EegReportControl eegReportControl )
    {
      FormEEGReport wndEditor = new FormEEGReport( eegReportControl, false );
      wndEditor.Initialize( this );

      m_wndEditor = wndEditor;

      base.CreateEditor( eegReportControl );

      m_Icon = ( System.Drawing.Bitmap )wndEditor.imageList1.Images[0];
    }

    /// <summary>
    /// Shows the editor form modally. It returns true only when the form closes with
    /// DialogResult.OK. It returns false when no FormEEGReport was stored, for example when
    /// CreateEditor has not run.
    /// </summary>
    override public bool ShowEditor()
    {
      FormEEGReport wndEditor = m_wndEditor as FormEEGReport;

      if (wndEditor != null)
      {
        wndEditor.ShowDialog();
        return (wndEditor.DialogResult == System.Windows.Forms.DialogResult.OK);
      }

      return false;
    }

    /// <summary>
    /// Reads the six report columns for one exam into the fields, applies EndingDotFix to the text,
    /// and makes the loaded values the new baseline. It returns false only when no database or
    /// query is available. A missing row still loads, as an empty report.
    /// </summary>
    override protected bool LoadRecord( string eegName )
    {
      // This check runs before either branch, so a missing database fails the load even when a
      // transaction is open.
      if (m_EegReportControl.EegReporter.Database == null)
      {
        return false;
      }

      // With no open transaction, the row is read through a fresh query. Otherwise the
      // transaction's own reader supplies it, and the query object is never created.
      if (m_EegReportControl.TransactionEEG == null)
      {
        EEGDatabase.QueryImpl Q = m_EegReportControl.EegReporter.Database.NewQuery();
        if (Q == null)
        {
          return false;
        }

        // Only the first matching row is used. The key column is the one named by
        // Defaults.EEG_or_EMU, the same column Update falls back to.
        Q.Add( "SELECT Findings, FreeText, Conclusion, Badness, Comment, Comparison FROM " + m_tblArchive );

        // Single quotes in the key are doubled so they stay inside the SQL string literal; a key
        // ab'c is sent as 'ab''c'.
        Q.Add( " WHERE " + m_EegReportControl.EegReporter.Defaults.EEG_or_EMU + "='" + eegName.Replace( "'", "''" ) + "'" );
        Q.Open();

        // EndingDotFix runs on every text column at load time. Stored text lacking a closing
        // period gains one here, and that adjusted text, not the raw column, becomes the archived
        // baseline.
        if (!Q.EOF)
        {
          m_Findings = Q.FieldByName( "Findings" );
          EndingDotFix( ref m_Findings );

          m_FreeText = Q.FieldByName( "FreeText" );
          EndingDotFix( ref m_FreeText );

          m_Conclusion = Q.FieldByName( "Conclusion" );
          EndingDotFix( ref m_Conclusion );

          string strBadness = Q.FieldByName( "Badness" );
          // An empty Badness column counts as 0. Any other text must be an integer, because
          // int.Parse throws a FormatException otherwise.
          m_Badness = ( strBadness == "" ) ? 0 : int.Parse( strBadness );

          m_Comment = Q.FieldByName( "Comment" );
          EndingDotFix( ref m_Comment );

          m_Comparison = Q.FieldByName( "Comparison" );
          EndingDotFix( ref m_Comparison  );
        }
        else
        {
          // No matching row: every part is cleared, and the method still reports success, so a
          // record that does not yet exist opens as an empty report.
          m_Findings = "";
          m_FreeText = "";
          m_Conclusion = "";
          m_Badness = 0;
          m_Comment = "";
          m_Comparison = "";
        }
        Q.Close();
      }
      else
      {
        // GetData returning false means no row. The parts are then cleared exactly as in the query
        // branch.
        if (m_EegReportControl.TransactionEEG.GetData())
        {
          m_Findings = m_EegReportControl.TransactionEEG.StringByName( "Findings" );
          EndingDotFix( ref m_Findings );

          m_FreeText = m_EegReportControl.TransactionEEG.StringByName( "FreeText" );
          EndingDotFix( ref m_FreeText );

          m_Conclusion = m_EegReportControl.TransactionEEG.StringByName( "Conclusion" );
          EndingDotFix( ref m_Conclusion );

          // IntByName returns the score as an int, so this branch has no empty-text case to
          // handle, unlike the query branch.
          m_Badness = m_EegReportControl.TransactionEEG.IntByName( "Badness" );

          m_Comment = m_EegReportControl.TransactionEEG.StringByName( "Comment" );
          EndingDotFix( ref m_Comment );

          m_Comparison = m_EegReportControl.TransactionEEG.StringByName( "Comparison" );
          EndingDotFix( ref m_Comparison );
        }
        else
        {
          m_Findings = "";
          m_FreeText = "";
          m_Conclusion = "";
          m_Badness = 0;
          m_Comment = "";
          m_Comparison = "";
        }

        // CloseReader runs on both outcomes, row or no row, before the method continues.
        m_EegReportControl.TransactionEEG.CloseReader();
      }

      // SetDefaultValues runs before the archive copy. Any defaults it set would therefore become
      // part of the baseline rather than count as edits.
      SetDefaultValues();

      // After a load the twins equal the loaded values, so a Generate method only reports a change
      // when its output differs from what is stored.
      SaveItemsToArchived();
      return true;
    }

    /// <summary>
    /// Makes text end with sentence punctuation while keeping its trailing line breaks. For
    /// example, "Normal record\r\n\r\n" loses two CRLF pairs, becomes "Normal record.", and gets
    /// the two pairs back as "Normal record.\r\n\r\n". Null and empty strings are returned
    /// untouched.
    /// </summary>
    static void EndingDotFix(ref string str)
    {
      if (str == null || str == "")
      {
        return;
      }

      int posCrlf = 0;
      // Counts the trailing CRLF pairs so the same number can be put back after the period. Only
      // full "\r\n" pairs are stripped. A lone "\n" or trailing spaces stay in place, so "abc \n"
      // becomes "abc \n.". Text made only of CRLF pairs, such as "\r\n", comes back as ".\r\n".
      while (str.EndsWith( "\r\n" ))
      {
        str = str.Remove( str.Length - 2, 2 );
        posCrlf ++;
      }

      // Text already ending in ".", "!" or "?" gets no extra period, so applying this twice
      // changes nothing the second time.
      if (!str.EndsWith( "." )  &&  !str.EndsWith( "!" )  &&  !str.EndsWith( "?" ))
      {
        str += ".";
      }

      for (int i=0; i<posCrlf; i++)
      {
        str += "\r\n";
      }
    }


    /// <summary>
    /// Does nothing in this class. LoadRecord calls it after reading and before archiving, so
    /// anything it assigned would load as part of the baseline.
    /// </summary>
    override protected void SetDefaultValues()
    {
    }

    /// <summary>
    /// A new record is written with the same UPDATE as an edit, so the archive row must already
    /// exist, since an UPDATE never creates rows. In the transaction branch, zero affected rows
    /// makes this return false.
    /// </summary>
    override protected bool Insert( string tableName, string keyFieldName, string eegName )
    {
      return Update( tableName, keyFieldName, eegName );
    }

    /// <summary>
    /// Writes all report parts and a modification time to the row whose key column equals eegName.
    /// It uses a fresh query without a transaction, or the transaction's command otherwise. On
    /// success it copies the written values into the twins.
    /// </summary>
    override protected bool Update( string tableName, string keyFieldName, string eegName )
    {
      bool bOK = false;
      if (m_EegReportControl.TransactionEEG == null)
      {
        EEGDatabase.QueryImpl Q = m_EegReportControl.EegReporter.Database.NewQuery();
        if (Q == null)
        {
          return false;
        }

        // Text values are embedded as quoted literals with apostrophes doubled. Badness is written
        // as a bare integer, so 12 appears as Badness=12.
        Q.Add( "UPDATE " + tableName + " SET" );
        Q.Add( "  Findings='" + m_Findings.Replace( "'", "''" ) + "'" );
        Q.Add( ", FreeText='" + m_FreeText.Replace( "'", "''" ) + "'" );
        Q.Add( ", Conclusion='" + m_Conclusion.Replace( "'", "''" ) + "'" );
        Q.Add( ", Comment='" + m_Comment.Replace( "'", "''" ) + "'" );
        Q.Add( ", Comparison='" + m_Comparison.Replace( "'", "''" ) + "'" );
        Q.Add( ", Badness=" + m_Badness );

        // DateModified takes the current local time inside a #-delimited date literal. String
        // concatenation formats the DateTime with the current culture's default pattern.
        Q.Add( ", DateModified=#" + DateTime.Now + "#" );

        // A non-empty keyFieldName picks the WHERE column. Otherwise the column named by
        // Defaults.EEG_or_EMU is used, as in LoadRecord.
        if (keyFieldName != null  &&  keyFieldName != "")
        {
          Q.Add( " WHERE " + keyFieldName + "='" + eegName.Replace( "'", "''" ) + "'" );
        }
        else
        {
          Q.Add( " WHERE " + m_EegReportControl.EegReporter.Defaults.EEG_or_EMU + "='" + eegName.Replace( "'", "''" ) + "'" );
        }

        // Success in this branch is whatever ExecSQL reports. The number of affected rows is not
        // examined here, unlike the transaction branch.
        bOK = Q.ExecSQL();
        Q.Close();
      }
      else
      {
        // One timestamp is captured and used both in the SQL text and in the ExecuteNonQuery call,
        // so the two carry the same moment.
        DateTime now = DateTime.Now;
        m_EegReportControl.TransactionEEG.CommandText =
          "UPDATE " + tableName + " SET " +
          " Findings='" + m_Findings.Replace( "'", "''" ) + "'"  +
          ", FreeText='" + m_FreeText.Replace( "'", "''" ) + "'"  +
          ", Conclusion='" + m_Conclusion.Replace( "'", "''" ) + "'"  +
          ", Comment='" + m_Comment.Replace( "'", "''" ) + "'"  +
          ", Comparison='" + m_Comparison.Replace( "'", "''" ) + "'"  +
          ", Badness=" + m_Badness +
          ", DateModified=#" + now + "#";

        if (keyFieldName != null  &&  keyFieldName != "")
        {
          m_EegReportControl.TransactionEEG.CommandText += " WHERE " + keyFieldName + "='" + eegName.Replace( "'", "''" ) + "';";
        }
        else
        {
          m_EegReportControl.TransactionEEG.CommandText += " WHERE " + m_EegReportControl.EegReporter.Defaults.EEG_or_EMU + "='" + eegName.Replace( "'", "''" ) + "';";
        }

        System.Exception ex = null;
        // Only a positive row count counts as success. Zero rows, for example a key with no
        // archive row, leaves bOK false, and the twins keep their old values.
        int nRowsAffected = m_EegReportControl.TransactionEEG.ExecuteNonQuery( now, ref ex );
        if (nRowsAffected > 0)
        {
          bOK = true;
        }
      }

      // Archiving happens only after a successful write. When the write fails, the unsaved edits
      // still differ from their twins and still show as changes.
      if (bOK)
      {
        SaveItemsToArchived();
      }

      return bOK;
    }

    public void Initialize( EEGServices.EditorImpl pParentDoc )
    {
      m_ParentDoc = pParentDoc;
    }

    /// <summary>
    /// Runs the four generators in a fixed order: findings, conclusion, comment, comparison.
    /// GenerateConclusion sets m_Badness, which GenerateComparison reads, so running comparison
    /// earlier would compare prior records with a stale score. All four always run; their results
    /// are only combined afterwards.
    /// </summary>
    public bool GenerateReport()
    {
      bool ok1 = GenerateFindings();
      bool ok2 = GenerateConclusion();
      bool ok3 = GenerateComment();
      bool ok4 = GenerateComparison();

      // If none of the first three parts changed, the comparison result decides. Otherwise at
      // least one part changed and the answer is true.
      if (!ok1 && !ok2 && !ok3)
        return ok4;

      return true;
    }

    /// <summary>
    /// Rebuilds m_Findings as one paragraph per section that has data: background, alpha, spectrum,
    /// normal variants, focal slowing, spikes, seizures, photic stimulation, hyperventilation and
    /// sleep. Each paragraph ends with a blank line. It returns true when the result differs from
    /// the archived findings.
    /// </summary>
    public bool GenerateFindings()
    {
      m_Findings = "";

      string backgroundAmplitude =      "";
      string backgroundSymmetry =       "";
      string backgroundContinuity =     "";
      bool noWakingRecord =             false;

      bool countActiveAreas = false;


      // Every section follows the same pattern. It fetches the sibling editor by prototype ID and
      // casts it to its interface; a failed lookup or cast gives null and skips the section. Empty
      // fields are replaced with placeholder words, and countActiveAreas is set when a field that
      // matters is filled in.
      IDocBackground doc_background = null;
      doc_background = m_EegReportControl.TasksArray.EditorByPrototypeID( 2, NodeType.Leaf ) as IDocBackground;
      if (doc_background != null)
      {
        backgroundAmplitude  = doc_background.Amplitude;
        if (backgroundAmplitude == "")
        {
          backgroundAmplitude = "unspecified";
        }
        else
        {
          // Any non-empty background field turns the paragraph on. The NoWakingEEG flag alone does
          // not, though it adds its own sentence once the paragraph is on.
          countActiveAreas = true;
        }

        backgroundSymmetry   = doc_background.Symmetry;
        if (backgroundSymmetry == "")
        {
          backgroundSymmetry =  "undetermined";
        }
        else
        {
          countActiveAreas = true;
        }

        backgroundContinuity = doc_background.Continuity;
        if (backgroundContinuity == "")
        {
          backgroundContinuity = "unknown";
        }
        else
        {
          countActiveAreas = true;
        }

        noWakingRecord = doc_background.NoWakingEEG;
      }

      // Example: amplitude "normal amplitude", symmetry empty and continuity "continuous" give
      // "Background: Overall voltage was normal amplitude. The record showed undetermined.
      // Background showed a continuous pattern.", followed by the blank-line separator.
      if (countActiveAreas)
      {
        m_Findings += "Background: ";
        if (noWakingRecord)
        {
          m_Findings += "No waking EEG was seen. ";
        }
        m_Findings += "Overall voltage was " + backgroundAmplitude.Trim() + ". The record showed " + backgroundSymmetry.Trim() + ". ";
        m_Findings += "Background showed a " + backgroundContinuity.Trim() + " pattern. ";
        // Trim removes the space left after the last sentence before the separator is added.
        // Earlier paragraphs are not at either end, so their separators survive. Every later
        // section closes its paragraph the same way.
        m_Findings = m_Findings.Trim() + "\r\n\r\n";
      }


      //--
      countActiveAreas = false;

      string alphaAmount =              "";
      string alphaAmplitude =           "";
      string alphaFrequency =           "";
      string alphaLaterality =          "";
      string alphaLocation =            "";

      IDocAlpha doc_alpha = null;
      doc_alpha = m_EegReportControl.TasksArray.EditorByPrototypeID( 3, NodeType.Leaf ) as IDocAlpha;
      // Any of the five alpha fields, once filled in, turns the alpha paragraph on. The empty ones
      // still print as placeholders inside the sentence.
      if (doc_alpha != null)
      {
        alphaAmount = doc_alpha.Amount;
        if (alphaAmount == "")
        {
          alphaAmount = "undetermined";
        }
        else
        {
          countActiveAreas = true;
        }

        alphaAmplitude = doc_alpha.Amplitude;
        if (alphaAmplitude == "")
        {
          alphaAmplitude = "unspecified";
        }
        else
        {
          countActiveAreas = true;
        }

        alphaFrequency = doc_alpha.Frequency;
        if (alphaFrequency == "")
        {
          alphaFrequency = "no indicated value";
        }
        else
        {
          countActiveAreas = true;
        }

        alphaLaterality = doc_alpha.Laterality;
        if (alphaLaterality == "")
        {
          alphaLaterality = "indeterminate";
        }
        else
        {
          countActiveAreas = true;
        }

        alphaLocation = doc_alpha.Location;
        if (alphaLocation == "")
        {
          alphaLocation = "unknown";
        }
        else
        {
          countActiveAreas = true;
        }
      }

      if (countActiveAreas)
      {
        m_Findings += "Alpha Rhythm: ";
        // Only an Amount of exactly "no" gives the no-rhythm sentence. An empty Amount was already
        // replaced by "undetermined" above, so it gets the full sentence with placeholders.
        if (alphaAmount == "no"  ||  alphaAmount == "")
        {
          m_Findings += "No posterior basic rhythm was detected. ";
        }
        else
        {
          // Example: frequency "9-10", amplitude "medium", laterality "symmetrical" and location
          // "posterior" give "An alpha rhythm of 9-10 per second at medium amplitude was seen over
          // symmetrical posterior regions."
          m_Findings += "An alpha rhythm of " + alphaFrequency.Trim() + " per second at " + alphaAmplitude + " amplitude was seen over ";
          m_Findings += alphaLaterality.Trim() + " " + alphaLocation.Trim() + " regions. ";
        }
        m_Findings = m_Findings.Trim() + "\r\n\r\n";
      }


      //--
      countActiveAreas = false;

      string spectrumBetaActivity =     "";
      string spectrumThetaActivity =    "";
      string spectrumDeltaActivity =    "";
      string spectrumSpecialSlowForm =  "";

      IDocSpectrum doc_spectrum = null;
      doc_spectrum = m_EegReportControl.TasksArray.EditorByPrototypeID( 4, NodeType.Leaf ) as IDocSpectrum;
      if (doc_spectrum != null)
      {
        spectrumBetaActivity = doc_spectrum.Beta;
        if (spectrumBetaActivity == "")
        {
          spectrumBetaActivity = "unspecified";
        }
        else
        {
          countActiveAreas = true;
        }

        spectrumThetaActivity = doc_spectrum.Theta;
        if (spectrumThetaActivity == "")
        {
          spectrumThetaActivity = "unspecified";
        }
        else
        {
          countActiveAreas = true;
        }

        spectrumDeltaActivity = doc_spectrum.Delta;
        if (spectrumDeltaActivity == "")
        {
          spectrumDeltaActivity = "unspecified";
        }
        else
        {
          countActiveAreas = true;
        }

        // SpecialSlow works the other way round from the bands above. The value "none" is blanked
        // and leaves the flag alone, while any other value, even an empty one, turns the spectrum
        // paragraph on.
        spectrumSpecialSlowForm = doc_spectrum.SpecialSlow;
        if (spectrumSpecialSlowForm == "none")
        {
          spectrumSpecialSlowForm = "";
        }
        else
        {
          countActiveAreas = true;
        }
      }

      if (countActiveAreas)
      {
        m_Findings += "Frequency Spectrum: ";
        m_Findings += "A " + spectrumBetaActivity.Trim() + " amount of 15-25/sec beta activity was distributed diffusely, ";
        m_Findings += "along with a " + spectrumThetaActivity.Trim() + " amount of 4-7/sec theta frequencies. ";
        m_Findings += "The record comprised a " + spectrumDeltaActivity.Trim() + " amount of 1-3/sec delta activity. ";
        // The extra sentence appears only when SpecialSlow held something other than "none" or an
        // empty string.
        if (spectrumSpecialSlowForm != "")
        {
          m_Findings += "The record showed " + spectrumSpecialSlowForm.Trim() + ". ";
        }
        m_Findings = m_Findings.Trim() + "\r\n\r\n";
      }


      //--
      countActiveAreas = false;

      string amountOfNormtorsaNornts = "";
      string amplitudeOfNormtorsaNornts = "";
      string character = "";
      string laterality = "";
      string location = "";

      IDocNormtorsaNornt doc_normtorsaNorntV = null;
      // Normal variants come from up to three editors of the same prototype, fetched with 1, 2 and
      // 3 as the third argument. Their sentences read as the first, second and third variant.
      doc_normtorsaNorntV = m_EegReportControl.TasksArray.EditorByPrototypeID( 5, NodeType.Leaf, 1, true ) as IDocNormtorsaNornt;
      if (doc_normtorsaNorntV != null)
      {
        // Only Amount decides whether a variant is reported. It must be non-empty and, once
        // trimmed, not "none". The other fields only receive placeholders. The "non-specified"
        // amount placeholder therefore never prints, because an empty Amount leaves the flag off.
        amountOfNormtorsaNornts = doc_normtorsaNorntV.Amount;
        if (amountOfNormtorsaNornts == "")
        {
          amountOfNormtorsaNornts = "non-specified";
        }
        else
        {
          if (amountOfNormtorsaNornts.Trim() != "none")
          {
            countActiveAreas = true;
          }
        }

        amplitudeOfNormtorsaNornts = doc_normtorsaNorntV.Amplitude;
        if (amplitudeOfNormtorsaNornts == "")
        {
          amplitudeOfNormtorsaNornts = "uncertain";
        }

        character = doc_normtorsaNorntV.Character;
        if (character == "")
        {
          character = "non-specified";
        }

        laterality = doc_normtorsaNorntV.Laterality;
        if (laterality == "")
        {
          laterality = "laterality unknown";
        }

        location = doc_normtorsaNorntV.Location;
        if (location == "")
        {
          location = "unspecified";
        }
      }

      //------
      if (countActiveAreas)
      {
        // The second and third variants are examined only inside this block, so they can be
        // reported only when the first variant is active. countActiveAreas is reset and reused for
        // each entry.
        m_Findings += "Normal Variants: ";
        m_Findings += "A normal variant in the form of " + character.Trim() + " occurred in " + amountOfNormtorsaNornts.Trim();
        m_Findings += " and with " + amplitudeOfNormtorsaNornts.Trim() + " amplitude.  The pattern was located over ";
        m_Findings += laterality.Trim() + " " + location.Trim() + " areas. ";


        countActiveAreas = false;

        // If the second editor is missing, the locals still hold the first variant's values, but
        // the flag stays false, so nothing is repeated.
        IDocNormtorsaNornt doc_normtorsaNorntV2 = null;
        doc_normtorsaNorntV2 = m_EegReportControl.TasksArray.EditorByPrototypeID( 5, NodeType.Leaf, 2, true ) as IDocNormtorsaNornt;
        if (doc_normtorsaNorntV2 != null)
        {
          amountOfNormtorsaNornts = doc_normtorsaNorntV2.Amount;
          if (amountOfNormtorsaNornts == "")
          {
            amountOfNormtorsaNornts = "non-specified";
          }
          else
          {
            if (amountOfNormtorsaNornts.Trim() != "none")
            {
              countActiveAreas = true;
            }
          }

          amplitudeOfNormtorsaNornts = doc_normtorsaNorntV2.Amplitude;
          if (amplitudeOfNormtorsaNornts == "")
          {
            amplitudeOfNormtorsaNornts = "uncertain";
          }

          character = doc_normtorsaNorntV2.Character;
          if (character == "")
          {
            character = "non-specified";
          }

          laterality = doc_normtorsaNorntV2.Laterality;
          if (laterality == "")
          {
            laterality = "laterality unknown";
          }

          location = doc_normtorsaNorntV2.Location;
          if (location == "")
          {
            location = "unspecified";
          }
        }

        //------
        if (countActiveAreas)
        {
          m_Findings += "A second type of normal variant was noted as " + character.Trim() + " occurring in " + amountOfNormtorsaNornts.Trim();
          m_Findings += " and with " + amplitudeOfNormtorsaNornts.Trim() + " amplitude.  Location of the second normal variant was in the vicinity of ";
          m_Findings += laterality.Trim() + " " + location.Trim() + " areas. ";
        }


        //--
        countActiveAreas = false;

        IDocNormtorsaNornt doc_normtorsaNorntV3 = null;
        doc_normtorsaNorntV3 = m_EegReportControl.TasksArray.EditorByPrototypeID( 5, NodeType.Leaf, 3, true ) as IDocNormtorsaNornt;
        if (doc_normtorsaNorntV3 != null)
        {
          amountOfNormtorsaNornts = doc_normtorsaNorntV3.Amount;
          if (amountOfNormtorsaNornts == "")
          {
            amountOfNormtorsaNornts = "non-specified";
          }
          else
          {
            if (amountOfNormtorsaNornts.Trim() != "none")
            {
              countActiveAreas = true;
            }
          }

          amplitudeOfNormtorsaNornts = doc_normtorsaNorntV3.Amplitude;
          if (amplitudeOfNormtorsaNornts == "")
          {
            amplitudeOfNormtorsaNornts = "uncertain";
          }

          character = doc_normtorsaNorntV3.Character;
          if (character == "")
          {
            character = "non-specified";
          }

          laterality = doc_normtorsaNorntV3.Laterality;
          if (laterality == "")
          {
            laterality = "laterality unknown";
          }

          location = doc_normtorsaNorntV3.Location;
          if (location == "")
          {
            location = "unspecified";
          }
        }

        //------
        if (countActiveAreas)
        {
          m_Findings += "A third type of normal variant presented as " + character.Trim() + " as " + amountOfNormtorsaNornts.Trim();
          m_Findings += " and with " + amplitudeOfNormtorsaNornts.Trim() + " magnitude. The third normal variant, " + character.Trim();
          m_Findings += " was located at " + laterality.Trim() + " " + location.Trim() + " regions. ";
        }


        // A single trim and separator closes the whole paragraph, however many of the three
        // variants were written into it.
        m_Findings = m_Findings.Trim() + "\r\n\r\n";
      }



      //--
      countActiveAreas = false;

      string amountOfFocalSlowing =     "";
      string amplitudeOfFocalSlowing =  "";
      string lateralityOfFocalSlowing = "";
      string locationOfFocalSlowing =   "";
      string durationOfFocalSlowing =   "";

      IDocFocalSlow doc_focalSlowV = null;
      // Focal slowing uses the same gating as the normal variants. The first entry's Amount,
      // non-empty and not "none", opens the paragraph, and the second and third entries are
      // examined only inside it.
      doc_focalSlowV = m_EegReportControl.TasksArray.EditorByPrototypeID( 6, NodeType.Leaf, 1, true ) as IDocFocalSlow;
      if (doc_focalSlowV != null)
      {
        amountOfFocalSlowing = doc_focalSlowV.Amount;
        if (amountOfFocalSlowing == "")
        {
          amountOfFocalSlowing = "unknown";
        }
        else
        {
          if (amountOfFocalSlowing.Trim() != "none")
          {
            countActiveAreas = true;
          }
        }

        amplitudeOfFocalSlowing = doc_focalSlowV.Amplitude;
        if (amplitudeOfFocalSlowing == "")
        {
          amplitudeOfFocalSlowing = "unspecified";
        }

        lateralityOfFocalSlowing = doc_focalSlowV.Laterality;
        if (lateralityOfFocalSlowing == "")
        {
          lateralityOfFocalSlowing = "uncertain";
        }

        locationOfFocalSlowing = doc_focalSlowV.Location;
        if (locationOfFocalSlowing == "")
        {
          locationOfFocalSlowing = "non-specified";
        }

        durationOfFocalSlowing = doc_focalSlowV.Duration;
        if (durationOfFocalSlowing == "")
        {
          durationOfFocalSlowing = "unenumerated";
        }
      }

      //--
      if (countActiveAreas)
      {
        m_Findings += "Focal Slowing: ";
        // Example: amount "small", amplitude "low", laterality "left" and location "temporal",
        // with an empty duration, give "A small amount of low amplitude focal slowing was visible
        // over left temporal regions. The focal slowing was unenumerated."
        m_Findings += "A " + amountOfFocalSlowing.Trim() + " amount of " + amplitudeOfFocalSlowing.Trim() + " amplitude focal slowing was visible over ";
        m_Findings += lateralityOfFocalSlowing.Trim() + " " + locationOfFocalSlowing.Trim() + " regions. The focal slowing was " + durationOfFocalSlowing.Trim() + ". ";

        countActiveAreas = false;



        IDocFocalSlow doc_focalSlowV2 = null;
        // The second entry's empty-field placeholders differ slightly from the first entry's, but
        // the amount placeholder again never prints, since an empty Amount cannot set the flag.
        doc_focalSlowV2 = m_EegReportControl.TasksArray.EditorByPrototypeID( 6, NodeType.Leaf, 2, true ) as IDocFocalSlow;
        if (doc_focalSlowV2 != null)
        {
          amountOfFocalSlowing = doc_focalSlowV2.Amount;
          if (amountOfFocalSlowing == "")
          {
            amountOfFocalSlowing = "unspecified";
          }
          else
          {
            if (amountOfFocalSlowing.Trim() != "none")
            {
              countActiveAreas = true;
            }
          }

          amplitudeOfFocalSlowing = doc_focalSlowV2.Amplitude;
          if (amplitudeOfFocalSlowing == "")
          {
            amplitudeOfFocalSlowing = "undetailed";
          }

          lateralityOfFocalSlowing = doc_focalSlowV2.Laterality;
          if (lateralityOfFocalSlowing == "")
          {
            lateralityOfFocalSlowing = "uncertain";
          }

          locationOfFocalSlowing = doc_focalSlowV2.Location;
          if (locationOfFocalSlowing == "")
          {
            locationOfFocalSlowing = "non-specified";
          }

          durationOfFocalSlowing = doc_focalSlowV2.Duration;
          if (durationOfFocalSlowing == "")
          {
            durationOfFocalSlowing = "unenumerated";
          }
        }

        //--
        if (countActiveAreas)
        {
          m_Findings += "Another region with a " + amountOfFocalSlowing.Trim() + " amount of " + amplitudeOfFocalSlowing.Trim() + " voltage focal slowing was evident over ";
          m_Findings += lateralityOfFocalSlowing.Trim() + " " + locationOfFocalSlowing.Trim() + " areas, appearing with " + durationOfFocalSlowing.Trim() + " timing. ";
        }



        //--
        countActiveAreas = false;

        IDocFocalSlow doc_focalSlowV3 = null;
        doc_focalSlowV3 = m_EegReportControl.TasksArray.EditorByPrototypeID( 6, NodeType.Leaf, 3, true ) as IDocFocalSlow;
        if (doc_focalSlowV3 != null)
        {
          amountOfFocalSlowing = doc_focalSlowV3.Amount;
          if (amountOfFocalSlowing == "")
          {
            amountOfFocalSlowing = "unknown";
          }
          else
          {
            if (amountOfFocalSlowing.Trim() != "none")
            {
              countActiveAreas = true;
            }
          }

          amplitudeOfFocalSlowing = doc_focalSlowV3.Amplitude;
          if (amplitudeOfFocalSlowing == "")
          {
            amplitudeOfFocalSlowing = "unspecified";
          }

          lateralityOfFocalSlowing = doc_focalSlowV3.Laterality;
          if (lateralityOfFocalSlowing == "")
          {
            lateralityOfFocalSlowing = "uncertain";
          }

          locationOfFocalSlowing = doc_focalSlowV3.Location;
          if (locationOfFocalSlowing == "")
          {
            locationOfFocalSlowing = "non-specified";
          }

          durationOfFocalSlowing = doc_focalSlowV3.Duration;
          if (durationOfFocalSlowing == "")
          {
            durationOfFocalSlowing = "unenumerated";
          }
        }

        //--
        if (countActiveAreas)
        {
          m_Findings += "Additionally, focal slowing in " + amountOfFocalSlowing.Trim() + " amount, with " + amplitudeOfFocalSlowing.Trim() + " amplitude occurred  ";
          m_Findings += lateralityOfFocalSlowing.Trim() + " " + locationOfFocalSlowing.Trim() + " areas, appearing in " + durationOfFocalSlowing.Trim() + " stretches. ";
        }


        // Closes the focal-slowing paragraph once, after up to three sentences.
        m_Findings = m_Findings.Trim() + "\r\n\r\n";
      }



      //===
      string spikesString = "";
      // Spikes differ from the variants and focal slowing. All three entries are checked
      // independently and collected in spikesString, so the second or third can be reported even
      // when the first is "none" or missing. The "Spikes:" heading is added only if at least one
      // sentence was produced.
      countActiveAreas = false;

      string amountOfSpikes = "";
      string amplitudeOfSpikes = "";
      string lateralityOfSpikes = "";
      string locationOfSpikes = "";
      string characterOfSpikes = "";


      IDocSpikes doc_SpikesV = null;
      doc_SpikesV = m_EegReportControl.TasksArray.EditorByPrototypeID( 7, NodeType.Leaf, 1, true ) as IDocSpikes;
      if (doc_SpikesV != null)
      {
        amountOfSpikes = doc_SpikesV.Amount;
        if (amountOfSpikes == "")
        {
          // As in the sections above, this amount placeholder is never printed, because an empty
          // Amount leaves countActiveAreas false.
          amountOfSpikes = "unspecified amounts of";
        }
        else
        {
          if (amountOfSpikes.Trim() != "none")
          {
            countActiveAreas = true;
          }
        }

        amplitudeOfSpikes = doc_SpikesV.Amplitude;
        if (amplitudeOfSpikes == "")
        {
          amplitudeOfSpikes = "unspecified";
        }

        characterOfSpikes = doc_SpikesV.Character;
        if (characterOfSpikes == "")
        {
          characterOfSpikes = "patterns unknown";
        }

        lateralityOfSpikes = doc_SpikesV.Laterality;
        if (lateralityOfSpikes == "")
        {
          lateralityOfSpikes = "unspecified laterality";
        }

        locationOfSpikes = doc_SpikesV.Location;
        if (locationOfSpikes == "")
        {
          locationOfSpikes = "locations unknown";
        }
      }

      //--
      if (countActiveAreas)
      {
        spikesString +=  "Interictal spiking, in the form of " + amountOfSpikes.Trim() + " of " + amplitudeOfSpikes.Trim() + " voltage ";
        spikesString += characterOfSpikes.Trim() + " occurred in " + lateralityOfSpikes.Trim() + " " + locationOfSpikes.Trim() + " electrodes. ";
      }


      countActiveAreas = false;

      IDocSpikes doc_SpikesV2 = null;
      doc_SpikesV2 = m_EegReportControl.TasksArray.EditorByPrototypeID( 7, NodeType.Leaf, 2, true ) as IDocSpikes;
      if (doc_SpikesV2 != null)
      {
        amountOfSpikes = doc_SpikesV2.Amount;
        if (amountOfSpikes == "")
        {
          amountOfSpikes = "unspecified amounts";
        }
        else
        {
         if (amountOfSpikes.Trim() != "none")
         {
           countActiveAreas = true;
         }
        }

        amplitudeOfSpikes = doc_SpikesV2.Amplitude;
        if (amplitudeOfSpikes == "")
        {
          amplitudeOfSpikes = "unspecified";
        }

        characterOfSpikes = doc_SpikesV2.Character;
        if (characterOfSpikes == "")
        {
          characterOfSpikes = "patterns unknown";
        }

        lateralityOfSpikes = doc_SpikesV2.Laterality;
        if (lateralityOfSpikes == "")
        {
          lateralityOfSpikes = "unspecified laterality";
        }

        locationOfSpikes = doc_SpikesV2.Location;
        if (locationOfSpikes == "")
        {
          locationOfSpikes = "locations unknown";
        }
      }

      //--
      if (countActiveAreas)
      {
        spikesString +=  "A second type of interictal spiking, was seen as " + amountOfSpikes.Trim() + " of " + amplitudeOfSpikes.Trim() + " amplitude ";
        spikesString += characterOfSpikes.Trim() + " evident over " + lateralityOfSpikes.Trim() + " " + locationOfSpikes.Trim() + " zones. ";
      }


      countActiveAreas = false;


      IDocSpikes doc_SpikesV3 = null;
      doc_SpikesV3 = m_EegReportControl.TasksArray.EditorByPrototypeID( 7, NodeType.Leaf, 3, true ) as IDocSpikes;
      if (doc_SpikesV3 != null)
      {
        amountOfSpikes = doc_SpikesV3.Amount;
        if (amountOfSpikes == "")
        {
          amountOfSpikes = "unspecified amounts of";
        }
        else
        {
         if (amountOfSpikes.Trim() != "none")
         {
           countActiveAreas = true;
         }
        }

        amplitudeOfSpikes = doc_SpikesV3.Amplitude;
        if (amplitudeOfSpikes == "")
        {
          amplitudeOfSpikes = "unspecified";
        }

        characterOfSpikes = doc_SpikesV3.Character;
        if (characterOfSpikes == "")
        {
          characterOfSpikes = "patterns unknown";
        }

        lateralityOfSpikes = doc_SpikesV3.Laterality;
        if (lateralityOfSpikes == "")
        {
          lateralityOfSpikes = "unspecified laterality";
        }

        locationOfSpikes = doc_SpikesV3.Location;
        if (locationOfSpikes == "")
        {
          locationOfSpikes = "locations unknown";
        }
      }

      //--
      if (countActiveAreas)
      {
        spikesString +=  "Yet a third variety of spiking, presented as " + amountOfSpikes.Trim() + " with " + amplitudeOfSpikes.Trim() + " amplitude ";
        spikesString += characterOfSpikes.Trim() + " manifest in the region of " + lateralityOfSpikes.Trim() + " " + locationOfSpikes.Trim() + " electrodes. ";
      }


      // spikesString is only non-empty when some entry had an active Amount, so the heading and
      // separator never wrap an empty paragraph.
      if (spikesString != "")
      {
        m_Findings +=  "Spikes: " + spikesString;
        m_Findings = m_Findings.Trim() + "\r\n\r\n";
      }


      //===
      string seizuresString = "";
      // Seizures repeat the independent three-entry pattern of spikes, collecting sentences in
      // seizuresString under a single "Seizures:" heading.
      countActiveAreas = false;

      string amountOfSeizures = "";
      string characterOfSeizures = "";
      string lateralityOfSeizures = "";
      string locationOfSeizures = "";


      IDocSeizures doc_SeizuresV = null;
      doc_SeizuresV = m_EegReportControl.TasksArray.EditorByPrototypeID( 8, NodeType.Leaf, 1, true ) as IDocSeizures;
      if (doc_SeizuresV != null)
      {
        amountOfSeizures = doc_SeizuresV.Amount;
        if (amountOfSeizures == "")
        {
          amountOfSeizures = "unspecified";
        }
        else
        {
          if (amountOfSeizures.Trim() != "none")
          {
            countActiveAreas = true;
          }
        }

        characterOfSeizures = doc_SeizuresV.Character;
        if (characterOfSeizures == "")
        {
          characterOfSeizures = "seizure patterns";
        }

        lateralityOfSeizures = doc_SeizuresV.Laterality;
        if (lateralityOfSeizures == "")
        {
          lateralityOfSeizures = "laterality not given";
        }

        locationOfSeizures = doc_SeizuresV.Location;
        if (locationOfSeizures == "")
        {
          locationOfSeizures = "unspecified";
        }
      }

      //--
      if (countActiveAreas)
      {
        seizuresString +=  "EEG Ictal (seizure) activity, presented as a " + amountOfSeizures.Trim() + " amount of " + characterOfSeizures.Trim();
        seizuresString += " in the region of " + lateralityOfSeizures.Trim() + " " + locationOfSeizures.Trim() + " zones. ";
      }


      countActiveAreas = false;

      IDocSeizures doc_SeizuresV2 = null;
      doc_SeizuresV2 = m_EegReportControl.TasksArray.EditorByPrototypeID( 8, NodeType.Leaf, 2, true ) as IDocSeizures;
      if (doc_SeizuresV2 != null)
      {
        amountOfSeizures = doc_SeizuresV2.Amount;
        if (amountOfSeizures == "")
        {
          amountOfSeizures = "unspecified";
        }
        else
        {
          if (amountOfSeizures.Trim() != "none")
          {
            countActiveAreas = true;
          }
        }

        characterOfSeizures = doc_SeizuresV2.Character;
        if (characterOfSeizures == "")
        {
          characterOfSeizures = "seizure patterns";
        }

        lateralityOfSeizures = doc_SeizuresV2.Laterality;
        if (lateralityOfSeizures == "")
        {
          lateralityOfSeizures = "laterality not given";
        }

        locationOfSeizures = doc_SeizuresV2.Location;
        if (locationOfSeizures == "")
        {
          locationOfSeizures = "unspecified";
        }
      }

      //--
      if (countActiveAreas)
      {
        seizuresString +=  "A second type of EEG ictal event occurred as " + amountOfSeizures.Trim() + " amount of " + characterOfSeizures.Trim();
        seizuresString += " near " + lateralityOfSeizures.Trim() + " " + locationOfSeizures.Trim() + " regions. ";
      }


      countActiveAreas = false;


      IDocSeizures doc_SeizuresV3 = null;
      doc_SeizuresV3 = m_EegReportControl.TasksArray.EditorByPrototypeID( 8, NodeType.Leaf, 3, true ) as IDocSeizures;
      if (doc_SeizuresV3 != null)
      {
        amountOfSeizures = doc_SeizuresV3.Amount;
        if (amountOfSeizures == "")
        {
          amountOfSeizures = "unspecified";
        }
        else
        {
          if (amountOfSeizures.Trim() != "none")
          {
            countActiveAreas = true;
          }
        }

        characterOfSeizures = doc_SeizuresV3.Character;
        if (characterOfSeizures == "")
        {
          characterOfSeizures = "seizure patterns";
        }

        lateralityOfSeizures = doc_SeizuresV3.Laterality;
        if (lateralityOfSeizures == "")
        {
          lateralityOfSeizures = "laterality not given";
        }

        locationOfSeizures = doc_SeizuresV3.Location;
        if (locationOfSeizures == "")
        {
          locationOfSeizures = "unspecified";
        }
      }

      //--
      if (countActiveAreas)
      {
        seizuresString +=  "A third seizure pattern in the EEG was seen as a " + amountOfSeizures.Trim() + " amount of " + characterOfSeizures.Trim();
        seizuresString += " near " + lateralityOfSeizures.Trim() + " " + locationOfSeizures.Trim() + " electrodes. ";
      }


      if (seizuresString != "")
      {
        m_Findings +=  "Seizures: " + seizuresString;
        m_Findings = m_Findings.Trim() + "\r\n\r\n";
      }


      //===
      countActiveAreas = false;

      string countOfPhoticProblems = "";
      string typeOfPhoticProblems = "";

      IDocPhotic doc_photic = null;
      // Photic stimulation is reported only when Amount, trimmed, is exactly "done". The
      // background-amplitude, spike-laterality and spike-location locals are reused as scratch for
      // its amplitude, laterality and location; the earlier sections have finished with them.
      doc_photic = m_EegReportControl.TasksArray.EditorByPrototypeID( (int)PrototypeName.Photic, NodeType.Leaf ) as IDocPhotic;
      if (doc_photic != null)
      {
        countOfPhoticProblems = doc_photic.Amount;
        if (countOfPhoticProblems == "")
        {
          countOfPhoticProblems = "uniluminated";
        }
        else
        {
          if (countOfPhoticProblems.Trim() == "done")
          {
            countActiveAreas = true;
          }
        }

        typeOfPhoticProblems = doc_photic.Character;
        if (typeOfPhoticProblems == "")
        {
          typeOfPhoticProblems = "undescribed";
        }

        backgroundAmplitude = doc_photic.Amplitude;
        if (backgroundAmplitude == "")
        {
          backgroundAmplitude = "unspecified";
        }

        lateralityOfSpikes = doc_photic.Laterality;
        if (lateralityOfSpikes == "")
        {
          lateralityOfSpikes = "undetailed";
        }

        locationOfSpikes = doc_photic.Location;
        if (locationOfSpikes == "")
        {
          locationOfSpikes = "cryptic";
        }

        //--
        if (countActiveAreas)
        {
          // A character of exactly "no significant response" yields a one-sentence paragraph with
          // no "Photic Stimulation:" heading. Any other character, placeholder included, yields
          // the full sentence.
          if (typeOfPhoticProblems != "no significant response")
          {
            m_Findings +=  "Photic Stimulation: ";
            m_Findings +=  "Intermittent photic stimulation resulted in " + typeOfPhoticProblems.Trim() + " of " + backgroundAmplitude.Trim()+ " amplitude, in the region of ";
            m_Findings += lateralityOfSpikes.Trim() + " " + locationOfSpikes.Trim() + " areas. ";
          }
          else
          {
            m_Findings +=  "Intermittent photic stimulation resulted in no significant response. ";
          }

          if (m_Findings != "")
          {
            m_Findings = m_Findings.Trim() + "\r\n\r\n";
          }
        }
      }


      //--
      countActiveAreas = false;

      string countOfHyperventilationProblems = "";
      string typeOfHyperventilationProblems = "";

      IDocHyperventilation doc_hyperventilation = null;
      // Same shape as the photic section and reuses the same scratch locals. Here a character of
      // exactly "no" produces the short sentence.
      doc_hyperventilation = m_EegReportControl.TasksArray.EditorByPrototypeID( (int)PrototypeName.Hyperventilation, NodeType.Leaf ) as IDocHyperventilation;
      if (doc_hyperventilation != null)
      {
        countOfHyperventilationProblems = doc_hyperventilation.Amount;
        if (countOfHyperventilationProblems == "")
        {
          countOfHyperventilationProblems = "unknown";
        }
        else
        {
          if (countOfHyperventilationProblems.Trim() == "done")
          {
            countActiveAreas = true;
          }
        }

        typeOfHyperventilationProblems = doc_hyperventilation.Character;
        if (typeOfHyperventilationProblems == "")
        {
          typeOfHyperventilationProblems = "uncertain";
        }

        backgroundAmplitude = doc_hyperventilation.Amplitude;
        if (backgroundAmplitude == "")
        {
          backgroundAmplitude = "unspecified";
        }

        lateralityOfSpikes = doc_hyperventilation.Laterality;
        if (lateralityOfSpikes == "")
        {
          lateralityOfSpikes = "unelucidated";
        }

        locationOfSpikes = doc_hyperventilation.Location;
        if (locationOfSpikes == "")
        {
          locationOfSpikes = "unmentioned";
        }

        //--
        if (countActiveAreas)
        {
          if (typeOfHyperventilationProblems != "no")
          {
            m_Findings +=  "Hyperventilation: ";
            m_Findings +=  "Hyperventilation induced " + typeOfHyperventilationProblems.Trim() + " of " + backgroundAmplitude.Trim()+ " amplitude, in the region of ";
            m_Findings += lateralityOfSpikes.Trim() + " " + locationOfSpikes.Trim() + " areas. ";
          }
          else
          {
            m_Findings +=  "Hyperventilation produced no major response. ";
          }

          if (m_Findings != "")
          {
            m_Findings = m_Findings.Trim() + "\r\n\r\n";
          }
        }
      }


      //===
      string sleepString = "";
      countActiveAreas = false;

      bool sleepPresent = false;
      bool drowsinessPresent = false;


      IDocSleep doc_sleep = null;
	    // Sleep is written as a list. Drowsiness without sleep gives a fixed phrase. Sleep present
	    // gives one phrase per set flag, in the order checked below.
	    doc_sleep = m_EegReportControl.TasksArray.EditorByPrototypeID( (int)PrototypeName.Sleep, NodeType.Leaf ) as IDocSleep;
      if (doc_sleep != null)
      {
        sleepPresent = doc_sleep.SleepPresent;
        drowsinessPresent = doc_sleep.DrowsinessPresent;

        //--

        if (!sleepPresent  &&  drowsinessPresent)
        {
          sleepString += "patterns of drowsiness. ";
        }
        else if (sleepPresent)
        {

          // When both SleepPresent and DrowsinessPresent are set, sleep wins and drowsiness is not
          // mentioned.
          if (doc_sleep.CentralSlow)
          {
            sleepString += "central slowing, ";
          }

          if (doc_sleep.VertexWaves)
          {
            sleepString += "vertex waves, ";
          }

          if (doc_sleep.VertexWavesDecreasedL)
          {
            sleepString += "decreased left vertex waves, ";
          }

          if (doc_sleep.VertexWavesDecreasedR)
          {
            sleepString += "decreased right vertex waves, ";
          }

          if (doc_sleep.VertexWavesShifting)
          {
            sleepString += "shifting vertex waves, ";
          }

          if (doc_sleep.KComplexes)
          {
            sleepString += "K-complexes, ";
          }

          if (doc_sleep.Spindles)
          {
            sleepString += "symmetrical 12-14/sec spindles, ";
          }

          if (doc_sleep.POSTs)
          {
            sleepString += "positive occipital sharp transients of sleep (POSTs), ";
          }

          if (doc_sleep.SpindlesL)
          {
            sleepString += "spindles left greater than right, ";
          }

          if (doc_sleep.SpindlesR)
          {
            sleepString += "asymmetric spindles right greater than left, ";
          }

          if (doc_sleep.SpindlesShifting)
          {
            sleepString += "spindles with shifting asymmetries, ";
          }

          if (doc_sleep.Hypnogogic)
          {
            sleepString += "hypnogogic hypersynchrony, ";
          }

          if (doc_sleep.Hypnopompic)
          {
            sleepString += "hypnopompic hypersynchrony, ";
          }

          if (doc_sleep.DeltaBrushes)
          {
            sleepString += "delta brushes (ripples of prematurity), ";
          }

          if (doc_sleep.AbnormalCycling)
          {
            sleepString += "abnormal sleep cycling, ";
          }

          if (doc_sleep.TraceAlternant)
          {
            sleepString += "trace alternant (normal quiet sleep of the newborn), ";
          }

          if (doc_sleep.ActiveSleep)
          {
            sleepString += "active sleep or normal rapid eye movement (REM) sleep of the newborn, ";
          }

          if (doc_sleep.TraceDiscontinu)
          {
            sleepString += "trace discontinu - a normal discontinuous voltage pattern during sleep of the very premature infant, ";
          }

          if (doc_sleep.Dysmature)
          {
            sleepString += "dysmature sleep patterns for presumed gestational age, ";
          }


          // Trace: CentralSlow and KComplexes set give "central slowing, K-complexes, ", which the
          // trim turns into "central slowing, K-complexes" and the next line into "central
          // slowing, K-complexes. ".
          sleepString = sleepString.TrimEnd( new char[] { ',', ' ' } );
          sleepString += ". ";

          // The last comma becomes " and": the comma is dropped and its following space kept, so
          // "central slowing, K-complexes. " becomes "central slowing and K-complexes. ". None of
          // the phrases above contains a comma of its own, so the last comma always separates the
          // final two items.
          int index = sleepString.LastIndexOf( ',' );
          if (index > -1)
          {
            string one = sleepString.Substring( 0, index );
            string two = sleepString.Substring( index+1, sleepString.Length-index-1 );
            sleepString = one  +  " and"  +  two;
          }
        }
      }


      // Every run ends with a sleep sentence, either the features or "Sleep was not recorded.", so
      // m_Findings is never empty when this method returns.
      if (sleepString != "")
      {
        m_Findings +=  "Sleep features included: " + sleepString;
      }
      else
      {
        m_Findings +=  "Sleep was not recorded.";
      }


      m_Findings = m_Findings.Trim() + "\r\n\r\n";



      Refresh();

      // Both sides are trimmed of CR, LF, bell, tab, comma and space, so differences only in
      // trailing blank lines do not count. Archived "X.\r\n\r\n" against new "X." gives false.
      return m_Findings.Trim( s_CharsToTrim) != m_FindingsArchived.Trim( s_CharsToTrim);
    }


    /// <summary>
    /// Scores the record and writes a one-sentence conclusion. Each finding is looked up with
    /// EegReporter.GetBadness(form, control, value), weighted by entry number, scaled by age for
    /// slowing, and added to one of the badness locals. Integer division rounds every scaled value
    /// toward zero. Each reason phrase starts with ", " and is kept only if its score is non-zero.
    /// The total goes to m_Badness, which picks the grade, and the reasons are joined into "because
    /// of ...".
    /// </summary>
    public bool GenerateConclusion()
    {
      m_Conclusion = "";

      bool slowBackgroundRhythms = false;
      // Age in whole and fractional years, so 0.25 is a quarter year. It drives every
      // age-dependent scaling below and the spike threshold.
      double yearsAge = m_EegReportControl.DocID.Age.ToYears();

      //-- BADNESS
      int badness = 0;
      m_Badness = 0;
      string conclusion1 = "";
      string conclusion2 = "";
      int badness1 = 0;
      string badness1_str = "";
      int badness2 = 0;
      string badness2_str = "";
      int badness3 = 0;
      string badness3_str = "";
      int badness4 = 0;
      int badness5 = 0;
      int badness6 = 0;

      int badness7 = 0;
      string badness7_str = "";
      int badness8 = 0;
      string badness8_str = "";
      int badness9 = 0;
      string badness9_str = "";
      int badness10 = 0;
      int badness11 = 0;
      int badness12 = 0;
      int badness13 = 0;
      int badness14 = 0;
      int badness14_2 = 0;
      int badness14_3 = 0;
      //--

      string backgroundAmplitude =      "";
      string backgroundSymmetry =       "";
      string backgroundContinuity =     "";


      bool noWakingRecord = false;

      IDocBackground doc_background = null;
      doc_background = m_EegReportControl.TasksArray.EditorByPrototypeID( 2, NodeType.Leaf ) as IDocBackground;
      if (doc_background != null)
      {
        backgroundAmplitude  = doc_background.Amplitude;
        backgroundSymmetry   = doc_background.Symmetry;
        backgroundContinuity = doc_background.Continuity;

        noWakingRecord = doc_background.NoWakingEEG;
      }

      //--

      #region BackgroundAmplitude

      switch (backgroundAmplitude)
      {
      // The five ordinary amplitudes add nothing. The named abnormal ones always add their
      // looked-up score and reason. Any other value is looked up as well but counts only if its
      // score is non-zero. Most switches in this method follow this three-way pattern.
      case "low amplitude":
      case "low-normal amplitude":
      case "normal amplitude":
      case "high-normal amplitude":
      case "high amplitude":
        break;

      case "flat amplitude":
        badness1 += m_EegReportControl.EegReporter.GetBadness( "frmBackground", "cboBackgroundAmplitude", "flat amplitude" );
        badness1_str +=  ", flat amplitude";
        break;

      case "almost flat amplitude":
        badness1 += m_EegReportControl.EegReporter.GetBadness( "frmBackground", "cboBackgroundAmplitude", "almost flat amplitude" );
        badness1_str +=  ", almost flat amplitude";
        break;

      case "very low amplitude":
        badness1 += m_EegReportControl.EegReporter.GetBadness( "frmBackground", "cboBackgroundAmplitude", "very low amplitude" );
        badness1_str +=  ", very low amplitude";
        break;

      case "very high amplitude":
        badness1 += m_EegReportControl.EegReporter.GetBadness( "frmBackground", "cboBackgroundAmplitude", "very high amplitude" );
        badness1_str +=  ", very high amplitude";
        break;

      case "hypsarrhythmia":
        badness1 += m_EegReportControl.EegReporter.GetBadness( "frmBackground", "cboBackgroundAmplitude", "hypsarrhythmia" );
        badness1_str +=  ", hypsarrhythmia";
        break;

      default:
        // With no background editor, backgroundAmplitude is still empty and reaches this lookup as
        // an empty value.
        badness = m_EegReportControl.EegReporter.GetBadness( "frmBackground", "cboBackgroundAmplitude", backgroundAmplitude );
        if (badness != 0)
        {
          badness1 += badness;
          badness1_str += ", " + backgroundAmplitude;
        }
        break;
      }

      #endregion

      #region BackgroundSymmetry

      switch (backgroundSymmetry)
      {
      // Plain symmetry and the two breach-rhythm asymmetries score nothing. The other named
      // asymmetries are always scored and named.
      case "symmetry":
      case "asymmetry because of breach rhythm, higher on the left":
      case "asymmetry because of breach rhythm, higher on the right":
        break;

      case "asymmetry with left lower than right":
        badness2 += m_EegReportControl.EegReporter.GetBadness( "frmBackground", "cboBackgroundSymmetry", "asymmetry with left lower than right" );
        badness2_str += ", asymmetry with left lower than right";
        break;

      case "asymmetry with right lower than left":
        badness2 += m_EegReportControl.EegReporter.GetBadness( "frmBackground", "cboBackgroundSymmetry", "asymmetry with right lower than left" );
        badness2_str += ", asymmetry with right lower than left";
        break;

      case "asymmetry in multiple regions":
        badness2 += m_EegReportControl.EegReporter.GetBadness( "frmBackground", "cboBackgroundSymmetry", "asymmetry in multiple regions" );
        badness2_str += ", asymmetry in multiple regions";
        break;

      default:
        badness = m_EegReportControl.EegReporter.GetBadness( "frmBackground", "cboBackgroundSymmetry", backgroundSymmetry );
        if (badness != 0)
        {
          badness2 += badness;
          badness2_str += ", " + backgroundSymmetry;
        }
        break;
      }

      #endregion

      #region BackgroundContinuity

      switch (backgroundContinuity)
      {
      // Continuous and trace alternant patterns score nothing. Flattening and burst suppression
      // are scored, and any other value counts only when its lookup is non-zero.
      case "continuous":
      case "trace alternant":
        break;

      case "brief periods of flattening":
        badness3 += m_EegReportControl.EegReporter.GetBadness( "frmBackground", "cboBackgroundContinuity", "brief periods of flattening" );
        badness3_str += ", brief periods of flattening";
        break;

      case "brief burst suppression":
        badness3 += m_EegReportControl.EegReporter.GetBadness( "frmBackground", "cboBackgroundContinuity", "brief burst suppression" );
        badness3_str += ", brief burst suppression";
        break;

      case "extensive burst suppression":
        badness3 += m_EegReportControl.EegReporter.GetBadness( "frmBackground", "cboBackgroundContinuity", "extensive burst suppression" );
        badness3_str += ", extensive burst suppression";
        break;

      default:
        badness = m_EegReportControl.EegReporter.GetBadness( "frmBackground", "cboBackgroundContinuity", backgroundContinuity );
        if (badness != 0)
        {
          badness3 += badness;
          badness3_str += ", " + backgroundContinuity;
        }
        break;
      }

      #endregion


      // If the three background scores sum to zero, the reason text is dropped even when named
      // reasons were appended, for example a named value whose lookup returned 0.
      badness = badness1 + badness2 + badness3;
      conclusion1 = badness1_str + badness2_str + badness3_str;
      if (badness == 0)
      {
        conclusion1 = "";
      }

      //--
      string alphaSpeed =  "";
      string alphaGrade = "";
      string alphaLaterality = "";

      IDocAlpha doc_alpha = null;
      doc_alpha = m_EegReportControl.TasksArray.EditorByPrototypeID( 3, NodeType.Leaf ) as IDocAlpha;
      if (doc_alpha != null)
      {
        alphaSpeed = doc_alpha.Frequency;
        alphaGrade = doc_alpha.Amplitude;
        alphaLaterality = doc_alpha.Laterality;
      }

      int badness1_A = 0;

      // The alpha amplitude reason goes into badness7_str although its score is badness1_A.
      // badness7 itself holds the special slow-wave score further down.
      if (alphaGrade != "")
      {
        badness1_A += m_EegReportControl.EegReporter.GetBadness( "frmAlpha", "cboAlphaAmplitude", alphaGrade );
		badness7_str += ", " + alphaGrade;
      }

      if (badness1_A == 0)
      {
        badness7_str = "";
      }

      //--
      int badness2_A = 0;

      switch (alphaSpeed.Trim())
      {
      // For "3-4" and "3-5": under 1 year scores 0, 1 to 2 years divides by 10, 2 to 3 by 6, over
      // 3 up to 5 by 3, and over 5 keeps the full value. The first two ranges share the value 2,
      // so at exactly 2 years both apply: a lookup of 30 becomes 30/10 = 3, then 3/6 = 0.
      case "3-4":
        badness2_A += m_EegReportControl.EegReporter.GetBadness( "frmAlpha", "cboAlphaFrequency", "3-4" );
        badness8_str +=  ", slowing of the background rhythms";

        if (yearsAge < 1)
        {
          badness2_A = 0;
        }
        if (yearsAge >= 1  &&  yearsAge <= 2)
        {
          badness2_A = (int)(badness2_A / 10);
        }
        if (yearsAge >= 2  &&  yearsAge <= 3)
        {
          badness2_A = (int)(badness2_A / 6);
        }
        if (yearsAge > 3  &&  yearsAge <= 5)
        {
          badness2_A = (int)(badness2_A / 3);
        }
        if (yearsAge > 5)
        {
          badness2_A = badness2_A;
        }
        break;

      case "3-5":
        badness2_A += m_EegReportControl.EegReporter.GetBadness( "frmAlpha", "cboAlphaFrequency", "3-5" );
        badness8_str +=  ", slowing of the background rhythms";

        if (yearsAge < 1)
        {
          badness2_A = 0;
        }
        if (yearsAge >= 1  &&  yearsAge <= 2)
        {
          badness2_A = (int)(badness2_A / 10);
        }
        if (yearsAge >= 2  &&  yearsAge <= 3)
        {
          badness2_A = (int)(badness2_A / 6);
        }
        if (yearsAge > 3  &&  yearsAge <= 5)
        {
          badness2_A = (int)(badness2_A / 3);
        }
        if (yearsAge > 5)
        {
          badness2_A = badness2_A;
        }
        break;

      // For "4-5" and "4-6": under 3 scores 0, and over 3 up to 5 divides by 5. Exactly 3 and over
      // 5 keep the full value, since neither condition matches.
      case "4-5":
        badness2_A += m_EegReportControl.EegReporter.GetBadness( "frmAlpha", "cboAlphaFrequency", "4-5" );
        badness8_str +=  ", slowing of the background rhythms";

        if (yearsAge < 3)
        {
          badness2_A = 0;
        }
        if (yearsAge > 3  &&  yearsAge <= 5)
        {
          badness2_A = (int)(badness2_A / 5);
        }
        break;

      case "4-6":
        badness2_A += m_EegReportControl.EegReporter.GetBadness( "frmAlpha", "cboAlphaFrequency", "4-6" );
        badness8_str +=  ", slowing of the background rhythms";

        if (yearsAge < 3)
        {
          badness2_A = 0;
        }
        if (yearsAge > 3  &&  yearsAge <= 5)
        {
          badness2_A = (int)(badness2_A / 5);
        }
        break;

      // For "5-6": under 6 scores 0, over 6 up to 8 divides by 5, and 8 or more halves. Exactly 6
      // keeps the full value. At exactly 8 both divisions apply: a lookup of 20 becomes 4, then 2.
      case "5-6":
        badness2_A += m_EegReportControl.EegReporter.GetBadness( "frmAlpha", "cboAlphaFrequency", "5-6" );
        badness8_str +=  ", slowing of the background rhythms";

        if (yearsAge < 6)
        {
          badness2_A = 0;
        }
        if (yearsAge > 6  &&  yearsAge <= 8)
        {
          badness2_A = (int)(badness2_A / 5);
        }
        if (yearsAge >= 8)
        {
          badness2_A = (int)(badness2_A / 2);
        }
        break;

      // For "6-7", "6-8" and "7-8": under 7 scores 0, 7 up to but not including 10 halves, and 10
      // or more keeps the full value.
      case "6-7":
        badness2_A += m_EegReportControl.EegReporter.GetBadness( "frmAlpha", "cboAlphaFrequency", "6-7" );
        badness8_str +=  ", slowing of the background rhythms";

        if (yearsAge < 7)
        {
          badness2_A = 0;
        }
        if (yearsAge >= 7  &&  yearsAge < 10)
        {
          badness2_A = (int)(badness2_A / 2);
        }
        break;

      case "6-8":
        badness2_A += m_EegReportControl.EegReporter.GetBadness( "frmAlpha", "cboAlphaFrequency", "6-8" );
        badness8_str +=  ", slowing of the background rhythms";

        if (yearsAge < 7)
        {
          badness2_A = 0;
        }
        if (yearsAge >= 7  &&  yearsAge < 10)
        {
          badness2_A = (int)(badness2_A / 2);
        }
        break;

      case "7-8":
        badness2_A += m_EegReportControl.EegReporter.GetBadness( "frmAlpha", "cboAlphaFrequency", "7-8" );
        badness8_str +=  ", slowing of the background rhythms";

        if (yearsAge < 7)
        {
          badness2_A = 0;
        }
        if (yearsAge >= 7  &&  yearsAge < 10)
        {
          badness2_A = (int)(badness2_A / 2);
        }
        break;

      default:
        badness = m_EegReportControl.EegReporter.GetBadness( "frmAlpha", "cboAlphaFrequency", alphaSpeed );
        if (badness != 0)
        {
          badness2_A += badness;
          badness8_str += ", "+alphaSpeed;
        }
        break;
      }

      // The reason is dropped whenever age scaling has taken the score to zero. A "3-4" rhythm at
      // six months therefore adds neither score nor reason.
      if (badness2_A == 0)
      {
        badness8_str = "";
      }


      //--
      int badness3_A = 0;

      if (alphaLaterality != "")
      {
        badness3_A += m_EegReportControl.EegReporter.GetBadness( "frmAlpha", "cboAlphaLaterality", alphaLaterality );
		badness9_str += ", " + alphaLaterality;
      }

	  // Laterality reasons likewise disappear when their lookup scores zero.
	  if (badness3_A == 0)
	  {
		  badness9_str = "";
	  }


      // Any positive alpha-speed score marks slowing. The flag later adds one shared ", slowing of
      // the background rhythms" reason in place of separate per-band reasons.
      if (badness2_A > 0)
      {
        slowBackgroundRhythms = true;
      }


      //--
      string beta =                     "";
      string theta =                    "";
      string delta =                    "";
      string slowWaves =                "";

      string beta0 = "";
      string theta0 = "";
      string delta0 = "";
      string slowWaves0 = "";

      IDocSpectrum doc_spectrum = null;
      doc_spectrum = m_EegReportControl.TasksArray.EditorByPrototypeID( 4, NodeType.Leaf ) as IDocSpectrum;
      if (doc_spectrum != null)
      {
        beta =       doc_spectrum.Beta;
        theta =      doc_spectrum.Theta;
        delta =      doc_spectrum.Delta;
        slowWaves =  doc_spectrum.SpecialSlow;
      }

      // Spectrum weighting depends on NoWakingEEG. Without a waking record, every band is scored
      // at full weight and unlisted values are looked up. With one, only the named abnormal values
      // count, mostly at half weight and with larger age divisors.
      if (noWakingRecord)
      {
        #region Beta

        switch (beta.Trim())
        {
        case "small":
        case "moderate":
        case "large":
          break;

        // Negligible beta is the only beta value named here; small to large add nothing, and
        // others count only through the lookup.
        case "negligible":
          badness4 += m_EegReportControl.EegReporter.GetBadness( "frmSpectrum", "cboSpectrumBeta", "negligible" );
          beta0 = ", diffuse reduction of high frequencies";
          break;

        default:
          badness = m_EegReportControl.EegReporter.GetBadness( "frmSpectrum", "cboSpectrumBeta", beta );
          if (badness > 0)
          {
            badness4 += badness;
            beta0 =  ", " + beta;
          }
          break;
        }

        if (badness4 == 0)
        {
          beta0 = "";
        }

        #endregion

        #region Theta

        switch (theta.Trim())
        {
        case "small":
        case "moderate":
          break;

        case "large":
          badness5 += m_EegReportControl.EegReporter.GetBadness( "frmSpectrum", "cboSpectrumTheta", "large" );
          theta0 = ", slowing of the background rhythms";

          // Large theta never scores at 10 years or younger, in either branch.
          if (yearsAge <= 10)
          {
            badness5 = 0;
          }
          break;

        default:
          badness = m_EegReportControl.EegReporter.GetBadness( "frmSpectrum", "cboSpectrumTheta", theta );
          if (badness != 0)
          {
            badness5 += badness;
            theta0 =  ", " + theta;
          }
          break;
        }

        if (badness5 == 0)
        {
          theta0 = "";
        }

        // Once slowing is already marked, theta adds no separate reason. Its score still counts
        // toward the total.
        if (slowBackgroundRhythms)
        {
          theta0 = "";
        }

        if (badness5 > 0)
        {
          slowBackgroundRhythms = true;
        }

        #endregion

        #region Delta

        switch (delta.Trim())
        {
        case "negligible":
          badness6 += m_EegReportControl.EegReporter.GetBadness( "frmSpectrum", "cboSpectrumDelta", "negligible" );
          delta0 = ", slowing of the background rhythms";
          break;

        // Small and moderate delta: under 6 scores 0, 6 to under 12 quarters the score, 12 to
        // under 18 halves it, and 18 or more keeps it in full. A lookup of 20 at age 14 gives 10.
        case "small":
          badness6 += m_EegReportControl.EegReporter.GetBadness( "frmSpectrum", "cboSpectrumDelta", "small" );
          delta0 = ", slowing of the background rhythms";

          if (yearsAge < 6)
          {
            badness6 = 0;
          }
          if (yearsAge >= 6  &&  yearsAge < 12)
          {
            badness6 /= 4;
          }
          if (yearsAge >= 12  &&  yearsAge < 18)
          {
            badness6 /= 2;
          }
          break;

        case "moderate":
          badness6 += m_EegReportControl.EegReporter.GetBadness( "frmSpectrum", "cboSpectrumDelta", "moderate" );
          delta0 = ", slowing of the background rhythms";

          if (yearsAge < 6)
          {
            badness6 = 0;
          }
          if (yearsAge >= 6  &&  yearsAge < 12)
          {
            badness6 /= 4;
          }
          if (yearsAge >= 12  &&  yearsAge < 18)
          {
            badness6 /= 2;
          }
          break;

        // Large delta: under 4 scores 0, 4 to under 8 divides by 6, 8 to under 12 divides by 4,
        // and 12 or more keeps the full score.
        case "large":
          badness6 += m_EegReportControl.EegReporter.GetBadness( "frmSpectrum", "cboSpectrumDelta", "large" );
          delta0 = ", slowing of the background rhythms";

          if (yearsAge < 4)
          {
            badness6 = 0;
          }
          if (yearsAge >= 4  &&  yearsAge < 8)
          {
            badness6 /= 6;
          }
          if (yearsAge >= 8  &&  yearsAge < 12)
          {
            badness6 /= 4;
          }
          break;

        default:
          badness = m_EegReportControl.EegReporter.GetBadness( "frmSpectrum", "cboSpectrumDelta", delta );
          if (badness != 0)
          {
            badness6 += badness;
            delta0 =  ", " + delta;
          }
          break;
        }

        if (badness6 == 0)
        {
          delta0 = "";
        }

        if (slowBackgroundRhythms)
        {
          delta0 = "";
        }

        if (badness6 > 0)
        {
          slowBackgroundRhythms = true;
        }

        #endregion
      }
      else
      {
        #region Beta

        // With a waking record, only "negligible" beta scores, at half weight. Every other beta
        // value adds nothing in this branch.
        switch (beta.Trim())
        {
        case "negligible":
          badness4 += m_EegReportControl.EegReporter.GetBadness( "frmSpectrum", "cboSpectrumBeta", "negligible" ) / 2;
          beta0 = ", diffuse reduction of high frequencies";
          break;
        }

        #endregion

        #region Theta

        switch (theta.Trim())
        {
        case "large":
          badness5 += m_EegReportControl.EegReporter.GetBadness( "frmSpectrum", "cboSpectrumTheta", "large" ) / 2;
          theta0 = ", slowing of the background rhythms";

          if (yearsAge <= 10)
          {
            badness5 = 0;
          }
          break;
        }

        if (slowBackgroundRhythms)
        {
          theta0 = "";
        }

        if (badness5 > 0)
        {
          slowBackgroundRhythms = true;
        }

        #endregion

        #region Delta

        switch (delta.Trim())
        {
        case "negligible":
          badness6 += m_EegReportControl.EegReporter.GetBadness( "frmSpectrum", "cboSpectrumDelta", "negligible" ) / 2;
          delta0 = ", slowing of the background rhythms";
          break;

        // With a waking record, small and moderate delta start at half weight and then divide by 8
        // or 4. A lookup of 20 at age 7 gives 20/2 = 10, then 10/8 = 1.
        case "small":
          badness6 += m_EegReportControl.EegReporter.GetBadness( "frmSpectrum", "cboSpectrumDelta", "small" ) / 2;
          delta0 = ", slowing of the background rhythms";

          if (yearsAge < 6)
          {
            badness6 = 0;
          }
          if (yearsAge >= 6  &&  yearsAge < 12)
          {
            badness6 /= 8;
          }
          if (yearsAge >= 12  &&  yearsAge < 18)
          {
            badness6 /= 4;
          }
          break;

        case "moderate":
          badness6 += m_EegReportControl.EegReporter.GetBadness( "frmSpectrum", "cboSpectrumDelta", "moderate" ) / 2;
          delta0 = ", slowing of the background rhythms";

          if (yearsAge < 6)
          {
            badness6 = 0;
          }
          if (yearsAge >= 6  &&  yearsAge < 12)
          {
            badness6 /= 8;
          }
          if (yearsAge >= 12  &&  yearsAge < 18)
          {
            badness6 /= 4;
          }
          break;

        // Large delta is not halved first in this branch. It uses divisors 12, 8 and 4 for ages 4
        // to 8, 8 to 12 and 12 to 18.
        case "large":
          badness6 += m_EegReportControl.EegReporter.GetBadness( "frmSpectrum", "cboSpectrumDelta", "large" );
          delta0 = ", slowing of the background rhythms";

          if (yearsAge < 4)
          {
            badness6 = 0;
          }
          if (yearsAge >= 4  &&  yearsAge < 8)
          {
            badness6 /= 12;
          }
          if (yearsAge >= 8  &&  yearsAge < 12)
          {
            badness6 /= 8;
          }
          if (yearsAge >= 12  &&  yearsAge < 18)
          {
            badness6 /= 4;
          }
          break;
        }

        if (slowBackgroundRhythms)
        {
          delta0 = "";
        }

        if (badness6 > 0)
        {
          slowBackgroundRhythms = true;
        }

        #endregion
      }

      // The special slow-wave form scores in both branches. Any non-empty unlisted value is looked
      // up and added with its own text as the reason, whatever the lookup returns.
      switch (slowWaves.Trim())
      {
      case "FIRDA":
        badness7 += m_EegReportControl.EegReporter.GetBadness( "frmSpectrum", "cboSpectrumSpecialSlowForms", "FIRDA" );
        slowWaves0 = ", frontal intermittent rhythmical delta activity (FIRDA)";
        break;

      case "Anterior bradyarrhythmia":
        badness7 += m_EegReportControl.EegReporter.GetBadness( "frmSpectrum", "cboSpectrumSpecialSlowForms", "Anterior bradyarrhythmia" );
        slowWaves0 = ", anterior bradyarrhythmia";
        break;

      case "Triphasic potentials":
        badness7 += m_EegReportControl.EegReporter.GetBadness( "frmSpectrum", "cboSpectrumSpecialSlowForms", "Triphasic potentials" );
        slowWaves0 = ", triphasic potentials";
        break;

      default:
        if (slowWaves != "")
        {
          badness7 += m_EegReportControl.EegReporter.GetBadness( "frmSpectrum", "cboSpectrumSpecialSlowForms", slowWaves );
          slowWaves0 = ", " + slowWaves;
        }
        break;
      }



      // Any positive spectrum or slow-form score also marks slowing of the background rhythms.
      badness = badness4 + badness5 + badness6 + badness7;
      if (badness > 0)
      {
        slowBackgroundRhythms = true;
      }



      //--
      string focalSlowLateral =  "";


      // Amount starts as "none", so without an editor the default case looks up "none". Laterality
      // and location are read only for a real amount. Empty ones get placeholders that land in the
      // reason, for example ", a small amount of undefined temporal focal slowing".
      string focalSlowAmount1 =   "none";
      string focalSlowGrade1 =    "";
      string focalSlowLaterality1 = "";
      string focalSlowLocation1 = "";
      IDocFocalSlow doc_focalSlow_1 = null;
      doc_focalSlow_1 = m_EegReportControl.TasksArray.EditorByPrototypeID( 6, NodeType.Leaf, 1, true ) as IDocFocalSlow;
      if (doc_focalSlow_1 != null)
      {
        focalSlowAmount1 =   doc_focalSlow_1.Amount.Trim();

        if (focalSlowAmount1 != "none")
        {
          focalSlowLaterality1 =    doc_focalSlow_1.Laterality;
        }
        if (focalSlowLaterality1 == "")
        {
          focalSlowLaterality1 = "undefined";
        }

        if (focalSlowAmount1 != "none")
        {
          focalSlowLocation1 = doc_focalSlow_1.Location;
        }
        if (focalSlowLocation1 == "")
        {
          focalSlowLocation1 = "location not given";
        }
      }
      focalSlowLateral = focalSlowLaterality1.Trim() + " " + focalSlowLocation1.Trim();

      // The first focal-slowing entry scores at full weight.
      switch (focalSlowAmount1)
      {
      case "small":
        badness8 += m_EegReportControl.EegReporter.GetBadness( "frmFocalSlow", "cboFocalSlowAmount", "small" );
        focalSlowGrade1 += ", a small amount of " + focalSlowLateral + " focal slowing";
        break;

      case "moderate":
        badness8 += m_EegReportControl.EegReporter.GetBadness( "frmFocalSlow", "cboFocalSlowAmount", "moderate" );
        focalSlowGrade1 += ", a moderate amount of " + focalSlowLateral + " focal slowing";
        break;

      case "large":
        badness8 += m_EegReportControl.EegReporter.GetBadness( "frmFocalSlow", "cboFocalSlowAmount", "large" );
        focalSlowGrade1 += ", a large amount of " + focalSlowLateral + " focal slowing";
        break;

      default:
        badness = m_EegReportControl.EegReporter.GetBadness( "frmFocalSlow", "cboFocalSlowAmount", focalSlowAmount1 );
        if (badness != 0)
        {
          badness8 += badness;
          focalSlowGrade1 += ", " + focalSlowAmount1;
        }
        break;
      }
      if (badness8 == 0)
      {
        focalSlowGrade1 = "";
      }

      //--
      string focalSlowAmount2 =   "none";
      string focalSlowGrade2 =    "";
      string focalSlowLaterality2 = "";
      string focalSlowLocation2 = "";
      IDocFocalSlow doc_focalSlow_2 = null;
      doc_focalSlow_2 = m_EegReportControl.TasksArray.EditorByPrototypeID( 6, NodeType.Leaf, 2, true ) as IDocFocalSlow;
      if (doc_focalSlow_2 != null)
      {
        focalSlowAmount2 =   doc_focalSlow_2.Amount.Trim();

        if (focalSlowAmount2 != "none")
        {
          focalSlowLaterality2 =    doc_focalSlow_2.Laterality;
        }
        if (focalSlowLaterality2 == "")
        {
          focalSlowLaterality2 = "undefined";
        }

        if (focalSlowAmount2 != "none")
        {
          focalSlowLocation2 = doc_focalSlow_2.Location;
        }
        if (focalSlowLocation2 == "")
        {
          focalSlowLocation2 = "location not given";
        }
      }
      focalSlowLateral = focalSlowLaterality2.Trim() + " " + focalSlowLocation2.Trim();

      switch (focalSlowAmount2)
      {
      case "small":
        // The second entry weighs a half and the third a third, by integer division. Three
        // "moderate" entries with a lookup of 12 add 12 + 6 + 4 = 22.
        badness9 += m_EegReportControl.EegReporter.GetBadness( "frmFocalSlow", "cboFocalSlowAmount", "small" ) / 2;
        focalSlowGrade2 += ", a small amount of " + focalSlowLateral + " focal slowing";
        break;

      case "moderate":
        badness9 += m_EegReportControl.EegReporter.GetBadness( "frmFocalSlow", "cboFocalSlowAmount", "moderate" ) / 2;
        focalSlowGrade2 += ", a moderate amount of " + focalSlowLateral + " focal slowing";
        break;

      case "large":
        badness9 += m_EegReportControl.EegReporter.GetBadness( "frmFocalSlow", "cboFocalSlowAmount", "large" ) / 2;
        focalSlowGrade2 += ", a large amount of " + focalSlowLateral + " focal slowing";
        break;

      default:
        badness = m_EegReportControl.EegReporter.GetBadness( "frmFocalSlow", "cboFocalSlowAmount", focalSlowAmount2 );
        if (badness != 0)
        {
          badness9 += badness/2;
          focalSlowGrade2 += ", " + focalSlowAmount2;
        }
        break;
      }
      if (badness9 == 0)
      {
        focalSlowGrade2 = "";
      }

      //--
      string focalSlowAmount3 =   "none";
      string focalSlowGrade3 =    "";
      string focalSlowLaterality3 = "";
      string focalSlowLocation3 = "";
      IDocFocalSlow doc_focalSlow_3 = null;
      doc_focalSlow_3 = m_EegReportControl.TasksArray.EditorByPrototypeID( 6, NodeType.Leaf, 3, true ) as IDocFocalSlow;
      if (doc_focalSlow_3 != null)
      {
        focalSlowAmount3 =   doc_focalSlow_3.Amount.Trim();

        if (focalSlowAmount3 != "none")
        {
          focalSlowLaterality3 =    doc_focalSlow_3.Laterality;
        }
        if (focalSlowLaterality3 == "")
        {
          focalSlowLaterality3 = "undefined";
        }

        if (focalSlowAmount3 != "none")
        {
          focalSlowLocation3 = doc_focalSlow_3.Location;
        }
        if (focalSlowLocation3 == "")
        {
          focalSlowLocation3 = "location not given";
        }
      }
      focalSlowLateral = focalSlowLaterality3.Trim() + " " + focalSlowLocation3.Trim();

      switch (focalSlowAmount3)
      {
      case "small":
        badness10 += m_EegReportControl.EegReporter.GetBadness( "frmFocalSlow", "cboFocalSlowAmount", "small" ) / 3;
        focalSlowGrade3 += ", a small amount of " + focalSlowLateral + " focal slowing";
        break;

      case "moderate":
        badness10 += m_EegReportControl.EegReporter.GetBadness( "frmFocalSlow", "cboFocalSlowAmount", "moderate" ) / 3;
        focalSlowGrade3 += ", a moderate amount of " + focalSlowLateral + " focal slowing";
        break;

      case "large":
        badness10 += m_EegReportControl.EegReporter.GetBadness( "frmFocalSlow", "cboFocalSlowAmount", "large" ) / 3;
        focalSlowGrade3 += ", a large amount of " + focalSlowLateral + " focal slowing";
        break;

      default:
        badness = m_EegReportControl.EegReporter.GetBadness( "frmFocalSlow", "cboFocalSlowAmount", focalSlowAmount3 );
        if (badness != 0)
        {
          badness10 += badness/3;
          focalSlowGrade3 += ", " + focalSlowAmount3;
        }
        break;
      }
      if (badness10 == 0)
      {
        focalSlowGrade3 = "";
      }



      //--
      string paAmount1 =   "none";
      string paDuration1 = "";
      string paGrade1 =    "";
      string paLateral1 =  "";
      string paLocation1 = "";
      string paCharacter1 = "";

      IDocSpikes doc_spikes_1 = null;
      doc_spikes_1 = m_EegReportControl.TasksArray.EditorByPrototypeID( 7, NodeType.Leaf, 1, true ) as IDocSpikes;
      if (doc_spikes_1 != null)
      {
        // For an Amount of "none", the spike's laterality, location and character are not read.
        // paDuration1 below joins laterality and location with a space for the reason text.
        paAmount1 =   doc_spikes_1.Amount.Trim();
        if (paAmount1 == "none")
        {
          paLateral1 =   "";
          paLocation1 =  "";
          paCharacter1 = "";
        }
        else
        {
          paLateral1 =   doc_spikes_1.Laterality;
          paLocation1 =  doc_spikes_1.Location;
          paCharacter1 = doc_spikes_1.Character;
        }

        if (paLateral1 == "")
        {
          paLateral1 = "unknown";
        }
        if (paLocation1 == "")
        {
          paLocation1 = "unspecified";
        }
        if (paCharacter1 == "")
        {
          paCharacter1 = "unspecified";
        }
      }
      paDuration1 = paLateral1.Trim() + " " + paLocation1.Trim();

      switch (paAmount1)
      {
      // Small spike amounts count only above 0.25 years. At or below that age, neither score nor
      // reason is added.
      case "small amounts":
        if (yearsAge > 0.25)
        {
          badness11 += m_EegReportControl.EegReporter.GetBadness( "frmSpikes", "cboSpikesAmount", "small amounts" );
          paGrade1 += ", a small amount of " + paDuration1 + " " + paCharacter1;
        }
        break;

      case "moderate amounts":
        badness11 += m_EegReportControl.EegReporter.GetBadness( "frmSpikes", "cboSpikesAmount", "moderate amounts" );
        paGrade1 += ", a moderate amount of " + paDuration1 + " " + paCharacter1;
        break;

      case "large amounts":
        badness11 += m_EegReportControl.EegReporter.GetBadness( "frmSpikes", "cboSpikesAmount", "large amounts" );
        paGrade1 += ", a large amount of " + paDuration1 + " " + paCharacter1;
        break;

      // The "variable amounts mainly during ..." choices give a reason naming the activation state
      // instead of an amount, such as ", left temporal spikes mainly during hyperventilation".
      case "variable amounts mainly during drowsiness or sleep":
        badness11 += m_EegReportControl.EegReporter.GetBadness( "frmSpikes", "cboSpikesAmount", "variable amounts mainly during drowsiness or sleep" );
        paGrade1 += ", " + paDuration1 + " spikes mainly during drowsiness or sleep";
        break;

      case "variable amounts mainly during photic stimulation":
        badness11 += m_EegReportControl.EegReporter.GetBadness( "frmSpikes", "cboSpikesAmount", "variable amounts mainly during photic stimulation" );
        paGrade1 += ", " + paDuration1 + " spikes mainly during photic stimulation";
        break;

      case "variable amounts mainly during hyperventilation":
        badness11 += m_EegReportControl.EegReporter.GetBadness( "frmSpikes", "cboSpikesAmount", "variable amounts mainly during hyperventilation" );
        paGrade1 += ", " + paDuration1 + " spikes mainly during hyperventilation";
        break;

      default:
        badness = m_EegReportControl.EegReporter.GetBadness( "frmSpikes", "cboSpikesAmount", paAmount1 );
        if (badness != 0)
        {
          badness11 += badness;
          paGrade1 += ", " + paAmount1;
        }
        break;
      }

      if (badness11 == 0)
      {
        paGrade1 = "";
      }

      //--
      string paAmount2 =   "none";
      string paDuration2 = "";
      string paGrade2 =    "";
      string paLateral2 =  "";
      string paLocation2 = "";
      string paCharacter2 = "";

      IDocSpikes doc_spikes_2 = null;
      doc_spikes_2 = m_EegReportControl.TasksArray.EditorByPrototypeID( 7, NodeType.Leaf, 2, true ) as IDocSpikes;
      if (doc_spikes_2 != null)
      {
        paAmount2 =   doc_spikes_2.Amount.Trim();
        if (paAmount2 == "none")
        {
          paLateral2 =   "";
          paLocation2 =  "";
          paCharacter2 = "";
        }
        else
        {
          paLateral2 =   doc_spikes_2.Laterality;
          paLocation2 =  doc_spikes_2.Location;
          paCharacter2 = doc_spikes_2.Character;
        }

        if (paLateral2 == "")
        {
          paLateral2 = "unspecified";
        }
        if (paLocation2 == "")
        {
          paLocation2 = "not given";
        }
        if (paCharacter2 == "")
        {
          paCharacter2 = "unknown";
        }
      }
      paDuration2 = paLateral2.Trim() + " " + paLocation2.Trim();

      switch (paAmount2)
      {
      case "small amounts":
        if (yearsAge > 0.25)
        {
          // The second spike entry is halved and the third divided by 3, mirroring the
          // focal-slowing weights.
          badness12 += m_EegReportControl.EegReporter.GetBadness( "frmSpikes", "cboSpikesAmount", "small amounts" ) / 2;
          paGrade2 += ", a small amount of " + paDuration2 + " " + paCharacter2;
        }
        break;

      case "moderate amounts":
        badness12 += m_EegReportControl.EegReporter.GetBadness( "frmSpikes", "cboSpikesAmount", "moderate amounts" ) / 2;
        paGrade2 += ", a moderate amount of " + paDuration2 + " " + paCharacter2;
        break;

      case "large amounts":
        badness12 += m_EegReportControl.EegReporter.GetBadness( "frmSpikes", "cboSpikesAmount", "large amounts" ) / 2;
        paGrade2 += ", a large amount of " + paDuration2 + " " + paCharacter2;
        break;

      case "variable amounts mainly during drowsiness or sleep":
        badness12 += m_EegReportControl.EegReporter.GetBadness( "frmSpikes", "cboSpikesAmount", "variable amounts mainly during drowsiness or sleep" ) / 2;
        paGrade2 += ", " + paDuration2 + " spikes mainly during drowsiness or sleep";
        break;

      case "variable amounts mainly during photic stimulation":
        badness12 += m_EegReportControl.EegReporter.GetBadness( "frmSpikes", "cboSpikesAmount", "variable amounts mainly during photic stimulation" ) / 2;
        paGrade2 += ", " + paDuration2 + " spikes mainly during photic stimulation";
        break;

      case "variable amounts mainly during hyperventilation":
        badness12 += m_EegReportControl.EegReporter.GetBadness( "frmSpikes", "cboSpikesAmount", "variable amounts mainly during hyperventilation" ) / 2;
        paGrade2 += ", " + paDuration2 + " spikes mainly during hyperventilation";
        break;

      default:
        badness = m_EegReportControl.EegReporter.GetBadness( "frmSpikes", "cboSpikesAmount", paAmount2 );
        if (badness != 0)
        {
          badness12 += badness / 2;
          paGrade2 += ", " + paAmount2;
        }
        break;
      }

      if (badness12 == 0)
      {
        paGrade2 = "";
      }

      //--
      string paAmount3 =   "none";
      string paDuration3 = "";
      string paGrade3 =    "";
      string paLateral3 =  "";
      string paLocation3 = "";
      string paCharacter3 = "";

      IDocSpikes doc_spikes_3 = null;
      doc_spikes_3 = m_EegReportControl.TasksArray.EditorByPrototypeID( 7, NodeType.Leaf, 3, true ) as IDocSpikes;
      if (doc_spikes_3 != null)
      {
        paAmount3 =   doc_spikes_3.Amount.Trim();
        if (paAmount3 == "none")
        {
          paLateral3 =   "";
          paLocation3 =  "";
          paCharacter3 = "";
        }
        else
        {
          paLateral3 =   doc_spikes_3.Laterality;
          paLocation3 =  doc_spikes_3.Location;
          paCharacter3 = doc_spikes_3.Character;
        }

        if (paLateral3 == "")
        {
          paLateral3 = "unspecified";
        }
        if (paLocation3 == "")
        {
          paLocation3 = "not given";
        }
        if (paCharacter3 == "")
        {
          paCharacter3 = "unknown";
        }
      }
      paDuration3 = paLateral3.Trim() + " " + paLocation3.Trim();

      switch (paAmount3)
      {
      case "small amounts":
        if (yearsAge > 0.25)
        {
          badness13 += m_EegReportControl.EegReporter.GetBadness( "frmSpikes", "cboSpikesAmount", "small amounts" ) / 3;
          paGrade3 += ", a small amount of " + paDuration3 + " " + paCharacter3;
        }
        break;

      case "moderate amounts":
        badness13 += m_EegReportControl.EegReporter.GetBadness( "frmSpikes", "cboSpikesAmount", "moderate amounts" ) / 3;
        paGrade3 += ", a moderate amount of " + paDuration3 + " " + paCharacter3;
        break;

      case "large amounts":
        badness13 += m_EegReportControl.EegReporter.GetBadness( "frmSpikes", "cboSpikesAmount", "large amounts" ) / 3;
        paGrade3 += ", a large amount of " + paDuration3 + " " + paCharacter3;
        break;

      case "variable amounts mainly during drowsiness or sleep":
        badness13 += m_EegReportControl.EegReporter.GetBadness( "frmSpikes", "cboSpikesAmount", "variable amounts mainly during drowsiness or sleep" ) / 3;
        paGrade3 += ", " + paDuration3 + " spikes mainly during drowsiness or sleep";
        break;

      case "variable amounts mainly during photic stimulation":
        badness13 += m_EegReportControl.EegReporter.GetBadness( "frmSpikes", "cboSpikesAmount", "variable amounts mainly during photic stimulation" ) / 3;
        paGrade3 += ", " + paDuration3 + " spikes mainly during photic stimulation";
        break;

      case "variable amounts mainly during hyperventilation":
        badness13 += m_EegReportControl.EegReporter.GetBadness( "frmSpikes", "cboSpikesAmount", "variable amounts mainly during hyperventilation" ) / 3;
        paGrade3 += ", " + paDuration3 + " spikes mainly during hyperventilation";
        break;

      default:
        badness = m_EegReportControl.EegReporter.GetBadness( "frmSpikes", "cboSpikesAmount", paAmount3 );
        if (badness != 0)
        {
          badness13 += badness / 3;
          paGrade3 += ", " + paAmount3;
        }
        break;
      }

      if (badness13 == 0)
      {
        paGrade3 = "";
      }



      //--
      string saAmount1 =   "none";
      string saDuration1 = "";
      string saGrade1 =    "";
      string saLateral1 =  "";
      string saCharacter1 = "";
      string saLocation1 = "";

      IDocSeizures doc_seizures_1 = null;
      doc_seizures_1 = m_EegReportControl.TasksArray.EditorByPrototypeID( 8, NodeType.Leaf, 1, true ) as IDocSeizures;
      if (doc_seizures_1 != null)
      {
        // Seizure amounts follow the spike pattern with six named frequencies. The second and
        // third entries are halved and divided by 3.
        saAmount1 =   doc_seizures_1.Amount.Trim();
        if (saAmount1 == "none")
        {
          saLateral1 =   "";
          saLocation1 =  "";
          saCharacter1 = "";
        }
        else
        {
          saLateral1 =   doc_seizures_1.Laterality;
          saLocation1 =  doc_seizures_1.Location;
          saCharacter1 = doc_seizures_1.Character;
        }

        if (saLateral1 == "")
        {
          saLateral1 = "unspecified";
        }
        if (saLocation1 == "")
        {
          saLocation1 = "unknown";
        }
        if (saCharacter1 == "")
        {
          saCharacter1 = "not given";
        }
      }
      saDuration1 = saLateral1.Trim() + " " + saLocation1.Trim();


      switch (saAmount1)
      {
      case "isolated":
        badness14 += m_EegReportControl.EegReporter.GetBadness( "frmSeizures", "cboSeizuresAmount", "isolated" );
        saGrade1 += ", isolated EEG ictal activity in the form of " + saDuration1 + " "+ saCharacter1;
        break;

      case "intermittent":
        badness14 += m_EegReportControl.EegReporter.GetBadness( "frmSeizures", "cboSeizuresAmount", "intermittent" );
        saGrade1 += ", intermittent EEG ictal activity in the form of " + saDuration1 + " "+ saCharacter1;
        break;

      case "recurrent":
        badness14 += m_EegReportControl.EegReporter.GetBadness( "frmSeizures", "cboSeizuresAmount", "recurrent" );
        saGrade1 += ", recurrent EEG ictal activity in the form of " + saDuration1 + " "+ saCharacter1;
        break;

      case "frequent":
        badness14 += m_EegReportControl.EegReporter.GetBadness( "frmSeizures", "cboSeizuresAmount", "frequent" );
        saGrade1 += ", frequent EEG ictal activity in the form of " + saDuration1 + " "+ saCharacter1;
        break;

      case "nearly continuous":
        badness14 += m_EegReportControl.EegReporter.GetBadness( "frmSeizures", "cboSeizuresAmount", "nearly continuous" );
        saGrade1 += ", nearly continuous EEG ictal activity in the form of " + saDuration1 + " "+ saCharacter1;
        break;

      case "continuous":
        badness14 += m_EegReportControl.EegReporter.GetBadness( "frmSeizures", "cboSeizuresAmount", "continuous" );
        saGrade1 += ", continuous EEG ictal activity in the form of " + saDuration1 + " "+ saCharacter1;
        break;

      default:
        badness = m_EegReportControl.EegReporter.GetBadness( "frmSeizures", "cboSeizuresAmount", saAmount1 );
        if (badness != 0)
        {
          badness14 += badness;
          saGrade1 += ", " + saAmount1;
        }
        break;
      }

      if (badness14 == 0)
      {
        saGrade1 = "";
      }

      //--
      string saAmount2 =   "none";
      string saDuration2 = "";
      string saGrade2 =    "";
      string saLateral2 =  "";
      string saCharacter2 = "";
      string saLocation2 = "";

      IDocSeizures doc_seizures_2 = null;
      doc_seizures_2 = m_EegReportControl.TasksArray.EditorByPrototypeID( 8, NodeType.Leaf, 2, true ) as IDocSeizures;
      if (doc_seizures_2 != null)
      {
        saAmount2 =   doc_seizures_2.Amount.Trim();
        if (saAmount2 == "none")
        {
          saLateral2 =   "";
          saLocation2 =  "";
          saCharacter2 = "";
        }
        else
        {
          saLateral2 =   doc_seizures_2.Laterality;
          saLocation2 =  doc_seizures_2.Location;
          saCharacter2 = doc_seizures_2.Character;
        }

        if (saLateral2 == "")
        {
          saLateral2 = "unspecified";
        }
        if (saLocation2 == "")
        {
          saLocation2 = "unknown";
        }
        if (saCharacter2 == "")
        {
          saCharacter2 = "not given";
        }
      }
      saDuration2 = saLateral2.Trim() + " " + saLocation2.Trim();

      switch (saAmount2)
      {
      case "isolated":
        badness14_2 += m_EegReportControl.EegReporter.GetBadness( "frmSeizures", "cboSeizuresAmount", "isolated" ) / 2;
        saGrade2 += ", isolated EEG ictal activity in the form of " + saDuration2 + " "+ saCharacter2;
        break;

      case "intermittent":
        badness14_2 += m_EegReportControl.EegReporter.GetBadness( "frmSeizures", "cboSeizuresAmount", "intermittent" ) / 2;
        saGrade2 += ", intermittent EEG ictal activity in the form of " + saDuration2 + " "+ saCharacter2;
        break;

      case "recurrent":
        badness14_2 += m_EegReportControl.EegReporter.GetBadness( "frmSeizures", "cboSeizuresAmount", "recurrent" ) / 2;
        saGrade2 += ", recurrent EEG ictal activity in the form of " + saDuration2 + " "+ saCharacter2;
        break;

      case "frequent":
        badness14_2 += m_EegReportControl.EegReporter.GetBadness( "frmSeizures", "cboSeizuresAmount", "frequent" ) / 2;
        saGrade2 += ", frequent EEG ictal activity in the form of " + saDuration2 + " "+ saCharacter2;
        break;

      case "nearly continuous":
        badness14_2 += m_EegReportControl.EegReporter.GetBadness( "frmSeizures", "cboSeizuresAmount", "nearly continuous" ) / 2;
        saGrade2 += ", nearly continuous EEG ictal activity in the form of " + saDuration2 + " "+ saCharacter2;
        break;

      case "continuous":
        badness14_2 += m_EegReportControl.EegReporter.GetBadness( "frmSeizures", "cboSeizuresAmount", "continuous" ) / 2;
        saGrade2 += ", continuous EEG ictal activity in the form of " + saDuration2 + " "+ saCharacter2;
        break;

      default:
        badness = m_EegReportControl.EegReporter.GetBadness( "frmSeizures", "cboSeizuresAmount", saAmount2 );
        if (badness != 0)
        {
          badness14_2 += badness / 2;
          saGrade2 += ", " + saAmount2;
        }
        break;
      }

      if (badness14_2 == 0)
      {
        saGrade2 = "";
      }

      //--
      string saAmount3 =   "none";
      string saDuration3 = "";
      string saGrade3 =    "";
      string saLateral3 =  "";
      string saCharacter3 = "";
      string saLocation3 = "";

      IDocSeizures doc_seizures_3 = null;
      doc_seizures_3 = m_EegReportControl.TasksArray.EditorByPrototypeID( 8, NodeType.Leaf, 3, true ) as IDocSeizures;
      if (doc_seizures_3 != null)
      {
        saAmount3 =   doc_seizures_3.Amount.Trim();
        if (saAmount3 == "none")
        {
          saLateral3 =   "";
          saLocation3 =  "";
          saCharacter3 = "";
        }
        else
        {
          saLateral3 =   doc_seizures_3.Laterality;
          saLocation3 =  doc_seizures_3.Location;
          saCharacter3 = doc_seizures_3.Character;
        }

        if (saLateral3 == "")
        {
          saLateral3 = "unspecified";
        }
        if (saLocation3 == "")
        {
          saLocation3 = "unknown";
        }
        if (saCharacter3 == "")
        {
          saCharacter3 = "not given";
        }
      }
      saDuration3 = saLateral3.Trim() + " " + saLocation3.Trim();

      switch (saAmount3)
      {
      case "isolated":
        badness14_3 += m_EegReportControl.EegReporter.GetBadness( "frmSeizures", "cboSeizuresAmount", "isolated" ) / 3;
        saGrade3 += ", isolated EEG ictal activity in the form of " + saDuration3 + " "+ saCharacter3;
        break;

      case "intermittent":
        badness14_3 += m_EegReportControl.EegReporter.GetBadness( "frmSeizures", "cboSeizuresAmount", "intermittent" ) / 3;
        saGrade3 += ", intermittent EEG ictal activity in the form of " + saDuration3 + " "+ saCharacter3;
        break;

      case "recurrent":
        badness14_3 += m_EegReportControl.EegReporter.GetBadness( "frmSeizures", "cboSeizuresAmount", "recurrent" ) / 3;
        saGrade3 += ", recurrent EEG ictal activity in the form of " + saDuration3 + " "+ saCharacter3;
        break;

      case "frequent":
        badness14_3 += m_EegReportControl.EegReporter.GetBadness( "frmSeizures", "cboSeizuresAmount", "frequent" ) / 3;
        saGrade3 += ", frequent EEG ictal activity in the form of " + saDuration3 + " "+ saCharacter3;
        break;

      case "nearly continuous":
        badness14_3 += m_EegReportControl.EegReporter.GetBadness( "frmSeizures", "cboSeizuresAmount", "nearly continuous" ) / 3;
        saGrade3 += ", nearly continuous EEG ictal activity in the form of " + saDuration3 + " "+ saCharacter3;
        break;

      case "continuous":
        badness14_3 += m_EegReportControl.EegReporter.GetBadness( "frmSeizures", "cboSeizuresAmount", "continuous" ) / 3;
        saGrade3 += ", continuous EEG ictal activity in the form of " + saDuration3 + " "+ saCharacter3;
        break;

      default:
        badness = m_EegReportControl.EegReporter.GetBadness( "frmSeizures", "cboSeizuresAmount", saAmount3 );
        if (badness != 0)
        {
          badness14_3 += badness / 3;
          saGrade3 += ", " + saAmount3;
        }
        break;
      }

      if (badness14_3 == 0)
      {
        saGrade3 = "";
      }


      //--
      int badness15 = 0;
      string conclusion15 = "";
      // photic starts as "not done", so a missing editor adds nothing. Any other Amount, even an
      // empty one, lets the character be scored. GenerateFindings, by contrast, requires "done".
      string photic = "not done";
      string typeOfPhotic = "";

      IDocPhotic doc_photic = null;
      doc_photic = m_EegReportControl.TasksArray.EditorByPrototypeID( (int)PrototypeName.Photic, NodeType.Leaf ) as IDocPhotic;
      if (doc_photic != null)
      {
        photic = doc_photic.Amount.Trim();
        if (photic != "not done")
        {
          typeOfPhotic = doc_photic.Character;
        }
        if (typeOfPhotic == "")
        {
          typeOfPhotic = "not given";
        }
      }

      if (photic != "not done")
      {
        // The four graded responses add nothing. Spike responses and a clinical seizure add a
        // score and a reason, and any other character counts only when its lookup is non-zero.
        switch (typeOfPhotic)
        {
        case "no significant response":
        case "slight response":
        case "moderate response":
        case "marked response":
          break;

        case "spikes posteriorly":
          badness15 += m_EegReportControl.EegReporter.GetBadness( "frmPhotic", "cboPhoticCharacter", "spikes posteriorly" );
          conclusion15 +=  ", posterior spikes with intermittent photic stimulation";
          break;

        case "spikes anteriorly or diffusely":
          badness15 += m_EegReportControl.EegReporter.GetBadness( "frmPhotic", "cboPhoticCharacter", "spikes anteriorly or diffusely" );
          conclusion15 +=  ", anterior or diffuse spikes with intermittent photic stimulation";
          break;

        case "spikes outlasting the stimulus":
          badness15 += m_EegReportControl.EegReporter.GetBadness( "frmPhotic", "cboPhoticCharacter", "spikes outlasting the stimulus" );
          conclusion15 +=  ", spikes outlasting the stimulus with intermittent photic stimulation";
          break;

        case "a clinical seizure":
          badness15 += m_EegReportControl.EegReporter.GetBadness( "frmPhotic", "cboPhoticCharacter", "a clinical seizure" );
          conclusion15 +=  ", a clinical seizure in response to photic stimulation";
          break;

        default:
          badness = m_EegReportControl.EegReporter.GetBadness( "frmPhotic", "cboPhoticCharacter", typeOfPhotic );
          if (badness != 0)
          {
            badness15 += badness;
            conclusion15 += ", " + typeOfPhotic;
          }
          break;
        }
      }

      if (badness15 == 0)
      {
        conclusion15 = "";
      }


      //--
      int badness16 = 0;
      string conclusion16 = "";
      // Hyperventilation uses the same "not done" gate as photic stimulation. Focal slowing of any
      // degree and a clinical seizure are named; others count only when their lookup is non-zero.
      string hyperventilation = "not done";
      string typeOfHyperventilation = "";

      IDocHyperventilation doc_hyperventilation = null;
      doc_hyperventilation = m_EegReportControl.TasksArray.EditorByPrototypeID( (int)PrototypeName.Hyperventilation, NodeType.Leaf ) as IDocHyperventilation;
      if (doc_hyperventilation != null)
      {
        hyperventilation = doc_hyperventilation.Amount.Trim();
        if (hyperventilation != "not done")
        {
          typeOfHyperventilation = doc_hyperventilation.Character;
        }
        if (typeOfHyperventilation == "")
        {
          typeOfHyperventilation = "not given";
        }
      }

      if (hyperventilation != "not done")
      {
        switch (typeOfHyperventilation)
        {
        case "slight focal slowing":
          badness16 += m_EegReportControl.EegReporter.GetBadness( "frmHyperventilation", "cboHyperventilationCharacter", "slight focal slowing" );
          conclusion16 +=  ", slight focal slowing with hyperventilation";
          break;

        case "moderate focal slowing":
          badness16 += m_EegReportControl.EegReporter.GetBadness( "frmHyperventilation", "cboHyperventilationCharacter", "moderate focal slowing" );
          conclusion16 +=  ", moderate focal slowing with hyperventilation";
          break;

        case "marked focal slowing":
          badness16 += m_EegReportControl.EegReporter.GetBadness( "frmHyperventilation", "cboHyperventilationCharacter", "marked focal slowing" );
          conclusion16 +=  ", marked focal slowing with hyperventilation";
          break;

        case "a clinical seizure":
          badness16 += m_EegReportControl.EegReporter.GetBadness( "frmHyperventilation", "cboHyperventilationCharacter", "a clinical seizure" );
          conclusion16 +=  ", a clinical seizure with hyperventilation";
          break;

        default:
          badness = m_EegReportControl.EegReporter.GetBadness( "frmHyperventilation", "cboHyperventilationCharacter", typeOfHyperventilation );
          if (badness != 0)
          {
            badness16 += badness;
            conclusion16 += ", " + typeOfHyperventilation;
          }
          break;
        }
      }

      if (badness16 == 0)
      {
        conclusion16 = "";
      }


      //===
      int badness17 = 0;
      string conclusion17 = "";

      bool sleepPresent = false;
      bool drowsinessPresent = false;
      bool sleepSpindlesL = false;
      bool sleepSpindlesR = false;
      bool sleepSpindlesShifting = false;
      bool sleepWavesDecreasedL  = false;
      bool sleepWavesDecreasedR  = false;
      bool sleepWavesShifting = false;
      bool sleepDysmature = false;
      bool sleepCycling = false;

      IDocSleep doc_sleep = null;
	    doc_sleep = m_EegReportControl.TasksArray.EditorByPrototypeID( (int)PrototypeName.Sleep, NodeType.Leaf ) as IDocSleep;
      if (doc_sleep != null)
      {
        sleepPresent = doc_sleep.SleepPresent;
        drowsinessPresent = doc_sleep.DrowsinessPresent;
        sleepSpindlesL = doc_sleep.SpindlesL;
        sleepSpindlesR = doc_sleep.SpindlesR;
        sleepSpindlesShifting = doc_sleep.SpindlesShifting;
        sleepWavesDecreasedL  = doc_sleep.VertexWavesDecreasedL;
        sleepWavesDecreasedR  = doc_sleep.VertexWavesDecreasedR;
        sleepWavesShifting = doc_sleep.VertexWavesShifting;
        sleepDysmature = doc_sleep.Dysmature;
        sleepCycling = doc_sleep.AbnormalCycling;

        //---
        if (!sleepPresent  &&  drowsinessPresent)
        {
          conclusion17 += ", patterns of drowsiness";
        }
        else if (sleepPresent)
        {
          // The flag for spindles left greater than right is reported as decreased right spindles,
          // and the right flag as decreased left. The same score and reason are added whether the
          // age is under 2 years or not.
          if (sleepSpindlesL  &&  yearsAge >= 2)
          {
            badness17 += m_EegReportControl.EegReporter.GetBadness( "frmSleep", "chkSpindlesL", "true" );
            conclusion17 += ", decreased right spindles";
          }

          if (sleepSpindlesR  &&  yearsAge >= 2)
          {
            badness17 += m_EegReportControl.EegReporter.GetBadness( "frmSleep", "chkSpindlesR", "true" );
            conclusion17 += ", decreased left spindles";
          }

          if (sleepSpindlesShifting  &&  yearsAge >= 2)
          {
            badness17 += m_EegReportControl.EegReporter.GetBadness( "frmSleep", "chkSpindlesShifting", "true" );
            conclusion17 += ", asymmetrical shifting spindles";
          }

          if (sleepSpindlesL  &&  yearsAge < 2)
          {
            badness17 += m_EegReportControl.EegReporter.GetBadness( "frmSleep", "chkSpindlesL", "true" );
            conclusion17 += ", decreased right spindles";
          }

          if (sleepSpindlesR  &&  yearsAge < 2)
          {
            badness17 += m_EegReportControl.EegReporter.GetBadness( "frmSleep", "chkSpindlesR", "true" );
            conclusion17 += ", decreased left spindles";
          }

          if (sleepSpindlesShifting  &&  yearsAge < 2)
          {
            badness17 += m_EegReportControl.EegReporter.GetBadness( "frmSleep", "chkSpindlesShifting", "true" );
            conclusion17 += ", asymmetrical shifting spindles";
          }

          if (sleepWavesDecreasedR  &&  yearsAge >= 2)
          {
            badness17 += m_EegReportControl.EegReporter.GetBadness( "frmSleep", "chkVertexWavesR", "true" );
            conclusion17 += ", decreased right vertex waves";
          }

          if (sleepWavesDecreasedL  &&  yearsAge >= 2)
          {
            badness17 += m_EegReportControl.EegReporter.GetBadness( "frmSleep", "chkVertexWavesL", "true" );
            conclusion17 += ", decreased left vertex waves";
          }

          if (sleepWavesShifting  &&  yearsAge >= 2)
          {
            badness17 += m_EegReportControl.EegReporter.GetBadness( "frmSleep", "chkVertexWavesShifting", "true" );
            conclusion17 += ", asymmetrical shifting vertex waves";
          }

          if (sleepWavesDecreasedR  &&  yearsAge < 2)
          {
            badness17 += m_EegReportControl.EegReporter.GetBadness( "frmSleep", "chkVertexWavesR", "true" );
            conclusion17 += ", decreased right vertex waves";
          }

          if (sleepWavesDecreasedL  &&  yearsAge < 2)
          {
            badness17 += m_EegReportControl.EegReporter.GetBadness( "frmSleep", "chkVertexWavesL", "true" );
            conclusion17 += ", decreased left vertex waves";
          }

          if (sleepWavesShifting  &&  yearsAge < 2)
          {
            badness17 += m_EegReportControl.EegReporter.GetBadness( "frmSleep", "chkVertexWavesShifting", "true" );
            conclusion17 += ", asymmetrical shifting vertex waves";
          }

          // Dysmature patterns and abnormal cycling are scored at any age, once sleep is present.
          if (sleepDysmature)
          {
            badness17 += m_EegReportControl.EegReporter.GetBadness( "frmSleep", "chkDysmature", "true" );
            conclusion17 += ", dysmature sleep pattern for age";
          }

          if (sleepCycling)
          {
            badness17 += m_EegReportControl.EegReporter.GetBadness( "frmSleep", "chkAbnormalCycling", "true" );
            conclusion17 += ", abnormal sleep cycling";
          }
        }

      }



      //--
      m_Badness = badness1 + badness2 + badness3 + badness1_A + badness2_A + badness3_A
                + badness4 + badness5 + badness6 + badness7
                + badness8 + badness9 + badness10 + badness11 + badness12 + badness13
                + badness14 + badness14_2 + badness14_3 + badness15 + badness16 + badness17;


      // m_Badness was just summed from the 22 scored parts; the scratch badness local is not part
      // of it. badnessFactors supplies one shared slowing reason for alpha and spectrum slowing.
      string badnessFactors = "";
      if (slowBackgroundRhythms)
      {
        badnessFactors =  ", slowing of the background rhythms";
      }
      // Drowsiness alone carries no score, so its phrase is dropped from the reasons.
      if (conclusion17.Trim() == ", patterns of drowsiness")
      {
        conclusion17 = "";
      }


      // Every piece is empty or starts with ", ", so the pieces join into one comma list such as
      // ", flat amplitude, slowing of the background rhythms". The order here sets the order of
      // reasons in the sentence.
      conclusion2 = conclusion1.Trim()  + badness7_str             + badness9_str
                                                                   + badnessFactors
                                                                   + focalSlowGrade1.Trim()
                                                                   + focalSlowGrade2.Trim()
                                                                   + focalSlowGrade3.Trim()
                                                                   + paGrade1.Trim()
                                                                   + paGrade2.Trim()
                                                                   + paGrade3.Trim()
                                                                   + saGrade1.Trim()
                                                                   + saGrade2.Trim()
                                                                   + saGrade3.Trim()
                                                                   + conclusion15.Trim()
                                                                   + conclusion16.Trim()
                                                                   + conclusion17.Trim();


      char[] characters1 = new char[1] { ',' };
      // Removing the leading comma leaves a leading space, which the " because of" join relies on.
      // The example becomes " flat amplitude, slowing of the background rhythms".
      conclusion2 = conclusion2.TrimStart( characters1 );



      // Replacing the last comma joins the final two reasons with " and", giving " flat amplitude
      // and slowing of the background rhythms". If the last reason itself contains a comma, the "
      // and" lands inside it.
      int index1 = conclusion2.LastIndexOf( ',' );
      if (index1 > -1)
      {
        string one = conclusion2.Substring( 0, index1 );
        string two = conclusion2.Substring( index1+1, conclusion2.Length-index1-1 );
        conclusion2 = one  +  " and"  +  two;
      }


      string conclusionString1 = "";

      // Maps the total to a grade. For example, 12 falls in the slight band and 40 in the marked
      // band.
      switch (GetBadnessRange( m_Badness ))
      {
      case TBadness.Normal:
        conclusionString1 = "Normal record";
        break;

      case TBadness.MinimallyAbnormal:
        conclusionString1 = "Minimally abnormal record";
        break;

      case TBadness.SlightlyAbnormal:
        conclusionString1 = "Slightly abnormal record";
        break;

      case TBadness.ModeratelyAbnormal:
        conclusionString1 = "Moderately abnormal record";
        break;

      case TBadness.MarkedlyAbnormal:
        conclusionString1 = "Markedly abnormal record";
        break;

      case TBadness.ExtremelyAbnormal:
        conclusionString1 = "Extremely abnormal record";
        break;
      }
      string conclusionString2 = "";
      if (conclusion2 != "")
      {
        conclusionString2 = " because of" + conclusion2;
      }

      bool showGradeMany = false;
      bool showScore = false;

	  //----------------------------------------
	  EEGServices.EditorsArray eeg_OptionsArray = null;
	  // Without options or a Defaults editor, GradeMany and ScoreShow stay false. The result is a
	  // plain Normal or Abnormal verdict with no score.
	  if ((m_EegReportControl.OptionsArray == null))
	  {
		showGradeMany = false; showScore = false; 
	  }
	  else
	  {
		eeg_OptionsArray = m_EegReportControl.OptionsArray;
		IDocDefaults docDefaults = eeg_OptionsArray.EditorByPrototypeID((int) EEGReportControl.PrototypeName2.Defaults, EEGReportControl.NodeType.Leaf)  as IDocDefaults;
		if ((docDefaults != null))
		{
		  showGradeMany = docDefaults.GradeMany;
		  showScore = docDefaults.ScoreShow;
		}
	  }
	  //----------------------------------------

      if (!showGradeMany)
      {
        // With grading off, any positive total reads "Abnormal record", and zero or below reads
        // "Normal record".
        if (m_Badness <= 0)
        {
          conclusionString1 = "Normal record";
        }
        else
        {
          conclusionString1 = "Abnormal record";
        }
      }

      conclusionString1 = conclusionString1.Trim();

	  string scoreStr;
	  if (!showScore)
	  	  scoreStr = ""; 
	  else
	   	  scoreStr = " (score=" + m_Badness + ")";
		  
      // With grading and score display on and m_Badness 12, this gives "Slightly abnormal record
      // (score=12) because of ... .". The conclusion is never empty, so the separator is always
      // added.
      m_Conclusion = conclusionString1 + scoreStr + conclusionString2 + ".";
      //--
      if (m_Conclusion != "")
      {
        m_Conclusion += "\r\n\r\n";
      }

	  Refresh();
      return m_Conclusion.Trim( s_CharsToTrim) != m_ConclusionArchived.Trim( s_CharsToTrim);
    }

   //--------------------------------------------------------
    public bool GenerateComment()
    {
      // m_Comment is cleared first, so every early return below leaves it empty, skips Refresh,
      // and reports a change whenever the archived comment was non-empty.
      m_Comment = "";

      double yearsAge = m_EegReportControl.DocID.Age.ToYears();

      //--
      TasksArray        eeg_Tasks =           m_EegReportControl.TasksArray;
      EEGServices.EditorsArray      eeg_OptionsArray =      m_EegReportControl.OptionsArray;
      EEGServices.ReadersArray      eeg_Readers  =          m_EegReportControl.EegReporter.ReadersArray;
      EEGServices.CExamReaders      eeg_ExamReaders =       m_EegReportControl.ExamReaders;

      //--
      if (eeg_Tasks == null)
      {
        return m_Comment.Trim( s_CharsToTrim) != m_CommentArchived.Trim( s_CharsToTrim);
      }
      if (eeg_OptionsArray == null)
      {
        return m_Comment.Trim( s_CharsToTrim) != m_CommentArchived.Trim( s_CharsToTrim);
      }
      if (eeg_Readers == null)
      {
        return m_Comment.Trim( s_CharsToTrim) != m_CommentArchived.Trim( s_CharsToTrim);
      }
      if (eeg_ExamReaders == null)
      {
        return m_Comment.Trim( s_CharsToTrim) != m_CommentArchived.Trim( s_CharsToTrim);
      }

      // The phrase set belongs to the exam's first reader, matched by full name. If that name is
      // not found, the second reader is tried; if neither is found, the comment stays empty.
      int indexReaderDoc = eeg_Readers.IndexByFullName( eeg_ExamReaders.FirstReaderNameFL );
      if (indexReaderDoc < 0)
      {
        indexReaderDoc = eeg_Readers.IndexByFullName( eeg_ExamReaders.SecondReaderNameFL );
        if (indexReaderDoc < 0)
        {
          return m_Comment.Trim( s_CharsToTrim) != m_CommentArchived.Trim( s_CharsToTrim);
        }
      }

      //--
      EEGServices.PhrasesArray eeg_Phrases = m_EegReportControl.EegReporter.PhrasesArray;

      if (eeg_Phrases == null)
      {
        return m_Comment.Trim( s_CharsToTrim) != m_CommentArchived.Trim( s_CharsToTrim);
      }
      // The reader's ID selects which phrase set is used.
      int indexPhrases = eeg_Phrases.IndexByReaderNumber( eeg_Readers[indexReaderDoc].ID );

      //--
      EEGServices.CPhrases tmpPhrases = eeg_Phrases[indexPhrases];

      //--

      string comment = "";

      bool essentialComment = false;
      bool essentialAnomalies = false;

      string spikesAmount = "";
      string spikesCharacter = "";

      EEGServices.EditorImpl spikesDoc =  
        eeg_Tasks.EditorByPrototypeID( (int)PrototypeName.Spikes, NodeType.Leaf, 1, true );
      EEGReportControl.IDocSpikes tmpSpikesDoc = spikesDoc as EEGReportControl.IDocSpikes;
      if (tmpSpikesDoc != null)
      {
        spikesAmount = tmpSpikesDoc.Amount;
        if (spikesAmount == "")
        {
          spikesAmount = "unspecified amounts of";
        }
        else
        {
          // Only the first spike entry is examined here. An Amount other than empty or "none"
          // selects a phrase by the spike character.
          if (spikesAmount.Trim() != "none")
          {
            essentialComment = true;
          }
        }

        spikesCharacter = tmpSpikesDoc.Character;
        if (spikesCharacter == "")
        {
          spikesCharacter = "patterns unknown";
        }
      }

      if (essentialComment)
      {
        // Characters without a case here add no phrase. "spikes", "sharp waves" and their
        // combination share phrasePartial, and "runs of rapid spikes" shares phrasePolyspikes.
        switch (spikesCharacter.Trim())
        {
          case "spikes":
            comment += tmpPhrases.List["phrasePartial"] + ". ";
            break;

          case "sharp waves":
            comment += tmpPhrases.List["phrasePartial"] + ". ";
            break;

          case "spikes and sharp waves":
            comment += tmpPhrases.List["phrasePartial"] + ". ";
            break;

          case "3-4/sec spike-waves":
            comment += tmpPhrases.List["phrase3to4SpikeWaves"] + ". ";
            break;

          case "2-3/sec spike-waves":
            comment += tmpPhrases.List["phrase2to3SpikeWaves"] + ". ";
            break;

          case "3-6/sec spike-waves":
            comment += tmpPhrases.List["phrase3to6SpikeWaves"] + ". ";
            break;

          case "spikes and associated slow waves":
            comment += tmpPhrases.List["phraseSpikesAssocSlow"] + ". ";
            break;

          case "runs of rapid spikes":
            comment += tmpPhrases.List["phrasePolyspikes"] + ". ";
            break;

          case "polyspikes":
            comment += tmpPhrases.List["phrasePolyspikes"] + ". ";
            break;

          case "periodic bifrontal potentials":
            comment += tmpPhrases.List["phrasePeriodicPotentials"] + ". ";
            break;

          case "positive spikes":
            comment += tmpPhrases.List["phrasePositiveSpikes"] + ". ";
            break;

          case "periodic lateralized epileptiform discharges (PLEDs)":
            comment += tmpPhrases.List["phrasePLEDs"] + ". ";
            break;
        }
      }


      string seizuresAmount = "";
      EEGServices.EditorImpl seizuresDoc =  
        eeg_Tasks.EditorByPrototypeID( (int)PrototypeName.Seizures, NodeType.Leaf, 1, true );
      EEGReportControl.IDocSeizures tmpSeizuresDoc = seizuresDoc as EEGReportControl.IDocSeizures;
      if (tmpSeizuresDoc != null)
      {
        seizuresAmount = tmpSeizuresDoc.Amount;
        if (seizuresAmount == "")
        {
          seizuresAmount = "unspecified amounts of";
        }
        else
        {
          if (seizuresAmount.Trim() != "none")
          {
            essentialAnomalies = true;
          }
        }
      }

      // Seizures add one phrase whatever their character, as long as the first entry's Amount is
      // set and not "none".
      if (essentialAnomalies)
      {
        comment += tmpPhrases.List["phraseSeizures"] + ". ";
      }

      string indication = "";
      EEGServices.EditorImpl indicationDoc =  
        eeg_Tasks.EditorByPrototypeID( (int)PrototypeName.ID, NodeType.Leaf );
      IDocID tmpIndicationDoc = indicationDoc as IDocID;
      if (tmpIndicationDoc != null)
      {
        indication = tmpIndicationDoc.Indication;
      }

      // For these indications, an exam with neither spikes nor seizures gets the no-seizures
      // phrase. The comment is still empty at that point, so the assignment makes it the first
      // phrase.
      if (indication == "seizures"  ||  indication == "spikes or seizures"  ||
          indication == "status epilepticus"  ||  indication == "spikes, seizures or focality"
         )
      {
        if (!essentialComment  &&  !essentialAnomalies)
        {
          comment = tmpPhrases.List["phraseNoSeizures"] + ". ";
        }
      }

      bool slowBackgroundRhythms = false;

      string beta0 = "";
      string theta0 = "";
      string delta0 = "";
      string spikeAndSlow0 = "";

      EEGServices.EditorImpl spectrumDoc =  
        eeg_Tasks.EditorByPrototypeID( (int)PrototypeName.Spectrum, NodeType.Leaf );
      IDocSpectrum tmpSpectrumDoc = spectrumDoc as IDocSpectrum;
      if (tmpSpectrumDoc != null)
      {
        beta0     = tmpSpectrumDoc.Beta;
        theta0    = tmpSpectrumDoc.Theta;
        delta0    = tmpSpectrumDoc.Delta;
        spikeAndSlow0 = tmpSpectrumDoc.SpecialSlow;
      }

      // Slowing here is decided from fixed spectrum values with no age scaling, unlike
      // GenerateConclusion.
      if (beta0 == "negligible"  ||  theta0 == "large"  ||  delta0 == "moderate"  ||  delta0 == "large")
      {
        slowBackgroundRhythms = true;
      }
      // Special slow forms are matched exactly and case-sensitively, so the text must equal these
      // spellings.
      if (spikeAndSlow0 == "FIRDA")
      {
        comment += tmpPhrases.List["phraseFIRDA"]+ ". ";
      }
      if (spikeAndSlow0 == "anterior bradyarrhythmia")
      {
        comment += tmpPhrases.List["phraseAntBrady"]+ ". ";
      }
      if (spikeAndSlow0 == "triphasic potentials")
      {
        comment += tmpPhrases.List["phraseTriphasics"]+ ". ";
      }


      string slowingString1 = "";
      EEGServices.EditorImpl slowingDoc1 =  
        eeg_Tasks.EditorByPrototypeID( (int)PrototypeName.FocalSlow, NodeType.Leaf, 1, true );
      EEGReportControl.IDocFocalSlow tmpSlowingDoc1 = slowingDoc1 as EEGReportControl.IDocFocalSlow;
      if (tmpSlowingDoc1 != null)
      {
        slowingString1 = tmpSlowingDoc1.Amount;
      }

      // Amount is compared untrimmed here, so " none" with a leading space would still add the
      // focal-slowing phrase.
      if (slowingString1 != ""  &&  slowingString1 != "none")
      {
        comment += tmpPhrases.List["phraseFocalSlow"]+ ". ";
      }

      string alphaSpeed = "";
      EEGServices.EditorImpl alphaDoc =  
        eeg_Tasks.EditorByPrototypeID( (int)PrototypeName.Alpha, NodeType.Leaf );
      EEGReportControl.IDocAlpha alphaDoc2 = alphaDoc as EEGReportControl.IDocAlpha;
      if (alphaDoc2 != null)
      {
        alphaSpeed = alphaDoc2.Frequency;
      }

      // Above 2 years, the three slowest alpha speeds count as slowing. Above 8, every listed
      // speed up to "7-8" does. A single phraseDiffuselySlow is added however many checks fired.
      if (yearsAge > 2)
      {
        if (alphaSpeed == "3-4" || alphaSpeed == "3-5" || alphaSpeed == "4-5")
        {
          slowBackgroundRhythms = true;
        }
      }
      if (yearsAge > 8)
      {
        if (alphaSpeed == "3-4" || alphaSpeed == "3-5" || alphaSpeed == "4-5" || alphaSpeed == "4-6" || alphaSpeed == "5-6" ||
            alphaSpeed == "6-7" || alphaSpeed == "6-8" || alphaSpeed == "7-8")
        {
          slowBackgroundRhythms = true;
        }
      }
      if (slowBackgroundRhythms)
      {
        comment += tmpPhrases.List["phraseDiffuselySlow"]+ ". ";
      }


      string backgroundAmplitude =      "";
      EEGServices.EditorImpl backDoc =  
        eeg_Tasks.EditorByPrototypeID( (int)PrototypeName.Background, NodeType.Leaf );
      EEGReportControl.IDocBackground backDoc2 = backDoc as EEGReportControl.IDocBackground;
      if (backDoc2 != null)
      {
        backgroundAmplitude = backDoc2.Amplitude;
      }

      // Only these three background amplitudes carry a phrase. Other abnormal amplitudes, such as
      // very low, add nothing to the comment.
      if (backgroundAmplitude == "flat amplitude")
      {
        comment += tmpPhrases.List["phraseFlat"]+ ". ";
      }
      if (backgroundAmplitude == "almost flat amplitude")
      {
        comment += tmpPhrases.List["phraseAlmostFlat"]+ ". ";
      }
      if (backgroundAmplitude == "very high amplitude")
      {
        comment += tmpPhrases.List["phraseVeryHighAmplitude"]+ ". ";
      }


      string photicAmount = "";
      string photicCharacter = "";
      EEGServices.EditorImpl photicDoc =  
        eeg_Tasks.EditorByPrototypeID( (int)PrototypeName.Photic, NodeType.Leaf );
      EEGReportControl.IDocPhotic photicDoc2 = photicDoc as EEGReportControl.IDocPhotic;
      if (photicDoc2 != null)
      {
        photicAmount = photicDoc2.Amount;
        photicCharacter = photicDoc2.Character;
      }

      // Photic and hyperventilation phrases need an Amount of exactly "done". Characters without a
      // case add nothing.
      if (photicAmount == "done")
      {
        switch ( photicCharacter )
        {
        case "spikes posteriorly":
          comment += tmpPhrases.List["phrasePhoticSpikesposteriorly"]+ ". ";
          break;

        case "spikes anteriorly or diffusely":
          comment += tmpPhrases.List["phrasePhoticSpikesDiffuse"]+ ". ";
          break;

        case "spikes outlasting the stimuli":
          comment += tmpPhrases.List["phrasePhoticSpikesOutlasting"]+ ". ";
          break;

        case "a clinical seizure":
          comment += tmpPhrases.List["phrasePhoticSeizure"]+ ". ";
          break;
        }
      }

      string hyperventilationAmount = "";
      string hyperventilationCharacter = "";
      EEGServices.EditorImpl hyperventilationDoc =  
        eeg_Tasks.EditorByPrototypeID( (int)PrototypeName.Hyperventilation, NodeType.Leaf );
      EEGReportControl.IDocHyperventilation hyperventilationDoc2 = hyperventilationDoc as EEGReportControl.IDocHyperventilation;
      if (hyperventilationDoc2 != null)
      {
        hyperventilationAmount = hyperventilationDoc2.Amount;
        hyperventilationCharacter = hyperventilationDoc2.Character;
      }

      if (hyperventilationAmount == "done")
      {
        switch ( hyperventilationCharacter )
        {
        case "slight focal slowing":
          comment += tmpPhrases.List["phraseHyperventilationFocalSlow"] + ". ";
          break;

        case "moderate focal slowing":
          comment += tmpPhrases.List["phraseHyperventilationFocalSlow"] + ". ";
          break;

        case "marked focal slowing":
          comment += tmpPhrases.List["phraseHyperventilationFocalSlow"] + ". ";
          break;

        case "spikes or sharp waves":
          comment += tmpPhrases.List["phraseHyperventilationSpikes"] + ". ";
          break;
        }
      }

      // The general phrase is read with as string, so a null or non-string value is skipped. It
      // closes with "." and no trailing space.
      string generalComment = tmpPhrases.List["phraseGeneralComment"] as string;
      if (generalComment != null  &&  generalComment != "")
      {
        comment += generalComment  + ".";
      }


      m_Comment += comment;

      // Trimming and adding the separator only when text remains means an empty comment stays
      // truly empty.
      m_Comment = m_Comment.Trim();
      if (m_Comment != "")
      {
        m_Comment += "\r\n\r\n";
      }

	  Refresh();
      return m_Comment.Trim( s_CharsToTrim) != m_CommentArchived.Trim( s_CharsToTrim);
    }
   //--------------------------------------------------------


    public bool GenerateComparison()
    {
      m_Comparison = "";

      //--
      string comparison = "";
      TasksArray        eeg_Tasks = m_EegReportControl.TasksArray;

      if (eeg_Tasks == null)
      {
        return m_Comparison.Trim( s_CharsToTrim) != m_ComparisonArchived.Trim( s_CharsToTrim);
      }

      // Uses the score left by the most recent GenerateConclusion run, or the loaded score if none
      // ran.
      int badness = m_Badness;
      int badness_old = 0;

      string docMedRecord = "";
      DateTime docDate = DateTime.Now;
      string docName = "";
      // Without an ID editor, these keep their defaults (empty strings and the current time), and
      // the query runs with them.
      DateTime docDOB = DateTime.Now;

      EEGServices.EditorImpl idDoc =  eeg_Tasks.EditorByPrototypeID( (int)PrototypeName.ID,  NodeType.Leaf );
      EEGReportControl.IDocID tmpIDdoc = idDoc as EEGReportControl.IDocID;
      if (tmpIDdoc != null)
      {
        docMedRecord = tmpIDdoc.MedRecord;
        docDate      = tmpIDdoc.Date;
        docName      = tmpIDdoc.LastName;
        docDOB       = tmpIDdoc.DOB;
      }


      EEGDatabase.QueryImpl Q = m_EegReportControl.EegReporter.Database.NewQuery();
      if (Q == null)
      {
        return m_Comparison.Trim( s_CharsToTrim) != m_ComparisonArchived.Trim( s_CharsToTrim);
      }
      // Prior records are matched by medical record number, a surname prefix through LIKE 'name%',
      // exact date of birth and an earlier exam date, oldest first. Apostrophes are doubled, and
      // null strings become empty.
      Q.Add( "SELECT " + m_EegReportControl.EegReporter.Defaults.EEG_or_EMU + ", [DATE], MedRec, LName, DOB, Conclusion, Badness FROM " + m_tblArchive );
      Q.Add( " WHERE" );
      Q.Add( " MedRec='" + ( docMedRecord ?? "" ).Replace( "'", "''" ) + "'" );
      Q.Add( " AND LName like '" + ( docName ?? "" ).Replace( "'", "''" ) + "%'" );
      // Dates are embedded as #-delimited literals, formatted by the current culture through
      // string concatenation.
      Q.Add( " AND DOB = #" + docDOB + "#" );
      Q.Add( " AND [DATE] <  #" + docDate + "#" );
      Q.Add( " ORDER BY [DATE]" );

      Q.Open();
      if (!Q.EOF)
      {
        // RecordCount sets the loop length. Each pass reads the current row, and NextRow moves to
        // the next one.
        int rowCount = Q.RecordCount;

        for (int i=0; i<rowCount; i++)
        {
          string datLName =     Q.FieldByName( m_EegReportControl.EegReporter.Defaults.EEG_or_EMU );
          DateTime datDate =    EEGServices.EEGServicesUtil.StringToDate( Q.FieldByName( "DATE" ), DateTime.Now );
          string datMedRecord = Q.FieldByName( "MedRec" );
          string datAName =     Q.FieldByName( "LName" );
          DateTime datDOB =     EEGServices.EEGServicesUtil.StringToDate( Q.FieldByName( "DOB" ), DateTime.Now );
          string strConclusion =   Q.FieldByName( "Conclusion" ).Trim();
          string strBadness = Q.FieldByName( "Badness" );
          // Rows stored without a score get one from their conclusion text through
          // GetBadnessFromConclusion. Otherwise the column must parse as an integer.
          badness_old = strBadness == "" ? GetBadnessFromConclusion( strConclusion ) :
                                           int.Parse( strBadness );

          if (datDate != docDate)
          {
            string comment = "";
            // Let d be the current score minus the prior one. With a prior of 0, d above 3 reads
            // "worse ..., which was normal", and d from 1 to 3 adds no comment. With a non-zero
            // prior, d above 3 is worse, |d| of 3 or less is about the same, and d of -3 or less
            // is better. Later checks overwrite earlier ones, so prior 10 and current 7 reads
            // better, while prior 10 and current 14 reads worse.
            if (badness_old == 0  &&  badness_old < badness  &&  badness-badness_old > 3)
            {
              comment += "The current record is worse than this prior record, which was normal. ";
            }
            if (badness_old == 0  &&  badness_old == badness)
            {
              comment = "";
            }
            if (badness_old != 0  &&  badness_old < badness  &&  Math.Abs(badness-badness_old) > 3)
            {
              comment += "The current record is worse than this prior record. ";
            }
            if (badness_old != 0  &&  Math.Abs(badness_old-badness) <=3)
            {
              comment = "The current record is approximately the same degree of abnormality as was this prior record. ";
            }
            if (badness_old != 0  &&  badness_old > badness  &&  Math.Abs(badness_old-badness) >= 3)
            {
              comment = "The current record is better than this prior record. ";
            }


            // A time of exactly midnight shows the date alone. Any other time appends the short
            // time, so two exams on one day can be told apart.
            string datDateString = (datDate.ToLongTimeString() == 
              DateTime.MinValue.ToLongTimeString()) ? datDate.ToShortDateString() :
              datDate.ToShortDateString() + " " + datDate.ToShortTimeString();

            // Each prior record becomes its own paragraph: the key column's value, the date, the
            // stored conclusion, then the comparison sentence.
            comparison += "Prior EEG " + datLName + " of " + datDateString + ": "
                        + strConclusion + " " + comment + "\r\n\r\n";

            Q.NextRow();
          }
        }

        // If rows came back but none produced text, a count of the matching records is reported
        // instead.
        if (rowCount > 0  &&  comparison == "")
        {
          comparison += "" + rowCount + " more record(s) for the same patient found.\n\n" +
                        "Couldn't generate Comparison.";
        }
      }

      Q.Close();
      Q = null;

      //--
      m_Comparison += comparison;

      m_Comparison = m_Comparison.Trim();
      if (m_Comparison != "")
      {
        m_Comparison += "\r\n\r\n";
      }
      Refresh();
      return m_Comparison.Trim( s_CharsToTrim) != m_ComparisonArchived.Trim( s_CharsToTrim);
    }



    #region BadnessRange

    //-----------------------------------------
    //--BADNESS RANGE
    public static int GetBadnessFromConclusion( string strConclusion )
    {
      // Derives a score for older records that stored only conclusion text. The order of checks
      // matters: any "Normal" or " normal" wins first and returns 0. The partial words, missing
      // their first letter, match both capitalised and lower-case forms; "inimally abnormal"
      // matches "Minimally abnormal" and "minimally abnormal". The values 5, 10, 25 and 65 fall
      // inside the minimal, slight, moderate and marked bands of GetBadnessRange. A bare
      // "Abnormal" gives 1, the lowest abnormal score, and unrecognised text gives 0.
      if (strConclusion.IndexOf( "Normal" ) != -1  ||  strConclusion.IndexOf( " normal" ) != -1)
      {
        return 0;
      }

      if (strConclusion.IndexOf( "inimally abnormal" ) != -1)
      {
        return 5;
      }

      if (strConclusion.IndexOf( "lightly abnormal" ) != -1)
      {
        return 10;
      }

      if (strConclusion.IndexOf( "oderately abnormal" ) != -1)
      {
        return 25;
      }

      if (strConclusion.IndexOf( "arkedly abnormal" ) != -1)
      {
        return 65;
      }

      if (strConclusion.IndexOf( "xtremely abnormal" ) != -1)
      {
        return 95;
      }

      if (strConclusion.IndexOf( "Abnormal" ) != -1  ||  strConclusion.IndexOf( " abnormal" ) != -1)
      {
        return 1;
      }

      return 0;
    }

    /// <summary>
    /// Bands: 0 or below is normal, 1 to 5 minimal, 6 to 20 slight, 21 to 35 moderate, 36 to 95
    /// marked, and 96 or more extreme. GenerateConclusion turns the band into the verdict's opening
    /// words.
    /// </summary>
    public static TBadness GetBadnessRange( int badness )
    {
      if (badness <= 0)
      {
        return TBadness.Normal;
      }

      if (0 < badness  &&  badness <= 5)
      {
        return TBadness.MinimallyAbnormal;
      }

      if (5 < badness &&  badness <= 20)
      {
        return TBadness.SlightlyAbnormal;
      }

      if (20 < badness  &&  badness <= 35)
      {
        return TBadness.ModeratelyAbnormal;
      }

      if (35 < badness  &&  badness <= 95)
      {
        return TBadness.MarkedlyAbnormal;
      }

      if (95 < badness)
      {
        return TBadness.ExtremelyAbnormal;
      }

      return TBadness.Undefined;
    }

    public TBadness BadnessRange
    {
      // Grades the current m_Badness on every read, so it follows later changes to the score
      // without being stored.
      get
      {
        return GetBadnessRange( m_Badness );
      }
    }
    //-----------------------------------------  
    #endregion


    private void SaveItemsToArchived()
    {
      // Makes the current values the baseline for change detection. LoadRecord calls it after
      // reading, and Update after a successful write.
      m_FindingsArchived = m_Findings;
      m_FreeTextArchived = m_FreeText;
      m_ConclusionArchived = m_Conclusion;
      m_CommentArchived = m_Comment;
      m_ComparisonArchived = m_Comparison;
      m_BadnessArchived = m_Badness;
    }


    /// <summary>
    /// Characters ignored at both ends when the Generate methods compare new text with its archived
    /// twin. The list includes the comma, so a trailing comma difference does not count as a change
    /// either.
    /// </summary>
    private static char[] s_CharsToTrim = new char[] { '\r', '\n', '\a', '\t', ',', ' ' };



  }
}
