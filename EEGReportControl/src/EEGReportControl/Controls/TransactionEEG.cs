/*
 * A database transaction for one EEG record that can check whether the record named by
 * RecordStatus is in the filled data set.
 */
using EEGDatabase;

namespace EEGReportControl.Controls
{
  public class TransactionEEG : TransactionImpl
  {
    public TransactionEEG(DatabaseImpl databaseImpl) : base(databaseImpl)
    {
      
    }

    public bool ExistsInDataSet()
    {
      // A null FieldValue becomes an empty string; the value is then quoted with inner quotes
      // doubled.
      string fieldValue = "" + RecordStatus.FieldValue;
      string eegName = "'" + fieldValue.Replace("'", "''") + "'";

      return ExistsInDataSet(RecordStatus.TableName, RecordStatus.FieldName, eegName);
    }
  }
}
