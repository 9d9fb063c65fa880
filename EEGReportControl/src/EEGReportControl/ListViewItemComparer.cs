/*
 * Orders ListView rows by one sub-item column: columns 0, 2, 4, 5 and 6 compare as strings, and
 * columns 1, 3 and 7 as parsed dates. Order multiplies each result, so 1 sorts ascending and -1
 * descending.
 */
using System;
using System.Windows.Forms;
using System.Collections;

namespace EEGReportControl
{
	internal class ListViewItemComparer : IComparer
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

			switch (m_column)
			{
				case 0:		// LastName
				case 2:		// FirstName
				case 4:		// EegTech
				case 5:		// CreateUser
				case 6:		// ModifyUser
					result = m_order * string.Compare(subItem1.Text, subItem2.Text);
					break;
				case 1:		// TestedDate
				case 3:		// Modified
				case 7:		//	Created
					// A blank cell becomes DateTime.MinValue, so undated rows sort first when
					// Order is 1.
					DateTime dt1 = (subItem1.Text != "") ? DateTime.Parse(subItem1.Text) : DateTime.MinValue;
					DateTime dt2 = (subItem2.Text != "") ? DateTime.Parse(subItem2.Text) : DateTime.MinValue;
					result = m_order * DateTime.Compare(dt1, dt2);
					break;
			}

			// Any other column leaves result at 0, so those rows compare as equal.
			return result;
		}

		private int m_order = 1;
		private int m_column = 0;
	}
}
