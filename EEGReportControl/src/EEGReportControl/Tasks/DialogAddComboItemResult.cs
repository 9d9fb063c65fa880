using System.Windows.Forms;


namespace EEGReportControl.Tasks {
	/// <summary>
	/// Item for the results from DialogAddComboItem.
	/// </summary>
	public class DialogAddComboItemResult {
		/// <summary>
		/// One grid row. Checked and Badness have setters for the grid to edit; FormName is
		/// get-only, matching its read-only column.
		/// </summary>
		private bool m_Checked;
		private string m_FormName;
		private int m_Badness;

		#region Properties
		/// <summary>
		/// Get or set to add to the form in the item.
		/// </summary>
		public bool Checked {
			get { return m_Checked; }
			set { m_Checked = value; }
		}

		/// <summary>
		/// Get form name in the item.
		/// </summary>
		public string FormName {
			get { return m_FormName; }
		}

		/// <summary>
		/// Get or set badness score in the item.
		/// </summary>
		public int Badness {
			get { return m_Badness; }
			set { m_Badness = value; }
		}
		#endregion

		/// <summary>
		/// Constructor.
		/// </summary>
		public DialogAddComboItemResult(bool ch, string formName, int badness) {
			m_Checked = ch;
			m_FormName = formName;
			m_Badness = badness;
		}
	}
}
