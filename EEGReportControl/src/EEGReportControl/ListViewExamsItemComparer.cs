/*
 * Compares two ListView items by the text of one sub-item. Column picks the sub-item, and Order
 * multiplies the result, so 1 sorts ascending and -1 descending.
 */
namespace EEGReportControl
{
	using System.Collections;
	using System.Windows.Forms;

	internal class ListViewExamsItemComparer: IComparer
	{
		private int m_order = 1;
		private int m_column = 0;

		public ListViewExamsItemComparer()
		{}

		public int Column
		{
			get{ return m_column;  }
			set{ m_column = value; }
		}

		public int Order
		{
			get{ return m_order;  }
			set{ m_order = value; }
		}

		// Implement IComparer
		public int Compare(object x, object y)
		{
			ListViewItem.ListViewSubItem xsub = ((ListViewItem)x).SubItems[m_column];
			ListViewItem.ListViewSubItem ysub = ((ListViewItem)y).SubItems[m_column];

			int compareRes = 0;
			// Columns 0, 3 and 4 compare as text, and columns 1 and 2 compare as dates; any other
			// column counts as equal.
			switch (m_column)
			{
				case 0:
				case 3:
				case 4:
					compareRes = m_order*string.Compare(xsub.Text, ysub.Text);
					break;
				case 1:
				case 2:
					// Empty text becomes DateTime.MinValue, so blank dates sort before every date
					// in ascending order.
					System.DateTime xdt = xsub.Text != "" ? System.DateTime.Parse(xsub.Text) : System.DateTime.MinValue; 
					System.DateTime ydt = ysub.Text != "" ? System.DateTime.Parse(ysub.Text) : System.DateTime.MinValue; 
					compareRes = m_order*(System.DateTime.Compare(xdt, ydt)); 
					break;
			}
			return compareRes;
		}
	}
}
