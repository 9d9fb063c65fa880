/*
 * Manages one database file. It builds an OLE DB connection string from the file path, opens a
 * shared or exclusive connection, and gives out one QueryImpl at a time through NewQuery, which
 * every SQL-running method here uses. CheckDatabaseVersion reads or stamps the schema version in
 * tblDefaults. UpgradeDatabaseVersion then brings an older file up to s_Version through a fixed
 * order of steps: rebuild relations, remove orphans, split the old report memo, add and retype
 * columns, create tables, and finally stamp the version. The replication methods close the main
 * connection, create or synchronize a JRO replica whose filters reuse the tblArchive relation
 * names, and reopen it. NewQuery returns null while m_Query is set, and inside this class m_Query
 * is cleared only through the Query setter.
 */
namespace EEGDatabase
{
	using System;
	using System.Collections;
	using System.Windows.Forms;
	using AccessEngine.OleDb;
    using ADOX;
    using DBRelations_VB;
    using JRO;
    
	/// <summary>
	/// Holds the current connection in m_Connection and the current query in m_Query. Every method
	/// that runs SQL takes its query from NewQuery on that connection, while the ADOX, DAO and JRO
	/// calls work from the connection string or the bare file path instead.
	/// </summary>
	public class DatabaseImpl : IDatabaseImpl
	{
		/// <summary>
		/// Only stores the path, which through the DBaseName setter also builds m_ConnectionString.
		/// No connection exists until OpenConnection or OpenConnectionExclusive succeeds, so
		/// Connection is null before then.
		/// </summary>
		public DatabaseImpl(string dbPath)
		{
			m_IsOpened = false;
			DBaseName = dbPath;
		}

#region Members
		private bool			m_IsOpened;
		/// <summary>
		/// Last error from opening a connection or from a refused NewQuery. It is reset to null at
		/// the start of OpenConnection, OpenConnectionExclusive and NewQuery. Errors from running
		/// SQL are read from the QueryImpl's own Exception instead.
		/// </summary>
		private Exception		m_Exception;
		/// <summary>
		/// Only stored and returned through UpgradeRejected; no method here reads it.
		/// </summary>
		private bool			m_UpgradeRejected;
		/// <summary>
		/// The connection every QueryImpl from NewQuery is built on. It is null after a failed
		/// open, because CreateSqlConnection returns null then.
		/// </summary>
		private OleDbConnection	m_Connection;
		/// <summary>
		/// The one outstanding query. While it is non-null, NewQuery refuses to create another, and
		/// it is cleared only through the write-only Query property.
		/// </summary>
		private QueryImpl		m_Query;
		private string			m_strDBaseName		= "";
		private string			m_ConnectionString	= "";
        
        // Private member s_Version has to be updated with any schema changes !!!
		private static System.Version	s_Version = new System.Version(3, 1);	
		/// <summary>
		/// Parallel arrays: row i of tblPhrasesMap takes element i of s_PhrasesToMap, s_PhraseNames
		/// and s_DefaultPhrases. The fill loop runs to s_PhrasesToMap.Length, so the other two need
		/// at least that many entries in the same order. All three hold 30 now, and each entry must
		/// fit its VARCHAR(255) column.
		/// </summary>
		private static string[]	s_PhrasesToMap	= new string[] {
													  "General closing comment"										// 1
													, "Abnormal cycling"											// 2
													, "No epileptiform seen"										// 3
													, "Epileptiform seen"											// 4
													, "Partial epileptiform seen"									// 5
													, "3-4/sec spike-waves"											// 6
													, "2-3/sec spike-waves"											// 7
													, "3-6/sec spike-waves"											// 8
													, "Polyspikes"													// 9
													, "Spikes and associated slow waves"							// 10
													, "Periodic lateralized epileptiform discharges (PLEDs)"		// 11
													, "Periodic potentials"											// 12
													, "Positive spikes"												// 13
													, "Diffusely slow"												// 14
													, "Focally slow"												// 15
													, "FIRDA"														// 16
													, "Anterior bradyarrhythmia"									// 17
													, "Triphasic waves"												// 18
													, "Flat"														// 19
													, "Almost flat"													// 20
													, "Very high amplitude"											// 21
													, "Photic spikes, posteriorly"									// 22
													, "Photic spikes, diffusely"									// 23
													, "Photic spikes, outlasting stimulus"							// 24
													, "Photic, seizure"												// 25
													, "Hyperventilation, focal slow"								// 26
													, "Hyperventilation, spikes"									// 27
													, "Abnormal spindles, right suppressed"							// 28
													, "Abnormal spindles, left suppressed"							// 29
													, "Abnormal spindles, shifting"									// 30
													  };
		/// <summary>
		/// Feeds the PhraseName column, which is created as VARCHAR(50), so each name must stay
		/// within 50 characters and keep the position of its phrase in s_PhrasesToMap.
		/// </summary>
		private static string[] s_PhraseNames	= new string[] {
													  "phraseGeneralComment"
													, "phraseSleepAbnormalCycling"
													, "phraseNoSeizures"
													, "phraseSeizures"
													, "phrasePartial"
													, "phrase3to4SpikeWaves"
													, "phrase2to3SpikeWaves"
													, "phrase3to6SpikeWaves"
													, "phrasePolyspikes"
													, "phraseSpikesAssocSlow"
													, "phrasePLEDs"
													, "phrasePeriodicPotentials"
													, "phrasePositiveSpikes"
													, "phraseDiffuselySlow"
													, "phraseFocalSlow"
													, "phraseFIRDA"
													, "phraseAntBrady"
													, "phraseTriphasics"
													, "phraseFlat"
													, "phraseAlmostFlat"
													, "phraseVeryHighAmplitude"
													, "phrasePhoticSpikesposteriorly"
													, "phrasePhoticSpikesDiffuse"
													, "phrasePhoticSpikesOutlasting"
													, "phrasePhoticSeizure"
													, "phraseHyperventilationFocalSlow"
													, "phraseHyperventilationSpikes"
													, "phraseSleepSpindlesRightSuppressed"
													, "phraseSleepSpindlesLeftSuppressed"
													, "phraseSleepSpindlesShifting"
													  };
		/// <summary>
		/// Feeds the DefaultPhrase column, created as VARCHAR(255). Entry i is the default text for
		/// phrase i of s_PhrasesToMap, so reordering one array means reordering all three.
		/// </summary>
		private static string[] s_DefaultPhrases= new string[] {
													  "Clinical correlation is required"												// General closing comment
													, "Abnormal sleep cycling can reflect an underlying sleep disorder, but also excessive sleepiness or effects of sedative medications"
													, "Absence of epileptiform (seizure) discharges does not rule out a clinical diagnosis of epilepsy"
													, "EEG ictal epileptiform (seizure) activity must be considered in the clinical context"
													, "Focal epileptiform potentials can be seen in patients with partial seizure disorders, but do not in themselves indicate a diagnosis of epilepsy"
													, "The 3 to 4 per second spike wave pattern can be seen with primary generalized seizure disorders"
													, "Slow spike waves may suggest a seizure disorder with encephalopathy, for example, Lennox-Gastaut syndrome"
													, "Three to six per second spike waves can be seen in primary generalized seizure disorders, such as with myoclonic epilepsies"
													, "Polyspikes or runs of rapid spikes can be associated either with partial (focal) or generalized seizure disorders"
													, "Spikes and associated slow waves can suggest either partial or generalized seizure disorders"
													, "Periodic lateralized epileptiform discharges (PLEDs) can be associated with Herpes encephalitis, stroke, evolution of partial seizures, and other focal epileptiform cerebral injuries"
													, "Periodic potentials, often bifrontal, can be seen in metabolic conditions producing triphasic potentials, nonconvulsive status epilepticus, Jakob disease, bilateral PLEDs, SSPE, and several other conditions"
													, "Positive spikes classically are associated with neonatal periventricular leukomalacia or intraventricular hemmorhage, but the pattern is not etiologically specific"
													, "The diffuse slowing in this record is consistent with a cerebral disturbance, such as can be seen with delirium, dementia or encephalopathy"
													, "Focal slowing indicates a cerebral dysfunction from a wide variety of potential etiologies in the region affected"
													, "FIRDA is an EEG equivalent of general slowing, indicating a diffuse cerebral disturbance"
													, "Anterior bradyarrhythmia is an EEG equivalent of general slowing, indicating a diffuse cerebral disturbance"
													, "Triphasic potentials classically are associated with metabolic encephalopathy, but also can occur with other etiologies of encephalopathy or with nonconvulsive seizures"
													, "A flat record is consistent with brain death, but also can be seen with hypothermia, suppressant medications and EEG technical problems"
													, "The almost flat voltage of this record is consistent, not with brain death, but a severe cerebral disturbance. However, hypothermia and depressant drugs can also produce this picture"
													, "Very high amplitude can result from epileptiform activity or from hypsarryhthmia"
													, "Posterior spikes in response to photic stimulation are a borderline epileptiform abnormality"
													, "Diffuse or anterior spikes in response to photic stimulation suggest a possible photosensitve generalized epilepsy"
													, "Spikes outlasting the stimulation in response to photic stimulation suggest photosensitve generalized epilepsy"
													, "A clinical seizure in response to photic stimulation suggests an underlying photosensitve generalized epilepsy"
													, "Focal slowing during hyperventilation suggests dysfunction of the underlying region"
													, "Spikes or EEG ictal activity during hyperventilation can be associated with either partial or generalized seizure disorders"
													, "Asymmetric spindles, lower on the right, in patients over two years of age suggest dysfunction of the right hemisphere affecting thalamo-cortical rhythms"
													, "Asymmetric spindles, lower on the left, in patients over two years of age suggest dysfunction of the left hemisphere affecting thalamo-cortical rhythms"
													, "Spindles with shifting asymmetries, in patients over two years of age suggest dysfunction affecting thalamo-cortical rhythms"
													  };
#endregion

#region Properties
		/// <summary>
		/// The stored path is also handed, without the provider text, to DBRelations,
		/// CreateReplica, PopulatePartial and SynchonizeWithReplica, which work from the file path
		/// rather than the connection string.
		/// </summary>
		public string DBaseName
		{
			get { return m_strDBaseName; }
			set
			{
				m_strDBaseName		= value;
				// Setting the name rebuilds the connection string. It uses the ACE 12 OLE DB
				// provider, the Admin user and an empty password. The string always ends with ';'
				// so that extra options can be appended.
				m_ConnectionString	= "Provider=Microsoft.ACE.OLEDB.12.0;data source=" + m_strDBaseName + ";password=\"\";user id=Admin;";
			}
		}
		/// <summary>
		/// Read-only. It changes only when DBaseName is set, so a connection already open keeps the
		/// string it was built from.
		/// </summary>
		public string ConnectionString
		{
			get { return m_ConnectionString; }
		}
		/// <summary>
		/// The version this code upgrades to, not the version of the open file; the file's own
		/// version comes from CheckDatabaseVersion.
		/// </summary>
		public System.Version Version
		{
			get { return s_Version; }
		}
		public bool IsOpened
		{
			get { return m_IsOpened; }
		}
		/// <summary>
		/// Holds connection and NewQuery errors only. Failed SQL statements leave their error on
		/// the QueryImpl, which is why the upgrade steps read query.Exception.
		/// </summary>
		public Exception Exception
		{
			get { return m_Exception; }
		}
		public bool UpgradeRejected
		{
			get { return m_UpgradeRejected; }
			set { m_UpgradeRejected = value; }
		}
		/// <summary>
		/// Null when the last open attempt failed.
		/// </summary>
		public OleDbConnection Connection
		{
			get { return m_Connection; }
		}
		/// <summary>
		/// Write-only. This is the only route by which m_Query is cleared inside this class, and
		/// NewQuery needs it cleared before it will create the next query.
		/// </summary>
		public QueryImpl Query
		{
			set { m_Query = value; }
		}
#endregion


#region Methods
		/// <summary>
		/// Returns true only if the OLE DB connection actually opened. On failure m_Connection
		/// becomes null and Exception holds the cause. Any earlier m_Connection reference is
		/// replaced without being closed here.
		/// </summary>
		public bool OpenConnection()
		{
			m_Exception		= null;
			m_Connection	= CreateSqlConnection(false);
			return (m_Connection == null) ? false : true;
		}
		/// <summary>
		/// Same as OpenConnection, but the connection string gets "Mode=Share Exclusive;" appended,
		/// so other connections cannot open the file while this one is held.
		/// </summary>
		public bool OpenConnectionExclusive()
		{
			m_Exception		= null;
			m_Connection	= CreateSqlConnection(true);
			return (m_Connection == null) ? false : true;
		}
		/// <summary>
		/// Closes and disposes m_Connection if it is not null; the reference itself is not cleared.
		/// </summary>
		public void CloseConnection()
		{
			DestroySqlConnection(m_Connection);
		}
        /// <summary>
        /// Returns the schema version stored in tblDefaults. A database without that column is
        /// treated as version 1.0, and the column is added and stamped with 1.0. Any failure also
        /// reports 1.0, which causes the full upgrade to run.
        /// </summary>
        public System.Version CheckDatabaseVersion()
		{   
            QueryImpl qry           = null;
            bool OK                 = false;
            // Starts at 1.0 and is returned on every path that cannot read a stored version, so a
            // caller comparing it with Version will run the full upgrade.
            System.Version OldVers  = new System.Version( "1.0" );
            
            // FieldAttributes reports an absent column through an empty Name. Every guard in the
            // upgrade uses the same test.
            FieldAttributes DefaultsFldDBVersion = new FieldAttributes( this
                , "tblDefaults", "DatabaseVersion" );
            
            // at this level, I can only provide back-compatibility for specific database versions
            if( DefaultsFldDBVersion.Name == "" )
            {
                qry = NewQuery();
                if( qry == null ) return( OldVers );

                // Adds the missing version column. If the ALTER fails, 1.0 is still returned and
                // no column exists, so the next check repeats this branch.
                qry.Add( "ALTER TABLE tblDefaults" );
                qry.Add( " ADD DatabaseVersion VARCHAR(10) NULL" );
                OK = qry.ExecSQL();
                qry.Close();
                if( !OK ) return( OldVers );
                
                qry = NewQuery();
                if( qry == null ) return( OldVers );

                // Stamps every row of tblDefaults with "1.0", so a later read finds a value even
                // if the upgrade fails before its final stamp.
                qry.Add( "UPDATE tblDefaults SET DatabaseVersion='"
                    + OldVers.ToString() + "'" );
                OK = qry.ExecSQL();
                qry.Close();
                if( !OK ) return( OldVers );
                
                return( OldVers );
            }
                
            // The column already exists, so the stored value is read from the first row of
            // tblDefaults only.
            qry = NewQuery();
            if( qry == null ) return( OldVers );

            qry.Add( "SELECT DatabaseVersion FROM tblDefaults" );
            // An empty tblDefaults leaves EOF true, and 1.0 is returned.
            qry.Open();
            if( !qry.EOF )
            {
                string szDBVersion = qry.FieldByName( "DatabaseVersion" );
                // An empty version, as a failed stamping leaves it, reports 1.0. System.Version
                // throws on a badly formed string, and this path does not catch it.
                if( szDBVersion != "" )
                    OldVers = new System.Version( szDBVersion );				
            }
            qry.Close();
            
            return( OldVers );
        }
        /// <summary>
        /// Returns "OK" on success. Otherwise it returns "FAILED" or the provider's message from
        /// the first step that failed, and the steps before it stay applied. The order is needed:
        /// old relations go before tblID is dropped, orphan rows go before cascade relations are
        /// created, and the version is stamped last. DestroyRelation and CreateRelation work from
        /// the connection string and file path, while the SQL steps need m_Connection open and no
        /// query outstanding.
        /// </summary>
        public string UpgradeDatabaseVersion()
        {
            bool OK             = false;
            QueryImpl query     = null;
            FieldAttributes attr= null;
            // Reused by the later steps to hold the exception from a failed query or from
            // UpgradeTableForTransactions.
            Exception fail      = null;

            #region Destroy old relations
            // The old tblID-based relations must be removed before tblID can be dropped. The ||
            // chain stops at the first failure, so any relations after the failing one stay in
            // place.
            if( DestroyRelation( "tblAlpha", "tblIDtblAlpha" ) == false
                || DestroyRelation( "tblBackground", "tblIDtblBackground" ) == false
                || DestroyRelation( "tblHyperventilation", "tblIDtblHyperventilation" ) == false

                || DestroyRelation( "tblFocalSlow1", "tblIDtblFocalSlow" ) == false
                || DestroyRelation( "tblFocalSlow2", "tblIDtblFocalSlow" ) == false
                || DestroyRelation( "tblFocalSlow3", "tblIDtblFocalSlow" ) == false

                || DestroyRelation( "tblNormtorsaNornts1", "tblIDtblNormtorsaNornts" ) == false
                || DestroyRelation( "tblNormtorsaNornts2", "tblIDtblNormtorsaNornts" ) == false
                || DestroyRelation( "tblNormtorsaNornts3", "tblIDtblNormtorsaNornts" ) == false

                || DestroyRelation( "tblPhotic", "tblIDtblPhotic" ) == false
                || DestroyRelation( "tblSpectrum", "tblIDtblSpectrum" ) == false

                || DestroyRelation( "tblSeizures1", "tblIDtblSeizures" ) == false
                || DestroyRelation( "tblSeizures2", "tblIDtblSeizures" ) == false
                || DestroyRelation( "tblSeizures3", "tblIDtblSeizures" ) == false

                || DestroyRelation( "tblSpikes1", "tblIDtblSpikes" ) == false
                || DestroyRelation( "tblSpikes2", "tblIDtblSpikes" ) == false
                || DestroyRelation( "tblSpikes3", "tblIDtblSpikes" ) == false

                || DestroyRelation( "tblSleep", "tblIDtblSleep" ) == false

                || DestroyRelation( "tblFreeText", "tblIDtblFreeText" ) == false 

                || DestroyRelation( "tblArchive", "tblIDtblArchive" ) == false
                )
                return( "FAILED" );
            #endregion
            
            #region Drop tblID
            // Runs only after all old relations are gone, because a table still referenced by a
            // relation cannot be dropped.
            query = NewQuery();
            if( query == null ) return( "FAILED" );
            
            query.Add( "DROP TABLE tblID" );
            // The two exceptions are passed to ExecSQL, apparently so that "table does not exist"
            // and "record is deleted" are treated as acceptable. That lets the drop succeed on a
            // database where tblID is already gone.
            OK = query.ExecSQL(
                  new Exception( "Table 'tblID' does not exist" )
                , new Exception( "Record is deleted" )
                );
            query.Close();
            // This failure pattern repeats after each later SQL step: the query's Exception
            // message is returned if it has one, and the literal "FAILED" otherwise.
            if( OK == false )
            {
                Exception e = query.Exception;
                if( e == null )
                    return( "FAILED" );
                return( e.Message );
            }
            #endregion
            
            #region Do some consistency check-and-fix operations
            #region Increase size of tblArchive.EEG field
            // An absent column has an empty Name. Only an existing EEG column whose size is not 50
            // is altered, so the step is skipped when it is already done.
            attr = new FieldAttributes( this, "tblArchive", "EEG" );
            // For example, an EEG column of size 20 is widened to VARCHAR(50) NOT NULL, while one
            // already sized 50, or a missing column, skips the ALTER.
            if( attr.Name != "" && attr.Size != 50 )
            {
                query = NewQuery();
                if( query == null ) return( "FAILED" );
                
                query.Add( "ALTER TABLE tblArchive" );
                query.Add( " ALTER COLUMN EEG VARCHAR(50) NOT NULL" );
                OK = query.ExecSQL();
                query.Close();
                if( OK == false )
                {
                    Exception e = query.Exception;
                    if( e == null )
                        return( "FAILED" );
                    return( e.Message );
                }
            }
            #endregion
            
            #region Delete tblArchive extra rows
            // Orphan detail rows whose EEG value has no matching tblArchive row have to go before
            // the cascade relations below are created. Otherwise relation creation fails on the
            // mismatched record sets. Each call returns null on success.
            if( DatabaseUtil.DeleteExtraRowsFromTable( this
                , "tblAlpha", "tblArchive", "EEG" ) != null )
                return( "FAILED" );
            // Each child table is cleaned against the same parent and key column, tblArchive.EEG,
            // that its new relation uses below.
            if( DatabaseUtil.DeleteExtraRowsFromTable( this
                , "tblBackground", "tblArchive", "EEG" ) != null )
                return( "FAILED" );
            if( DatabaseUtil.DeleteExtraRowsFromTable( this
                , "tblSpectrum", "tblArchive", "EEG" ) != null )
                return( "FAILED" );

            if( DatabaseUtil.DeleteExtraRowsFromTable( this
                , "tblNormtorsaNornts1", "tblArchive", "EEG" ) != null )
                return( "FAILED" );
            if( DatabaseUtil.DeleteExtraRowsFromTable( this
                , "tblNormtorsaNornts2", "tblArchive", "EEG" ) != null )
                return( "FAILED" );
            if( DatabaseUtil.DeleteExtraRowsFromTable( this
                , "tblNormtorsaNornts3", "tblArchive", "EEG" ) != null )
                return( "FAILED" );

            if( DatabaseUtil.DeleteExtraRowsFromTable( this
                , "tblFocalSlow1", "tblArchive", "EEG" ) != null )
                return( "FAILED" );
            if( DatabaseUtil.DeleteExtraRowsFromTable( this
                , "tblFocalSlow2", "tblArchive", "EEG" ) != null )
                return( "FAILED" );
            if( DatabaseUtil.DeleteExtraRowsFromTable( this
                , "tblFocalSlow3", "tblArchive", "EEG" ) != null )
                return( "FAILED" );

            if( DatabaseUtil.DeleteExtraRowsFromTable( this
                , "tblSpikes1", "tblArchive", "EEG" ) != null )
                return( "FAILED" );
            if( DatabaseUtil.DeleteExtraRowsFromTable( this
                , "tblSpikes2", "tblArchive", "EEG" ) != null )
                return( "FAILED" );
            if( DatabaseUtil.DeleteExtraRowsFromTable( this
                , "tblSpikes3", "tblArchive", "EEG" ) != null )
                return( "FAILED" );

            if( DatabaseUtil.DeleteExtraRowsFromTable( this
                , "tblSeizures1", "tblArchive", "EEG" ) != null )
                return( "FAILED" );
            if( DatabaseUtil.DeleteExtraRowsFromTable( this
                , "tblSeizures2", "tblArchive", "EEG" ) != null )
                return( "FAILED" );
            if( DatabaseUtil.DeleteExtraRowsFromTable( this
                , "tblSeizures3", "tblArchive", "EEG" ) != null )
                return( "FAILED" );

            if( DatabaseUtil.DeleteExtraRowsFromTable( this
                , "tblPhotic", "tblArchive", "EEG" ) != null )
                return( "FAILED" );

            if( DatabaseUtil.DeleteExtraRowsFromTable( this
                , "tblHyperventilation", "tblArchive", "EEG" ) != null )
                return( "FAILED" );

            // Every child table that gets a relation below has been cleaned here first.
            if( DatabaseUtil.DeleteExtraRowsFromTable( this
                , "tblSleep", "tblArchive", "EEG" ) != null )
                return( "FAILED" );
            #endregion
            #endregion
            
            #region Create new relations
            // Unlike the destroy step, every relation is attempted before failure is reported, so
            // one bad table does not stop the others. The relation names built here are the same
            // names the partial-replica filters below depend on.
            bool Success = true;
            // Each relation makes tblArchive the primary table and the child the foreign table,
            // joined on EEG, with cascading updates and deletes. Changing or deleting an archive
            // row's EEG therefore changes or deletes the matching child rows.
            if( CreateRelation( "tblAlpha", "tblArchive", "tblArchivetblAlpha"
                , RuleEnum.adRICascade, RuleEnum.adRICascade, "EEG" )
                 == false ) Success = false;
            if( CreateRelation( "tblBackground", "tblArchive", "tblArchivetblBackground"
                , RuleEnum.adRICascade, RuleEnum.adRICascade, "EEG" )
                 == false ) Success = false;            
            if( CreateRelation( "tblHyperventilation", "tblArchive", "tblArchivetblHyperventilation"
                , RuleEnum.adRICascade, RuleEnum.adRICascade, "EEG" )
                 == false ) Success = false;            

            if( CreateRelation( "tblFocalSlow1", "tblArchive", "tblArchivetblFocalSlow1"
                , RuleEnum.adRICascade, RuleEnum.adRICascade, "EEG" )
                 == false ) Success = false;            
            if( CreateRelation( "tblFocalSlow2", "tblArchive", "tblArchivetblFocalSlow2"
                , RuleEnum.adRICascade, RuleEnum.adRICascade, "EEG" )
                  == false ) Success = false;
            if( CreateRelation( "tblFocalSlow3", "tblArchive", "tblArchivetblFocalSlow3"
                , RuleEnum.adRICascade, RuleEnum.adRICascade, "EEG" )
                 == false ) Success = false;            

            if( CreateRelation( "tblNormtorsaNornts1", "tblArchive", "tblArchivetblNormtorsaNornts1"
                , RuleEnum.adRICascade, RuleEnum.adRICascade, "EEG" )
                 == false ) Success = false;            
            if( CreateRelation( "tblNormtorsaNornts2", "tblArchive", "tblArchivetblNormtorsaNornts2"
                , RuleEnum.adRICascade, RuleEnum.adRICascade, "EEG" )
                 == false ) Success = false;            
            if( CreateRelation( "tblNormtorsaNornts3", "tblArchive", "tblArchivetblNormtorsaNornts3"
                 , RuleEnum.adRICascade, RuleEnum.adRICascade, "EEG" )
                 == false ) Success = false;            

            if( CreateRelation( "tblPhotic", "tblArchive", "tblArchivetblPhotic"
                , RuleEnum.adRICascade, RuleEnum.adRICascade, "EEG" )
                 == false ) Success = false;
            if( CreateRelation( "tblSpectrum", "tblArchive", "tblArchivetblSpectrum"
                , RuleEnum.adRICascade, RuleEnum.adRICascade, "EEG" )
                 == false ) Success = false;
            
            if( CreateRelation( "tblSeizures1", "tblArchive", "tblArchivetblSeizures1"
                , RuleEnum.adRICascade, RuleEnum.adRICascade, "EEG" )
                 == false ) Success = false;
            if( CreateRelation( "tblSeizures2", "tblArchive", "tblArchivetblSeizures2"
                , RuleEnum.adRICascade, RuleEnum.adRICascade, "EEG" )
                 == false ) Success = false;
            if( CreateRelation( "tblSeizures3", "tblArchive", "tblArchivetblSeizures3"
                , RuleEnum.adRICascade, RuleEnum.adRICascade, "EEG" )
                 == false ) Success = false;
            
            if( CreateRelation( "tblSpikes1", "tblArchive", "tblArchivetblSpikes1"
                 , RuleEnum.adRICascade, RuleEnum.adRICascade, "EEG" )
                 == false ) Success = false;
            if( CreateRelation( "tblSpikes2", "tblArchive", "tblArchivetblSpikes2"
                 , RuleEnum.adRICascade, RuleEnum.adRICascade, "EEG" )
                 == false ) Success = false;
            if( CreateRelation( "tblSpikes3", "tblArchive", "tblArchivetblSpikes3"
                 , RuleEnum.adRICascade, RuleEnum.adRICascade, "EEG" )
                  == false ) Success = false;
            
            if( CreateRelation( "tblSleep", "tblArchive", "tblArchivetblSleep"
                , RuleEnum.adRICascade, RuleEnum.adRICascade, "EEG" )
                 == false ) Success = false;

            // The relations that were created stay in place. CreateRelation has already shown a
            // message box for each one that failed.
            if( Success == false ) return( "FAILED" );
            #endregion
            
            #region Upgrade tblArchive to have new fields
            // Only Findings is checked. If it exists, all nine columns added by this ALTER are
            // taken to be present, so they have to stay together in one statement.
            attr = new FieldAttributes( this, "tblArchive", "Findings" );
            if( attr.Name == "" )
            {
                query = NewQuery();
                if( query == null ) return( "FAILED" );
                
                query.Add( "ALTER TABLE tblArchive" );
                // The text sections use NTEXT, which keeps the split report sections free of a
                // length limit.
                query.Add( " ADD Findings NTEXT NULL, Conclusion NTEXT NULL, Comment NTEXT NULL" );
                query.Add( ", Comparison NTEXT NULL, FreeText NTEXT NULL" );
                query.Add( ", Institution VARCHAR(70) NULL, Badness INT NULL" );
                query.Add( ", ReaderDegree VARCHAR(30) NULL, SecondReaderDegree VARCHAR(30) NULL" );
                OK = query.ExecSQL();
                query.Close();
                if( OK == false )
                {
                    Exception e = query.Exception;
                    if( e == null )
                        return( "FAILED" );
                    return( e.Message );
                }
            }
            #endregion
            
            #region Convert old ArchiveRecord.memEEGReport field into 5 new fields, drop the old one
            // The conversion runs only while the old memo column exists, which also guards it
            // against running twice.
            attr = new FieldAttributes( this, "tblArchive", "memEEGReport" );
            if( attr.Name != "" )
            {
                query = NewQuery();
                if( query == null ) return( "FAILED" );
            
                // The new target columns are selected with the memo, so assignments to them on
                // each DataRow are written back by UpdateDataSource.
                query.Add("SELECT EEG, memEEGReport, Findings, Conclusion, Comment, Comparison" );
                query.Add(" FROM tblArchive" );
                query.Open();
                if( query.EOF == false )
                {
                    // Every tblArchive row is loaded into memory. Edits stay in this DataTable
                    // until the single UpdateDataSource call below.
                    System.Data.DataSet ds = query.Dataset;
                    System.Data.DataTable tbl = ds.Tables[0];

                    // Set only when a section value is actually extracted. Rows that only get ""
                    // for a missing marker do not set it.
                    bool Dirty = false;
                    string szFindings                                       = "FINDINGS";
                    string szConclusion                                     = "CONCLUSION";
                    string szComment                                        = "COMMENT";
                    string szComparison                                     = "COMPARISON";
                    // These characters are stripped from both ends of every extracted section and
                    // of the remaining text. They include bell (0x07), colon and underscore, so
                    // leading "FINDINGS:" punctuation and ruler lines are dropped along with
                    // whitespace.
                    char[] Delimiters                                       = { '\r', '\n', '\x0007', '\t', ' ', ':', '_' };
                    int idxFindings, idxConclusion, idxComment, idxComparison;
                    string szSearch;
                    int idxStart, idxFound;
                    object val;
                    string contents;
                    // Splits the old single report memo into four sections. The markers FINDINGS,
                    // CONCLUSION, COMMENT and COMPARISON are searched case-sensitively and in that
                    // order. Each search starts at the position of the last marker found, so a
                    // marker that appears before an earlier one is not picked up in this pass.
                    foreach( System.Data.DataRow r in tbl.Rows )
                    {
                        idxFindings     = -1;
                        idxConclusion   = -1;
                        idxComment      = -1;
                        idxComparison   = -1;
                    
                        szSearch= "";
                        idxStart= 0;
                        idxFound= -1;

                        // Rows whose memo is null or DBNull are skipped, and their new section
                        // columns keep whatever they held.
                        val = r["memEEGReport"];
                        if( val == null || val == System.DBNull.Value) continue;
                        
                        contents = (string) val;
                        // Trimming both ends with Delimiters means a memo made only of whitespace,
                        // colons or underscores becomes "" and the row is skipped.
                        contents = contents.Trim( Delimiters );
                        if( contents == "" ) continue;

                        // Worked example: "FINDINGS: slow. CONCLUSION: abnormal. COMMENT: x" gives
                        // idxFindings 0, idxConclusion 16 and idxComment 38. Findings is then
                        // "slow.", since the period is not a delimiter. The second pass gives
                        // Conclusion "abnormal." and the third gives Comment "x". Comparison is
                        // never assigned because the text runs out first.
                        szSearch= szFindings;
                        idxFound= contents.IndexOf( szSearch, idxStart );
                        if( idxFound != -1 )
                        {
                            idxFindings = idxFound;
                            idxStart    = idxFound;
                        }

                        szSearch= szConclusion;
                        idxFound= contents.IndexOf( szSearch, idxStart );
                        if( idxFound != -1 )
                        {
                            idxConclusion   = idxFound;
                            idxStart        = idxFound;
                        }
                            
                        szSearch= szComment;
                        idxFound= contents.IndexOf( szSearch, idxStart );
                        if( idxFound != -1 )
                        {
                            idxComment  = idxFound;
                            idxStart    = idxFound;
                        }
                            
                        szSearch= szComparison;
                        idxFound= contents.IndexOf( szSearch, idxStart );
                        if( idxFound != -1 )
                        {
                            idxComparison   = idxFound;
                        }

                        // A row with no FINDINGS marker takes the text before the first marker
                        // found (all of it when there is none) as its Findings; the later passes
                        // go on from that marker.
                        if( idxFindings == -1 )
                        {
                            // The first marker found, checked in the order Conclusion, Comment,
                            // Comparison, ends the Findings text. For "slow. COMMENT: x", idxFound
                            // is 6, so Findings is "slow." and the remainder is "COMMENT: x".
                            idxFound = ( idxConclusion != -1 ) ? idxConclusion : ( idxComment != -1 ) ? idxComment
                                : ( idxComparison != -1 ) ? idxComparison : contents.Length;
                            // When no marker exists, idxFound equals contents.Length.
                            // Substring(Length) then gives "", so the whole memo becomes Findings
                            // and the row ends.
                            r["Findings"]   = contents.Substring( 0, idxFound ).Trim( Delimiters );
                            contents = contents.Substring( idxFound ).Trim( Delimiters );
                            Dirty = true;
                        }
                        else if( idxConclusion != -1 )
                        {
                            // The section runs from just after the FINDINGS word to the next
                            // marker found. For example, "FINDINGS: a CONCLUSION: b" yields
                            // Findings "a", and the remainder restarts at "CONCLUSION: b".
                            r["Findings"]   = contents.Substring( idxFindings + szFindings.Length
                                , idxConclusion - idxFindings - szFindings.Length ).Trim( Delimiters );
                            contents = contents.Substring( idxConclusion ).Trim( Delimiters );
                            Dirty = true;
                        }
                        else if( idxComment != -1 )
                        {
                            // No CONCLUSION was found, so Findings runs to COMMENT, and the
                            // remainder starts at COMMENT for the later passes.
                            r["Findings"]   = contents.Substring( idxFindings + szFindings.Length
                                , idxComment - idxFindings - szFindings.Length ).Trim( Delimiters );
                            contents = contents.Substring( idxComment ).Trim( Delimiters );
                            Dirty = true;
                        }
                        else if( idxComparison != -1 )
                        {
                            // Only COMPARISON follows FINDINGS, so the remainder starts at
                            // COMPARISON.
                            r["Findings"]   = contents.Substring( idxFindings + szFindings.Length
                                , idxComparison - idxFindings - szFindings.Length ).Trim( Delimiters );
                            contents = contents.Substring( idxComparison ).Trim( Delimiters );
                            Dirty = true;
                        }
                        else
                        {
                            // FINDINGS is the only marker, so everything after the word is
                            // Findings and nothing remains for the other sections.
                            r["Findings"]   = contents.Substring( idxFindings + szFindings.Length ).Trim( Delimiters );
                            contents = "";
                            Dirty = true;
                        }
                        // Once every section has been consumed, contents is empty and the
                        // remaining passes for this row are skipped.
                        if( contents == "" ) continue;

                        // The text now starts at the next marker, so the search restarts at offset
                        // 0. The index variables are not reset, so values left from the previous
                        // pass stay in place when a marker is not found again.
                        szSearch= "";
                        idxStart= 0;
                        idxFound= -1;

                        szSearch= szConclusion;
                        idxFound= contents.IndexOf( szSearch, idxStart );
                        if( idxFound != -1 )
                        {
                            idxConclusion   = idxFound;
                            idxStart        = idxFound;
                        }
                            
                        szSearch= szComment;
                        idxFound= contents.IndexOf( szSearch, idxStart );
                        if( idxFound != -1 )
                        {
                            idxComment  = idxFound;
                            idxStart    = idxFound;
                        }
                            
                        szSearch= szComparison;
                        idxFound= contents.IndexOf( szSearch, idxStart );
                        if( idxFound != -1 )
                        {
                            idxComparison   = idxFound;
                        }

                        // No CONCLUSION in the remainder: Conclusion is set to "" without marking
                        // Dirty, and contents is not shortened, so the COMMENT pass runs on the
                        // same text.
                        if( idxConclusion == -1 )
                            r["Conclusion"] = "";
                        else if( idxComment != -1 )
                        {
                            // Conclusion runs from after its marker word up to COMMENT, and the
                            // remainder restarts at COMMENT.
                            r["Conclusion"] = contents.Substring( idxConclusion + szConclusion.Length
                                , idxComment - idxConclusion - szConclusion.Length ).Trim( Delimiters );
                            contents = contents.Substring( idxComment ).Trim( Delimiters );
                            Dirty = true;
                        }
                        else if( idxComparison != -1 )
                        {
                            // No COMMENT follows CONCLUSION, so the remainder restarts at
                            // COMPARISON.
                            r["Conclusion"] = contents.Substring( idxConclusion + szConclusion.Length
                                , idxComparison - idxConclusion - szConclusion.Length ).Trim( Delimiters );
                            contents = contents.Substring( idxComparison ).Trim( Delimiters );
                            Dirty = true;
                        }
                        else
                        {
                            // CONCLUSION is the last marker found, so the rest of the text is
                            // Conclusion.
                            r["Conclusion"] = contents.Substring( idxConclusion + szConclusion.Length ).Trim( Delimiters );
                            contents = "";
                            Dirty = true;
                        }
                        if( contents == "" ) continue;

                        szSearch= "";
                        idxStart= 0;
                        idxFound= -1;

                        szSearch= szComment;
                        idxFound= contents.IndexOf( szSearch, idxStart );
                        if( idxFound != -1 )
                        {
                            idxComment  = idxFound;
                            idxStart    = idxFound;
                        }
                            
                        szSearch= szComparison;
                        idxFound= contents.IndexOf( szSearch, idxStart );
                        if( idxFound != -1 )
                        {
                            idxComparison   = idxFound;
                        }

                        // No COMMENT found: Comment becomes "" and the text passes unchanged to
                        // the COMPARISON search.
                        if( idxComment == -1 )
                            r["Comment"] = "";
                        else if( idxComparison != -1 )
                        {
                            // Comment runs up to COMPARISON, and the remainder restarts at
                            // COMPARISON for the last pass.
                            r["Comment"] = contents.Substring( idxComment + szComment.Length
                                , idxComparison - idxComment - szComment.Length ).Trim( Delimiters );
                            contents = contents.Substring( idxComparison ).Trim( Delimiters );
                            Dirty = true;
                        }
                        else
                        {
                            r["Comment"] = contents.Substring( idxComment + szComment.Length ).Trim( Delimiters );
                            contents = "";
                            Dirty = true;
                        }
                        if( contents == "" ) continue;

                        szSearch= "";
                        idxStart= 0;
                        idxFound= -1;

                        szSearch= szComparison;
                        idxFound= contents.IndexOf( szSearch, idxStart );
                        if( idxFound != -1 )
                        {
                            idxComparison   = idxFound;
                        }

                        // Without a COMPARISON marker, any text left over is not stored in any
                        // column.
                        if( idxComparison == -1 )
                            r["Comparison"] = "";
                        else
                        {
                            // COMPARISON is always the last section, so it takes all text after
                            // its marker word.
                            r["Comparison"] = contents.Substring( idxComparison + szComparison.Length ).Trim( Delimiters );
                            contents = "";
                            Dirty = true;
                        }
                    }
                    // All rows are written back in one UpdateDataSource call, and only if at least
                    // one section was actually extracted. A failure here returns before the query
                    // is closed and before memEEGReport is dropped.
                    if( Dirty == true )
                        if( query.UpdateDataSource() == false )
                        {
                            Exception e = query.Exception;
                            if( e == null )
                                return( "FAILED" );
                            return( e.Message );
                        }
                        
                }
                // Reached after a successful write-back, or when tblArchive had no rows and
                // nothing was converted.
                query.Close();
            
                // The old memo column is dropped only after the split data has been saved. After
                // this, a second run skips the whole conversion, because the FieldAttributes check
                // no longer finds memEEGReport.
                query = NewQuery();
                if( query == null ) return( "FAILED" );

                query.Add("ALTER TABLE tblArchive DROP COLUMN memEEGReport");
                OK = query.ExecSQL();
                query.Close();
                if( !OK )
                {
                    Exception e = query.Exception;
                    if( e == null )
                        return( "FAILED" );
                    return( e.Message );
                }
            
            }
            #endregion
            
            #region Upgrade tblArchive.DOB and .[DATE] fields, if needed
            // Holds the result of the DatabaseUtil helpers below, which return null on success.
            Exception conversionError;
            // Runs only when DOB exists and is not already a date type. Its stored content goes
            // through DatabaseUtil.FixDateTimeContent before the type change, and a non-null
            // result stops the upgrade with that message.
            attr = new FieldAttributes( this, "tblArchive", "DOB" );
            if( attr.Name != ""
                && attr.DataType != DataTypeEnum.adDate ) 
            {
                // convert field contents to DATE
                conversionError = DatabaseUtil.FixDateTimeContent( this, "tblArchive", "DOB" );
                if( conversionError != null )
                    return( conversionError.Message );

                query = NewQuery();
                if( query == null ) return( "FAILED" );

                query.Add( "ALTER TABLE tblArchive" );
                query.Add( " ALTER COLUMN DOB DATETIME" );
                OK = query.ExecSQL();
                query.Close();
                if( OK == false )
                {
                    fail = query.Exception;
                    if( fail == null )
                        return( "FAILED" );
                    return( fail.Message );
                }

            }
            // Same two steps for the DATE column: rewrite the content first, then change the type.
            // A column that is already a date type skips both.
            attr = new FieldAttributes( this, "tblArchive", "DATE" );
            if( attr.Name != ""
                && attr.DataType != DataTypeEnum.adDate ) 
            {
                // convert field contents to DATE
                conversionError = DatabaseUtil.FixDateTimeContent( this, "tblArchive", "DATE" );
                if( conversionError != null )
                    return( conversionError.Message );

                query = NewQuery();
                if( query == null ) return( "FAILED" );

                query.Add( "ALTER TABLE tblArchive" );
                // DATE is a reserved word, so it must be bracketed in SQL.
                query.Add( " ALTER COLUMN [DATE] DATETIME" );
                OK = query.ExecSQL();
                query.Close();
                if( OK == false )
                {
                    fail = query.Exception;
                    if( fail == null )
                        return( "FAILED" );
                    return( fail.Message );
                }
            }
            #endregion
            
            #region Upgrade tblInstitutions to have new fields
            // Each added column is guarded by its own existence check, so a rerun adds only the
            // ones still missing.
            attr = new FieldAttributes( this, "tblInstitutions", "InstitutionZIP" );
            if( attr.Name == "" )
            {
                query = NewQuery();
                if( query == null ) return( "FAILED" );
                
                query.Add( "ALTER TABLE tblInstitutions" );
                query.Add( " ADD InstitutionZIP VARCHAR(10) NULL" );
                OK = query.ExecSQL();
                query.Close();
                if( OK == false )
                {
                    Exception e = query.Exception;
                    if( e == null )
                        return( "FAILED" );
                    return( e.Message );
                }
            }
            attr = new FieldAttributes( this, "tblInstitutions", "InstitutionReportTemplate" );
            if( attr.Name == "" )
            {
                query = NewQuery();
                if( query == null ) return( "FAILED" );
                
                query.Add( "ALTER TABLE tblInstitutions" );
                // IMAGE gives a binary column for the stored template.
                query.Add( " ADD InstitutionReportTemplate IMAGE NULL" );
                OK = query.ExecSQL();
                query.Close();
                if( OK == false )
                {
                    Exception e = query.Exception;
                    if( e == null )
                        return( "FAILED" );
                    return( e.Message );
                }
            }
            #endregion
            
            #region Upgrade defaults to have new fields and checking
            // The absence of ReportTemplate guards three steps: adding the column,
            // FixReportTemplate, and widening InstitutionCity to VARCHAR(50). Once ReportTemplate
            // exists, a rerun skips all three.
            attr = new FieldAttributes( this, "tblDefaults", "ReportTemplate" );
            if( attr.Name == "" )
            {
                query = NewQuery();
                if( query == null ) return( "FAILED" );
                
                query.Add( "ALTER TABLE tblDefaults" );
                query.Add( " ADD ReportTemplate IMAGE NULL" );
                OK = query.ExecSQL();
                query.Close();
                if( OK == false )
                {
                    Exception e = query.Exception;
                    if( e == null )
                        return( "FAILED" );
                    return( e.Message );
                }

                // fix existing report template
                conversionError = DatabaseUtil.FixReportTemplate( this );
                if( conversionError != null )
                    return( conversionError.Message );

                query = NewQuery();
                if( query == null ) return( "FAILED" );
                
                query.Add( "ALTER TABLE tblDefaults" );
                query.Add( " ALTER COLUMN InstitutionCity VARCHAR(50) NULL" );
                OK = query.ExecSQL();
                query.Close();
                if( OK == false )
                {
                    fail = query.Exception;
                    if( fail == null ) return( "FAILED" );
                    return( fail.Message );
                }
            }
            #endregion
            
            #region Upgrade tblReaders to have new fields
            // ReaderPhoto is an IMAGE column for binary data.
            attr = new FieldAttributes( this, "tblReaders", "ReaderPhoto" );
            if( attr.Name == "" )
            {
                query = NewQuery();
                if( query == null ) return( "FAILED" );
                
                query.Add( "ALTER TABLE tblReaders" );
                query.Add( " ADD ReaderPhoto IMAGE NULL" );
                OK = query.ExecSQL();
                query.Close();
                if( OK == false )
                {
                    Exception e = query.Exception;
                    if( e == null )
                        return( "FAILED" );
                    return( e.Message );
                }
            }
            #endregion
            
            #region Create tblPhrasesMap and fill in, if required
            // An empty Name for PhraseToMap is taken to mean the whole tblPhrasesMap table has to
            // be created and filled.
            attr = new FieldAttributes( this, "tblPhrasesMap", "PhraseToMap" );
            if( attr.Name == "" )
            {
                query = NewQuery();
                if( query == null ) return( "FAILED" );
                
                query.Add( "CREATE TABLE tblPhrasesMap (" );
                query.Add( " PhraseToMap VARCHAR(255) NULL" );
                query.Add( ", PhraseName VARCHAR(50) NULL" );
                query.Add( ", DefaultPhrase VARCHAR(255) NULL" );
                query.Add( ")" );
                OK = query.ExecSQL();
                query.Close();
                if( OK == false )
                {
                    fail = query.Exception;
                    if( fail == null ) return( "FAILED" );
                    return( fail.Message );
                }
                
                // fill in
                for( int i = 0; i < s_PhrasesToMap.Length; i++ )
                {
                    query = NewQuery();
                    if( query == null ) return( "FAILED" );
                
                    query.Add( "INSERT INTO tblPhrasesMap (" );
                    query.Add( " PhraseToMap " );
                    query.Add( ", PhraseName " );
                    query.Add( ", DefaultPhrase " );
                    query.Add( ") VALUES (" );
                    // The values are spliced straight into the SQL text, so a phrase containing a
                    // single quote would break the statement. The current entries contain none.
                    query.Add( " '" + s_PhrasesToMap[ i ] + "'" );
                    query.Add( ", '" + s_PhraseNames[ i ] + "'" );
                    query.Add( ", '" + s_DefaultPhrases[ i ] + "'" );
                    query.Add( ")" );	
                    OK = query.ExecSQL();
                    query.Close();
                    if( OK == false )
                    {
                        fail = query.Exception;
                        if( fail == null ) return( "FAILED" );
                        return( fail.Message );
                    }
                }
            
            }
            #endregion
            
            #region Upgrade tblPhysicians.PhysicianKey to new type
            // Runs only when PhysicianKey exists and is not already an integer type, so a rerun is
            // a no-op.
            attr = new FieldAttributes( this, "tblPhysicians", "PhysicianKey" );
            if( attr.Name != ""
                && attr.DataType != DataTypeEnum.adInteger ) 
            {
                query = NewQuery();
                if( query == null ) return( "FAILED" );

                query.Add( "ALTER TABLE tblPhysicians" );
                query.Add( " ALTER COLUMN PhysicianKey INT" );
                OK = query.ExecSQL();
                query.Close();
                if( OK == false )
                {
                    fail = query.Exception;
                    if( fail == null )
                        return( "FAILED" );
                    return( fail.Message );
                }

            }
            #endregion
            
            #region Create tblQueries and fill in, if required
            // Only the table is created, with Name required and SqlBody free-length. No rows are
            // inserted.
            attr = new FieldAttributes( this, "tblQueries", "Name" );
            if( attr.Name == "" )
            {
                query = NewQuery();
                if( query == null ) return( "FAILED" );
                
                query.Add( "CREATE TABLE tblQueries (" );
                query.Add( " Name VARCHAR(128) NOT NULL" );
                query.Add( ", SqlBody NTEXT NULL" );
                query.Add( ")" );
                OK = query.ExecSQL();
                query.Close();
                if( OK == false )
                {
                    fail = query.Exception;
                    if( fail == null ) return( "FAILED" );
                    return( fail.Message );
                }	
            
            }
            #endregion
            
            #region Create unique primary key for tblCombo and tblReplace
            // Adds an auto-numbered integer column that becomes the table's primary key. The
            // PrimaryKey column check keeps a rerun from adding it twice.
            attr = new FieldAttributes( this, "tblCombo", "PrimaryKey" );
            if( attr.Name == "" )
            {
                query = NewQuery();
                if( query == null ) return( "FAILED" );

                query.Add( "ALTER TABLE tblCombo" );
                // tblReplace gets a constraint of the same name, PrimaryKey_pk, as the one on
                // tblCombo. DestroyRelation skips keys whose names begin with "PrimaryKey".
                query.Add( " ADD PrimaryKey INT IDENTITY CONSTRAINT PrimaryKey_pk PRIMARY KEY" );
                OK = query.ExecSQL();
                query.Close();
                if( OK == false )
                {
                    fail = query.Exception;
                    if( fail == null )
                        return( "FAILED" );
                    return( fail.Message );
                }

            }
            attr = new FieldAttributes( this, "tblReplace", "PrimaryKey" );
            if( attr.Name == "" )
            {
                query = NewQuery();
                if( query == null ) return( "FAILED" );

                query.Add( "ALTER TABLE tblReplace" );
                query.Add( " ADD PrimaryKey INT IDENTITY CONSTRAINT PrimaryKey_pk PRIMARY KEY" );
                OK = query.ExecSQL();
                query.Close();
                if( OK == false )
                {
                    fail = query.Exception;
                    if( fail == null )
                        return( "FAILED" );
                    return( fail.Message );
                }

            }
            #endregion
            
            #region Create AccessCount and Current*Username|Machine fields for all tables
            // These are the same five tables that RepairAllTables resets. A table added to one
            // list should be added to the other.
            fail = UpgradeTableForTransactions( "tblArchive" );
            if( fail != null ) return( fail.Message );
            fail = UpgradeTableForTransactions( "tblPhysicians" );
            if( fail != null ) return( fail.Message );
            fail = UpgradeTableForTransactions( "tblCombo" );
            if( fail != null ) return( fail.Message );
            fail = UpgradeTableForTransactions( "tblReplace" );
            if( fail != null ) return( fail.Message );
            fail = UpgradeTableForTransactions( "tblPhrases" );
            if( fail != null ) return( fail.Message );
            #endregion
            
            #region Update database version
            // For s_Version 3.1 every tblDefaults row becomes "3.1", which CheckDatabaseVersion
            // then parses back into a matching Version.
            query = NewQuery();
            if( query == null ) return( "FAILED" );
            
            // The version is stamped only after every step has succeeded. A failed upgrade keeps
            // the old version, so the next check runs the upgrade again. Each step guards itself
            // with a column-existence test so that it can be repeated.
            query.Add("UPDATE tblDefaults SET DatabaseVersion='" + s_Version.ToString() + "'");
            OK = query.ExecSQL();
            query.Close();		
            if( OK == false )
            {
                fail = query.Exception;
                if( fail == null ) return( "FAILED" );
                    return( fail.Message );
            }
            #endregion
            
            #region Succeed and exit
            // The only path that returns "OK"; every step above has either succeeded or been
            // skipped as already done.
            return( "OK" );
            #endregion
        }
        /// <summary>
        /// Adds the lock-tracking columns AccessCount, CurrentUserName and CurrentUserMachine, plus
        /// DateModified, to a table that lacks them. Returns null on success, or the exception that
        /// occurred.
        /// </summary>
        public Exception UpgradeTableForTransactions( string tblName )
        {
            QueryImpl query = null;
            bool OK = false;
            
            // AccessCount stands for the three lock columns added together. If it exists,
            // CurrentUserName and CurrentUserMachine are taken to exist too.
            FieldAttributes attr = new FieldAttributes( this, tblName, "AccessCount" );
            if( attr.Name == "" )
            {
                query = NewQuery();
                // A null query here means another query is still open; its absence becomes a
                // generic upgrade exception.
                if( query == null ) return( new Exception( "Database upgrade FAILED" ) );
                
                query.Add( "ALTER TABLE " + tblName );
                query.Add( " ADD AccessCount INT DEFAULT 0" );
                query.Add( ", CurrentUserName VARCHAR(96) DEFAULT NULL" );
                query.Add( ", CurrentUserMachine VARCHAR(64) DEFAULT NULL" );
                OK = query.ExecSQL();
                query.Close();
                if( OK == false )
                {
                    Exception e = query.Exception;
                    if( e == null )
                        return( new Exception( "Database upgrade FAILED" ) );
                    return( e );
                }

                query = NewQuery();
                if( query == null ) return( new Exception( "Database upgrade FAILED" ) );
                
                // Existing rows get the column default only for new inserts, so they are set
                // explicitly here. A single space marks "no user" in the same way that RepairTable
                // does.
                query.Add( "UPDATE " + tblName + " SET AccessCount=0, CurrentUserName=' ', CurrentUserMachine=' '" );
                OK = query.ExecSQL();
                query.Close();
                if( OK == false )
                {
                    Exception e = query.Exception;
                    if( e == null )
                        return( new Exception( "Database upgrade FAILED" ) );
                    return( e );
                }
            }
            
            // DateModified is checked on its own, so a table that already has the lock columns
            // still gets it.
            attr = new FieldAttributes( this, tblName, "DateModified" );
            if( attr.Name == "" )
            {
                query = NewQuery();
                if( query == null ) return( new Exception( "Database upgrade FAILED" ) );
                
                query.Add( "ALTER TABLE " + tblName );
                query.Add( " ADD DateModified DATETIME DEFAULT NULL" );
                OK = query.ExecSQL();
                query.Close();
                if( OK == false )
                {
                    Exception e = query.Exception;
                    if( e == null )
                        return( new Exception( "Database upgrade FAILED" ) );
                    return( e );
                }
            }
            
            return( null );
        }
        /// <summary>
        /// Deletes every key on the table except those whose names start with "PrimaryKey". A table
        /// that cannot be found counts as success, so missing tables do not block the upgrade.
        /// </summary>
        private bool DestroyRelation( string tblName, string keyName )
        {
            //create a new catalog.
            CatalogClass objCat = new CatalogClass();
            // The ADOX catalog connects with the connection string, not through m_Connection.
            objCat.let_ActiveConnection( m_ConnectionString );

            //attempt to get the child table.
            Table objTable = null;
            // The Tables indexer throws for a name not in the catalog, and that is treated as
            // nothing to remove.
            try { objTable = objCat.Tables[ tblName ]; }
            catch
            {
                // assume that table does not exist
                return( true );
            }
            
            //a place to store an oridinal key name.
            string strKeyName;

            //go through all of the keys.
            foreach( Key objKey in objTable.Keys )
            {
                //get a the name of the key, because this will be the constraint name
                //that we need to delete.
                strKeyName = objKey.Name;
                
                // Keys named like PrimaryKey_pk, which the upgrade creates on tblCombo and
                // tblReplace, are kept.
                if( strKeyName.StartsWith("PrimaryKey") )
                    continue;
                
                try
                {
                    objTable.Keys.Delete( strKeyName );
                }
                catch( Exception ex )
                {
                    // The first key that cannot be deleted shows its message and returns false.
                    // Keys already deleted in this loop stay deleted.
                    System.Windows.Forms.MessageBox.Show( ex.Message );
                    return( false );
                }
            }
            
            return( true );            
        }
        /// <summary>
        /// Creates a relation through DBRelations against the database file path rather than the
        /// open connection. An "already exists." error counts as success, so repeated upgrades pass
        /// this step.
        /// </summary>
        private bool CreateRelation( 
              string tblForeign
            , string tblPrimary
            , string relName
            , RuleEnum updateRule
            , RuleEnum deleteRule
            , string colName
            )
        {
            Exception ex = null;
            // DAOCreateRelationship returns the exception it met, or null on success, instead of
            // throwing.
            DBRelations relation = new DBRelations();
            ex = relation.DAOCreateRelationship( 
                  m_strDBaseName
			    , relName
			    , tblForeign
			    , tblPrimary
			    , colName
			    , updateRule
			    , deleteRule
			    );
            // Drops the reference to the DBRelations object once its result is captured.
            relation = null;
		    if( ex != null )
		    {
                // A relation left by an earlier run reports a message ending in "already exists.",
                // and that counts as success, so reruns pass.
                if( ex.Message.EndsWith( "already exists." ) ) 
                    return( true );
                
			    // The message names both tables and includes the provider error. It is shown in a
			    // message box as well as returning false.
			    string sError = "Cannot create relation between '"
						        + tblForeign + "' and '" + tblPrimary
						        + "'.\n\n"
						        + ex.Message
						        + "\n\n" + "Make shure that 'tblArchive', 'tblBackground', "
						        + "'tblAlpha' etc. all have the same record sets\n"
						        + "and try again after that, please.";
			    System.Windows.Forms.MessageBox.Show( sError, "Database" );
                return( false );
		    }
            return( true );
        }

        #region Replication
        /// <summary>
        /// The main connection is closed for the whole operation and reopened at the end, even
        /// after an error.
        /// </summary>
        public bool CreateReplica( string replicaPath
            , ReplicaTypeEnum repType, ArrayList records, out Exception exception )
        {
            // OK stays false unless the try block below completes without throwing.
            exception   = null;
            bool OK     = false;
            
            //Release main database
            CloseConnection();
            
            //Create replica
            Replica newReplica = new Replica();
            // The Replica object is bound to the master through the connection string, and its
            // ReplicaType shows whether the master is already replicable.
            newReplica.let_ActiveConnection( m_ConnectionString );
            JRO.ReplicaTypeEnum enReplicaType = newReplica.ReplicaType;
            
            //Make sure this is a replicable database
            bool makeReplicable = ( enReplicaType != JRO.ReplicaTypeEnum.jrRepTypeNotReplicable );

            if( makeReplicable == false )
            {
                try
                {
                    // The COM Replica is released and collected before MakeReplicable so that it
                    // no longer holds the database open.
                    newReplica = null;
                    GC.Collect();
                    newReplica = new Replica();
                    // The second argument false asks for row-level rather than column-level
                    // tracking when the master is made replicable.
                    newReplica.MakeReplicable( m_ConnectionString, false );
                }
                catch( Exception ex )
                {
                    // The main connection is reopened before any error is returned. Both branches
                    // return the exception and false.
                    OpenConnection();
                    if( ex.Message.StartsWith(
                        "You attempted to open a database that is already opened exclusively by user" ) )
                    {
                        exception = ex;
                        return( false );
                    }
                
                    exception = ex;
                    return( false );
                }
                
                // A fresh Replica is bound to the now-replicable master, so the creation below
                // uses a current view of it.
                newReplica = null;
                GC.Collect();
                newReplica = new Replica();
                newReplica.let_ActiveConnection( m_ConnectionString );
            }
            
            try
            {
                // Only Full and Partial create a replica file. Any other ReplicaTypeEnum value
                // skips creation and the filter step, and returns true.
                if( repType == ReplicaTypeEnum.Full || repType == ReplicaTypeEnum.Partial )
                {
                    // Maps this program's ReplicaTypeEnum to the JRO value of the same meaning.
                    enReplicaType	= ( repType == ReplicaTypeEnum.Full )
                        ? JRO.ReplicaTypeEnum.jrRepTypeFull : JRO.ReplicaTypeEnum.jrRepTypePartial;
                    exception	= null;
 
                    // setting priority for this replica
                    int replicaPriority = newReplica.Priority;
                    // Reading Priority and scaling it by 0.9 is the only priority logic here. The
                    // result is truncated toward zero, so a master priority of 90 gives a replica
                    // priority of 81 and a priority of 1 gives 0.
                    replicaPriority = (int) (0.9*replicaPriority);
                    
                    // creating replica
                    newReplica.CreateReplica( replicaPath, m_strDBaseName,
                        enReplicaType, VisibilityEnum.jrRepVisibilityGlobal,
                        replicaPriority, UpdatabilityEnum.jrRepUpdFull );
                    
                    newReplica = null;
                    GC.Collect();
                }
            
                // A partial replica is filled in a second step. The replica is opened exclusively,
                // tblArchive is filtered to the chosen EEG names, and every child table is
                // filtered through its tblArchive relation.
                if( repType == ReplicaTypeEnum.Partial && records != null )
                {
                    //now open the replica exclusively
                    Replica replica = new Replica();
                    // The replica is opened by file path alone in exclusive mode while its filters
                    // are set.
                    string sParams = "Data Source=" + replicaPath + ";Mode=Share Exclusive";
                    replica.let_ActiveConnection( sParams );

                    // for ArchiveRecord:
                    string selection = "";
                    // For EEG names A1 and B2 the selection becomes "EEG='A1' OR EEG='B2'". A null
                    // name concatenates as empty and gives "EEG=''".
                    foreach( CEEGRecord rec in records )
                    {
                        string eegName  = rec.EEGName;
                        // Doubling single quotes keeps names such as O'Neil from breaking the
                        // filter expression.
                        if( eegName != null ) eegName = eegName.Replace( "'", "''" );
                        if( selection != "" )
                            selection += " OR ";
                        selection   += "EEG='" + eegName + "'";
                    }
            
                    // If records is empty, selection stays "" and the tblArchive filter gets an
                    // empty expression.
                    replica.Filters.Append( "tblArchive", FilterTypeEnum.jrFilterTypeTable, selection );
                    
                    // unconditionally
                    replica.Filters.Append( "tblCombo", FilterTypeEnum.jrFilterTypeTable, "" );
                    replica.Filters.Append( "tblDefaults", FilterTypeEnum.jrFilterTypeTable, "" );
                    replica.Filters.Append( "tblInstitutions", FilterTypeEnum.jrFilterTypeTable, "" );
                    replica.Filters.Append( "tblPhrases", FilterTypeEnum.jrFilterTypeTable, "" );
                    replica.Filters.Append( "tblPhrasesMap", FilterTypeEnum.jrFilterTypeTable, "" );
                    replica.Filters.Append( "tblReaders", FilterTypeEnum.jrFilterTypeTable, "" );
                    
                    // conditionally
                    replica.Filters.Append( "tblAlpha", FilterTypeEnum.jrFilterTypeRelationship, "tblArchivetblAlpha" );
                    replica.Filters.Append( "tblBackground", FilterTypeEnum.jrFilterTypeRelationship, "tblArchivetblBackground" );
                    replica.Filters.Append( "tblFocalSlow1", FilterTypeEnum.jrFilterTypeRelationship, "tblArchivetblFocalSlow1" );
                    replica.Filters.Append( "tblFocalSlow2", FilterTypeEnum.jrFilterTypeRelationship, "tblArchivetblFocalSlow2" );
                    replica.Filters.Append( "tblFocalSlow3", FilterTypeEnum.jrFilterTypeRelationship, "tblArchivetblFocalSlow3" );
                    replica.Filters.Append( "tblHyperventilation", FilterTypeEnum.jrFilterTypeRelationship, "tblArchivetblHyperventilation" );
                    replica.Filters.Append( "tblNormtorsaNornts1", FilterTypeEnum.jrFilterTypeRelationship, "tblArchivetblNormtorsaNornts1" );
                    replica.Filters.Append( "tblNormtorsaNornts2", FilterTypeEnum.jrFilterTypeRelationship, "tblArchivetblNormtorsaNornts2" );
                    replica.Filters.Append( "tblNormtorsaNornts3", FilterTypeEnum.jrFilterTypeRelationship, "tblArchivetblNormtorsaNornts3" );
                    replica.Filters.Append( "tblPhotic", FilterTypeEnum.jrFilterTypeRelationship, "tblArchivetblPhotic" );
                    replica.Filters.Append( "tblSeizures1", FilterTypeEnum.jrFilterTypeRelationship, "tblArchivetblSeizures1" );
                    replica.Filters.Append( "tblSeizures2", FilterTypeEnum.jrFilterTypeRelationship, "tblArchivetblSeizures2" );
                    replica.Filters.Append( "tblSeizures3", FilterTypeEnum.jrFilterTypeRelationship, "tblArchivetblSeizures3" );
                    replica.Filters.Append( "tblSpikes1", FilterTypeEnum.jrFilterTypeRelationship, "tblArchivetblSpikes1" );
                    replica.Filters.Append( "tblSpikes2", FilterTypeEnum.jrFilterTypeRelationship, "tblArchivetblSpikes2" );
                    replica.Filters.Append( "tblSpikes3", FilterTypeEnum.jrFilterTypeRelationship, "tblArchivetblSpikes3" );
                    replica.Filters.Append( "tblSleep", FilterTypeEnum.jrFilterTypeRelationship, "tblArchivetblSleep" );
                    replica.Filters.Append( "tblSpectrum", FilterTypeEnum.jrFilterTypeRelationship, "tblArchivetblSpectrum" );

                    //Populate the replica using the filter we just set
                    replica.PopulatePartial( m_strDBaseName );
                    
                    replica	= null;
                    GC.Collect();
                }
                
                OK = true;                
            }
            catch( Exception ex )
            {
                // Any error from creating or filling the replica ends up in exception. The main
                // connection is still reopened below.
                exception   = ex;
                OK          = false;
            }
            
            //Reconnect the main database
            OpenConnection();
            
            return( OK );
        }
        /// <summary>
        /// Unlike CreateReplica, this leaves the main connection open while synchronizing.
        /// </summary>
        public bool SynchonizeWithReplica( string replicaPath, out Exception exception )
        {
            Replica repl = new Replica();

            try
            {
                exception   = null;
                
                // This connects with the bare file path rather than m_ConnectionString.
                repl.let_ActiveConnection( m_strDBaseName );
                // jrSyncTypeImpExp sends changes both ways between master and replica, and
                // jrSyncModeDirect synchronizes directly rather than through an intermediary.
                repl.Synchronize( replicaPath, SyncTypeEnum.jrSyncTypeImpExp, SyncModeEnum.jrSyncModeDirect );
                
                repl = null;
                GC.Collect();

                return( true );
            }
            catch( Exception exc )
            {
                // On an exception the Replica object is left for the collector without an explicit
                // GC.Collect.
                exception = exc;
                return( false );
            }
        }
        #endregion Replication
        
        // query is now within database
        // query will be destroyed when database is deleted
        // is is assumed that this is an only way to create a query
        public QueryImpl NewQuery()
        {
            // Every caller in this class checks for a null result. In that case a message box has
            // been shown and Exception is set.
            m_Exception = null;
            if( m_Query != null )
            {
                MessageBox.Show( "Attempt to open query inside query.", "Database" );
                m_Exception = new Exception( "Attempt to open query inside query." );
                return( null );
            }
            // The new query uses whatever m_Connection holds now, which is null if no connection
            // is open.
            m_Query = new QueryImpl( m_Connection, this );
            return( m_Query );
        }
        /// <summary>
        /// A null result from NewQuery passes straight through, and no SQL is added.
        /// </summary>
        public QueryImpl NewQuery( string strSQL )
        {
            QueryImpl query = NewQuery();
            if( query != null ) query.Add( strSQL );
            return( query );
        }

        /// <summary>
        /// Sums the integer value of every field in every result row. With RecordCount and
        /// FieldCount at 2, for example, four values are added. An empty domain, a failed query or
        /// no rows all give 0.
        /// </summary>
        public int DLookup( string strExpr, string strDomain, string strCrit )
        {
            if( strDomain == "" )
                return( 0 );
            // With "*" every column of every row is added to the sum, so strExpr usually names a
            // single numeric column.
            if( strExpr == "" )
                strExpr = "*";

            QueryImpl query = NewQuery();
            if( query == null )
                return( 0 );
            // The statement is built by concatenation, and a null or empty strCrit means no WHERE
            // clause.
            query.Add( "SELECT " + strExpr + " FROM " + strDomain );
            if( strCrit != null && strCrit != "" )
                query.Add( " WHERE " + strCrit );

            query.Open();
            if( !query.EOF )
            {
                int val = 0;
                // RecordCount rewinds the query, so it is read once before the rows are walked.
                for( int r = 0, count = query.RecordCount; r < count; r++, query.NextRow() )
                    for( int f = 0; f < query.FieldCount; f++ )
                        val += query.FieldInt( f );
                
                query.Close();
                return( val );
            }
            query.Close();
            return( 0 );
        }
        //
        // returns fields separated with ';'
        //
        public string DLookupStr( string strExpr, string strDomain, string strCrit )
        {
            if( strDomain == "" )
                return( "" );
            if( strExpr == "" )
                strExpr = "*";
            
            QueryImpl query = NewQuery();
            if( query == null )
                return( "" );
            query.Add( "SELECT " + strExpr + " FROM " + strDomain );
            if( strCrit != null && strCrit != "" )
                query.Add( " WHERE " + strCrit );
            
            query.Open();
            if( !query.EOF )
            {
                string val = "";
                // RecordCount is read once into count before the rows are walked, as in DLookup.
                for( int r = 0, count = query.RecordCount; r < count; r++, query.NextRow() )
                    for( int f = 0; f < query.FieldCount; f++ )
                    {
                        if( val != "" ) val += ";";
                        val += query.Field( f );
                    }
                
                query.Close();
                return( val );
            }
            query.Close();
            return( "" );
        }
        public bool DeleteTable( string tblName )
        {
            if( tblName == null || tblName == "" ) return( false );
            bool	OK		= false;
            QueryImpl query	= NewQuery();
            if( query == null ) return( false );
            
            // Passes the same two acceptable exceptions as the tblID drop in
            // UpgradeDatabaseVersion, with the table name filled in.
            query.Add( "DROP TABLE " + tblName );
            OK = query.ExecSQL(
                  new Exception( "Table '" + tblName + "' does not exist" )
                , new Exception( "Record is deleted" )
                );
            query.Close();

            return( OK );
        }
        /// <summary>
        /// SELECT ... INTO creates tblTo from tblFrom's rows. An empty or null criteria copies
        /// every row, and any empty table name returns false without running SQL.
        /// </summary>
        public bool CopyFromTableToTable( string tblFrom, string tblTo, string criteria )
        {
            if( tblFrom == null || tblFrom == ""
                || tblTo == null || tblTo == "" ) return( false );
            bool	OK		= false;
            QueryImpl query	= NewQuery();
            if( query == null ) return( false );
                
            query.Add( "SELECT * INTO " + tblTo + " FROM " + tblFrom );
            if( criteria != null && criteria != "" )
                query.Add( " WHERE " + criteria );
            OK = query.ExecSQL();
            query.Close();
            
            return( OK );
            
        }
        /// <summary>
        /// Unlike CopyFromTableToTable, tblTo must already exist. SELECT * fills its columns in
        /// column order, so both tables need matching layouts.
        /// </summary>
        public bool InsertFromTableToTable( string tblFrom, string tblTo, string criteria )
        {
            if( tblFrom == null || tblFrom == ""
                || tblTo == null || tblTo == "" ) return( false );
            bool	OK		= false;
            QueryImpl query	= NewQuery();
            if( query == null ) return( false );
                
            query.Add( "INSERT INTO " + tblTo + " SELECT * FROM " + tblFrom );
            if( criteria != null && criteria != "" )
                query.Add( " WHERE " + criteria );
            OK = query.ExecSQL();
            query.Close();
            
            return( OK );
            
        }
        /// <summary>
        /// For ("A","x","B","y","") the statement is "UPDATE B SET y=A.x", with no join clause
        /// added. Any other condition has to come through criteria.
        /// </summary>
        public bool UpdateFromTableToTable( string tblFrom, string fldFrom, string tblTo, string fldTo, string criteria )
        {
            if( tblFrom == null || tblFrom == "" || fldFrom == null || fldFrom == ""
                || tblTo == null || tblTo == "" || fldTo == null || fldTo == "" ) return( false );

            bool	OK		= false;
            QueryImpl query	= NewQuery();
            if( query == null ) return( false );
                
            query.Add( "UPDATE " + tblTo + " SET " + fldTo + "=" + tblFrom + "."
                + fldFrom );
            if( criteria != null && criteria != "" )
                query.Add( " WHERE " + criteria );
            OK = query.ExecSQL();
            query.Close();
            
            return( OK );
            
        }
        /// <summary>
        /// Returns the smallest positive key missing from the sequence 1, 2, 3. Keys 1, 2 and 4
        /// give 3, and keys 1, 2 and 3 give 4. An empty table gives 1. Keys must parse as
        /// integers, or int.Parse throws.
        /// </summary>
        public int GetFirstUnusedID( string tblName, string keyName )
        {
            QueryImpl query	= NewQuery();
            // Returns -1 when another query is still open.
            if( query == null ) return( -1 );

            query.Add( "SELECT " + keyName + " FROM " + tblName );
            query.Add( " ORDER BY " + keyName );
            query.Open();
            if( query.EOF )
            {
                query.Close();
                return( 1 );
            }

            // i counts the keys that match their position. Duplicates stop the scan too, so keys
            // 1, 1, 2 give 2.
            int i = 0, n = query.RecordCount;
            for( ; i < n; ++i )
            {
                string sKey = query.FieldByName( keyName );
                int val = int.Parse( sKey );
                if( val != i + 1 ) break;
                query.NextRow();
            }

            query.Close();

            return( i + 1 );
        }

        #region Synchronization
        // Issue tracking record locks
        public bool RepairAllTables()
        {
            bool OK = true;
            
            // Every table is repaired even after an earlier one fails, and the result is false if
            // any repair failed.
            if( RepairTable( "tblArchive" ) == false )
                OK = false;
            if( RepairTable( "tblPhysicians" ) == false )
                OK = false;
            if( RepairTable( "tblCombo" ) == false )
                OK = false;
            if( RepairTable( "tblReplace" ) == false )
                OK = false;
            if( RepairTable( "tblPhrases" ) == false )
                OK = false;                
            
            return( OK );
        }
        /// <summary>
        /// Clears all lock markers in the table. This assumes the table already has the transaction
        /// columns added by UpgradeTableForTransactions.
        /// </summary>
        public bool RepairTable( string tblName )
        {
            QueryImpl query = NewQuery();
            if( query == null ) return( false );

            // Every row is reset, whoever currently holds it, so running this while others have
            // records open clears their markers too.
            query.Add( "UPDATE " + tblName + " SET AccessCount=0, CurrentUserName=' ', CurrentUserMachine=' '" );
            bool OK = query.ExecSQL();
            query.Close();

            return( OK );
        }
        #endregion Synchronization
        
        #region Privates
        /// <summary>
        /// Returns null on failure with the cause in m_Exception. A null connection string returns
        /// null without setting m_Exception.
        /// </summary>
        private OleDbConnection CreateSqlConnection( bool bExclusive )
        {
            if( m_ConnectionString == null )
                return( null );

            OleDbConnection connectionStr	= null;
            try
            {
                // The base connection string already ends with ';', so the exclusive-mode option
                // can be appended directly.
                connectionStr	= new OleDbConnection( m_ConnectionString
                                    + ((bExclusive == true)
                                        ? "Mode=Share Exclusive;"
                                        : "" )
                                    );
                // Open throws for a missing file or a file already opened exclusively, and the
                // catch turns that into a null result.
                connectionStr.Open();
                m_Exception	= null;
            }
            catch( Exception ex )
            {
                m_Exception		= ex;
                connectionStr	= null;
            }
            return( connectionStr );
        }
        
        private void DestroySqlConnection( OleDbConnection pConnection )
        {
            // A null argument does nothing. Otherwise the connection is closed and disposed in
            // that order.
            if( pConnection != null )
            {
                pConnection.Close();
                pConnection.Dispose();
                // This nulls only the parameter, so m_Connection still refers to the closed
                // connection afterwards.
                pConnection	= null;
            }
        }
        #endregion
#endregion
    }
}
