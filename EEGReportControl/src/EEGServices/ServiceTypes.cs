/*
 * Declares the service-level enums and two record contracts. TTasksPrototypes numbers task editors
 * from 1 to 12, while TOptionsPrototypes starts at 101, so the two ranges do not overlap.
 * INewRecord fills or creates a record from an EEG application, the database or a client, and
 * IDocNewRecord saves it.
 */
using System;
using EEGControls;

namespace EEGServices
{
	/// <summary>
	/// Count takes the value 8, the number of column members declared before it.
	/// </summary>
	public enum GridColumn { EEG = 0, EEGDATE, NAME, DOB, SEX, MEDREC, ACCOUNT, REPORTDATE, Count };

	public enum TEEGSort { byEEG = 0, byPatient, byID, byMedRecord, byDate };

	/// <summary>
	/// Readers is 101 and the rest follow in order, so Abbreviations is 104.
	/// </summary>
	public enum TOptionsPrototypes { Readers = 101, CustomPhrases, Defaults, Abbreviations };

	public enum TSex { Male = 0, Female, Unknown };

	public enum TTasksPrototypes { ID = 1, Background, Alpha, Spectrum, NormtorsaNornt, FocalSlow,
		Spikes, Seizures, Photic, Hyperventilation, Sleep, EEGReport };

	public interface IDocNewRecord
	{
		bool Save();
		EegReportControl EegReportControl { get; }
	}

	/// <summary>
	/// RecordFile and CommentFile are write-only, and History and EEGName are the only other
	/// settable members. Every other field is filled by one of the load methods.
	/// </summary>
	public interface INewRecord
	{
		string RecordFile { set; }
		string CommentFile { set; }
		string EEGName { get; set; }
		DateTime EEGDate { get; }
		string ID { get; }
		string LastName { get; }
		string FirstName { get; }
		DateTime DOB { get; }
		CAge Age { get; }
		string Sex { get; }
		string Account { get; }
		string MedRecord { get; }
		string Location { get; }
		string ReferMD { get; }
		string Technical { get; }
		string Alertness { get; }
		string Sedation { get; }
		string Activation { get; }
		string Indication { get; }
		string History { get; set; }
		string Medications { get; }

		void InitializeDialog(EegReportControl eegReportControl);
		bool ImportFromEEGApplication(EEGTasks.TasksArray tasksArray);
		bool LoadFromDatabase(EEGTasks.TasksArray tasksArray);
		bool LoadFromClient(EditorsArray tasksArray);
		bool CreateNewRecord();
	}
}
