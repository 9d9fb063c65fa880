/*
 * Sorts ListView rows by the cell in one chosen column. Columns 0 and 1 compare as text, columns 2
 * and 3 as parsed dates, and any other column treats rows as equal. Order multiplies each result,
 * so 1 sorts ascending and -1 descending.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace ExportReports
{
    class ExporterListViewItemComparer : System.Collections.IComparer
    { 
        int m_column;

        public int Column
        {
            get { return m_column; }
            set { m_column = value; }
        }

        /// <summary>
        /// Starts at 1, so a new comparer sorts ascending until Order is changed.
        /// </summary>
        int m_order = 1;

        public int Order
        {
            get { return m_order; }
            set {m_order = value;}
        }

        public int Compare(Object x, Object y)
        {
            // Both items need a subitem at this index before the switch runs, whichever column is
            // chosen.
            ListViewItem.ListViewSubItem subItemx = ((ListViewItem)x).SubItems[m_column];
            ListViewItem.ListViewSubItem subItemy = ((ListViewItem)y).SubItems[m_column];
            int result = 0;
            switch (m_column)
            {
                case 0:
                case 1:
                    result = m_order * String.Compare(subItemx.Text, subItemy.Text);
                    break;
                case 2:
                case 3:
                    // An empty cell becomes DateTime.MinValue and sorts before every dated row
                    // when ascending. Text that DateTime.Parse cannot read throws a
                    // FormatException.
                    DateTime xDateTime = (subItemx.Text != "" ? 
                        DateTime.Parse(subItemx.Text) : DateTime.MinValue);
                    DateTime yDateTime = (subItemy.Text != "" ? 
                        DateTime.Parse(subItemy.Text) : DateTime.MinValue);
                    result = m_order * System.DateTime.Compare(xDateTime, yDateTime);
                    break;
            }
            return result;
        }
    }
}
