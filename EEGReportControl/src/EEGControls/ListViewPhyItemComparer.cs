using System.Windows.Forms;
using System.Collections;

namespace EEGControls
{
	/// <summary>
	/// Sorts physician list rows; column 0 is compared as a whole number, the others as text.
	/// </summary>
	internal class ListViewPhyItemComparer : IComparer
	{
		public int Column
		{
			get { return m_column; }
			set { m_column = value; }
		}

		public int Order
		{
			get { return m_order; }
			set { m_order = value; }
		}

		public int Compare(object x, object y)
		{
			ListViewItem lvi1 = (ListViewItem) x;
			ListViewItem lvi2 = (ListViewItem) y;

			ListViewItem.ListViewSubItem subItem1 = lvi1.SubItems[m_column];
			ListViewItem.ListViewSubItem subItem2 = lvi2.SubItems[m_column];

			int result = 0;

			// Columns above 14 compare as equal.
			switch (m_column)
			{
				case 0:		// ID
					// ID text must be a whole number; int.Parse throws on blank or other text.
					int val1 = int.Parse(subItem1.Text);
					int val2 = int.Parse(subItem2.Text);
					// A smaller ID yields 1, so with Order 1 IDs sort from largest down, opposite
					// to the text columns.
					result = m_order * ((val1 < val2) ? 1 : ((val1 > val2) ? -1 : 0));
					break;

				case 1:		// Physician first name
				case 2:		// Physician middle name
				case 3:		// Physician last name
				case 4:		// Physician degree
				case 5:		// Physician address 1
				case 6:		// Physician address 2
				case 7:		// Physician printed name (without cr-lf)
				case 8:		// Physician printed name (with cr-lf)
				case 9:		// Physician state
				case 10:	// Physician city
				case 11:	// Physician zip
				case 12:	// Physician phone
				case 13:	// Physician fax
				case 14:	// Physician pager
					result = m_order * string.Compare(subItem1.Text, subItem2.Text);
					break;
			}

			return result;
		}

		private int m_order = 1;
		private int m_column = 0;
	}
}
