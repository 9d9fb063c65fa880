using System;
using System.Collections;

using EegControls;

using EEGReportControl.Controls;
using EEGReportControl.Tasks;

namespace EEGReportControl.Services {
	/// <summary>
	/// Referring physicians in a report.
	/// </summary>
	public class ReportReferringPhysicians {
		private EegReport m_EegReport;
		private ArrayList m_Items;
		/// <summary>
		/// Most recent first; entries beyond this index are dropped. CopyTo carries it over.
		/// </summary>
		private int m_Capacity = 3;  // maximum number of referring physicians

		#region Propeties
		/// <summary>
		/// Get or set items of physicians.
		/// </summary>
		public ArrayList Items {
			get { return m_Items; }
			set { m_Items = value; }
		}

		/// <summary>
		/// Get physicians by converting items into an array of physician.
		/// </summary>
		public CPhysician[] Physicians {
			// Throws if Items, which the setter can replace, holds anything but CPhysician.
			get { return (CPhysician[])(m_Items.ToArray(typeof(CPhysician))); }
		}
		#endregion

		/// <summary>
		/// Default constructor.
		/// </summary>
		public ReportReferringPhysicians() {
			m_EegReport = null;
			m_Items = new ArrayList();
		}

		/// <summary>
		/// Constructor.
		/// </summary>
		/// <param name="eegReport">EEG report.</param>
		public ReportReferringPhysicians(EegReport eegReport) {
			m_EegReport = eegReport;
			m_Items = new ArrayList();
		}

		/// <summary>
		/// Compare this object with another object.
		/// True if matched, false if not.
		/// </summary>
		/// <param name="refPhy">Referring physicians object that stores an array list of CPhysician.</param>
		/// <returns>True if matched, false if not.</returns>
		public bool Compare(ReportReferringPhysicians refPhy) {
			if (refPhy == null) {
				return false;
			}

			if (this.Items.Count != refPhy.Items.Count) {
				return false;
			}

			// Order-sensitive and by ID only: the same physicians in another order do not match.
			for (int i=0; i<this.Items.Count; i++) {
				CPhysician cPhy1 = (CPhysician)this.Items[i];
				if (cPhy1.CompareTo(refPhy.Items[i]) != 0) {
					return false;
				}
			}
			return true;
		}

		/// <summary>
		/// Copy itself to another ReferringPhysician object.
		/// </summary>
		/// <param name="refPhysicians">Another referring physician
		/// object that stores an arraylist of CPhysician.</param>
		public void CopyTo(ReportReferringPhysicians refPhysicians) {
			// Shallow: both lists end up sharing the same CPhysician instances, and the target's
			// existing list object is reused.
			refPhysicians.m_EegReport = m_EegReport;
			refPhysicians.m_Capacity = m_Capacity;

			refPhysicians.Items.Clear();
			refPhysicians.Items.AddRange(this.Items);
		}

		/// <summary>
		/// Clear array list to store referring CPhysicians.
		/// </summary>
		public void Clear() {
			m_Items.Clear();
		}

		/// <summary>
		/// Add a list of physicians.
		/// </summary>
		/// <returns>True for success, false for failure.</returns>
		public bool AddPhysicians(string phyNames, bool updateInDataSet) {
			// Rejects only the empty string and the default placeholder; otherwise returns true
			// even when no line yields a physician.
			if (phyNames == "" || phyNames == EditorIDParams.DefaultReferMD) {
				return false;
			}
			
			AddPhysicians(m_EegReport.EegReporter, phyNames, updateInDataSet);
			return true;
		}

		/// <summary>
		/// Add a list of physicians.
		/// </summary>
		/// <param name="eegReporter">EegReporter object that represent an EEG reporter.</param>
		/// <param name="phyNames">doctor list with its phone, separated by LF, in the
		/// format shown on the Report History data grid or in
		/// EEG Impressions Editor as follows:
		///		"Lastname, Firstname, Degree, Title; street, city, state zip, (phone)\n
		///		 Lastname2, Firstname2, Degree2, Title2; street2, city2, state2 zip2, (phone2)"</param>
		///	<param name="updateInDataSet">update existing doctor in physician
		///  data set if true.</param>
		/// <returns>True for success, false for failure.</returns>
		public bool AddPhysicians(EegReporter eegReporter, string phyNames, bool updateInDataSet) {
			string[] phyLines = phyNames.Split("\n".ToCharArray());
			// Lines run last to first, each inserted at the front, so input order is kept.
			// Example: lines A, B, C, D give A, B, C once D is trimmed off.
			for (int i=phyLines.Length-1; i>=0; i--) {
				string phyLine = phyLines[i];
				// separate full name and address of doctor and phone information
				string[] phyAddr = phyLine.Trim().Split(";".ToCharArray());
				string phyFullName = "";
				string phyAddressAndPhone = "";
				if (phyAddr.Length >= 1) {
					phyFullName = phyAddr[0].Trim();
				}
				if (phyAddr.Length >= 2) {
					phyAddressAndPhone = phyAddr[1].Trim();
				}
				
				// create new CPhysician object
				CPhysician cPhy = new CPhysician(eegReporter, phyFullName, phyAddressAndPhone, updateInDataSet);
				if (cPhy.LastName == "") {
					continue;
				}

				// add referring physician
				RemovePhysicianIfFound(cPhy);
				m_Items.Insert(0, cPhy);
				if (m_Items.Count > m_Capacity) {
					m_Items.RemoveAt(m_Capacity);
				}
			}

			return true;
		}

		/// <summary>
		/// Add multiple physician names.
		/// </summary>
		/// <param name="phyNames">Physician names seperated by new line.</param>
		/// <param name="phyPhones">Physician phone numbers.</param>
		public void AddPhysicians(string[] phyNames, string[] phyPhones) {
			// phyPhones must be at least as long as phyNames; entries pair by index. Existing
			// records are always updated.
			for (int i=phyNames.Length-1; i>=0; i--) {
				string phyStr = phyNames[i];
				if (phyStr == "" || phyStr == EditorIDParams.DefaultReferMD) {
					continue;
				}
				
				// create new reffering physician
				CPhysician newPhy = new CPhysician(m_EegReport.EegReporter, phyStr, phyPhones[i], true);
				if (newPhy.LastName == "") {
					continue;
				}

				// add reffering physician
				RemovePhysicianIfFound(newPhy);
				m_Items.Insert(0, newPhy);
				if (m_Items.Count > m_Capacity) {
					m_Items.RemoveAt(m_Capacity);
				}
			}
		}

		/// <summary>
		/// Remove a physician from the array list if found.
		/// </summary>
		private bool RemovePhysicianIfFound(CPhysician phy) {
			foreach (CPhysician cPhy in m_Items) {
				if (cPhy.ID == phy.ID) {
					// Returns right after Remove, since continuing the foreach over the modified
					// list would throw.
					m_Items.Remove(cPhy);
					return true;
				}
			}
			return false;
		}
	}
}
