/*
 * Holds one column's identifier, display name and width, which starts at 50.
 */
namespace EEGServices
{
	public class  EEGColumnDef
	{
		public string m_ColumnID;
		public string m_ColumnName;
		public int m_ColumnWidth;
	
		public EEGColumnDef( string id, string name )
		{
			m_ColumnID = id;
			m_ColumnName = name;
			m_ColumnWidth = 50;
		}
	}
}
