-- EEG Reporter database, version 3.1 (the version DatabaseImpl expects), for SQLite through the
-- Access engine stand-in (stubs/AccessEngine). Make a database file: sqlite3 EEGReports.mdb < EEGReports.sql
-- The five tables RepairAllTables resets carry the record lock columns (AccessCount, CurrentUserName,
-- CurrentUserMachine, DateModified); the exam task tables hang off tblArchive by EEG with cascading
-- relations named as the partial replica filters name them.
-- Columns stand in the order DatabaseImpl's upgrade leaves them: the code reads tblReplace's rows by position.
CREATE TABLE tblArchive (EEG VARCHAR(50) NOT NULL PRIMARY KEY COLLATE NOCASE, [DATE] DATETIME, ID VARCHAR(50), LNAME VARCHAR(50), FNAME VARCHAR(50),
 NAME VARCHAR(100), DOB DATETIME, Age VARCHAR(30), Sex VARCHAR(10), Account VARCHAR(50), MedRec VARCHAR(50), Location VARCHAR(100),
 ReferMD NTEXT, Technical NTEXT, Alertness NTEXT, Sedation NTEXT, Activation NTEXT, Indication NTEXT, History NTEXT, Medications NTEXT,
 Findings NTEXT, Conclusion NTEXT, Comment NTEXT, Comparison NTEXT, FreeText NTEXT, Institution VARCHAR(70), Badness INT,
 Reader VARCHAR(100), ReaderDegree VARCHAR(30), ReaderTitle VARCHAR(100), SecondReader VARCHAR(100), SecondReaderDegree VARCHAR(30),
 SecondReaderTitle VARCHAR(100), AccessCount INT DEFAULT 0, CurrentUserName VARCHAR(96) DEFAULT ' ', CurrentUserMachine VARCHAR(64) DEFAULT ' ', DateModified DATETIME);
CREATE TABLE tblAlpha (EEG VARCHAR(50) NOT NULL PRIMARY KEY COLLATE NOCASE, AlphaAmount VARCHAR(255), AlphaAmplitude VARCHAR(255), AlphaFrequency VARCHAR(255), AlphaLaterality VARCHAR(255), AlphaLocation VARCHAR(255), DateModified DATETIME,
 CONSTRAINT tblArchivetblAlpha FOREIGN KEY (EEG) REFERENCES tblArchive (EEG) ON UPDATE CASCADE ON DELETE CASCADE);
CREATE TABLE tblBackground (EEG VARCHAR(50) NOT NULL PRIMARY KEY COLLATE NOCASE, BackgroundAmplitude VARCHAR(255), BackgroundSymmetry VARCHAR(255), BackgroundContinuity VARCHAR(255), NoWakingEEG BIT, DateModified DATETIME,
 CONSTRAINT tblArchivetblBackground FOREIGN KEY (EEG) REFERENCES tblArchive (EEG) ON UPDATE CASCADE ON DELETE CASCADE);
CREATE TABLE tblFocalSlow1 (EEG VARCHAR(50) NOT NULL PRIMARY KEY COLLATE NOCASE, FocalSlow1Amount VARCHAR(255), FocalSlow1Amplitude VARCHAR(255), FocalSlow1Laterality VARCHAR(255), FocalSlow1Location VARCHAR(255), FocalSlow1Duration VARCHAR(255), DateModified DATETIME,
 CONSTRAINT tblArchivetblFocalSlow1 FOREIGN KEY (EEG) REFERENCES tblArchive (EEG) ON UPDATE CASCADE ON DELETE CASCADE);
CREATE TABLE tblFocalSlow2 (EEG VARCHAR(50) NOT NULL PRIMARY KEY COLLATE NOCASE, FocalSlow2Amount VARCHAR(255), FocalSlow2Amplitude VARCHAR(255), FocalSlow2Laterality VARCHAR(255), FocalSlow2Location VARCHAR(255), FocalSlow2Duration VARCHAR(255), DateModified DATETIME,
 CONSTRAINT tblArchivetblFocalSlow2 FOREIGN KEY (EEG) REFERENCES tblArchive (EEG) ON UPDATE CASCADE ON DELETE CASCADE);
CREATE TABLE tblFocalSlow3 (EEG VARCHAR(50) NOT NULL PRIMARY KEY COLLATE NOCASE, FocalSlow3Amount VARCHAR(255), FocalSlow3Amplitude VARCHAR(255), FocalSlow3Laterality VARCHAR(255), FocalSlow3Location VARCHAR(255), FocalSlow3Duration VARCHAR(255), DateModified DATETIME,
 CONSTRAINT tblArchivetblFocalSlow3 FOREIGN KEY (EEG) REFERENCES tblArchive (EEG) ON UPDATE CASCADE ON DELETE CASCADE);
CREATE TABLE tblHyperventilation (EEG VARCHAR(50) NOT NULL PRIMARY KEY COLLATE NOCASE, HyperventilationAmount VARCHAR(255), HyperventilationAmplitude VARCHAR(255), HyperventilationCharacter VARCHAR(255), HyperventilationLaterality VARCHAR(255), HyperventilationLocation VARCHAR(255), DateModified DATETIME,
 CONSTRAINT tblArchivetblHyperventilation FOREIGN KEY (EEG) REFERENCES tblArchive (EEG) ON UPDATE CASCADE ON DELETE CASCADE);
CREATE TABLE tblNormtorsaNornts1 (EEG VARCHAR(50) NOT NULL PRIMARY KEY COLLATE NOCASE, NormtorsaNornts1Amount VARCHAR(255), NormtorsaNornts1Amplitude VARCHAR(255), NormtorsaNornts1Character VARCHAR(255), NormtorsaNornts1Laterality VARCHAR(255), NormtorsaNornts1Location VARCHAR(255), DateModified DATETIME,
 CONSTRAINT tblArchivetblNormtorsaNornts1 FOREIGN KEY (EEG) REFERENCES tblArchive (EEG) ON UPDATE CASCADE ON DELETE CASCADE);
CREATE TABLE tblNormtorsaNornts2 (EEG VARCHAR(50) NOT NULL PRIMARY KEY COLLATE NOCASE, NormtorsaNornts2Amount VARCHAR(255), NormtorsaNornts2Amplitude VARCHAR(255), NormtorsaNornts2Character VARCHAR(255), NormtorsaNornts2Laterality VARCHAR(255), NormtorsaNornts2Location VARCHAR(255), DateModified DATETIME,
 CONSTRAINT tblArchivetblNormtorsaNornts2 FOREIGN KEY (EEG) REFERENCES tblArchive (EEG) ON UPDATE CASCADE ON DELETE CASCADE);
CREATE TABLE tblNormtorsaNornts3 (EEG VARCHAR(50) NOT NULL PRIMARY KEY COLLATE NOCASE, NormtorsaNornts3Amount VARCHAR(255), NormtorsaNornts3Amplitude VARCHAR(255), NormtorsaNornts3Character VARCHAR(255), NormtorsaNornts3Laterality VARCHAR(255), NormtorsaNornts3Location VARCHAR(255), DateModified DATETIME,
 CONSTRAINT tblArchivetblNormtorsaNornts3 FOREIGN KEY (EEG) REFERENCES tblArchive (EEG) ON UPDATE CASCADE ON DELETE CASCADE);
CREATE TABLE tblPhotic (EEG VARCHAR(50) NOT NULL PRIMARY KEY COLLATE NOCASE, PhoticAmount VARCHAR(255), PhoticAmplitude VARCHAR(255), PhoticCharacter VARCHAR(255), PhoticLaterality VARCHAR(255), PhoticLocation VARCHAR(255), DateModified DATETIME,
 CONSTRAINT tblArchivetblPhotic FOREIGN KEY (EEG) REFERENCES tblArchive (EEG) ON UPDATE CASCADE ON DELETE CASCADE);
CREATE TABLE tblSeizures1 (EEG VARCHAR(50) NOT NULL PRIMARY KEY COLLATE NOCASE, Seizures1Amount VARCHAR(255), Seizures1Character VARCHAR(255), Seizures1Laterality VARCHAR(255), Seizures1Location VARCHAR(255), DateModified DATETIME,
 CONSTRAINT tblArchivetblSeizures1 FOREIGN KEY (EEG) REFERENCES tblArchive (EEG) ON UPDATE CASCADE ON DELETE CASCADE);
CREATE TABLE tblSeizures2 (EEG VARCHAR(50) NOT NULL PRIMARY KEY COLLATE NOCASE, Seizures2Amount VARCHAR(255), Seizures2Character VARCHAR(255), Seizures2Laterality VARCHAR(255), Seizures2Location VARCHAR(255), DateModified DATETIME,
 CONSTRAINT tblArchivetblSeizures2 FOREIGN KEY (EEG) REFERENCES tblArchive (EEG) ON UPDATE CASCADE ON DELETE CASCADE);
CREATE TABLE tblSeizures3 (EEG VARCHAR(50) NOT NULL PRIMARY KEY COLLATE NOCASE, Seizures3Amount VARCHAR(255), Seizures3Character VARCHAR(255), Seizures3Laterality VARCHAR(255), Seizures3Location VARCHAR(255), DateModified DATETIME,
 CONSTRAINT tblArchivetblSeizures3 FOREIGN KEY (EEG) REFERENCES tblArchive (EEG) ON UPDATE CASCADE ON DELETE CASCADE);
CREATE TABLE tblSpikes1 (EEG VARCHAR(50) NOT NULL PRIMARY KEY COLLATE NOCASE, Spikes1Amount VARCHAR(255), Spikes1Amplitude VARCHAR(255), Spikes1Character VARCHAR(255), Spikes1Laterality VARCHAR(255), Spikes1Location VARCHAR(255), DateModified DATETIME,
 CONSTRAINT tblArchivetblSpikes1 FOREIGN KEY (EEG) REFERENCES tblArchive (EEG) ON UPDATE CASCADE ON DELETE CASCADE);
CREATE TABLE tblSpikes2 (EEG VARCHAR(50) NOT NULL PRIMARY KEY COLLATE NOCASE, Spikes2Amount VARCHAR(255), Spikes2Amplitude VARCHAR(255), Spikes2Character VARCHAR(255), Spikes2Laterality VARCHAR(255), Spikes2Location VARCHAR(255), DateModified DATETIME,
 CONSTRAINT tblArchivetblSpikes2 FOREIGN KEY (EEG) REFERENCES tblArchive (EEG) ON UPDATE CASCADE ON DELETE CASCADE);
CREATE TABLE tblSpikes3 (EEG VARCHAR(50) NOT NULL PRIMARY KEY COLLATE NOCASE, Spikes3Amount VARCHAR(255), Spikes3Amplitude VARCHAR(255), Spikes3Character VARCHAR(255), Spikes3Laterality VARCHAR(255), Spikes3Location VARCHAR(255), DateModified DATETIME,
 CONSTRAINT tblArchivetblSpikes3 FOREIGN KEY (EEG) REFERENCES tblArchive (EEG) ON UPDATE CASCADE ON DELETE CASCADE);
CREATE TABLE tblSleep (EEG VARCHAR(50) NOT NULL PRIMARY KEY COLLATE NOCASE, DrowsinessPresent BIT, SleepPresent BIT, CentralSlow BIT, POSTs BIT, Vertex BIT, KComplexes BIT, Spindles BIT, SpindlesL BIT, SpindlesR BIT, SpindlesShifting BIT, VertexWavesL BIT, VertexWavesR BIT, VertexWavesShifting BIT, Hypnogogic BIT, Hypnopompic BIT, DeltaBrushes BIT, AbnormalCycling BIT, TraceAlternant BIT, ActiveSleep BIT, TraceDiscontinu BIT, Dysmature BIT, [DATE] DATETIME, DateModified DATETIME,
 CONSTRAINT tblArchivetblSleep FOREIGN KEY (EEG) REFERENCES tblArchive (EEG) ON UPDATE CASCADE ON DELETE CASCADE);
CREATE TABLE tblSpectrum (EEG VARCHAR(50) NOT NULL PRIMARY KEY COLLATE NOCASE, SpectrumBeta VARCHAR(255), SpectrumTheta VARCHAR(255), SpectrumDelta VARCHAR(255), SpectrumSpecialSlowForms VARCHAR(255), DateModified DATETIME,
 CONSTRAINT tblArchivetblSpectrum FOREIGN KEY (EEG) REFERENCES tblArchive (EEG) ON UPDATE CASCADE ON DELETE CASCADE);
CREATE TABLE tblDefaults (ReaderNumberDefault INT, SecondReaderNumberDefault INT, DefaultInstitution VARCHAR(70), InstitutionName VARCHAR(70),
 InstitutionAddress VARCHAR(255), InstitutionCity VARCHAR(50), InstitutionState VARCHAR(50), InstitutionZIP VARCHAR(10), InstitutionCountry VARCHAR(50),
 InstitutionPhone VARCHAR(50), booGrades BIT, booScore BIT, DefaultExam NTEXT, DefaultTechnical NTEXT, DefaultRoS NTEXT, DefaultAdmissionPlan NTEXT,
 EEG_or_EMU VARCHAR(10), DatabaseVersion VARCHAR(10) NULL, ReportTemplate IMAGE NULL);
INSERT INTO tblDefaults VALUES (-1, -1, '', '', '', '', '', '', 'USA', '', FALSE, FALSE, '', '', '', '', 'EEG', '3.1', NULL);
CREATE TABLE tblInstitutions (InstitutionName VARCHAR(70) NOT NULL PRIMARY KEY COLLATE NOCASE, InstitutionStreet VARCHAR(100), InstitutionCity VARCHAR(50),
 InstitutionState VARCHAR(50), InstitutionZIP VARCHAR(10) NULL, InstitutionCountry VARCHAR(50), InstitutionPhone VARCHAR(50), InstitutionFax VARCHAR(50),
 InstitutionEmail VARCHAR(100), InstitutionReportTemplate IMAGE NULL);
CREATE TABLE tblReaders (ReaderNumber INT NOT NULL PRIMARY KEY, ReaderFirstName VARCHAR(50), ReaderLastName VARCHAR(50), ReaderDegrees VARCHAR(30),
 ReaderTitle VARCHAR(100), ReaderPhoto IMAGE NULL);
CREATE TABLE tblPhysicians (PhysicianKey INT NOT NULL PRIMARY KEY, LastName VARCHAR(50) DEFAULT '', FirstName VARCHAR(50) DEFAULT '', Degree VARCHAR(30) DEFAULT '',
 Title VARCHAR(100) DEFAULT '', Institution VARCHAR(100) DEFAULT '', Street1 VARCHAR(100) DEFAULT '', Street2 VARCHAR(100) DEFAULT '', City VARCHAR(50) DEFAULT '',
 State VARCHAR(50) DEFAULT '', Zip VARCHAR(10) DEFAULT '', Country VARCHAR(50) DEFAULT '', Fax VARCHAR(50) DEFAULT '', Phone VARCHAR(50) DEFAULT '',
 EMail VARCHAR(100) DEFAULT '', AccessCount INT DEFAULT 0, CurrentUserName VARCHAR(96) DEFAULT ' ', CurrentUserMachine VARCHAR(64) DEFAULT ' ', DateModified DATETIME);
CREATE TABLE tblCombo (FrmName VARCHAR(50), ComboName VARCHAR(50), Item VARCHAR(255), Badness INT, PrimaryKey INTEGER PRIMARY KEY AUTOINCREMENT, AccessCount INT DEFAULT 0, CurrentUserName VARCHAR(96) DEFAULT ' ', CurrentUserMachine VARCHAR(64) DEFAULT ' ', DateModified DATETIME);
CREATE TABLE tblReplace (OldString VARCHAR(50), NewString NTEXT, PrimaryKey INTEGER PRIMARY KEY AUTOINCREMENT, AccessCount INT DEFAULT 0, CurrentUserName VARCHAR(96) DEFAULT ' ', CurrentUserMachine VARCHAR(64) DEFAULT ' ', DateModified DATETIME);
CREATE TABLE tblPhrases (ReaderNumber INT NOT NULL PRIMARY KEY, phraseGeneralComment NTEXT, phraseSleepAbnormalCycling NTEXT, phraseNoSeizures NTEXT, phraseSeizures NTEXT, phrasePartial NTEXT, phrase3to4SpikeWaves NTEXT, phrase2to3SpikeWaves NTEXT, phrase3to6SpikeWaves NTEXT, phrasePolyspikes NTEXT, phraseSpikesAssocSlow NTEXT, phrasePLEDs NTEXT, phrasePeriodicPotentials NTEXT, phrasePositiveSpikes NTEXT, phraseDiffuselySlow NTEXT, phraseFocalSlow NTEXT, phraseFIRDA NTEXT, phraseAntBrady NTEXT, phraseTriphasics NTEXT, phraseFlat NTEXT, phraseAlmostFlat NTEXT, phraseVeryHighAmplitude NTEXT, phrasePhoticSpikesposteriorly NTEXT, phrasePhoticSpikesDiffuse NTEXT, phrasePhoticSpikesOutlasting NTEXT, phrasePhoticSeizure NTEXT, phraseHyperventilationFocalSlow NTEXT, phraseHyperventilationSpikes NTEXT, phraseSleepSpindlesRightSuppressed NTEXT, phraseSleepSpindlesLeftSuppressed NTEXT, phraseSleepSpindlesShifting NTEXT, AccessCount INT DEFAULT 0, CurrentUserName VARCHAR(96) DEFAULT ' ', CurrentUserMachine VARCHAR(64) DEFAULT ' ', DateModified DATETIME);
CREATE TABLE tblPhrasesMap (PhraseToMap VARCHAR(255) NULL, PhraseName VARCHAR(50) NULL, DefaultPhrase VARCHAR(255) NULL);
INSERT INTO tblPhrasesMap VALUES ('General closing comment', 'phraseGeneralComment', 'Clinical correlation is required');
INSERT INTO tblPhrasesMap VALUES ('Abnormal cycling', 'phraseSleepAbnormalCycling', 'Abnormal sleep cycling can reflect an underlying sleep disorder, but also excessive sleepiness or effects of sedative medications');
INSERT INTO tblPhrasesMap VALUES ('No epileptiform seen', 'phraseNoSeizures', 'Absence of epileptiform (seizure) discharges does not rule out a clinical diagnosis of epilepsy');
INSERT INTO tblPhrasesMap VALUES ('Epileptiform seen', 'phraseSeizures', 'EEG ictal epileptiform (seizure) activity must be considered in the clinical context');
INSERT INTO tblPhrasesMap VALUES ('Partial epileptiform seen', 'phrasePartial', 'Focal epileptiform potentials can be seen in patients with partial seizure disorders, but do not in themselves indicate a diagnosis of epilepsy');
INSERT INTO tblPhrasesMap VALUES ('3-4/sec spike-waves', 'phrase3to4SpikeWaves', 'The 3 to 4 per second spike wave pattern can be seen with primary generalized seizure disorders');
INSERT INTO tblPhrasesMap VALUES ('2-3/sec spike-waves', 'phrase2to3SpikeWaves', 'Slow spike waves may suggest a seizure disorder with encephalopathy, for example, Lennox-Gastaut syndrome');
INSERT INTO tblPhrasesMap VALUES ('3-6/sec spike-waves', 'phrase3to6SpikeWaves', 'Three to six per second spike waves can be seen in primary generalized seizure disorders, such as with myoclonic epilepsies');
INSERT INTO tblPhrasesMap VALUES ('Polyspikes', 'phrasePolyspikes', 'Polyspikes or runs of rapid spikes can be associated either with partial (focal) or generalized seizure disorders');
INSERT INTO tblPhrasesMap VALUES ('Spikes and associated slow waves', 'phraseSpikesAssocSlow', 'Spikes and associated slow waves can suggest either partial or generalized seizure disorders');
INSERT INTO tblPhrasesMap VALUES ('Periodic lateralized epileptiform discharges (PLEDs)', 'phrasePLEDs', 'Periodic lateralized epileptiform discharges (PLEDs) can be associated with Herpes encephalitis, stroke, evolution of partial seizures, and other focal epileptiform cerebral injuries');
INSERT INTO tblPhrasesMap VALUES ('Periodic potentials', 'phrasePeriodicPotentials', 'Periodic potentials, often bifrontal, can be seen in metabolic conditions producing triphasic potentials, nonconvulsive status epilepticus, Jakob disease, bilateral PLEDs, SSPE, and several other conditions');
INSERT INTO tblPhrasesMap VALUES ('Positive spikes', 'phrasePositiveSpikes', 'Positive spikes classically are associated with neonatal periventricular leukomalacia or intraventricular hemmorhage, but the pattern is not etiologically specific');
INSERT INTO tblPhrasesMap VALUES ('Diffusely slow', 'phraseDiffuselySlow', 'The diffuse slowing in this record is consistent with a cerebral disturbance, such as can be seen with delirium, dementia or encephalopathy');
INSERT INTO tblPhrasesMap VALUES ('Focally slow', 'phraseFocalSlow', 'Focal slowing indicates a cerebral dysfunction from a wide variety of potential etiologies in the region affected');
INSERT INTO tblPhrasesMap VALUES ('FIRDA', 'phraseFIRDA', 'FIRDA is an EEG equivalent of general slowing, indicating a diffuse cerebral disturbance');
INSERT INTO tblPhrasesMap VALUES ('Anterior bradyarrhythmia', 'phraseAntBrady', 'Anterior bradyarrhythmia is an EEG equivalent of general slowing, indicating a diffuse cerebral disturbance');
INSERT INTO tblPhrasesMap VALUES ('Triphasic waves', 'phraseTriphasics', 'Triphasic potentials classically are associated with metabolic encephalopathy, but also can occur with other etiologies of encephalopathy or with nonconvulsive seizures');
INSERT INTO tblPhrasesMap VALUES ('Flat', 'phraseFlat', 'A flat record is consistent with brain death, but also can be seen with hypothermia, suppressant medications and EEG technical problems');
INSERT INTO tblPhrasesMap VALUES ('Almost flat', 'phraseAlmostFlat', 'The almost flat voltage of this record is consistent, not with brain death, but a severe cerebral disturbance. However, hypothermia and depressant drugs can also produce this picture');
INSERT INTO tblPhrasesMap VALUES ('Very high amplitude', 'phraseVeryHighAmplitude', 'Very high amplitude can result from epileptiform activity or from hypsarryhthmia');
INSERT INTO tblPhrasesMap VALUES ('Photic spikes, posteriorly', 'phrasePhoticSpikesposteriorly', 'Posterior spikes in response to photic stimulation are a borderline epileptiform abnormality');
INSERT INTO tblPhrasesMap VALUES ('Photic spikes, diffusely', 'phrasePhoticSpikesDiffuse', 'Diffuse or anterior spikes in response to photic stimulation suggest a possible photosensitve generalized epilepsy');
INSERT INTO tblPhrasesMap VALUES ('Photic spikes, outlasting stimulus', 'phrasePhoticSpikesOutlasting', 'Spikes outlasting the stimulation in response to photic stimulation suggest photosensitve generalized epilepsy');
INSERT INTO tblPhrasesMap VALUES ('Photic, seizure', 'phrasePhoticSeizure', 'A clinical seizure in response to photic stimulation suggests an underlying photosensitve generalized epilepsy');
INSERT INTO tblPhrasesMap VALUES ('Hyperventilation, focal slow', 'phraseHyperventilationFocalSlow', 'Focal slowing during hyperventilation suggests dysfunction of the underlying region');
INSERT INTO tblPhrasesMap VALUES ('Hyperventilation, spikes', 'phraseHyperventilationSpikes', 'Spikes or EEG ictal activity during hyperventilation can be associated with either partial or generalized seizure disorders');
INSERT INTO tblPhrasesMap VALUES ('Abnormal spindles, right suppressed', 'phraseSleepSpindlesRightSuppressed', 'Asymmetric spindles, lower on the right, in patients over two years of age suggest dysfunction of the right hemisphere affecting thalamo-cortical rhythms');
INSERT INTO tblPhrasesMap VALUES ('Abnormal spindles, left suppressed', 'phraseSleepSpindlesLeftSuppressed', 'Asymmetric spindles, lower on the left, in patients over two years of age suggest dysfunction of the left hemisphere affecting thalamo-cortical rhythms');
INSERT INTO tblPhrasesMap VALUES ('Abnormal spindles, shifting', 'phraseSleepSpindlesShifting', 'Spindles with shifting asymmetries, in patients over two years of age suggest dysfunction affecting thalamo-cortical rhythms');
CREATE TABLE tblQueries (Name VARCHAR(128) NOT NULL COLLATE NOCASE, SqlBody NTEXT NULL);
