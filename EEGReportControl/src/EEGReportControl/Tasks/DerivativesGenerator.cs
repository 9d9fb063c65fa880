/*
 * Builds the four generated report texts (findings, conclusion, comment and comparison) from the
 * values held by the task editors of an EEG report. It also loads and saves those texts, plus a
 * numeric badness score, in the archive table. Two DerivativeParams objects are kept. The current
 * one is written by the generators and the public setters, and the archived one is a copy taken
 * after each load that reaches the database and each successful save. Each Generate method
 * rebuilds its text from scratch and returns true when the trimmed result differs from the
 * archived text. GenerateConclusion computes m_Badness and GenerateComparison reads it, so the
 * conclusion has to be generated before the comparison.
 */
using System;
using System.Windows.Forms;
using EEGReportControl.Services;
using EEGReportControl.Options;
using EEGReportControl.Controls;
using EEGDatabase;

namespace EEGReportControl.Tasks
{
	/// <summary>
	/// Stores no editor values of its own. Each Generate call looks the editors up again through
	/// the report's TasksArray, so its text reflects the editors as they stand at that moment.
	/// </summary>
	public class DerivativesGenerator
	{

		#region Database Table Names
		/// <summary>
		/// Table that SaveRecordInDB updates. The prior-record query in GenerateComparison names
		/// the same table as a literal in its SELECT text.
		/// </summary>
		private const string m_tblArchive = "tblArchive";
		#endregion

		/// <summary>
		/// Appended after each findings section and after each finished text, so that sections come
		/// out as separate paragraphs.
		/// </summary>
		private const string cf_DoubleLineBreak = "\r\n\r\n";

		/// <summary>
		/// Stripped from both ends of a generated text and of its archived version before they are
		/// compared. Differences only in surrounding line breaks, tabs, commas, spaces or the
		/// control character listed here therefore do not count as a change.
		/// </summary>
		private static char[] s_CharsToTrim = new char[]{ '\r', '\n', '\u0007', '\t', ',', ' ' };

		/// <summary>
		/// Report that supplies the task editors, the options array, the patient ID editor, the
		/// database transaction and the defaults. It is set once, in the constructor.
		/// </summary>
		private EegReport m_EegReport;

		/// <summary>
		/// Current texts. The Findings, Conclusion, Comment, Comparison and FreeText properties
		/// read and write this object, and UpdateRecordInDB saves from it.
		/// </summary>
		private DerivativeParams m_Params;

		/// <summary>
		/// Snapshot of m_Params made by SaveItemsToArchived. The Generate methods compare their new
		/// text against it to report whether anything changed.
		/// </summary>
		private DerivativeParams m_ParamsArchived;

		/// <summary>
		/// Only ParamsTypes.Current selects the live object; every other value of the enum returns
		/// the archived copy.
		/// </summary>
		public DerivativeParams GetParams(ParamsTypes paramsType)
		{
			switch(paramsType)
			{
				case ParamsTypes.Current:	return m_Params;
				default:					return m_ParamsArchived;
			}
		}

		#region Public Properties

		/// <summary>
		/// Total score from the last GenerateConclusion, or the value read by LoadRecordFromDB, and
		/// zero after Reset. UpdateRecordInDB writes it to the Badness field, and
		/// GenerateComparison uses it as the current record's score.
		/// </summary>
		public int m_Badness;

		/// <summary>
		/// Returns the live object itself, so a caller can change the current texts through it
		/// without using the setters below.
		/// </summary>
		public DerivativeParams Params
		{
			get { return m_Params; }
		}

		public DerivativeParams ParamsArchived
		{
			get { return m_ParamsArchived; }
		}

		/// <summary>
		/// Each setter writes straight into m_Params. A change made here is what UpdateRecordInDB
		/// saves and what the next change check compares with the archive.
		/// </summary>
		public string Findings
		{
			get { return m_Params.Findings; }
			set { m_Params.Findings = value; }
		}

		public string Conclusion
		{
			get { return m_Params.Conclusion; }
			set { m_Params.Conclusion = value; }
		}

		public string Comment
		{
			get { return m_Params.Comment; }
			set { m_Params.Comment = value; }
		}

		public string Comparison
		{
			get { return m_Params.Comparison; }
			set { m_Params.Comparison = value; }
		}

		public string FreeText
		{
			get { return m_Params.FreeText; }
			set { m_Params.FreeText = value; }
		}

		/// <summary>
		/// Read-only views of the archived snapshot. They change only when SaveItemsToArchived
		/// copies the current params over, or when Reset clears them.
		/// </summary>
		public string FindingsArchived
		{
			get { return m_ParamsArchived.Findings; }
		}

		public string ConclusionArchived
		{
			get { return m_ParamsArchived.Conclusion; }
		}

		public string CommentArchived
		{
			get { return m_ParamsArchived.Comment; }
		}

		public string ComparisonArchived
		{
			get { return m_ParamsArchived.Comparison; }
		}

		public string FreeTextArchived
		{
			get { return m_ParamsArchived.FreeText; }
		}

		#endregion	//	Public Properties

		/// <summary>
		/// Fixes ended lines with a dot if they don't end with other punctuation
		/// </summary>
		/// <param name="str">string to fix</param>
		/// <returns>fixed string</returns>
		static private string EndingDotFix(string str)
		{
			// Null and empty input come back unchanged. Example: "Normal record\r\n\r\n" loses
			// both CRLF pairs (count 2), gains a dot, and gets the pairs back as "Normal
			// record.\r\n\r\n". A text already ending in "!" keeps its ending.
			if(str == null || str == "")
				return str;

			//remember the number of enters in the end
			int nCrlfCount = 0;
			// Only complete CRLF pairs are peeled off. A lone "\n" or a trailing space stays in
			// place, and the dot is then added after it. A value made only of CRLF pairs becomes
			// "." followed by the same pairs.
			while(str.EndsWith("\r\n"))
			{
				str = str.Remove(str.Length - 2, 2);
				nCrlfCount++;
			}
			
			//fix dots
			if( !str.EndsWith(".") && !str.EndsWith("!") && !str.EndsWith("?"))
				str += ".";

			//restore the end ENTERs
			for(int i = 0; i < nCrlfCount; i++)
				str += "\r\n";

			return str;
		}

		#region Construction, Loading, Resetting

		/// <summary>
		/// Both params objects are created here and never replaced afterwards, so the text
		/// properties work from the moment the object exists.
		/// </summary>
		public DerivativesGenerator(EegReport eegReport)
		{
			m_EegReport = eegReport;
			m_Params = new DerivativeParams();
			m_ParamsArchived = new DerivativeParams();
		}

		/// <summary>
		/// A null or empty name gives false without touching the database. Any other name gives
		/// whatever LoadRecordFromDB returns.
		/// </summary>
		public bool LoadFromDB(string eegName)
		{
			if(eegName == null || eegName == "")
				return false;

			bool bLoaded = LoadRecordFromDB(eegName);

			return bLoaded;
		}

		/// <summary>
		/// Clears the score and both params objects. Because the archived copy is cleared too, the
		/// Generate methods then compare against empty texts, and any non-empty result counts as a
		/// change.
		/// </summary>
		public void Reset()
		{
			m_Badness = 0;
			m_Params.ResetParams();
			m_ParamsArchived.ResetParams();
		}
		#endregion	//	Construction, Loading, Resetting

		#region Load and Save

		/// <summary>
		/// Returns false only when the reporter has no database. Every other path returns true,
		/// whether or not GetData produced a record. The row itself comes from
		/// TransactionEEG.GetData, and each text field is put through EndingDotFix as it is read.
		/// </summary>
		public bool LoadRecordFromDB(string eegName)
		{
			//nothing loaded if there's no database
			if(m_EegReport.EegReporter.Database == null)
				return false;

			// If GetData fails, the current texts are reset instead, and that empty state still
			// becomes the archived snapshot below. m_Badness keeps its previous value on that
			// path.
			if(m_EegReport.TransactionEEG.GetData())
			{
				//reads it into Params
				Findings	= m_EegReport.TransactionEEG.StringByName("Findings");
				// The setter has already stored the loaded text, so the getter hands the dot fix
				// that same value and the fixed result is written back.
				Findings = EndingDotFix(Findings);

				FreeText	= m_EegReport.TransactionEEG.StringByName("FreeText");
				FreeText = EndingDotFix(FreeText);

				Conclusion	= m_EegReport.TransactionEEG.StringByName("Conclusion");
				Conclusion = EndingDotFix(Conclusion);

				// The score is taken as an integer and gets no dot fix.
				m_Badness	= m_EegReport.TransactionEEG.IntByName("Badness");

				Comment		= m_EegReport.TransactionEEG.StringByName("Comment");
				Comment = EndingDotFix(Comment);

				Comparison	= m_EegReport.TransactionEEG.StringByName("Comparison");
				Comparison = EndingDotFix(Comparison);
			}
			else
			{
				m_Params.ResetParams();
			}

			//close data reader
			m_EegReport.TransactionEEG.CloseReader();

			//copies into Archived
			SaveItemsToArchived();
            
			// The reader is closed and the snapshot refreshed on both the found and not-found
			// paths. Right after a load, the change checks therefore compare against the loaded
			// texts.
			return true;
		}

		/// <summary>
		/// Always updates an existing row keyed by the EEG_or_EMU default field and never inserts
		/// one. A name with no matching row returns false.
		/// </summary>
		public bool SaveRecordInDB(string eegName)
		{
			if(eegName == null || eegName == "")
				return false;

			//update instead of insertion
			string fieldName = m_EegReport.EegReporter.Defaults.EEG_or_EMU;
			return UpdateRecordInDB(m_tblArchive, fieldName, eegName);
		}

		/// <returns>if some record was updated this will be true</returns>
		public bool UpdateRecordInDB(string tableName, string keyFieldName, string eegName)
		{
			// Findings, FreeText, Conclusion, Comment, Comparison and eegName all have Replace
			// called on them below, so none of them may be null when this runs.
			bool bSaved = false;

			// One timestamp serves both as the DateModified value and as the first argument to
			// ExecuteNonQuery.
			System.DateTime testTime = System.DateTime.Now;

			// Single quotes are doubled so that text containing apostrophes stays inside its SQL
			// literal. Dates are wrapped in # as date literals, formatted month-first with the
			// invariant culture.
			m_EegReport.TransactionEEG.CommandText = 
				"UPDATE " + tableName
				+ " SET  Findings='"		+ Findings.Replace("'", "''")
				+ "', FreeText='"			+ FreeText.Replace("'", "''")
				+ "', Conclusion='"			+ Conclusion.Replace("'", "''")
				+ "', Comment='"			+ Comment.Replace("'", "''")
				+ "', Comparison='"			+ Comparison.Replace("'", "''")
				+ "', Badness="				+ m_Badness
				+ ", DateModified=#"		+ testTime.ToString("MM/dd/yyyy HH:mm:ss", System.Globalization.CultureInfo.InvariantCulture) + "#";

			// With no key field given, the EEG_or_EMU default is used, which is the same field
			// that SaveRecordInDB passes in.
			if(keyFieldName != null && keyFieldName != "")
			{
				m_EegReport.TransactionEEG.CommandText += 
                    " WHERE " + keyFieldName + "='" + eegName.Replace("'", "''") + "';";
			}
			else
			{
				m_EegReport.TransactionEEG.CommandText += 
					" WHERE " + m_EegReport.EegReporter.Defaults.EEG_or_EMU + "='" 
					+ eegName.Replace("'", "''") + "';";
			}

			Exception ex = null;
			int returnValue = m_EegReport.TransactionEEG.ExecuteNonQuery(testTime, ref ex);
			// A row count above zero is the test for success. Zero means no row matched the key,
			// and the snapshot is then left as it was.
			if(returnValue > 0) bSaved = true;

			//update temporary (use)
			if(bSaved)
				SaveItemsToArchived();

			// After a successful save, the snapshot matches the saved texts. The change checks
			// then report false until a text is regenerated or edited.
			return bSaved;
		}

		#endregion	//	Load and Save

		#region Generate Methods

		/// <summary>
		/// Each generator's result is stored before the OR, so all four run on every call.
		/// GenerateConclusion runs before GenerateComparison, which reads the m_Badness just
		/// computed. The method returns true when any of the four texts differs from its archived
		/// version.
		/// </summary>
		public bool GenerateDerivatives()
		{
			bool tour = GenerateFindings();
			bool donna = GenerateConclusion();
			bool comment = GenerateComment();
			bool comparison = GenerateComparison();
			return (tour || donna || comment || comparison);
		}
		
		/// <summary>
		/// Builds the findings as labelled paragraphs in a fixed order: background, alpha,
		/// spectrum, normal variants, focal slowing, spikes, seizures, photic, hyperventilation,
		/// sleep. A section is written only when its editor exists and holds a value that counts as
		/// a real entry. Empty values elsewhere in the section get placeholder words such as
		/// "unspecified" so the sentence still reads. The same scratch strings are reused from
		/// section to section.
		/// </summary>
		public bool GenerateFindings()
		{
			Findings = "";
			string	strBackground = "";
			string	strBackgroundSymmetry = "";
			string	strBackgroundContinuity = "";
			string	strBackgroundMAmplitude = "";
			string	strBackgroundMSymmetry = "";
			string	strBackgroundMContinuity = "";
			string	strBackgroundSAmplitude = "";
			strBackground = "";

			string amplitude = "";
			string symmetry = "";
			string continuity = "";
			string alpha = "";

			// bSomethingChanged belongs to one section at a time. Each section clears it and sets
			// it only from the fields that count as real entries for that section.
			bool bNoWaking = false;
			bool bSomethingChanged = false;

			TasksArray tasks = m_EegReport.TasksArray;
			EditorsArray editors = tasks;
			EditorImpl myEd = null;
			// Without a background editor, the three strings stay empty and the flag stays false,
			// so no background paragraph is written.
			myEd = editors.EditorByType(typeof(EditorBackground), NodeType.Leaf);
			EditorBackground b = myEd as EditorBackground;
			if(b != null)
			{
				// Values are trimmed before the test, so a whitespace-only entry counts as empty
				// and gets the placeholder.
				amplitude = b.Params.Amplitude.Trim();
				if(amplitude == "")
					amplitude = "unspecified";
				else bSomethingChanged = true;

				symmetry = b.Params.Symmetry.Trim();
				if(symmetry == "")
					symmetry = "undetermined";
				else bSomethingChanged = true;

				continuity = b.Params.Continuity.Trim();
				if(continuity == "")
					continuity = "unknown";
				else bSomethingChanged = true;

				bNoWaking = b.Params.NoWakingEEG;
			}

			// The no-waking flag alone does not open the paragraph; at least one of the three text
			// fields must be filled. Example: amplitude "low amplitude", symmetry empty and
			// continuity "continuous" give " Overall voltage was low amplitude. The record showed
			// undetermined. Background showed a continuous pattern."
			if(bSomethingChanged)
			{
				if(bNoWaking)
					strBackground += " No waking EEG was seen.";

				strBackground += " Overall voltage was " + amplitude.Trim()
					+ ". The record showed " + symmetry.Trim()
					+ ". Background showed a " + continuity.Trim() + " pattern.";
			}

			// Each fragment starts with a space, so the label and the text join as "Background:
			// Overall voltage ...".
			if(strBackground != "")
				Findings += "Background:" + strBackground + cf_DoubleLineBreak;

			// This generates 
			// Alpha Rhythm
			strBackground = "";
			bSomethingChanged = false;

			// In this section, amplitude holds the alpha Amount and symmetry holds the alpha
			// Amplitude, reusing the names from the background section.
			myEd = editors.EditorByType(typeof(EditorAlpha), NodeType.Leaf);
			EditorAlpha a = myEd as EditorAlpha;
			if(a != null)
			{
				if(a.Params != null)
				{
					amplitude = a.Params.Amount.Trim();
					if(amplitude == "")
						amplitude = "undetermined";
					else bSomethingChanged = true;

					symmetry = a.Params.Amplitude.Trim();
					if(symmetry == "")
						symmetry = "unspecified";
					else bSomethingChanged = true;

					alpha = a.Params.Frequency.Trim();
					if(alpha == "")
						alpha = "no indicated value";
					else bSomethingChanged = true;

					// Laterality and Location are kept in two borrowed scratch strings and joined
					// below into the region. Either one being filled is enough to open the
					// section.
					strBackgroundMAmplitude = a.Params.Laterality.Trim();
					if(strBackgroundMAmplitude != "")
						bSomethingChanged = true;

					strBackgroundMSymmetry = a.Params.Location.Trim();
					if(strBackgroundMSymmetry != "")
						bSomethingChanged = true;
				}
			}
			// Joining and then trimming drops the extra space when one part is empty: "left" and
			// "" give "left", and "left" and "temporal" give "left temporal". The region is
			// computed even without an alpha editor, but it is used only when bSomethingChanged is
			// set, which needs the editor.
			string strLateralLocation = (strBackgroundMAmplitude.Trim() + " " + strBackgroundMSymmetry.Trim()).Trim();
			if(bSomethingChanged)
			{
				// An Amount of "no" gives only the no-rhythm sentence. Otherwise the sentence
				// names the frequency and the amplitude, and adds "over <region> regions" when a
				// region exists, before the closing period.
				if((amplitude == "no") || (amplitude == ""))
					strBackground += " No posterior basic rhythm was detected.";
				else
				{
					strBackground += " An alpha rhythm of "
						+ alpha.Trim()
						+ " per second at "
						+ symmetry
						+ " amplitude was seen";
					if(strLateralLocation != "")
						strBackground += " over " + strLateralLocation
						+ " regions";
					strBackground += ".";
				}
			}
			// The alpha paragraph is added only if one of the two sentences above was produced.
			if(strBackground != "")
				Findings += "Alpha Rhythm:" + strBackground + cf_DoubleLineBreak;


			//
			//	Spectrum
			//
			strBackground = "";
			bSomethingChanged = false;

			myEd = editors.EditorByType(typeof(EditorSpectrum), NodeType.Leaf);
			EditorSpectrum s = myEd as EditorSpectrum;
			if(s != null)
			{
				// Spectrum values are compared without trimming. Any non-empty beta, theta or
				// delta value opens the section.
				strBackgroundMAmplitude = s.Params.Beta;
				if(strBackgroundMAmplitude == "")
					strBackgroundMAmplitude = "unspecified";
				else bSomethingChanged = true;

				strBackgroundSAmplitude = s.Params.Theta;
				if(strBackgroundSAmplitude == "")
					strBackgroundSAmplitude = "unspecified";
				else bSomethingChanged = true;

				strBackgroundMSymmetry = s.Params.Delta;
				if(strBackgroundMSymmetry == "")
					strBackgroundMSymmetry = "unspecified";
				else bSomethingChanged = true;

				// Only the exact value "none" leaves the flag alone and blanks the special-forms
				// text. Any other value, an empty one included, sets bSomethingChanged. An empty
				// special-forms field therefore still writes the spectrum paragraph, with
				// "unspecified" for the amounts that are missing.
				strBackgroundMContinuity = s.Params.SpecialSlowForms;
				if(strBackgroundMContinuity == "none")
					strBackgroundMContinuity = "";
				else bSomethingChanged = true;
			}

			//<paragraph>Frequency Spectrum: A [moderate] amount of 15-25/sec beta activity was
			//	distributed diffusely, along with a [small] amount of 4-7/sec theta frequencies.
			//	The record comprised a [large] amount of 1-3/sec delta activity. </paragraph>
			if(bSomethingChanged)
			{
				strBackground += (" A " + strBackgroundMAmplitude.Trim()
					+ " amount of 15-25/sec beta activity was distributed diffusely, along with a "
					+ strBackgroundSAmplitude.Trim()
					+ " amount of 4-7/sec theta frequencies. The record comprised a "
					+ strBackgroundMSymmetry.Trim()
					+ " amount of 1-3/sec delta activity.");
				// A special slow form adds one more sentence. Example: "FIRDA" gives " The record
				// showed FIRDA."
				if(strBackgroundMContinuity != "")
					strBackground += " The record showed " + strBackgroundMContinuity.Trim() + ".";
			}

			if(strBackground != "")
				Findings += "Frequency Spectrum:" + strBackground + cf_DoubleLineBreak;

			//
			//	Normal Variants
			//
			strBackground = "";
			bSomethingChanged = false;

			// The three variant slots are looked up by index 1, 2 and 3. They all append to one
			// strBackground, which is cleared only before slot 1, so their sentences join into a
			// single Normal Variants paragraph.
			myEd = editors.EditorByType(typeof(EditorNormtorsaNornt), NodeType.Leaf, 1, true);
			EditorNormtorsaNornt nv1 = myEd as EditorNormtorsaNornt;
			if(nv1 != null)
			{
				// A variant counts only when Amount is non-empty and not "none". The amplitude and
				// character placeholders are filled in but do not open the section by themselves.
				strBackgroundContinuity = nv1.Params.Amount;
				if(strBackgroundContinuity == "")
					strBackgroundContinuity = "non-specified";
				else if(strBackgroundContinuity.Trim() != "none")
					bSomethingChanged = true;

				strBackgroundSymmetry = nv1.Params.Amplitude;
				if(strBackgroundSymmetry == "")
					strBackgroundSymmetry = "uncertain";

				// continuity is reused here to hold the variant's Character text.
				continuity = nv1.Params.Character;
				if(continuity == "")
					continuity = "non-specified";

				strBackgroundMAmplitude = nv1.Params.Laterality;
				strBackgroundMSymmetry = nv1.Params.Location;
			}

			strLateralLocation = (strBackgroundMAmplitude.Trim() + " " + strBackgroundMSymmetry.Trim()).Trim();
			if(bSomethingChanged)
			{
				// Example: Character "C", Amount "small amounts" and empty Amplitude give " A
				// normal variant in the form of C occurred in small amounts and with uncertain
				// amplitude."
				strBackground += (" A normal variant in the form of "
					+ continuity.Trim()
					+ " occurred in "
					+ strBackgroundContinuity.Trim()
					+ " and with " + strBackgroundSymmetry.Trim() + " amplitude.");
				// The location sentence is added only when laterality or location is non-empty
				// after trimming.
				if(strLateralLocation != "")
					strBackground += " The pattern was located over " + strLateralLocation + " areas.";
			}


			//
			//	Normal Variants 2
			//
			bSomethingChanged = false;

			// Slot 2 repeats the slot 1 rules with its own wording. A missing slot-2 editor leaves
			// the flag false, so nothing is appended for it.
			myEd = editors.EditorByType(typeof(EditorNormtorsaNornt), NodeType.Leaf, 2, true);
			EditorNormtorsaNornt nv2 = myEd as EditorNormtorsaNornt;
			if(nv2 != null)
			{
				strBackgroundContinuity = nv2.Params.Amount;
				if(strBackgroundContinuity == "")
					strBackgroundContinuity = "non-specified";
				else if(strBackgroundContinuity.Trim() != "none")
					bSomethingChanged = true;

				strBackgroundSymmetry = nv2.Params.Amplitude;
				if(strBackgroundSymmetry == "")
					strBackgroundSymmetry = "uncertain";

				continuity = nv2.Params.Character;
				if(continuity == "")
					continuity = "non-specified";

				strBackgroundMAmplitude = nv2.Params.Laterality;
				strBackgroundMSymmetry = nv2.Params.Location;
			}

			strLateralLocation = (strBackgroundMAmplitude.Trim() + " " + strBackgroundMSymmetry.Trim()).Trim();
			if(bSomethingChanged)
			{
				strBackground += (" A second type of normal variant was noted as "
					+ continuity.Trim()
					+ " occurring in "
					+ strBackgroundContinuity.Trim()
					+ " and with " + strBackgroundSymmetry.Trim() + " amplitude.");
				// Without a region, the second variant's sentence ends after its amplitude clause.
				if(strLateralLocation != "")
					strBackground += " Location of the second normal variant was in the vicinity of "
						+ strLateralLocation + " areas.";
			}


			//
			//	Normal Variants 3
			//
			bSomethingChanged = false;

			// Slot 3 follows the same rules, but its location sentence repeats the variant's
			// character before the region.
			myEd = editors.EditorByType(typeof(EditorNormtorsaNornt), NodeType.Leaf, 3, true);
			EditorNormtorsaNornt nv3 = myEd as EditorNormtorsaNornt;
			if(nv3 != null)
			{
				strBackgroundContinuity = nv3.Params.Amount;
				if(strBackgroundContinuity == "")
					strBackgroundContinuity = "non-specified";
				else if(strBackgroundContinuity.Trim() != "none")
					bSomethingChanged = true;

				strBackgroundSymmetry = nv3.Params.Amplitude;
				if(strBackgroundSymmetry == "")
					strBackgroundSymmetry = "uncertain";

				continuity = nv3.Params.Character;
				if(continuity == "")
					continuity = "non-specified";

				strBackgroundMAmplitude = nv3.Params.Laterality;
				strBackgroundMSymmetry = nv3.Params.Location;
			}

			strLateralLocation = (strBackgroundMAmplitude.Trim() + " " + strBackgroundMSymmetry.Trim()).Trim();
			if(bSomethingChanged)
			{
				strBackground += (" A third type of normal variant presented as " + continuity.Trim()
					+ " as " + strBackgroundContinuity.Trim()
					+ " and with " + strBackgroundSymmetry.Trim() + " magnitude.");
				if(strLateralLocation != "")
					strBackground += " The third normal variant, " + continuity.Trim()
						+ " was located at " + strLateralLocation + " regions.";
			}

			// The paragraph is written once, after all three slots, and only if at least one slot
			// added text.
			if(strBackground != "")
				Findings += "Normal Variants: " + strBackground + cf_DoubleLineBreak;


			//
			//	Focal Slowing
			//
			strBackground = "";
			bSomethingChanged = false;

			// The three focal slowing slots share one strBackground in the same way as the normal
			// variants. It is cleared only before slot 1.
			myEd = editors.EditorByType(typeof(EditorFocalSlow), NodeType.Leaf, 1, true);
			EditorFocalSlow fs1 = myEd as EditorFocalSlow;
			if(fs1 != null)
			{
				if(fs1.Params != null)
				{
					// A slot counts only when Amount is non-empty and not "none". Slot 1 keeps
					// Duration as entered, so an empty duration leaves out its closing sentence.
					strBackgroundContinuity = fs1.Params.Amount;
					if(strBackgroundContinuity == "")
						strBackgroundContinuity = "unknown";
					else if(strBackgroundContinuity.Trim() != "none")
						bSomethingChanged = true;

					strBackgroundSymmetry = fs1.Params.Amplitude;
					if(strBackgroundSymmetry == "")
						strBackgroundSymmetry = "unspecified";

					strBackgroundMAmplitude = fs1.Params.Laterality;
					strBackgroundMSymmetry = fs1.Params.Location;

					strBackgroundMContinuity = fs1.Params.Duration;
				}
			}

			strLateralLocation = (strBackgroundMAmplitude.Trim() + " " + strBackgroundMSymmetry.Trim()).Trim();
			if(bSomethingChanged)
			{
				strBackground += " A " + strBackgroundContinuity.Trim()
					+ " amount of " + strBackgroundSymmetry.Trim()
					+ " amplitude focal slowing";
				// With a region the wording is "was visible over <region> regions"; without one it
				// becomes "present". Either way, the period follows.
				if(strLateralLocation != "")
					strBackground += " was visible over " + strLateralLocation + " regions";
				else
					strBackground += " present";
				strBackground += ".";
				if(strBackgroundMContinuity != "")
					strBackground += " The focal slowing was " + strBackgroundMContinuity.Trim() + ".";
			}


			//
			//	Focal Slowing 2
			//
			bSomethingChanged = false;

			myEd = editors.EditorByType(typeof(EditorFocalSlow), NodeType.Leaf, 2, true);
			EditorFocalSlow fs2 = myEd as EditorFocalSlow;
			if(fs2 != null)
			{
				if(fs2.Params != null)
				{
					strBackgroundContinuity = fs2.Params.Amount;
					if(strBackgroundContinuity == "")
						strBackgroundContinuity = "unspecified";
					else if(strBackgroundContinuity.Trim() != "none")
						bSomethingChanged = true;

					strBackgroundSymmetry = fs2.Params.Amplitude;
					if(strBackgroundSymmetry == "")
						strBackgroundSymmetry = "undetailed";

					strBackgroundMAmplitude = fs2.Params.Laterality;
					strBackgroundMSymmetry = fs2.Params.Location;

					// Unlike slots 1 and 3, slot 2 turns an empty duration into "unenumerated".
					// The slot-2 sentence therefore always ends with a timing clause when it is
					// written.
					strBackgroundMContinuity = fs2.Params.Duration;
					if(strBackgroundMContinuity == "")
						strBackgroundMContinuity = "unenumerated";
				}
			}

			strLateralLocation = (strBackgroundMAmplitude.Trim() + " " + strBackgroundMSymmetry.Trim()).Trim();
			if(bSomethingChanged)
			{
				// Example: amount "small", amplitude "low", region "left temporal" and empty
				// duration give " Another region with a small amount of low voltage focal slowing
				// was evident over left temporal areas, appearing with unenumerated timing."
				strBackground += " Another region with a " + strBackgroundContinuity.Trim()
					+ " amount of " + strBackgroundSymmetry.Trim()
					+ " voltage focal slowing was evident";
				if(strLateralLocation != "")
					strBackground += " over " + strLateralLocation + " areas";
				if(strBackgroundMContinuity != "")
					strBackground += ", appearing with " + strBackgroundMContinuity.Trim() + " timing.";
				else
					strBackground += ".";
			}


			//
			//	Focal Slowing 3
			//
			bSomethingChanged = false;

			myEd = editors.EditorByType(typeof(EditorFocalSlow), NodeType.Leaf, 3, true);
			EditorFocalSlow fs3 = myEd as EditorFocalSlow;
			if(fs3 != null)
			{
				if(fs3.Params != null)
				{
					strBackgroundContinuity = fs3.Params.Amount;
					if(strBackgroundContinuity == "")
						strBackgroundContinuity = "unknown";
					else if(strBackgroundContinuity.Trim() != "none")
						bSomethingChanged = true;

					strBackgroundSymmetry = fs3.Params.Amplitude;
					if(strBackgroundSymmetry == "")
						strBackgroundSymmetry = "unspecified";

					strBackgroundMAmplitude = fs3.Params.Laterality;
					strBackgroundMSymmetry = fs3.Params.Location;

					strBackgroundMContinuity = fs3.Params.Duration;
				}
			}

			strLateralLocation = (strBackgroundMAmplitude.Trim() + " " + strBackgroundMSymmetry.Trim()).Trim();
			if(bSomethingChanged)
			{
				strBackground += " Additionally, focal slowing in " + strBackgroundContinuity.Trim()
					+ " amount, with " + strBackgroundSymmetry.Trim() + " amplitude";
				// Slot 3 says "occurred in <region> areas", or "was found" when no region was
				// given.
				if(strLateralLocation != "")
					strBackground += " occurred in " + strLateralLocation + " areas";
				else
					strBackground += " was found";
				// A duration adds ", appearing in <duration> stretches."; without one the sentence
				// simply closes with a period.
				if(strBackgroundMContinuity != "")
					strBackground += ", appearing in " + strBackgroundMContinuity.Trim() + " stretches.";
				else
					strBackground += ".";
			}


			//
			//	Focal Slowing
			if(strBackground != "")
				Findings += "Focal Slowing:" + strBackground + cf_DoubleLineBreak;

			//
			//	Spikes
			//
			strBackground = "";
			bSomethingChanged = false;

			// A spike slot opens only on Amount. Character falls back to "patterns unknown", so a
			// written spike sentence always includes a character text.
			myEd = editors.EditorByType(typeof(EditorSpikes), NodeType.Leaf, 1, true);
			EditorSpikes sp1 = myEd as EditorSpikes;
			if(sp1 != null)
			{
				strBackgroundContinuity = sp1.Params.Amount;
				if(strBackgroundContinuity == "")
					strBackgroundContinuity = "unspecified amounts of";
				else if(strBackgroundContinuity.Trim() != "none")
					bSomethingChanged = true;

				strBackgroundSymmetry = sp1.Params.Amplitude;
				if(strBackgroundSymmetry == "")
					strBackgroundSymmetry = "unspecified";

				strBackgroundMContinuity = sp1.Params.Character;
				if(strBackgroundMContinuity == "")
					strBackgroundMContinuity = "patterns unknown";

				strBackgroundMAmplitude = sp1.Params.Laterality;
				strBackgroundMSymmetry = sp1.Params.Location;
			}

			strLateralLocation = (strBackgroundMAmplitude.Trim() + " " + strBackgroundMSymmetry.Trim()).Trim();
			if(bSomethingChanged)
			{
				// Example: amount "small amounts", amplitude "low", character "sharp waves" and
				// region "left temporal" give " Interictal spiking, in the form of small amounts
				// of low voltage sharp waves occurred in left temporal electrodes."
				strBackground += " Interictal spiking, in the form of " + strBackgroundContinuity.Trim()
					+ " of " + strBackgroundSymmetry.Trim() + " voltage";
				if(strBackgroundMContinuity != "")
					strBackground += " " + strBackgroundMContinuity.Trim();
				if(strLateralLocation != "")
					strBackground += " occurred in " + strLateralLocation + " electrodes.";
				else
					strBackground += ".";
			}


			//
			//	Spikes 2
			//
			bSomethingChanged = false;

			myEd = editors.EditorByType(typeof(EditorSpikes), NodeType.Leaf, 2, true);
			EditorSpikes sp2 = myEd as EditorSpikes;
			if(sp2 != null)
			{
				strBackgroundContinuity = sp2.Params.Amount;
				if(strBackgroundContinuity == "")
					strBackgroundContinuity = "unspecified amounts";
				else if(strBackgroundContinuity.Trim() != "none")
					bSomethingChanged = true;

				strBackgroundSymmetry = sp2.Params.Amplitude;
				if(strBackgroundSymmetry == "")
					strBackgroundSymmetry = "unspecified";

				strBackgroundMContinuity = sp2.Params.Character;
				if(strBackgroundMContinuity == "")
					strBackgroundMContinuity = "patterns unknown";

				strBackgroundMAmplitude = sp2.Params.Laterality;
				strBackgroundMSymmetry = sp2.Params.Location;
			}

			strLateralLocation = (strBackgroundMAmplitude.Trim() + " " + strBackgroundMSymmetry.Trim()).Trim();
			if(bSomethingChanged)
			{
				// Slot 2 uses "amplitude" where slot 1 says "voltage", and "zones" in place of
				// "electrodes".
				strBackground += " A second type of interictal spiking, was seen as " + strBackgroundContinuity.Trim()
					+ " of " + strBackgroundSymmetry.Trim() + " amplitude";
				if(strBackgroundMContinuity != "")
					strBackground += " " + strBackgroundMContinuity.Trim();
				if(strLateralLocation != "")
					strBackground += " evident over " + strLateralLocation + " zones.";
				else
					strBackground += ".";
			}


			//
			//	Spikes 3
			//
			bSomethingChanged = false;

			myEd = editors.EditorByType(typeof(EditorSpikes), NodeType.Leaf, 3, true);
			EditorSpikes sp3 = myEd as EditorSpikes;
			if(sp3 != null)
			{
				strBackgroundContinuity = sp3.Params.Amount;
				if(strBackgroundContinuity == "")
					strBackgroundContinuity = "unspecified amounts of";
				else if(strBackgroundContinuity.Trim() != "none")
					bSomethingChanged = true;

				strBackgroundSymmetry = sp3.Params.Amplitude;
				if(strBackgroundSymmetry == "")
					strBackgroundSymmetry = "unspecified";

				strBackgroundMContinuity = sp3.Params.Character;
				if(strBackgroundMContinuity == "")
					strBackgroundMContinuity = "patterns unknown";

				strBackgroundMAmplitude = sp3.Params.Laterality;
				strBackgroundMSymmetry = sp3.Params.Location;
			}

			strLateralLocation = (strBackgroundMAmplitude.Trim() + " " + strBackgroundMSymmetry.Trim()).Trim();
			if(bSomethingChanged)
			{
				// Slot 3 inserts its character without trimming, unlike slots 1 and 2.
				strBackground += " Yet a third variety of spiking, presented as " + strBackgroundContinuity.Trim()
					+ " with " + strBackgroundSymmetry.Trim() + " amplitude";
				if(strBackgroundMContinuity != "")
					strBackground += " " + strBackgroundMContinuity;
				if(strLateralLocation != "")
					strBackground += " manifest in the region of " + strLateralLocation + " electrodes.";
				else
					strBackground += ".";
			}

			//
			//	Spikes
			//
			if(strBackground != "")
				Findings += "Spikes:" + strBackground + cf_DoubleLineBreak;

			//
			//	Seizures
			//
			strBackground = "";
			bSomethingChanged = false;

			// Seizure slots open on the same Amount rule. Character defaults to "seizure
			// patterns", so the sentence reads "... a <amount> amount of seizure patterns".
			myEd = editors.EditorByType(typeof(EditorSeizures), NodeType.Leaf, 1, true);
			EditorSeizures seiz1 = myEd as EditorSeizures;
			if(seiz1 != null)
			{
				strBackgroundContinuity = seiz1.Params.Amount;
				if(strBackgroundContinuity == "")
					strBackgroundContinuity = "unspecified";
				else if(strBackgroundContinuity.Trim() != "none")
					bSomethingChanged = true;

				strBackgroundMContinuity = seiz1.Params.Character;
				if(strBackgroundMContinuity == "")
					strBackgroundMContinuity = "seizure patterns";

				strBackgroundMAmplitude = seiz1.Params.Laterality;
				strBackgroundMSymmetry = seiz1.Params.Location;
			}

			strLateralLocation = (strBackgroundMAmplitude.Trim() + " " + strBackgroundMSymmetry.Trim()).Trim();
			if(bSomethingChanged)
			{
				// Example: amount "isolated", empty character and region "right frontal" give "
				// EEG Ictal (seizure) activity, presented as a isolated amount of seizure patterns
				// in the region of right frontal zones."
				strBackground += " EEG Ictal (seizure) activity, presented as a " + strBackgroundContinuity.Trim()
					+ " amount of " + strBackgroundMContinuity.Trim();
				if(strLateralLocation != "")
					strBackground += " in the region of " + strLateralLocation + " zones";
				strBackground += ".";
			}


			//
			//	Seizures 2
			//
			bSomethingChanged = false;

			myEd = editors.EditorByType(typeof(EditorSeizures), NodeType.Leaf, 2, true);
			EditorSeizures seiz2 = myEd as EditorSeizures;
			if(seiz2 != null)
			{
				strBackgroundContinuity = seiz2.Params.Amount;
				if(strBackgroundContinuity == "")
					strBackgroundContinuity = "unspecified";
				else if(strBackgroundContinuity.Trim() != "none")
					bSomethingChanged = true;

				strBackgroundMContinuity = seiz2.Params.Character;
				if(strBackgroundMContinuity == "")
					strBackgroundMContinuity = "seizure patterns";

				strBackgroundMAmplitude = seiz2.Params.Laterality;
				strBackgroundMSymmetry = seiz2.Params.Location;
			}

			strLateralLocation = (strBackgroundMAmplitude.Trim() + " " + strBackgroundMSymmetry.Trim()).Trim();
			if(bSomethingChanged)
			{
				strBackground += " A second type of EEG ictal event occurred as " + strBackgroundContinuity.Trim()
					+ " amount of " + strBackgroundMContinuity.Trim();
				// Slots 2 and 3 word the region as "near ... regions" and "near ... electrodes".
				if(strLateralLocation != "")
					strBackground += " near " + strLateralLocation + " regions";
				strBackground += ".";
			}


			//
			//	Seizures 3
			//
			bSomethingChanged = false;

			myEd = editors.EditorByType(typeof(EditorSeizures), NodeType.Leaf, 3, true);
			EditorSeizures seiz3 = myEd as EditorSeizures;
			if(seiz3 != null)
			{
				strBackgroundContinuity = seiz3.Params.Amount;
				if(strBackgroundContinuity == "")
					strBackgroundContinuity = "unspecified";
				else if(strBackgroundContinuity.Trim() != "none")
					bSomethingChanged = true;

				strBackgroundMContinuity = seiz3.Params.Character;
				if(strBackgroundMContinuity == "")
					strBackgroundMContinuity = "seizure patterns";

				strBackgroundMAmplitude = seiz3.Params.Laterality;
				strBackgroundMSymmetry = seiz3.Params.Location;
			}

			strLateralLocation = (strBackgroundMAmplitude.Trim() + " " + strBackgroundMSymmetry.Trim()).Trim();
			if(bSomethingChanged)
			{
				strBackground += " A third seizure pattern in the EEG was seen as a " + strBackgroundContinuity.Trim()
					+ " amount of " + strBackgroundMContinuity.Trim();
				if(strLateralLocation != "")
					strBackground += " near " + strLateralLocation + " electrodes";
				strBackground += ".";
			}
			//
			//	Seizures
			//
			if(strBackground != "")
				Findings += "Seizures:" + strBackground + cf_DoubleLineBreak;

			//
			//	Photic Stimulation
			//
			strBackground = "";
			bSomethingChanged = false;
			// The photic section opens only when the trimmed Amount is exactly "done". Any other
			// value, an empty one included, leaves the paragraph out.
			myEd = editors.EditorByType(typeof(EditorPhotic), NodeType.Leaf);
			EditorPhotic ph = myEd as EditorPhotic;
			if(ph != null)
			{
				strBackgroundContinuity = ph.Params.Amount;
				if(strBackgroundContinuity == "")
					strBackgroundContinuity = "uniluminated";
				else if(strBackgroundContinuity.Trim() == "done")
					bSomethingChanged = true;

				strBackgroundMContinuity = ph.Params.Character;
				if(strBackgroundMContinuity == "")
					strBackgroundMContinuity = "undescribed";

				strBackgroundSymmetry = ph.Params.Amplitude;
				if(strBackgroundSymmetry == "")
					strBackgroundSymmetry = "unspecified";

				strBackgroundMAmplitude = ph.Params.Laterality;
				strBackgroundMSymmetry = ph.Params.Location;
			}

			strLateralLocation = (strBackgroundMAmplitude.Trim() + " " + strBackgroundMSymmetry.Trim()).Trim();
			if(bSomethingChanged)
			{
				// Three outcomes are possible. A "no significant response" character gives the
				// no-response sentence. A character or amplitude still holding its placeholder
				// gives only "Photic stimulation was done.". Otherwise the full sentence is
				// written, with the region when there is one.
				if(strBackgroundMContinuity != "no significant response")
				{
					if(strBackgroundMContinuity != "undescribed" && strBackgroundSymmetry != "unspecified")
					{
						// Example: character "spikes posteriorly", amplitude "low" and no region
						// give "Photic Stimulation: Intermittent photic stimulation resulted in
						// spikes posteriorly of low amplitude."
						strBackground += "Photic Stimulation: Intermittent photic stimulation resulted in "
							+ strBackgroundMContinuity.Trim() + " of " + strBackgroundSymmetry.Trim() + " amplitude";
						if(strLateralLocation != "")
							strBackground += ", in the region of " + strLateralLocation + " areas";
						strBackground += ".";
					}
					else strBackground += "Photic stimulation was done.";
				}
				else strBackground += "Intermittent photic stimulation resulted in no significant response.";
			}

			// These sentences carry their own label or none, so no label is added here.
			if(strBackground != "")
				Findings += strBackground + cf_DoubleLineBreak;


			//
			//	Hyperventilation
			//
			strBackground = "";
			bSomethingChanged = false;
			// Hyperventilation follows the photic pattern. Amount must be "done", and a Character
			// of "no" gives the no-major-response sentence.
			myEd = editors.EditorByType(typeof(EditorHyperventilation), NodeType.Leaf);
			EditorHyperventilation hyperv = myEd as EditorHyperventilation;
			if(hyperv != null)
			{
				strBackgroundContinuity = hyperv.Params.Amount;
				if(strBackgroundContinuity == "")
					strBackgroundContinuity = "unknown";
				else if(strBackgroundContinuity.Trim() == "done")
					bSomethingChanged = true;

				strBackgroundMContinuity = hyperv.Params.Character;
				if(strBackgroundMContinuity == "")
					strBackgroundMContinuity = "uncertain";

				strBackgroundSymmetry = hyperv.Params.Amplitude;
				if(strBackgroundSymmetry == "")
					strBackgroundSymmetry = "unspecified";

				strBackgroundMAmplitude = hyperv.Params.Laterality;
				strBackgroundMSymmetry = hyperv.Params.Location;
			}

			strLateralLocation = (strBackgroundMAmplitude.Trim() + " " + strBackgroundMSymmetry.Trim()).Trim();
			if(bSomethingChanged)
			{
				// Empty character and amplitude become "uncertain" and "unspecified" above. Either
				// placeholder reduces the text to "Hyperventilation was done."
				if(strBackgroundMContinuity != "no")
				{
					if(strBackgroundMContinuity != "uncertain" && strBackgroundSymmetry != "unspecified")
					{
						strBackground += "Hyperventilation: Hyperventilation induced " + strBackgroundMContinuity.Trim()
							+ " of " + strBackgroundSymmetry.Trim() + " amplitude";
						if(strLateralLocation != "")
							strBackground += ", in the region of " + strLateralLocation + " areas";
						strBackground += ".";
					}
					else strBackground += "Hyperventilation was done.";
				}
				else strBackground += "Hyperventilation produced no major response.";
			}
			if(strBackground != "")
				Findings += strBackground + cf_DoubleLineBreak;

			//
			//	Sleep
			//
			strBackground = "";
			bSomethingChanged = false;
			myEd = editors.EditorByType(typeof(EditorSleep), NodeType.Leaf);
			EditorSleep sl = myEd as EditorSleep;
			bool sleepPresent = false;
			bool drowsinessPresent = false;
			if(sl != null)
			{
				if(sl.Params != null)
				{
					// Both flags stay false when there is no sleep editor or no params, which
					// leads to "Sleep was not recorded."
					sleepPresent = sl.Params.SleepPresent;
					drowsinessPresent = sl.Params.DrowsinessPresent;
				}
			}
			// Drowsiness is reported only when sleep is absent. When sleep is present, the feature
			// list is written and drowsiness is not mentioned.
			if(!sleepPresent && drowsinessPresent != false)
				strBackground += "patterns of drowsiness. ";
			else if(sleepPresent)
			{
				// The sleep editor and its params are used directly here, because sleepPresent can
				// only be true when both were found above.
				if(sl.Params.CentralSlow)
					strBackground += "central slowing, ";
				if(sl.Params.VertexWaves)
					strBackground += "vertex waves, ";
				if(sl.Params.VertexWavesDecreasedL)
					strBackground += "decreased left vertex waves, ";
				if(sl.Params.VertexWavesDecreasedR)
					strBackground += "decreased right vertex waves, ";
				if(sl.Params.VertexWavesShifting)
					strBackground += "shifting vertex waves, ";
				if(sl.Params.KComplexes)
					strBackground += "K-complexes, ";
				if(sl.Params.Spindles)
					strBackground += "symmetrical 12-14/sec spindles, ";
				if(sl.Params.POSTs)
					strBackground += "positive occipital sharp transients of sleep (POSTs), ";
				if(sl.Params.SpindlesL)
					strBackground += "spindles left greater than right, ";
				if(sl.Params.SpindlesR)
					strBackground += "asymmetric spindles right greater than left, ";
				if(sl.Params.SpindlesShifting)
					strBackground += "spindles with shifting asymmetries, ";
				if(sl.Params.Hypnogogic)
					strBackground += "hypnogogic hypersynchrony, ";
				if(sl.Params.Hypnopompic)
					strBackground += "hypnopompic hypersynchrony, ";
				if(sl.Params.DeltaBrushes)
					strBackground += "delta brushes (ripples of prematurity), ";
				if(sl.Params.AbnormalCycling)
					strBackground += "abnormal sleep cycling, ";
				if(sl.Params.TraceAlternant)
					strBackground += "trace alternant (normal quiet sleep of the newborn), ";
				if(sl.Params.ActiveSleep)
					strBackground += "active sleep or normal rapid eye movement (REM) sleep of the newborn, ";
				if(sl.Params.TraceDiscontinu)
					strBackground += "trace discontinu - a normal discontinuous voltage pattern during sleep of the very premature infant, ";
				if(sl.Params.Dysmature)
					strBackground += "dysmature sleep patterns for presumed gestational age, ";

				// Every feature ends in ", ", so the trailing comma and space are cut before the
				// closing period. Example: vertex waves, K-complexes and spindles give "vertex
				// waves, K-complexes, symmetrical 12-14/sec spindles. ".
				char[] toTrim = new char[]{ ',', ' ' };
				strBackground = strBackground.TrimEnd(toTrim);
				strBackground += ". ";

				//replace the last comma with "and"
				int nLastComma = strBackground.LastIndexOf(',');
				// The final comma becomes " and". The example above turns into "vertex waves,
				// K-complexes and symmetrical 12-14/sec spindles. ". With a single feature there
				// is no comma and nothing changes.
				if(nLastComma > -1)
				{
					string strFirstPart = strBackground.Substring(0, nLastComma);
					string strLastPart = strBackground.Substring(nLastComma + 1, strBackground.Length - nLastComma - 1);
					strBackground = strFirstPart + " and" + strLastPart;
				}
			}
			// The sleep part always adds a sentence, one way or the other, so the findings are
			// never empty when this method returns.
			if(strBackground != "")
				Findings += "Sleep features included: " + strBackground;
			else Findings += "Sleep was not recorded.";

			// Trimming drops the trailing space after the sleep text, and any leading space,
			// before one double break closes the findings.
			Findings = Findings.Trim() + cf_DoubleLineBreak; 

			// True when the new findings differ from the archived findings once both are trimmed
			// of s_CharsToTrim.
			return ((Findings.Trim(s_CharsToTrim) != FindingsArchived.Trim(s_CharsToTrim)));
		}

		/// <summary>
		/// Scores every editor into a badness total and builds "&lt;degree&gt;[ (score=N)][ because
		/// of &lt;list&gt;]." Each section adds its editor's badness parameter for choices treated
		/// as abnormal, and some of those are scaled down by the patient's age in years. Each
		/// section also contributes a fragment that starts with ", ". A section's fragment is
		/// dropped whenever its score ends up zero.
		/// </summary>
		public bool GenerateConclusion()
		{
			Conclusion = "";

			//
			//make sure that the Age is updated even if it came to the Editor after the first Age calculation
			//
			double age = m_EegReport.EditorID.Params.Age.ToYears();

			//slowing of the background rhythms
			bool bSomePresent = false;
			int nTemp = 0;
			// m_Badness is cleared here and set to the full sum near the end. The age tests below
			// use 0 < age, so an age of 0 gets none of the age reductions and scores at full
			// weight.
			m_Badness = 0;

			//conclusion
			string strDegree = "";
			string strConclusion = "";

			//background
			int diffuseBadness = 0;
			// Collects the background fragments for amplitude, symmetry and continuity, each one
			// prefixed with ", ".
			string diffuseAbnormalities = "";
			string strAmplitude, strSymmetry, strContinuity;
			strAmplitude = strSymmetry = strContinuity = "";
			bool bNoWaking = false;
			TasksArray tasks = m_EegReport.TasksArray;
			EditorsArray editors = tasks;
			EditorImpl myEd = null;
			myEd = editors.EditorByType(typeof(EditorBackground), NodeType.Leaf);
			EditorBackground bkg = myEd as EditorBackground;
			if(bkg != null)
			{
				strAmplitude = bkg.Params.Amplitude;
				strSymmetry = bkg.Params.Symmetry;
				strContinuity = bkg.Params.Continuity;
				bNoWaking = bkg.Params.NoWakingEEG;
			}

			//amplitude
			switch(strAmplitude)
			{
				// If no background editor exists, the values stay empty and the default branches
				// add nothing.
				case "flat amplitude":
				{
					// The named cases read the background params directly. They can only match
					// when the background editor was found, because the strings start empty.
					diffuseBadness += bkg.Params.AmplitudeParam.Badness;
					diffuseAbnormalities += ", flat amplitude";
					break;
				}
				case "almost flat amplitude":
				{
					diffuseBadness += bkg.Params.AmplitudeParam.Badness;
					diffuseAbnormalities += ", almost flat amplitude";
					break;
				}
				case "very low amplitude":
				{
					diffuseBadness += bkg.Params.AmplitudeParam.Badness;
					diffuseAbnormalities += ", very low amplitude";
					break;
				}
				case "very high amplitude":
				{
					diffuseBadness += bkg.Params.AmplitudeParam.Badness;
					diffuseAbnormalities += ", very high amplitude";
					break;
				}
				case "hypsarrhythmia":
				{
					diffuseBadness += bkg.Params.AmplitudeParam.Badness;
					diffuseAbnormalities += ", hypsarrhythmia";
					break;
				}
				// These amplitudes are treated as normal and add nothing, whatever their badness
				// parameter holds.
				case "low amplitude": break;
				case "low-normal amplitude": break;
				case "normal amplitude": break;
				case "high-normal amplitude": break;
				case "high amplitude": break;
				default:
				{
					nTemp = (bkg != null) ? bkg.Params.AmplitudeParam.Badness : 0;
					// An unlisted value counts only when its badness parameter is non-zero, and
					// the raw amplitude text then becomes the fragment.
					if(nTemp != 0)
					{
						diffuseBadness += nTemp;
						diffuseAbnormalities += ", " + strAmplitude;
					}
					break;
				}
			}

			//symmetry
			switch(strSymmetry)
			{
				case "asymmetry with left lower than right":
				{
					diffuseBadness += bkg.Params.SymmetryParam.Badness;
					diffuseAbnormalities += ", asymmetry with left lower than right";
					break;
				}
				case "asymmetry with right lower than left":
				{
					diffuseBadness += bkg.Params.SymmetryParam.Badness;
					diffuseAbnormalities += ", asymmetry with right lower than left";
					break;
				}
				case "asymmetry in multiple regions":
				{
					diffuseBadness += bkg.Params.SymmetryParam.Badness;
					diffuseAbnormalities += ", asymmetry in multiple regions";
					break;
				}
				// Plain symmetry and the two breach-rhythm asymmetries add nothing.
				case "symmetry": break;
				case "asymmetry because of breach rhythm, higher on the left": break;
				case "asymmetry because of breach rhythm, higher on the right": break;
				default:
				{
					nTemp = (bkg != null) ? bkg.Params.SymmetryParam.Badness : 0;
					if(nTemp != 0)
					{
						diffuseBadness += nTemp;
						diffuseAbnormalities += ", " + strSymmetry;
					}
					break;
				}
			}

			//continuity
			switch(strContinuity)
			{
				// "continuous" and "trace alternant" add nothing. The three flattening and
				// suppression patterns add their continuity badness.
				case "continuous": break;
				case "trace alternant": break;
				case "brief periods of flattening":
				{
					diffuseBadness += bkg.Params.ContinuityParam.Badness;
					diffuseAbnormalities += ", brief periods of flattening";
					break;
				}
				case "brief burst suppression":
				{
					diffuseBadness += bkg.Params.ContinuityParam.Badness;
					diffuseAbnormalities += ", brief burst suppression";
					break;
				}
				case "extensive burst suppression":
				{
					diffuseBadness += bkg.Params.ContinuityParam.Badness;
					diffuseAbnormalities += ", extensive burst suppression";
					break;
				}
				default:	//!trivial options
				{
					nTemp = (bkg != null) ? bkg.Params.ContinuityParam.Badness : 0;
					if(nTemp != 0)
					{
						diffuseBadness += nTemp;
						diffuseAbnormalities += ", " + strContinuity;
					}
					break;
				}
			}
			// Named cases add their parameter even when it is zero, so a zero total clears any
			// fragments. Example: "flat amplitude" with badness 0 leaves diffuseAbnormalities
			// empty, while badness 40 keeps ", flat amplitude".
			if(diffuseBadness == 0) diffuseAbnormalities = "";

			//
			//	Alpha
			//
			int nAlphaBadness = 0;
			string strAlphaComment = "";
			strAmplitude = "";
			string strFrequency = "";
			string strLaterality = "";
			myEd = editors.EditorByType(typeof(EditorAlpha), NodeType.Leaf);
			EditorAlpha alph = myEd as EditorAlpha;
			if(alph != null)
			{
				if(alph.Params != null)
				{
					strAmplitude = alph.Params.Amplitude;
					strFrequency = alph.Params.Frequency;
					strLaterality = alph.Params.Laterality;
				}
			}
			// Any non-empty alpha amplitude adds its badness. The params are reachable here
			// because strAmplitude is filled only when both the editor and its params exist.
			if(strAmplitude != "")
			{
				nAlphaBadness += alph.Params.AmplitudeParam.Badness;
				strAlphaComment += ", " + strAmplitude;
			}
			// A zero alpha score drops the amplitude fragment.
			if(nAlphaBadness == 0) strAlphaComment = "";

			//
			//	hz stuff
			//
			int nFrequencyBadness = 0;
			// Frequency adds no text of its own. Its badness feeds only the total and, when
			// positive, the slowing phrase. Slow bands are excused or cut at young ages using
			// integer division. Example: "5-6" with badness 30 gives 0 at age 6, 30/5 = 6 at age
			// 7, and 30/2 = 15 at age 9.
			switch(strFrequency.Trim())
			{
				// For "3-4" and "3-5", ages up to 1 give 0, ages up to 2 divide by 10, up to 3 by
				// 6 and up to 5 by 3. Older ages keep the full value. Example: badness 20 gives 2
				// at age 1.5 and 6 at age 4.
				case "3-4":
				{
					nFrequencyBadness += alph.Params.FrequencyParam.Badness;
					if(0d < age && age <= 1d) nFrequencyBadness = 0;
					if(1d < age && age <= 2d) nFrequencyBadness /= 10;
					if(2d < age && age <= 3d) nFrequencyBadness /= 6;
					if(3d < age && age <= 5d) nFrequencyBadness /= 3;
					break;
				}
				case "3-5":
				{
					nFrequencyBadness += alph.Params.FrequencyParam.Badness;
					if(0d < age && age <= 1d) nFrequencyBadness = 0;
					if(1d < age && age <= 2d) nFrequencyBadness /= 10;
					if(2d < age && age <= 3d) nFrequencyBadness /= 6;
					if(3d < age && age <= 5d) nFrequencyBadness /= 3;
					break;
				}
				// For "4-5" and "4-6" the value is zero up to age 3 and a fifth up to age 5.
				// Beyond that it counts in full.
				case "4-5":
				{
					nFrequencyBadness += alph.Params.FrequencyParam.Badness;
					if(0d < age && age <= 3d) nFrequencyBadness = 0;
					if(3d < age && age <= 5d) nFrequencyBadness /= 5;
					break;
				}
				case "4-6":
				{
					nFrequencyBadness += alph.Params.FrequencyParam.Badness;
					if(0d < age && age <= 3d) nFrequencyBadness = 0;
					if(3d < age && age <= 5d) nFrequencyBadness /= 5;
					break;
				}
				case "5-6":
				{
					nFrequencyBadness += alph.Params.FrequencyParam.Badness;
					if(0d < age && age <= 6d) nFrequencyBadness = 0;
					if(6d < age && age <= 8d) nFrequencyBadness /= 5;
					if(8d < age) nFrequencyBadness /= 2;
					break;
				}
				// For "6-7", "6-8" and "7-8" the value is zero up to age 7 and halved up to age
				// 10. Beyond that it counts in full.
				case "6-7":
				{
					nFrequencyBadness += alph.Params.FrequencyParam.Badness;
					if(0d < age && age <= 7d) nFrequencyBadness = 0;
					if(7d < age && age <= 10d) nFrequencyBadness /= 2;
					break;
				}
				case "6-8":
				{
					nFrequencyBadness += alph.Params.FrequencyParam.Badness;
					if(0d < age && age <= 7d) nFrequencyBadness = 0;
					if(7d < age && age <= 10d) nFrequencyBadness /= 2;
					break;
				}
				case "7-8":
				{
					nFrequencyBadness += alph.Params.FrequencyParam.Badness;
					if(0d < age && age <= 7d) nFrequencyBadness = 0;
					if(7d < age && age <= 10d) nFrequencyBadness /= 2;
					break;
				}
				default:
				{
					// Other frequencies add their badness without age scaling. A missing alpha
					// editor or missing params gives 0.
					nTemp = (alph != null && alph.Params != null) ? alph.Params.FrequencyParam.Badness : 0;
					if(nTemp != 0)
						nFrequencyBadness += nTemp;
					break;
				}
			}

			//laterality
			int nLateralityBadness = 0;
			string strLateralityComment = "";
			// Laterality adds badness and a fragment but does not set bSomePresent on its own.
			if(strLaterality != "")
			{
				nLateralityBadness += alph.Params.LateralityParam.Badness;
				strLateralityComment += ", " + strLaterality;
			}
			if(nLateralityBadness == 0) strLateralityComment = "";
			// Only frequency, theta, delta and the spectrum total set bSomePresent. The flag
			// becomes one ", slowing of the background rhythms" fragment, however many of them
			// scored.
			if(nFrequencyBadness > 0)
				bSomePresent = true;

			//
			//	beta, theta, delta
			//
			int nBetaBadness = 0;
			int nThetaBadness = 0;
			int nDeltaBadness = 0;
			string strBeta, strTheta, strDelta, strSpecial;
			strBeta = strTheta = strDelta = strSpecial = "";
			myEd = editors.EditorByType(typeof(EditorSpectrum), NodeType.Leaf);
			EditorSpectrum spec = myEd as EditorSpectrum;
			if(spec != null)
			{
				// Without a spectrum editor these strings stay empty. The named cases below, which
				// read the spectrum params directly, can then never match, and the default
				// branches fall back to 0.
				strBeta = spec.Params.Beta;
				strTheta = spec.Params.Theta;
				strDelta = spec.Params.Delta;
				strSpecial = spec.Params.SpecialSlowForms;
			}
			// A waking record's spectrum is scored at full weight. For a sleep-only record
			// (bNoWaking) only the worst choices count, at half weight and with stronger age
			// reductions. For example, delta "large" with badness 48 gives 8 at age 6 on this path
			// (48/6) and 4 on the other path (48/12).
			if(!bNoWaking)
			{
				// Beta counts only as "negligible", or as an unlisted value with positive badness.
				// "small", "moderate" and "large" add nothing.
				switch(strBeta.Trim())
				{
					case "small": break;
					case "moderate": break;
					case "large": break;
					case "negligible":
					{
						nBetaBadness += spec.Params.BetaParam.Badness;
						break;
					}
					default:
					{
						nTemp = (spec != null) ? spec.Params.BetaParam.Badness : 0;
						if(nTemp > 0)
							nBetaBadness += nTemp;
						break;
					}
				}

				// Large theta is zeroed for ages above 0 and up to 10, and counts in full beyond
				// that. Example: badness 20 gives 0 at age 8 and 20 at age 12.
				switch(strTheta.Trim())
				{
					case "small": break;
					case "moderate": break;
					case "large":
					{
						nThetaBadness += spec.Params.ThetaParam.Badness;
						if(0d < age && age <= 10d) nThetaBadness = 0;
						break;
					}
					default:
					{
						nTemp = (spec != null) ? spec.Params.ThetaParam.Badness : 0;
						if(nTemp != 0)
							nThetaBadness += nTemp;
						break;
					}
				}
				if(nThetaBadness > 0) bSomePresent = true;

				// Negligible delta counts in full. Small and moderate delta are zeroed up to age
				// 6, quartered up to 12 and halved up to 18. Large delta is zeroed up to 4,
				// divided by 6 up to 8 and by 4 up to 12. Example: moderate delta with badness 20
				// gives 5 at age 10, 10 at age 15 and 20 at age 20.
				switch(strDelta.Trim())
				{
					case "negligible":
					{
						nDeltaBadness += spec.Params.DeltaParam.Badness;
						break;
					}
					case "small":
					{
						nDeltaBadness += spec.Params.DeltaParam.Badness;
						if(0d < age && age <= 6d) nDeltaBadness = 0;
						if(6d < age && age <= 12d) nDeltaBadness /= 4;
						if(12d < age && age <= 18d) nDeltaBadness /= 2;
						break;
					}
					case "moderate":
					{
						nDeltaBadness += spec.Params.DeltaParam.Badness;
						if(0d < age && age <= 6d) nDeltaBadness = 0;
						if(6d < age && age <= 12d) nDeltaBadness /= 4;
						if(12d < age && age <= 18d) nDeltaBadness /= 2;
						break;
					}
					case "large":
					{
						nDeltaBadness += spec.Params.DeltaParam.Badness;
						if(0d < age && age <= 4d) nDeltaBadness = 0;
						if(4d < age && age <= 8d) nDeltaBadness /= 6;
						if(8d < age && age <= 12d) nDeltaBadness /= 4;
						break;
					}
					default:
					{
						nTemp = (spec != null) ? spec.Params.DeltaParam.Badness : 0;
						if(nTemp != 0)
							nDeltaBadness += nTemp;
						break;
					}
				}
				if(nDeltaBadness > 0) bSomePresent = true;
			}
			else
			{
				switch(strBeta.Trim())
				{
					case "negligible":
					{
						// Integer halving: negligible beta with badness 15 adds 7.
						nBetaBadness += spec.Params.BetaParam.Badness / 2;
						break;
					}
					default: break;
				}
				switch(strTheta.Trim())
				{
					case "large":
					{
						nThetaBadness += spec.Params.ThetaParam.Badness / 2;
						if(0d < age && age <= 10d) nThetaBadness = 0;
						break;
					}
					default: break;
				}
				if(nThetaBadness > 0) bSomePresent = true;

				switch(strDelta.Trim())
				{
					case "negligible":
					{
						nDeltaBadness += spec.Params.DeltaParam.Badness / 2;
						break;
					}
					case "small":
					{
						// Small and moderate delta start at half weight and are then divided by 8
						// up to age 12 or by 4 up to age 18. Example: badness 40 at age 10 gives
						// 20/8 = 2.
						nDeltaBadness += spec.Params.DeltaParam.Badness / 2;
						if(0d < age && age <= 6d) nDeltaBadness = 0;
						if(6d < age && age <= 12d) nDeltaBadness /= 8;
						if(12d < age && age <= 18d) nDeltaBadness /= 4;
						break;
					}
					case "moderate":
					{
						nDeltaBadness += spec.Params.DeltaParam.Badness / 2;
						if(0d < age && age <= 6d) nDeltaBadness = 0;
						if(6d < age && age <= 12d) nDeltaBadness /= 8;
						if(12d < age && age <= 18d) nDeltaBadness /= 4;
						break;
					}
					case "large":
					{
						nDeltaBadness += spec.Params.DeltaParam.Badness;
						if(0d < age && age <= 4d) nDeltaBadness = 0;
						if(4d < age && age <= 8d) nDeltaBadness /= 12;
						if(8d < age && age <= 12d) nDeltaBadness /= 8;
						if(12d < age && age <= 18d) nDeltaBadness /= 4;
						break;
					}
					default:
					{
						break;
					}
				}
				if(nDeltaBadness > 0) bSomePresent = true;
			}

			//
			//	special slow forms
			//
			switch(strSpecial.Trim())
			{
				// Special slow forms add to the delta badness after its age scaling. They are
				// therefore not reduced by age, and they count on both the waking and the
				// sleep-only path. The case labels are matched case-sensitively against the
				// trimmed text.
				case "FIRDA":
				{
					nDeltaBadness += spec.Params.SpecialSlowFormsParam.Badness;
					break;
				}
				case "Anterior bradyarrhythmia":
				{
					nDeltaBadness += spec.Params.SpecialSlowFormsParam.Badness;
					break;
				}
				case "Triphasic potentials":
				{
					nDeltaBadness += spec.Params.SpecialSlowFormsParam.Badness;
					break;
				}
				default:
				{
					// Any other non-empty value adds the parameter too. spec is found whenever
					// strSpecial is non-empty.
					if(strSpecial != "")
						nDeltaBadness += spec.Params.SpecialSlowFormsParam.Badness;
					break;
				}
			}

			// A positive spectrum total also sets bSomePresent, so beta or special-form badness
			// alone brings in the slowing phrase.
			int nSpectraBadness = nBetaBadness + nThetaBadness + nDeltaBadness;
			if(nSpectraBadness > 0) bSomePresent = true;

			//
			//	focal slowing
			//
			int nFocalSlowingBadness = 0;
			string strFocalSlowingComment = "";
			// strAmount starts as "none", so a missing editor adds nothing. Laterality and
			// location are read only for an amount other than "none".
			string strAmount = "none";
			string strLocation = "";
			string strArea = "";
			string strCaption = "";
			string strPattern = "";
			strLaterality = "";
			myEd = editors.EditorByType(typeof(EditorFocalSlow), NodeType.Leaf, 1, true);
			EditorFocalSlow FocalSlow = myEd as EditorFocalSlow;
			if(FocalSlow != null)
			{
				if(FocalSlow.Params != null)
				{
					strAmount = FocalSlow.Params.Amount.Trim();
					if(strAmount != "none")
					{
						strLaterality = FocalSlow.Params.Laterality;
						strLocation = FocalSlow.Params.Location;
					}
					// The area joins laterality and location with trimming. "left" and "temporal"
					// become "left temporal", giving ", a small amount of left temporal focal
					// slowing".
					strArea = strLaterality.Trim() + " " + strLocation.Trim();
					strArea = strArea.Trim();
					switch(strAmount)
					{
						case "small":
						{
							nFocalSlowingBadness += FocalSlow.Params.AmountParam.Badness;
							strFocalSlowingComment += ", a small amount of " + strArea + " focal slowing";
							break;
						}
						case "moderate":
						{
							nFocalSlowingBadness += FocalSlow.Params.AmountParam.Badness;
							strFocalSlowingComment += ", a moderate amount of " + strArea + " focal slowing";
							break;
						}
						case "large":
						{
							nFocalSlowingBadness += FocalSlow.Params.AmountParam.Badness;
							strFocalSlowingComment += ", a large amount of " + strArea + " focal slowing";
							break;
						}
						default:
						{
							nTemp = FocalSlow.Params.AmountParam.Badness;
							if(nTemp != 0)
							{
								nFocalSlowingBadness += nTemp;
								strFocalSlowingComment += ", " + strAmount;
							}
							break;
						}
					}
					// A zero slot score drops that slot's fragment.
					if(nFocalSlowingBadness == 0) strFocalSlowingComment = "";
				}
			}

			//
			//	focal slowing 2
			//
			int nFocalSlowingBadness2 = 0;
			string strFocalSlowingComment2 = "";
			strAmount = "none";
			strLaterality = "";
			strLocation = "";
			myEd = editors.EditorByType(typeof(EditorFocalSlow), NodeType.Leaf, 2, true);
			EditorFocalSlow FocalSlow2 = myEd as EditorFocalSlow;
			if(FocalSlow2 != null)
			{
				if(FocalSlow2.Params != null)
				{
					strAmount = FocalSlow2.Params.Amount.Trim();
					if(strAmount != "none")
					{
						strLaterality = FocalSlow2.Params.Laterality;
						strLocation = FocalSlow2.Params.Location;
					}
					strArea = strLaterality.Trim() + " " + strLocation.Trim();
					strArea = strArea.Trim();
					switch(strAmount)
					{
						case "small":
						{
							nFocalSlowingBadness2 += FocalSlow2.Params.AmountParam.Badness;
							strFocalSlowingComment2 += ", a small amount of " + strArea + " focal slowing";
							break;
						}
						case "moderate":
						{
							nFocalSlowingBadness2 += FocalSlow2.Params.AmountParam.Badness;
							strFocalSlowingComment2 += ", a moderate amount of " + strArea + " focal slowing";
							break;
						}
						case "large":
						{
							nFocalSlowingBadness2 += FocalSlow2.Params.AmountParam.Badness;
							strFocalSlowingComment2 += ", a large amount of " + strArea + " focal slowing";
							break;
						}
						default:
						{
							nTemp = FocalSlow2.Params.AmountParam.Badness;
							if(nTemp != 0)
							{
								// In slot 2, unlisted amounts count at half their badness, using
								// integer division (9 gives 4). Slot 3 uses a third and slot 1 the
								// full value.
								nFocalSlowingBadness2 += nTemp / 2;
								strFocalSlowingComment2 += ", " + strAmount;
							}
							break;
						}
					}
					if(nFocalSlowingBadness2 == 0) strFocalSlowingComment2 = "";
				}
			}

			//
			//	focal slowing 3
			//
			int nFocalSlowingBadness3 = 0;
			string strFocalSlowingComment3 = "";
			strAmount = "none";
			strLaterality = "";
			strLocation = "";
			myEd = editors.EditorByType(typeof(EditorFocalSlow), NodeType.Leaf, 3, true);
			EditorFocalSlow FocalSlow3 = myEd as EditorFocalSlow;
			if(FocalSlow3 != null)
			{
				if(FocalSlow3.Params != null)
				{
					strAmount = FocalSlow3.Params.Amount.Trim();
					if(strAmount != "none")
					{
						strLaterality = FocalSlow3.Params.Laterality;
						strLocation = FocalSlow3.Params.Location;
					}
					strArea = strLaterality.Trim() + " " + strLocation.Trim();
					strArea = strArea.Trim();
					switch(strAmount)
					{
						case "small":
						{
							nFocalSlowingBadness3 += FocalSlow3.Params.AmountParam.Badness;
							strFocalSlowingComment3 += ", a small amount of " + strArea + " focal slowing";
							break;
						}
						case "moderate":
						{
							nFocalSlowingBadness3 += FocalSlow3.Params.AmountParam.Badness;
							strFocalSlowingComment3 += ", a moderate amount of " + strArea + " focal slowing";
							break;
						}
						case "large":
						{
							nFocalSlowingBadness3 += FocalSlow3.Params.AmountParam.Badness;
							strFocalSlowingComment3 += ", a large amount of " + strArea + " focal slowing";
							break;
						}
						default:
						{
							nTemp = FocalSlow3.Params.AmountParam.Badness;
							if(nTemp != 0)
							{
								// A third of the badness for unlisted amounts in slot 3: 9 gives
								// 3, while 2 gives 0, and the fragment is then removed by the zero
								// check below.
								nFocalSlowingBadness3 += nTemp / 3;
								strFocalSlowingComment3 += ", " + strAmount;
							}
							break;
						}
					}
					if(nFocalSlowingBadness3 == 0) strFocalSlowingComment3 = "";
				}
			}

			//
			//	Spikes
			//
			int nSpikesBadness = 0;
			string strSpikesComment = "";
			strAmount = "none";
			strLaterality = "";
			strLocation = "";
			strCaption = "";
			myEd = editors.EditorByType(typeof(EditorSpikes), NodeType.Leaf, 1, true);
			EditorSpikes spkes = myEd as EditorSpikes;
			if(spkes != null)
			{
				// A missing character becomes "spikes". The pattern reads like "left temporal
				// spikes", or just "spikes" when there is no region.
				strAmount = spkes.Params.Amount.Trim();
				if(strAmount != "none")
				{
					strLaterality = spkes.Params.Laterality;
					strLocation = spkes.Params.Location;
					strCaption = spkes.Params.Character;
					if(strCaption == "")
						strCaption = "spikes";
				}
				strArea = strLaterality.Trim() + " " + strLocation.Trim();
				strArea = strArea.Trim();
				strPattern = strArea + " " + strCaption.Trim();
				strPattern = strPattern.Trim();
				switch(strAmount)
				{
					case "small amounts":
					{
						// Small amounts count only above a quarter of a year of age. An age of 0
						// also fails this test, so small amounts add nothing then.
						if(0.25 < age)
						{
							nSpikesBadness += spkes.Params.AmountParam.Badness;
							strSpikesComment += ", a small amount of " + strPattern;
						}
						break;
					}
					case "moderate amounts":
					{
						nSpikesBadness += spkes.Params.AmountParam.Badness;
						strSpikesComment += ", a moderate amount of " + strPattern;
						break;
					}
					case "large amounts":
					{
						nSpikesBadness += spkes.Params.AmountParam.Badness;
						strSpikesComment += ", a large amount of " + strPattern;
						break;
					}
					case "variable amounts mainly during drowsiness or sleep":
					{
						nSpikesBadness += spkes.Params.AmountParam.Badness;
						// The variable-amount cases name the region plus the word "spikes" and
						// leave out the character text.
						strSpikesComment += ", " + strArea + " spikes mainly during drowsiness or sleep";
						break;
					}
					case "variable amounts mainly during photic stimulation":
					{
						nSpikesBadness += spkes.Params.AmountParam.Badness;
						strSpikesComment += ", " + strArea + " spikes mainly during photic stimulation";
						break;
					}
					case "variable amounts mainly during hyperventilation":
					{
						nSpikesBadness += spkes.Params.AmountParam.Badness;
						strSpikesComment += ", " + strArea + " spikes mainly during hyperventilation";
						break;
					}
					default:
					{
						nTemp = spkes.Params.AmountParam.Badness;
						if(nTemp != 0)
						{
							nSpikesBadness += nTemp;
							strSpikesComment += ", " + strAmount;
						}
						break;
					}
				}
				// A slot whose score stays zero, such as small amounts in an infant, contributes
				// no fragment.
				if(nSpikesBadness == 0) strSpikesComment = "";
			}

			//
			//	Spikes 2
			//
			int nSpikesBadness2 = 0;
			string strSpikesComment2 = "";
			strAmount = "none";
			strLaterality = "";
			strLocation = "";
			strCaption = "";
			myEd = editors.EditorByType(typeof(EditorSpikes), NodeType.Leaf, 2, true);
			EditorSpikes spkes2 = myEd as EditorSpikes;
			if(spkes2 != null)
			{
				strAmount = spkes2.Params.Amount.Trim();
				if(strAmount != "none")
				{
					strLaterality = spkes2.Params.Laterality;
					strLocation = spkes2.Params.Location;
					strCaption = spkes2.Params.Character;
					if(strCaption == "")
						strCaption = "spikes";
				}
				strArea = strLaterality.Trim() + " " + strLocation.Trim();
				strArea = strArea.Trim();
				strPattern = strArea + " " + strCaption.Trim();
				strPattern = strPattern.Trim();
				switch(strAmount)
				{
					case "small amounts":
					{
						if(0.25 < age)
						{
							nSpikesBadness2 += spkes2.Params.AmountParam.Badness;
							strSpikesComment2 += ", a small amount of " + strPattern;
						}
						break;
					}
					case "moderate amounts":
					{
						nSpikesBadness2 += spkes2.Params.AmountParam.Badness;
						strSpikesComment2 += ", a moderate amount of " + strPattern;
						break;
					}
					case "large amounts":
					{
						nSpikesBadness2 += spkes2.Params.AmountParam.Badness;
						strSpikesComment2 += ", a large amount of " + strPattern;
						break;
					}
					case "variable amounts mainly during drowsiness or sleep":
					{
						nSpikesBadness2 += spkes2.Params.AmountParam.Badness;
						strSpikesComment2 += ", " + strArea + " spikes mainly during drowsiness or sleep";
						break;
					}
					case "variable amounts mainly during photic stimulation":
					{
						nSpikesBadness2 += spkes2.Params.AmountParam.Badness;
						strSpikesComment2 += ", " + strArea + " spikes mainly during photic stimulation";
						break;
					}
					case "variable amounts mainly during hyperventilation":
					{
						nSpikesBadness2 += spkes2.Params.AmountParam.Badness;
						strSpikesComment2 += ", " + strArea + " spikes mainly during hyperventilation";
						break;
					}
					default:
					{
						nTemp = spkes2.Params.AmountParam.Badness;
						if(nTemp != 0)
						{
							// Spike slot 2 halves unlisted amounts and slot 3 takes a third, as
							// with focal slowing.
							nSpikesBadness2 += nTemp / 2;
							strSpikesComment2 += ", " + strAmount;
						}
						break;
					}
				}
				if(nSpikesBadness2 == 0) strSpikesComment2 = "";
			}

			//
			//	Spikes 3
			//
			int nSpikesBadness3 = 0;
			string strSpikesComment3 = "";
			strAmount = "none";
			strLaterality = "";
			strLocation = "";
			strCaption = "";
			myEd = editors.EditorByType(typeof(EditorSpikes), NodeType.Leaf, 3, true);
			EditorSpikes spkes3 = myEd as EditorSpikes;
			if(spkes3 != null)
			{
				strAmount = spkes3.Params.Amount.Trim();
				if(strAmount != "none")
				{
					strLaterality = spkes3.Params.Laterality;
					strLocation = spkes3.Params.Location;
					strCaption = spkes3.Params.Character;
					if(strCaption == "")
						strCaption = "spikes";
				}
				strArea = strLaterality.Trim() + " " + strLocation.Trim();
				strArea = strArea.Trim();
				strPattern = strArea + " " + strCaption.Trim();
				strPattern = strPattern.Trim();
				switch(strAmount)
				{
					case "small amounts":
					{
						if(0.25 < age)
						{
							nSpikesBadness3 += spkes3.Params.AmountParam.Badness;
							strSpikesComment3 += ", a small amount of " + strPattern;
						}
						break;
					}
					case "moderate amounts":
					{
						nSpikesBadness3 += spkes3.Params.AmountParam.Badness;
						strSpikesComment3 += ", a moderate amount of " + strPattern;
						break;
					}
					case "large amounts":
					{
						nSpikesBadness3 += spkes3.Params.AmountParam.Badness;
						strSpikesComment3 += ", a large amount of " + strPattern;
						break;
					}
					case "variable amounts mainly during drowsiness or sleep":
					{
						nSpikesBadness3 += spkes3.Params.AmountParam.Badness;
						strSpikesComment3 += ", " + strArea + " spikes mainly during drowsiness or sleep";
						break;
					}
					case "variable amounts mainly during photic stimulation":
					{
						nSpikesBadness3 += spkes3.Params.AmountParam.Badness;
						strSpikesComment3 += ", " + strArea + " spikes mainly during photic stimulation";
						break;
					}
					case "variable amounts mainly during hyperventilation":
					{
						nSpikesBadness3 += spkes3.Params.AmountParam.Badness;
						strSpikesComment3 += ", " + strArea + " spikes mainly during hyperventilation";
						break;
					}
					default:
					{
						nTemp = spkes3.Params.AmountParam.Badness;
						if(nTemp != 0)
						{
							nSpikesBadness3 += nTemp / 3;
							strSpikesComment3 += ", " + strAmount;
						}
						break;
					}
				}
				if(nSpikesBadness3 == 0) strSpikesComment3 = "";
			}

			//
			//	Seizure EEG Activity
			//
			int nSeizuresBadness = 0;
			string strSeizuresComment = "";
			strAmount = "none";
			strLaterality = "";
			strLocation = "";
			strCaption = "";
			myEd = editors.EditorByType(typeof(EditorSeizures), NodeType.Leaf, 1, true);
			EditorSeizures seiziz = myEd as EditorSeizures;
			if(seiziz != null)
			{
				strAmount = seiziz.Params.Amount.Trim();
				if(strAmount != "none")
				{
					strLaterality = seiziz.Params.Laterality;
					strLocation = seiziz.Params.Location;
					strCaption = seiziz.Params.Character;
					if(strCaption == "")
						strCaption = "seizures";
				}
				strArea = strLaterality.Trim() + " " + strLocation.Trim();
				strArea = strArea.Trim();
				strPattern = strArea + " " + strCaption.Trim();
				strPattern = strPattern.Trim();
				// Each named amount adds the full badness and a fragment such as ", intermittent
				// EEG ictal activity in the form of right frontal seizures". Unlisted amounts
				// count in full in slot 1, at half in slot 2 and at a third in slot 3.
				switch(strAmount)
				{
					case "isolated":
					{
						nSeizuresBadness += seiziz.Params.AmountParam.Badness;
						strSeizuresComment += ", isolated EEG ictal activity in the form of " + strPattern;
						break;
					}
					case "intermittent":
					{
						nSeizuresBadness += seiziz.Params.AmountParam.Badness;
						strSeizuresComment += ", intermittent EEG ictal activity in the form of " + strPattern;
						break;
					}
					case "recurrent":
					{
						nSeizuresBadness += seiziz.Params.AmountParam.Badness;
						strSeizuresComment += ", recurrent EEG ictal activity in the form of " + strPattern;
						break;
					}
					case "frequent":
					{
						nSeizuresBadness += seiziz.Params.AmountParam.Badness;
						strSeizuresComment += ", frequent EEG ictal activity in the form of " + strPattern;
						break;
					}
					case "nearly continuous":
					{
						nSeizuresBadness += seiziz.Params.AmountParam.Badness;
						strSeizuresComment += ", nearly continuous EEG ictal activity in the form of " + strPattern;
						break;
					}
					case "continuous":
					{
						nSeizuresBadness += seiziz.Params.AmountParam.Badness;
						strSeizuresComment += ", continuous EEG ictal activity in the form of " + strPattern;
						break;
					}
					default:
					{
						nTemp = seiziz.Params.AmountParam.Badness;
						if(nTemp != 0)
						{
							nSeizuresBadness += nTemp;
							strSeizuresComment += ", " + strAmount;
						}
						break;
					}
				}
				if(nSeizuresBadness == 0) strSeizuresComment = "";
			}

			//
			//	Seizure EEG Activity 2
			//
			int nSeizuresBadness2 = 0;
			string strSeizuresComment2 = "";
			strAmount = "none";
			strLaterality = "";
			strLocation = "";
			strCaption = "";
			myEd = editors.EditorByType(typeof(EditorSeizures), NodeType.Leaf, 2, true);
			EditorSeizures seiziz2 = myEd as EditorSeizures;
			if(seiziz2 != null)
			{
				strAmount = seiziz2.Params.Amount.Trim();
				if(strAmount != "none")
				{
					strLaterality = seiziz2.Params.Laterality;
					strLocation = seiziz2.Params.Location;
					strCaption = seiziz2.Params.Character;
					if(strCaption == "")
						strCaption = "seizures";
				}
				strArea = strLaterality.Trim() + " " + strLocation.Trim();
				strArea = strArea.Trim();
				strPattern = strArea + " " + strCaption.Trim();
				strPattern = strPattern.Trim();
				switch(strAmount)
				{
					case "isolated":
					{
						nSeizuresBadness2 += seiziz2.Params.AmountParam.Badness;
						strSeizuresComment2 += ", isolated EEG ictal activity in the form of " + strPattern;
						break;
					}
					case "intermittent":
					{
						nSeizuresBadness2 += seiziz2.Params.AmountParam.Badness;
						strSeizuresComment2 += ", intermittent EEG ictal activity in the form of " + strPattern;
						break;
					}
					case "recurrent":
					{
						nSeizuresBadness2 += seiziz2.Params.AmountParam.Badness;
						strSeizuresComment2 += ", recurrent EEG ictal activity in the form of " + strPattern;
						break;
					}
					case "frequent":
					{
						nSeizuresBadness2 += seiziz2.Params.AmountParam.Badness;
						strSeizuresComment2 += ", frequent EEG ictal activity in the form of " + strPattern;
						break;
					}
					case "nearly continuous":
					{
						nSeizuresBadness2 += seiziz2.Params.AmountParam.Badness;
						strSeizuresComment2 += ", nearly continuous EEG ictal activity in the form of " + strPattern;
						break;
					}
					case "continuous":
					{
						nSeizuresBadness2 += seiziz2.Params.AmountParam.Badness;
						strSeizuresComment2 += ", continuous EEG ictal activity in the form of " + strPattern;
						break;
					}
					default:
					{
						nTemp = seiziz2.Params.AmountParam.Badness;
						if(nTemp != 0)
						{
							nSeizuresBadness2 += nTemp / 2;
							strSeizuresComment2 += ", " + strAmount;
						}
						break;
					}
				}
				if(nSeizuresBadness2 == 0) strSeizuresComment2 = "";
			}

			//
			//	Seizure EEG Activity 3
			//
			int nSeizuresBadness3 = 0;
			string strSeizuresComment3 = "";
			strAmount = "none";
			strLaterality = "";
			strLocation = "";
			strCaption = "";
			myEd = editors.EditorByType(typeof(EditorSeizures), NodeType.Leaf, 3, true);
			EditorSeizures seiziz3 = myEd as EditorSeizures;
			if(seiziz3 != null)
			{
				strAmount = seiziz3.Params.Amount.Trim();
				if(strAmount != "none")
				{
					strLaterality = seiziz3.Params.Laterality;
					strLocation = seiziz3.Params.Location;
					strCaption = seiziz3.Params.Character;
					if(strCaption == "")
						strCaption = "seizures";
				}
				strArea = strLaterality.Trim() + " " + strLocation.Trim();
				strArea = strArea.Trim();
				strPattern = strArea + " " + strCaption.Trim();
				strPattern = strPattern.Trim();
				switch(strAmount)
				{
					case "isolated":
					{
						nSeizuresBadness3 += seiziz3.Params.AmountParam.Badness;
						strSeizuresComment3 += ", isolated EEG ictal activity in the form of " + strPattern;
						break;
					}
					case "intermittent":
					{
						nSeizuresBadness3 += seiziz3.Params.AmountParam.Badness;
						strSeizuresComment3 += ", intermittent EEG ictal activity in the form of " + strPattern;
						break;
					}
					case "recurrent":
					{
						nSeizuresBadness3 += seiziz3.Params.AmountParam.Badness;
						strSeizuresComment3 += ", recurrent EEG ictal activity in the form of " + strPattern;
						break;
					}
					case "frequent":
					{
						nSeizuresBadness3 += seiziz3.Params.AmountParam.Badness;
						strSeizuresComment3 += ", frequent EEG ictal activity in the form of " + strPattern;
						break;
					}
					case "nearly continuous":
					{
						nSeizuresBadness3 += seiziz3.Params.AmountParam.Badness;
						strSeizuresComment3 += ", nearly continuous EEG ictal activity in the form of " + strPattern;
						break;
					}
					case "continuous":
					{
						nSeizuresBadness3 += seiziz3.Params.AmountParam.Badness;
						strSeizuresComment3 += ", continuous EEG ictal activity in the form of " + strPattern;
						break;
					}
					default:
					{
						nTemp = seiziz3.Params.AmountParam.Badness;
						if(nTemp != 0)
						{
							nSeizuresBadness3 += nTemp / 3;
							strSeizuresComment3 += ", " + strAmount;
						}
						break;
					}
				}
				if(nSeizuresBadness3 == 0) strSeizuresComment3 = "";
			}

			//
			//	Photic
			//
			int photicBadness = 0;
			string strPhoticComment = "";
			// Starting from "not done" means a missing photic editor is treated as not done. Only
			// the spike and seizure responses have named fragments; the graded responses add
			// nothing.
			strAmount = "not done";
			strCaption = "";
			myEd = editors.EditorByType(typeof(EditorPhotic), NodeType.Leaf);
			EditorPhotic photic = myEd as EditorPhotic;
			if(photic != null)
			{
				strAmount = photic.Params.Amount.Trim();
				if(strAmount != "not done")
					strCaption = photic.Params.Character;
			}
			if(strAmount != "not done")
			{
				switch(strCaption)
				{
					case "no significant response": break;
					case "slight response": break;
					case "moderate response": break;
					case "marked response": break;
					case "spikes posteriorly":
					{
						photicBadness += photic.Params.CharacterParam.Badness;
						strPhoticComment += ", posterior spikes with intermittent photic stimulation";
						break;
					}
					case "spikes anteriorly or diffusely":
					{
						photicBadness += photic.Params.CharacterParam.Badness;
						strPhoticComment += ", anterior or diffuse spikes with intermittent photic stimulation";
						break;
					}
					case "spikes outlasting the stimulus":
					{
						photicBadness += photic.Params.CharacterParam.Badness;
						strPhoticComment += ", spikes outlasting the stimulus with intermittent photic stimulation";
						break;
					}
					case "a clinical seizure":
					{
						photicBadness += photic.Params.CharacterParam.Badness;
						strPhoticComment += ", a clinical seizure in response to photic stimulation";
						break;
					}
					default:
					{
						// Other characters count when their badness is non-zero, and the character
						// text becomes the fragment.
						nTemp = photic.Params.CharacterParam.Badness;
						if(nTemp != 0)
						{
							photicBadness += nTemp;
							strPhoticComment += ", " + strCaption;
						}
						break;
					}
				}
			}
			if(photicBadness == 0) strPhoticComment = "";

			//
			//	Hyperventilation
			//
			int hyperventilationBadness = 0;
			string strHyperventilationComment = "";
			// Hyperventilation follows the photic pattern: the focal slowing grades and a clinical
			// seizure have named fragments, and other characters count only with non-zero badness.
			strAmount = "not done";
			strCaption = "";
			myEd = editors.EditorByType(typeof(EditorHyperventilation), NodeType.Leaf);
			EditorHyperventilation hyperV = myEd as EditorHyperventilation;
			if(hyperV != null)
			{
				strAmount = hyperV.Params.Amount.Trim();
				if(strAmount != "not done")
					strCaption = hyperV.Params.Character;
			}
			if(strAmount != "not done")
			{
				switch(strCaption)
				{
					case "slight focal slowing":
					{
						hyperventilationBadness += hyperV.Params.CharacterParam.Badness;
						strHyperventilationComment += ", slight focal slowing with hyperventilation";
						break;
					}
					case "moderate focal slowing":
					{
						hyperventilationBadness += hyperV.Params.CharacterParam.Badness;
						strHyperventilationComment += ", moderate focal slowing with hyperventilation";
						break;
					}
					case "marked focal slowing":
					{
						hyperventilationBadness += hyperV.Params.CharacterParam.Badness;
						strHyperventilationComment += ", marked focal slowing with hyperventilation";
						break;
					}
					case "a clinical seizure":
					{
						hyperventilationBadness += hyperV.Params.CharacterParam.Badness;
						strHyperventilationComment += ", a clinical seizure with hyperventilation";
						break;
					}
					default:
					{
						nTemp = hyperV.Params.CharacterParam.Badness;
						if(nTemp != 0)
						{
							hyperventilationBadness += nTemp;
							strHyperventilationComment += ", " + strCaption;
						}
						break;
					}
				}
			}
			if(hyperventilationBadness == 0)
				strHyperventilationComment = "";

			//
			//	Sleep
			//
			int nSleepBadness = 0;
			string strSleepComment = "";
			bool bSleepPresent, bDrowsinessPresent, bSpindlesL, bSpindlesR, bSpindlesShifting;
			bool bVertexWavesDecreasedL, bVertexWavesDecreasedR, bVertexWavesShifting, bDysmature, bAbnormalCycling;
			bSleepPresent = bDrowsinessPresent = bSpindlesL = bSpindlesR = bSpindlesShifting = false;
			bVertexWavesDecreasedL = bVertexWavesDecreasedR = bVertexWavesShifting = bDysmature = bAbnormalCycling = false;
			myEd = editors.EditorByType(typeof(EditorSleep), NodeType.Leaf);
			EditorSleep slp = myEd as EditorSleep;
			if(slp != null)
			{
				bSleepPresent = slp.Params.SleepPresent;
				bDrowsinessPresent = slp.Params.DrowsinessPresent;
				bSpindlesL = slp.Params.SpindlesL;
				bSpindlesR = slp.Params.SpindlesR;
				bSpindlesShifting = slp.Params.SpindlesShifting;
				bVertexWavesDecreasedL = slp.Params.VertexWavesDecreasedL;
				bVertexWavesDecreasedR = slp.Params.VertexWavesDecreasedR;
				bVertexWavesShifting = slp.Params.VertexWavesShifting;
				bDysmature = slp.Params.Dysmature;
				bAbnormalCycling = slp.Params.AbnormalCycling;
			}
			// Drowsiness without sleep gives a fragment but no badness. That fragment is removed
			// again before the conclusion is assembled.
			if(!bSleepPresent && bDrowsinessPresent != false)
				strSleepComment += ", patterns of drowsiness";
			else if(bSleepPresent)
			{
				// Each asymmetry flag is checked in two passes with separate age ranges: age 0 or
				// at least 2 in the first, above 0 and below 2 in the second. For any age of 0 or
				// more, each set flag therefore adds its badness once. A negative age matches
				// neither pass.
				if(bSpindlesL)
				{
					if(age >= 2d || age == 0d)
					{
						nSleepBadness += slp.Params.SpindlesLParam.Badness;
						strSleepComment += ", decreased right spindles";
					}
				}
				if(bSpindlesR)
				{
					if(age >= 2d || age == 0d)
					{
						nSleepBadness += slp.Params.SpindlesRParam.Badness;
						strSleepComment += ", decreased left spindles";
					}
				}
				if(bSpindlesShifting)
				{
					if(age >= 2d || age == 0d)
					{
						nSleepBadness += slp.Params.SpindlesShiftingParam.Badness;
						strSleepComment += ", asymmetrical shifting spindles";
					}
				}
				if(bSpindlesL)
				{
					if(0d < age && age < 2d)
					{
						nSleepBadness += slp.Params.SpindlesLParam.Badness;
						strSleepComment += ", decreased right spindles";
					}
				}
				if(bSpindlesR)
				{
					if(0d < age && age < 2d)
					{
						nSleepBadness += slp.Params.SpindlesRParam.Badness;
						strSleepComment += ", decreased left spindles";
					}
				}
				if(bSpindlesShifting)
				{
					if(0d < age && age < 2d)
					{
						nSleepBadness += slp.Params.SpindlesShiftingParam.Badness;
						strSleepComment += ", asymmetrical shifting spindles";
					}
				}
				if(bVertexWavesDecreasedR)
				{
					if(age >= 2d || age == 0d)
					{
						nSleepBadness += slp.Params.VertexWavesDecreasedRParam.Badness;
						strSleepComment += ", decreased right vertex waves";
					}
				}
				if(bVertexWavesDecreasedL)
				{
					if(age >= 2d || age == 0d)
					{
						nSleepBadness += slp.Params.VertexWavesDecreasedLParam.Badness;
						strSleepComment += ", decreased left vertex waves";
					}
				}
				if(bVertexWavesShifting)
				{
					if(age >= 2d || age == 0d)
					{
						nSleepBadness += slp.Params.VertexWavesShiftingParam.Badness;
						strSleepComment += ", asymmetrical shifting vertex waves";
					}
				}
				if(bVertexWavesDecreasedR)
				{
					if(0d < age && age < 2d)
					{
						nSleepBadness += slp.Params.VertexWavesDecreasedRParam.Badness;
						strSleepComment += ", decreased right vertex waves";
					}
				}
				if(bVertexWavesDecreasedL)
				{
					if(0d < age && age < 2d)
					{
						nSleepBadness += slp.Params.VertexWavesDecreasedLParam.Badness;
						strSleepComment += ", decreased left vertex waves";
					}
				}
				if(bVertexWavesShifting)
				{
					if(0d < age && age < 2d)
					{
						nSleepBadness += slp.Params.VertexWavesShiftingParam.Badness;
						strSleepComment += ", asymmetrical shifting vertex waves";
					}
				}
				if(bDysmature)
				{
					// Dysmature sleep and abnormal cycling count at any age.
					nSleepBadness += slp.Params.DysmatureParam.Badness;
					strSleepComment += ", dysmature sleep pattern for age";
				}
				if(bAbnormalCycling)
				{
					nSleepBadness += slp.Params.AbnormalCyclingParam.Badness;
					strSleepComment += ", abnormal sleep cycling";
				}
			}

			//
			//	conclusion
			//
			m_Badness = diffuseBadness + nAlphaBadness + nFrequencyBadness + nLateralityBadness + nSpectraBadness
				+ nFocalSlowingBadness + nFocalSlowingBadness2 + nFocalSlowingBadness3
				+ nSpikesBadness + nSpikesBadness2 + nSpikesBadness3
				+ nSeizuresBadness + nSeizuresBadness2 + nSeizuresBadness3
				+ photicBadness + hyperventilationBadness + nSleepBadness;

			// m_Badness now holds the sum of every section score; each part is already zero
			// wherever its fragment was dropped.
			string strSlowing = bSomePresent ? ", slowing of the background rhythms" : "";
			// The comparison is made after trimming, so a drowsiness-only sleep comment is removed
			// here and does not reach the text.
			if(strSleepComment.Trim() == ", patterns of drowsiness") strSleepComment = "";

			// Fragments are joined in a fixed order, and each non-empty one begins with ", ".
			strConclusion = diffuseAbnormalities.Trim() + strAlphaComment + strLateralityComment + strSlowing
				+ strFocalSlowingComment.Trim() + strFocalSlowingComment2.Trim() + strFocalSlowingComment3.Trim()
				+ strSpikesComment.Trim() + strSpikesComment2.Trim() + strSpikesComment3.Trim()
				+ strSeizuresComment.Trim() + strSeizuresComment2.Trim() + strSeizuresComment3.Trim()
				+ strPhoticComment.Trim() + strHyperventilationComment.Trim() + strSleepComment.Trim();

			char[] toTrim1 = new char[]{ ',' };
			// Removing the leading comma leaves a leading space, on which the " because of" prefix
			// relies. Example: ", flat amplitude, a small amount of left temporal focal slowing"
			// ends up as " flat amplitude and a small amount of left temporal focal slowing".
			strConclusion = strConclusion.TrimStart(toTrim1);

			//replace the last comma with "and"
			int nLastComma = strConclusion.LastIndexOf(',');
			if(nLastComma > -1)
			{
				string strFirstPart = strConclusion.Substring(0, nLastComma);
				string strLastPart = strConclusion.Substring(nLastComma + 1, strConclusion.Length - nLastComma - 1);
				strConclusion = strFirstPart + " and" + strLastPart;
			}

			// The total is mapped to a degree: 28 falls in the range 21 to 35 and gives
			// "Moderately abnormal record".
			switch(GetBadnessRange(m_Badness))
			{
				case TBadness.Normal:				strDegree = "Normal record"; break;
				case TBadness.MinimallyAbnormal:	strDegree = "Minimally abnormal record"; break;
				case TBadness.SlightlyAbnormal:		strDegree = "Slightly abnormal record"; break;
				case TBadness.ModeratelyAbnormal:	strDegree = "Moderately abnormal record"; break;
				case TBadness.MarkedlyAbnormal:		strDegree = "Markedly abnormal record"; break;
				case TBadness.ExtremelyAbnormal:	strDegree = "Extremely abnormal record"; break;
			}

			string strTemp = "";
			// Without any fragment, the conclusion is just the degree and a period, such as
			// "Normal record.".
			if(strConclusion != "") strTemp = " because of" + strConclusion;

			bool bGrading = false;
			bool bScoring = false;
			// Grading and scoring come from the EditorDefaults leaf in the options. Without it
			// both stay false, giving the plain normal/abnormal wording and no score.
			OptionsArray oa = m_EegReport.EegReportControl.OptionsArray;
			myEd = oa.EditorByType(typeof(EEGReportControl.Options.EditorDefaults), NodeType.Leaf);
			EEGReportControl.Options.EditorDefaults d = myEd as EEGReportControl.Options.EditorDefaults;
			if(d != null)
			{
				bGrading = d.Grading;
				bScoring = d.Scoring;
			}

			if(bGrading == false)
			{
				// Without grading, any positive total reads "Abnormal record", and zero or less
				// reads "Normal record".
				if(m_Badness <= 0) strDegree = "Normal record";
				else			   strDegree = "Abnormal record";
			}

			strDegree = strDegree.Trim();

			string strTemp4;
			if(bScoring == false) strTemp4 = "";
			else				  strTemp4 = " (score=" + m_Badness + ")";

			// Example: with grading and scoring on, a total of 28 and the fragments above, the
			// result is "Moderately abnormal record (score=28) because of flat amplitude and a
			// small amount of left temporal focal slowing.".
			Conclusion = strDegree + strTemp4 + strTemp + ".";
			if(Conclusion != "") Conclusion += cf_DoubleLineBreak;

			// True when the new conclusion differs from the archived one after both are trimmed.
			return (Conclusion.Trim(s_CharsToTrim) != ConclusionArchived.Trim(s_CharsToTrim));
		}

		/// <summary>
		/// Builds the comment from fixed phrases looked up by key in the options' EditorPhrases. It
		/// covers slot-1 spikes, slot-1 seizures, a no-seizure phrase tied to the indication,
		/// special slow forms, slot-1 focal slowing, diffuse slowing, background amplitude, photic
		/// and hyperventilation responses, then the general comment. Each phrase is followed by ".
		/// ". No badness is computed here.
		/// </summary>
		public bool GenerateComment()
		{
			Comment = "";

			//
			//make sure that the Age is updated even if it came to the Editor after the first Age calculation
			//
			double age = m_EegReport.EditorID.Params.Age.ToYears();

			TasksArray tasks = m_EegReport.TasksArray;
			// Without tasks or options the comment stays empty, and the result only tells whether
			// the archived comment was non-empty.
			if(tasks == null)
				return (Comment.Trim(s_CharsToTrim) != CommentArchived.Trim(s_CharsToTrim));

			EEGReportControl.Options.EditorPhrases phrases = null;
			EEGReportControl.Services.EditorsArray oa = m_EegReport.EegReportControl.OptionsArray;
			if(oa == null)
				return (Comment.Trim(s_CharsToTrim) != CommentArchived.Trim(s_CharsToTrim));
			// phrases comes from an as-cast and is used without a null check below, so an
			// EditorPhrases leaf must exist in the options once this point is passed.
			phrases = oa.EditorByType(typeof(EEGReportControl.Options.EditorPhrases), NodeType.Leaf) as EEGReportControl.Options.EditorPhrases;

			string strComment = "";
			bool bSomePresent = false;
			bool bSeizuresPresent = false;
			string strAmount = "";
			string strCharacter = "";
			EditorsArray editors = tasks;
			EditorImpl myEd = null;
			myEd = editors.EditorByType(typeof(EditorSpikes), NodeType.Leaf, 1, true);
			EditorSpikes spkes = myEd as EditorSpikes;
			if(spkes != null)
			{
				// Spikes count when Amount is non-empty and not "none". The character then picks
				// the phrase, and a character not listed below adds none.
				strAmount = spkes.Params.Amount;
				if(strAmount == "")
					strAmount = "unspecified amounts of";
				else if(strAmount.Trim() != "none")
					bSomePresent = true;

				strCharacter = spkes.Params.Character;
				if(strCharacter == "")
					strCharacter = "patterns unknown";
			}
			if(bSomePresent)
			{
				switch(strCharacter.Trim())
				{
					// Spikes, sharp waves and the two together share "phrasePartial". Runs of
					// rapid spikes and polyspikes share "phrasePolyspikes".
					case "spikes"								: strComment += phrases.GetPhrase("phrasePartial") + ". "; break;
					case "sharp waves"							: strComment += phrases.GetPhrase("phrasePartial") + ". "; break;
					case "spikes and sharp waves"				: strComment += phrases.GetPhrase("phrasePartial") + ". "; break;
					case "3-4/sec spike-waves"					: strComment += phrases.GetPhrase("phrase3to4SpikeWaves") + ". "; break;
					case "2-3/sec spike-waves"					: strComment += phrases.GetPhrase("phrase2to3SpikeWaves") + ". "; break;
					case "3-6/sec spike-waves"					: strComment += phrases.GetPhrase("phrase3to6SpikeWaves") + ". "; break;
					case "spikes and associated slow waves"		: strComment += phrases.GetPhrase("phraseSpikesAssocSlow") + ". "; break;
					case "runs of rapid spikes"					: strComment += phrases.GetPhrase("phrasePolyspikes") + ". "; break;
					case "polyspikes"							: strComment += phrases.GetPhrase("phrasePolyspikes") + ". "; break;
					case "periodic bifrontal potentials"		: strComment += phrases.GetPhrase("phrasePeriodicPotentials") + ". "; break;
					case "positive spikes"						: strComment += phrases.GetPhrase("phrasePositiveSpikes") + ". "; break;
					case "periodic lateralized epileptiform discharges (PLEDs)"
						: strComment += phrases.GetPhrase("phrasePLEDs") + ". "; break;
				}
			}

			//
			//	Seizures
			//
			strAmount = "";
			myEd = editors.EditorByType(typeof(EditorSeizures), NodeType.Leaf, 1, true);
			EditorSeizures seiz = myEd as EditorSeizures;
			if(seiz != null)
			{
				strAmount = seiz.Params.Amount;
				if(strAmount == "")
					strAmount = "unspecified amounts of";
				else if(strAmount.Trim() != "none")
					bSeizuresPresent = true;
			}
			if(bSeizuresPresent)
			{
				// Only slot 1 of the seizure editor is consulted, and it adds a single seizure
				// phrase.
				strComment += phrases.GetPhrase("phraseSeizures") + ". ";
			}

			//
			//	no Seizures
			//
			string strIndication = "";
			myEd = editors.EditorByType(typeof(EditorID), NodeType.Leaf);
			EditorID id = myEd as EditorID;
			if(id != null)
				strIndication = id.Params.Indication;
			// For these four indications, the no-seizures phrase is used when neither spikes nor
			// seizures were found. strComment is still empty at that point, so the assignment
			// simply starts the comment with it.
			if((strIndication == "seizures")
				|| (strIndication == "spikes or seizures")
				|| (strIndication == "status epilepticus")
				|| (strIndication == "spikes, seizures or focality"))
			{
				if(!bSomePresent && !bSeizuresPresent)
					strComment = phrases.GetPhrase("phraseNoSeizures") + ". ";
			}

			//
			//	Spectra
			//
			bool bDiffuseSlow = false;
			string strBeta = "";
			string strTheta = "";
			string strDelta = "";
			string strSpecial = "";
			myEd = editors.EditorByType(typeof(EditorSpectrum), NodeType.Leaf);
			EditorSpectrum spec = myEd as EditorSpectrum;
			if(spec != null)
			{
				strBeta = spec.Params.Beta;
				strTheta = spec.Params.Theta;
				strDelta = spec.Params.Delta;
				strSpecial = spec.Params.SpecialSlowForms;
			}

			// Diffuse slowing is flagged from the spectrum by exact, untrimmed matches: negligible
			// beta, large theta, or moderate or large delta.
			if(strBeta == "negligible"
				|| strTheta == "large"
				|| strDelta == "moderate"
				|| strDelta == "large"
				)
				bDiffuseSlow = true;
			// Each special slow form maps to its own phrase by exact text.
			if(strSpecial == "FIRDA") strComment += phrases.GetPhrase("phraseFIRDA") + ". ";
			if(strSpecial == "anterior bradyarrhythmia") strComment += phrases.GetPhrase("phraseAntBrady") + ". ";
			if(strSpecial == "triphasic potentials") strComment += phrases.GetPhrase("phraseTriphasics") + ". ";

			//
			//	Focal Slowing
			strAmount = "";
			myEd = editors.EditorByType(typeof(EditorFocalSlow), NodeType.Leaf, 1, true);
			EditorFocalSlow fs = myEd as EditorFocalSlow;
			if(fs != null)
			{
				if(fs.Params != null)
				{
					strAmount = fs.Params.Amount;
				}
			}
			// Any focal slowing amount other than empty or "none" adds the focal slowing phrase
			// once.
			if((strAmount != "") && (strAmount != "none"))
			{
				strComment += phrases.GetPhrase("phraseFocalSlow") + ". ";
			}

			//
			//	diffuse slowing
			//
			string strFrequency = "";
			myEd = editors.EditorByType(typeof(EditorAlpha), NodeType.Leaf);
			EditorAlpha alph = myEd as EditorAlpha;
			if(alph != null)
			{
				if(alph.Params != null)
					strFrequency = alph.Params.Frequency;
			}

			// Alpha frequency can also flag diffuse slowing, depending on age. Above 2 years the
			// 3-4, 3-5 and 4-5 bands count; above 8 years every band up to 7-8 counts. Example:
			// "5-6" does not flag at age 6 but does at age 9.
			if(age > 2d)
			{
				if((strFrequency == "3-4") ||
					(strFrequency == "3-5") ||
					(strFrequency == "4-5"))
					bDiffuseSlow = true;
			}

			if(age > 8d)
			{
				if((strFrequency == "3-4") ||
					(strFrequency == "3-5") ||
					(strFrequency == "4-5") ||
					(strFrequency == "4-6") ||
					(strFrequency == "5-6") ||
					(strFrequency == "6-7") ||
					(strFrequency == "6-8") ||
					(strFrequency == "7-8"))
					bDiffuseSlow = true;
			}
			// The diffuse-slowing phrase is added once, however many conditions set the flag.
			if(bDiffuseSlow)
				strComment += phrases.GetPhrase("phraseDiffuselySlow") + ". ";

			//
			//	flat
			string strAmplit = "";
			myEd = editors.EditorByType(typeof(EditorBackground), NodeType.Leaf);
			EditorBackground backgr = myEd as EditorBackground;
			if(backgr != null)
			{
				strAmplit = backgr.Params.Amplitude;
			}
			// Only these three background amplitudes have phrases; the other amplitude values add
			// nothing.
			if(strAmplit == "flat amplitude") strComment += phrases.GetPhrase("phraseFlat") + ". ";
			if(strAmplit == "almost flat amplitude") strComment += phrases.GetPhrase("phraseAlmostFlat") + ". ";
			if(strAmplit == "very high amplitude") strComment += phrases.GetPhrase("phraseVeryHighAmplitude") + ". ";

			//
			//	photic stimulation
			//
			string strPhoticContinuity = "";
			string strPhoticCharacter = "";
			myEd = editors.EditorByType(typeof(EditorPhotic), NodeType.Leaf);
			EditorPhotic ph = myEd as EditorPhotic;
			if(ph != null)
			{
				strPhoticContinuity = ph.Params.Amount;
				strPhoticCharacter = ph.Params.Character;
			}
			// The photic phrases need an Amount of exactly "done". Graded responses without spikes
			// or a seizure add nothing.
			if(strPhoticContinuity == "done")
			{
				switch(strPhoticCharacter)
				{
					case "spikes posteriorly"			: strComment += phrases.GetPhrase("phrasePhoticSpikesposteriorly") + ". "; break;
					case "spikes anteriorly or diffusely": strComment += phrases.GetPhrase("phrasePhoticSpikesDiffuse") + ". "; break;
					case "spikes outlasting the stimuli": strComment += phrases.GetPhrase("phrasePhoticSpikesOutlasting") + ". "; break;
					case "a clinical seizure"			: strComment += phrases.GetPhrase("phrasePhoticSeizure") + ". "; break;
				}
			}

			//
			//	hyperventilation
			//
			string strHypervContinuity = "";
			string strHypervCharacter = "";
			myEd = editors.EditorByType(typeof(EditorHyperventilation), NodeType.Leaf);
			EditorHyperventilation hyperv = myEd as EditorHyperventilation;
			if(hyperv != null)
			{
				strHypervContinuity = hyperv.Params.Amount;
				strHypervCharacter = hyperv.Params.Character;
			}
			if(strHypervContinuity == "done")
			{
				switch(strHypervCharacter)
				{
					// All three focal slowing grades share one hyperventilation phrase.
					case "slight focal slowing"		: strComment += phrases.GetPhrase("phraseHyperventilationFocalSlow") + ". "; break;
					case "moderate focal slowing"	: strComment += phrases.GetPhrase("phraseHyperventilationFocalSlow") + ". "; break;
					case "marked focal slowing"		: strComment += phrases.GetPhrase("phraseHyperventilationFocalSlow") + ". "; break;
					case "spikes or sharp waves"	: strComment += phrases.GetPhrase("phraseHyperventilationSpikes") + ". "; break;
				}
			}

			//
			//	GeneralComment
			//
			string mySententce = phrases.GetPhrase("phraseGeneralComment");
			// The general comment is added last when its phrase is non-empty. It ends with "." and
			// without the trailing space used for the other phrases.
			if(mySententce != null && mySententce != "")
				strComment += mySententce + ".";

			Comment += strComment;
			// Trimming removes the trailing space after the last phrase. An empty comment gets no
			// line break.
			Comment = Comment.Trim();
			if(Comment != "") Comment += cf_DoubleLineBreak;
            
			return (Comment.Trim(s_CharsToTrim) != CommentArchived.Trim(s_CharsToTrim));
		}

		/// <summary>
		/// Lists earlier archived records of the same patient, oldest first. Each entry shows the
		/// record's stored conclusion and a sentence comparing its badness with the current
		/// m_Badness. m_Badness must already hold the current score, which GenerateConclusion sets
		/// when it runs first.
		/// </summary>
		public	bool GenerateComparison()
		{
			Comparison = "";
			string strComparison = "";

			EditorsArray tasks = m_EegReport.TasksArray;
			//exception if tasks == null
			if(tasks == null)
				return (Comparison.Trim(s_CharsToTrim) != ComparisonArchived.Trim(s_CharsToTrim));
    
			// The current score is taken as it stands; this method does not recompute it.
			int nLocalConclBadness = m_Badness;
			int nArchConclBadness = 0;
			string strMedRecord = "";
			string strLName = "";
			QueryImpl second = null;
			System.DateTime currDate = System.DateTime.Now;
			// Without an ID editor, the query uses an empty record number and name, and the
			// current time for both the date of birth and the EEG date.
			System.DateTime dob = System.DateTime.Now;
			EditorImpl myEd = null;

			myEd = tasks.EditorByType(typeof(EditorID), NodeType.Leaf);
			EditorID id = myEd as EditorID;
			if(id != null)
			{
				strMedRecord = id.Params.MedRecord;
				currDate = id.Params.EEGDateTime;
				strLName = id.Params.LastName;
				dob = id.Params.DOB;
			}
			// Requires a non-null database, because NewQuery is called on it directly. A null
			// query ends the method with an empty comparison.
			second = m_EegReport.EegReporter.Database.NewQuery();

			if(second == null)
				return (Comparison.Trim(s_CharsToTrim) != ComparisonArchived.Trim(s_CharsToTrim));

			// The key column is chosen by the EEG_or_EMU default, so the number shown for each
			// prior record comes from the same configurable field.
			second.Add("SELECT " + m_EegReport.EegReporter.Defaults.EEG_or_EMU
				+ ", [DATE], MedRec, LName, DOB, Conclusion, Badness FROM tblArchive");
			second.Add(" WHERE");
			second.Add(" MedRec='" + (strMedRecord ?? "").Replace("'", "''") + "'");
			// The last name is matched through LIKE with a trailing %, so any stored name that
			// starts with the entered one also matches.
			second.Add(" AND LName like '" + (strLName ?? "").Replace("'", "''") + "%'");
			// The date of birth must match exactly. Only records strictly earlier than the current
			// EEG date are fetched, oldest first.
			second.Add(" AND DOB = #" + dob.ToString("MM/dd/yyyy HH:mm:ss", System.Globalization.CultureInfo.InvariantCulture) + "#");
			second.Add(" AND [DATE] <  #" + currDate.ToString("MM/dd/yyyy HH:mm:ss", System.Globalization.CultureInfo.InvariantCulture) + "#");
			second.Add(" ORDER BY [DATE]");

			second.Open();
			if(!second.EOF)
			{
				//
				// something found
				//
				int recCount = second.RecordCount;
				// The loop runs RecordCount times, reading the current row and moving on with
				// NextRow at the end of each pass.
				for(int i=0; i < recCount; i++)
				{
					string s_EegNumber	= second.FieldByName(m_EegReport.EegReporter.Defaults.EEG_or_EMU);
					System.DateTime s_EegDate	= EEGReportControl.Services.EEGServicesUtil.StringToDate(second.FieldByName("DATE"), System.DateTime.Now);
					string s_MedRec		= second.FieldByName("MedRec");
					string s_LName		= second.FieldByName("LName");
					System.DateTime s_DOB		= EEGReportControl.Services.EEGServicesUtil.StringToDate(second.FieldByName("DOB"), System.DateTime.MinValue);
					string s_Conclusion = second.FieldByName("Conclusion").Trim();
					string s_Badness	= second.FieldByName("Badness");

					// A blank Badness field falls back to a score parsed from the stored
					// conclusion through GetBadnessFromConclusion. A non-blank field goes through
					// int.Parse, which throws on non-numeric text.
					nArchConclBadness = (s_Badness == "" ? GetBadnessFromConclusion(s_Conclusion) : int.Parse(s_Badness));

					//avoid identical dates
					if(s_EegDate == currDate) continue;
					// A record whose date equals the current EEG date was skipped on the line
					// above. truism collects the comparison sentence, and the later rules assign
					// to it rather than append, so the last matching rule wins.
					string truism = "";

					//now we have to compare 2 numbers
					//prior record was normal
					if(nArchConclBadness == 0)
						if(nArchConclBadness < nLocalConclBadness - 3)
							truism += "The current record is worse than this prior record, which was normal. ";
					// A prior score of 0 gets the "worse ... which was normal" sentence only when
					// the current score exceeds 3. Current 10 produces it, current 3 does not, and
					// two zeros leave no sentence.
					if(nArchConclBadness == 0 && nArchConclBadness == nLocalConclBadness)
						truism = "";

					//prior record was abnormal
					if(nArchConclBadness != 0)
						if(nArchConclBadness < nLocalConclBadness)
							if(Math.Abs(nLocalConclBadness - nArchConclBadness) > 3)
								truism += "The current record is worse than this prior record. ";

					// For an abnormal prior, "worse" needs the current score to exceed the prior
					// by more than 3, and "same" a difference of 3 or less. "better" then needs
					// the prior to exceed the current by 3 or more. Prior 10 with current 7
					// differs by exactly 3, so "same" is overwritten by "better". Prior 8 with
					// current 11 stays "same", and current 20 reads "worse".
					if(nArchConclBadness != 0)
						if(Math.Abs(nArchConclBadness - nLocalConclBadness) <= 3)
							truism = "The current record is approximately the same degree of abnormality as was this prior record. ";

					if(nArchConclBadness != 0)
						if(nArchConclBadness > nLocalConclBadness)
							if(Math.Abs(nArchConclBadness - nLocalConclBadness) >= 3)
								truism = "The current record is better than this prior record. ";

					// A time of day equal to DateTime.MinValue's, which is midnight, shows the
					// date alone; otherwise the short time is appended. Both strings use the
					// current culture's formats.
					string strTime = s_EegDate.ToLongTimeString();
					string strDate ;

					if(strTime == System.DateTime.MinValue.ToLongTimeString())
						strDate = s_EegDate.ToShortDateString();
					else
						strDate = s_EegDate.ToShortDateString() + " " + s_EegDate.ToShortTimeString();
					// Each record gives one paragraph: "Prior EEG <number> of <date>: <conclusion>
					// <sentence>", followed by a double break.
					strComparison += "Prior EEG " + s_EegNumber + " of " + strDate + ": " + s_Conclusion + " "
					 + truism + cf_DoubleLineBreak;

					second.NextRow();
				}

				// The fallback message appears only when rows exist yet no paragraph was written,
				// meaning every pass of the loop hit the equal-date skip.
				if(recCount > 0 && strComparison == "")
					strComparison = recCount + " more record(s) for the same patient found."
						+ "\n\nCouldn't generate Comparison.";
			}
			// The query is closed and released before the text is stored.
			second.Close();
			second = null;

			Comparison += strComparison;
			// Trimming removes the last paragraph's break, and a single double break is added back
			// only when there is text.
			Comparison = Comparison.Trim();
			if(Comparison != "") Comparison += cf_DoubleLineBreak;

			return (Comparison.Trim(s_CharsToTrim) != ComparisonArchived.Trim(s_CharsToTrim));
		}

		#endregion	//	Generate Methods

		#region Composing Global Functions

		/// <summary>
		/// Recovers a score from conclusion text when no badness was stored. Checks run in order
		/// and the first match wins. The degree phrases leave out their first letter, so
		/// "Moderately abnormal" and "moderately abnormal" both match. Example: "Slightly abnormal
		/// record because of ..." returns 10.
		/// </summary>
		public static int GetBadnessFromConclusion(string strConclusion)
		{
			// Normal is tested first. A conclusion containing "Normal" or " normal" anywhere
			// returns 0, even when a degree phrase appears later in the text.
			if(strConclusion.IndexOf("Normal") != -1
				|| strConclusion.IndexOf(" normal") != -1)
				return 0;
			if(strConclusion.IndexOf("inimally abnormal") != -1)
				return 5;
			if(strConclusion.IndexOf("lightly abnormal") != -1)
				return 10;
			if(strConclusion.IndexOf("oderately abnormal") != -1)
				return 25;
			if(strConclusion.IndexOf("arkedly abnormal") != -1)
				return 65;
			if(strConclusion.IndexOf("xtremely abnormal") != -1)
				return 95;
			// A bare "Abnormal" with no degree, as GenerateConclusion writes when grading is off,
			// scores 1.
			if(strConclusion.IndexOf("Abnormal") != -1
				|| strConclusion.IndexOf(" abnormal") != -1)
				return 1;

			//some other custom conclusion - "0" doesn't mean that it's "normal" at all
			return 0;
		}

		/// <summary>
		/// The bands are: 0 or less Normal, 1 to 5 Minimally, 6 to 20 Slightly, 21 to 35
		/// Moderately, 36 to 95 Markedly, and above 95 Extremely abnormal. Example: 20 is Slightly
		/// and 21 is Moderately.
		/// </summary>
		static public TBadness GetBadnessRange(int badness)
		{
			//normal
			if(badness <= 0) return TBadness.Normal;

			//minimal
			if(0 < badness && badness <= 5) return TBadness.MinimallyAbnormal;
	
			//slight
			if(5 < badness && badness <= 20) return TBadness.SlightlyAbnormal;

			//moderate
			if(20 < badness && badness <= 35) return TBadness.ModeratelyAbnormal;

			//marked
			if(35 < badness && badness <= 95) return TBadness.MarkedlyAbnormal;

			//extreme
			if(95 < badness) return TBadness.ExtremelyAbnormal;

			return TBadness.Undefined;
		}

		public TBadness BadnessRange
		{
			// Recomputed from m_Badness on each read, so it follows the last load, conclusion or
			// reset.
			get { return GetBadnessRange(m_Badness); }
		}
		
		#endregion

		public void SaveItemsToArchived()
		{
			// Makes the archived object match the current one. It is called after each load that
			// reaches the database and after each successful save, and it sets the baseline for
			// the change checks and the archived properties.
			m_Params.CopyTo(m_ParamsArchived);
		}

		/// <summary>
		/// compares all fields of Patient Params to Archived fields of Patient Params
		/// </summary>
		/// <returns>false if there is no Archived params (if we never compared them since the last save operation)</returns>
		public bool CompareParamsToArchived()
		{
			// The field-by-field test is done by DerivativeParams.CompareParams, with the archived
			// object as its argument.
			return m_Params.CompareParams(m_ParamsArchived);
		}
	}
}
