using System;

using EEGDatabase;
using EEGReportControl.Controls;

namespace EEGReportControl.Services
{
	/// <summary>
	/// EEGReportControl's CReadersAndInstitution impelemtnation.
	/// </summary>
	public class CReadersAndInstitution
	{
		/// <summary>
		/// tblArchive table constant.
		/// </summary>
		private const string c_tblArchive     = "tblArchive";
		/// <summary>
		/// tblDefaults table constant.
		/// </summary>
		private const string c_tblDefaults    = "tblDefaults";

		/// <summary>
		/// First reader instance.
		/// </summary>
		private CReader        m_FirstReader;
		/// <summary>
		/// Second reader instance.
		/// </summary>
		private CReader        m_SecondReader;
		/// <summary>
		/// Institution instance.
		/// </summary>
		private CInstitution   m_Institution;
		/// <summary>
		/// Parent EEGReporter.
		/// </summary>
		private EegReporter      m_EegReporter;

		/// <summary>
		/// Get/set first reader.
		/// </summary>
		public CReader FirstReader
		{
			get
			{
				return m_FirstReader;
			}
			set
			{
				m_FirstReader = value;
			}
		}

		/// <summary>
		/// Get/set second reader.
		/// </summary>
		public CReader SecondReader
		{
			get
			{
				return m_SecondReader;
			}
			set
			{
				m_SecondReader = value;
			}
		}
		/// <summary>
		/// Get/set EEG's institution.
		/// </summary>
		public CInstitution Institution
		{
			get
			{
				return m_Institution;
			}
			set
			{
				m_Institution = value;
			}
		}

		/// <summary>
		/// Constructor.
		/// </summary>
		public CReadersAndInstitution()
		{
		}
/// <summary>
		/// Constructor.
		/// </summary>
		/// <param name="eegReporter">Parent EEGReporter.</param>
		public CReadersAndInstitution(EegReporter eegReporter)
		{
			m_EegReporter   = eegReporter;
			// All three parts start out as empty instances, so Compare, Save and CopyTo find them
			// non-null after this constructor. The parameterless constructor leaves them null.
			m_FirstReader   = new CReader(m_EegReporter);
			m_SecondReader  = new CReader(m_EegReporter);
			m_Institution   = new CInstitution(m_EegReporter);
		}

		/// <summary>
		/// Compares this instance to another CReadersAndInstitution.
		/// </summary>
		/// <param name="ri">The other instance.</param>
		/// <returns>True if are identical.</returns>
		public bool Compare(CReadersAndInstitution ri)
		{
			if(ri == null)
				return false;
			if(CompareReaders(m_FirstReader, ri.m_FirstReader) &&
				CompareReaders(m_SecondReader, ri.m_SecondReader) &&
				CompareInstitutions(m_Institution, ri.m_Institution))
				return true;
			return false;
		}

		/// <summary>
		/// Loads data from default.
		/// </summary>
		/// <returns>True if loaded.</returns>
		public bool LoadFromDefaults()
		{	
			// With no database, this returns false and leaves the current readers and institution
			// unchanged.
			if(m_EegReporter.Database == null)
				return false;
			bool                loaded = false;
			// -1 is the reader number used when tblDefaults has no row.
			int                 readerNumber = -1, secondReaderNumber = -1;
			string              institutionName = "";
			
			QueryImpl q = m_EegReporter.Database.NewQuery();
			if(q == null)
				return false;

			q.Add("SELECT * FROM " + c_tblDefaults);
			q.Open();
			if(!q.EOF)
			{
				// Load data  from default.
				readerNumber       = int.Parse(q.FieldByName("ReaderNumberDefault"));
				secondReaderNumber = int.Parse(q.FieldByName("SecondReaderNumberDefault"));
				institutionName    = q.FieldByName("InstitutionName");
				loaded             = true;
			}
			else	
			{		// (Default to nothing)
				institutionName    = "";
				loaded = false;
			}
			q.Close();
			q = null;
			// The parts are replaced even when no row was read, so callers get readers numbered -1
			// and an empty institution name. The return value tells whether defaults existed.
			m_FirstReader   = new CReader(readerNumber, m_EegReporter);
			m_SecondReader  = new CReader(secondReaderNumber, m_EegReporter);
			m_Institution   = new CInstitution(m_EegReporter, institutionName);
			return loaded;
		}
		/// <summary>
		/// Loads data from archive.
		/// </summary>
		/// <param name="eegName">EEG name.</param>
		/// <returns>True if loaded.</returns>
		public bool LoadFromArchive(string eegName)
		{		
			bool                   loaded   = false;
			
			if(m_EegReporter.Database == null)
				return false;

			// Reset before querying, so a study without an archive row never keeps the previous
			// study's readers.
			m_FirstReader  = new CReader(m_EegReporter);
			m_SecondReader = new CReader(m_EegReporter);
			m_Institution  = new CInstitution(m_EegReporter);
		
			QueryImpl q = m_EegReporter.Database.NewQuery();
			if(q == null)
				return false;

			q.Add("SELECT * FROM "  + c_tblArchive);
			// The key column name comes from Defaults.EEG_or_EMU. Doubling single quotes keeps the
			// literal closed, so ab'c is sent as 'ab''c'.
			q.Add("  WHERE "        + m_EegReporter.Defaults.EEG_or_EMU + "='" + eegName.Replace("'", "''") + "'");
			q.Open();
			// Only the first matching row is read.
			if(!q.EOF)
			{	
				// The name is set first: parsing it clears the degree and title.
				m_FirstReader.FullNameLFDT    = q.FieldByName("Reader");
				m_FirstReader.Degree     = q.FieldByName("ReaderDegree");
				m_FirstReader.Title      = q.FieldByName("ReaderTitle");
				
				m_SecondReader.FullNameLFDT   = q.FieldByName("SecondReader");
				m_SecondReader.Degree    = q.FieldByName("SecondReaderDegree");
				m_SecondReader.Title     = q.FieldByName("SecondReaderTitle");
				
				m_Institution.Name       = q.FieldByName("Institution");
				loaded = true;
			}
			q.Close();
			q = null;			
			return loaded;
		}
			
		/// <summary>
		/// Saves this instance into archive for eegName.
		/// </summary>
		/// <param name="eegName">EEG nmae.</param>
		/// <returns>True if saved.</returns>
		public bool Save(string eegName)
		{	
			if(m_EegReporter.Database == null)
				return false;

			QueryImpl q = m_EegReporter.Database.NewQuery();
			if(q == null)
				return false;

			q.Add("UPDATE tblArchive SET");
			string s = "";
			// "(None)" is stored as an empty string, so a cleared reader or institution is saved
			// blank.
			if(m_FirstReader != null)
				s = m_FirstReader.FullNameLF.Replace("'", "''");
			if(s == "(None)")
				s = "";
			q.Add("  Reader='" + s + "'");
			q.Add(", ReaderDegree='" + (m_FirstReader != null ? m_FirstReader.Degree.Replace("'", "''") : "") + "'");
			q.Add(", ReaderTitle='" +  (m_FirstReader != null ? m_FirstReader.Title.Replace("'", "''") : "") + "'");
			s = "";
			if(m_SecondReader != null)
				s = m_SecondReader.FullNameLF.Replace("'", "''");
			if(s == "(None)")
				s = "";
			q.Add(", SecondReader='" + s + "'");
			q.Add(", SecondReaderDegree='" + (m_SecondReader != null ? m_SecondReader.Degree.Replace("'", "''") : "") + "'");
			q.Add(", SecondReaderTitle='" + (m_SecondReader != null ? m_SecondReader.Title.Replace("'", "''") : "") + "'");
			s = "";
			if(m_Institution != null)
				s = m_Institution.Name.Replace("'", "''");
			if(s == "(None)")
				s = "";
			q.Add(", Institution='" + s + "'");
			q.Add("  WHERE " + m_EegReporter.Defaults.EEG_or_EMU + "='" + eegName.Replace("'", "''") + "'");

			bool ok = q.ExecSQL();
			q.Close();
			q = null;
			return ok;
		}

		/// <summary>
		/// Copys this instance to other CReadersAndInstitution instance(r).
		/// </summary>
		/// <param name="r">The other instance.</param>
		public void CopyTo(CReadersAndInstitution r)
		{
			// The reporter reference is shared, but each part is copied into a new instance. Later
			// edits to r's readers do not touch this instance. r must not be null.
			r.m_EegReporter      = this.m_EegReporter;
			if(this.m_FirstReader == null)
				r.m_FirstReader   = null;
			else
			{
				r.m_FirstReader  = new CReader((EegReporter)null);
				this.m_FirstReader.CopyTo(r.m_FirstReader);
			}
			if(this.m_SecondReader == null)
				r.m_SecondReader   = null;
			else
			{
				r.m_SecondReader  = new CReader((EegReporter)null);
				this.m_SecondReader.CopyTo(r.m_SecondReader);
			}
			if(this.m_Institution == null)
				r.m_Institution      = null;
			else
			{
				r.m_Institution      = new CInstitution((EegReporter)null);
				this.m_Institution.CopyTo(r.m_Institution);
			}
		}

		/// <summary>
		/// Compares two CReader instances.
		/// </summary>
		/// <param name="firstReader"></param>
		/// <param name="secondReader"></param>
		/// <returns>True if identical.</returns>
		private bool CompareReaders(CReader firstReader, CReader secondReader)
		{
			// Two nulls count as equal, and one null counts as different. Only when both are set
			// are they compared by CompareByFullname.
			if(firstReader == null && secondReader != null)
				return false;
			if(firstReader != null && secondReader == null)
				return false;
			if(firstReader == null && secondReader == null)
				return true;
			return firstReader.CompareByFullname(secondReader);
		}
		
		/// <summary>
		/// Compares two institutions instances.
		/// </summary>
		/// <param name="firstInstitution"></param>
		/// <param name="secondInstitution"></param>
		/// <returns>True if are identical.</returns>
		private bool CompareInstitutions(CInstitution firstInstitution, CInstitution secondInstitution)
		{
			if(firstInstitution == null && secondInstitution != null)
				return false;
			if(firstInstitution != null && secondInstitution == null)
				return false;
			if(firstInstitution == null && secondInstitution == null)
				return true;
			// CompareTo returning 0 is treated as identical.
			return firstInstitution.CompareTo(secondInstitution) == 0;
		}
	}
}
