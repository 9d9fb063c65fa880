/*
 * Lets the user change the current first reader, second reader and institution through the readers
 * dialog inherited from DialogReadersImpl. LoadRecord copies the application defaults into two
 * reader IDs and an institution name. SaveRecord resolves those values back into reader and
 * institution objects and writes the defaults to the database with DBUpdate.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

namespace EEGReportControl.Controls
{
	/// <summary>
	/// Summary description for DialogCurrentReaders.
	/// </summary>
	public class DialogCurrentReaders : DialogReadersImpl
	{
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components = null;

		public DialogCurrentReaders(EegReportControl eegReportControl):
									base(eegReportControl)
		{
			InitializeComponent();
			// The help text and title are set after InitializeComponent, on controls inherited
			// from the base dialog.
			textBoxHelp.Text = "Use comboboxes to change current Reader(s) or Institution. To change information about readers or institution in database use \"Edit\" buttons.";
			this.Text = "Change Current Readers and Institution";
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			// 
			// formReaders
			// 
			this.formReaders.Name = "formReaders";
			// 
			// textBoxHelp
			// 
			this.textBoxHelp.BackColor = System.Drawing.Color.FromArgb(((System.Byte)(192)), ((System.Byte)(255)), ((System.Byte)(192)));
			this.textBoxHelp.Name = "textBoxHelp";
			// 
			// buttonOK
			// 
			this.buttonOK.Name = "buttonOK";
			// 
			// buttonCancel
			// 
			this.buttonCancel.Name = "buttonCancel";
			// 
			// DialogCurrentReaders
			// 
			this.AutoScale = false;
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.ClientSize = new System.Drawing.Size(442, 415);
			this.Name = "DialogCurrentReaders";
		}
		#endregion

		protected override void LoadRecord()
		{
			EEGReportControl.Services.CDefaults c = m_EegReportControl.EegReporter.Defaults;
			// Without defaults the ID and name fields keep whatever values they held before.
			if (c == null) return;

			// -1 stands for no reader and "(None)" for no institution. SaveRecord turns an ID that
			// IndexByID cannot find, such as -1, back into null.
			m_FirstID = c.FirstReader != null ? c.FirstReader.ID : -1;
			m_SecondID = c.SecondReader != null ? c.SecondReader.ID : -1;
			m_InstitutionName = c.Institution != null ? c.Institution.Name : "(None)";
		}

		protected override bool SaveRecord()
		{
			EEGReportControl.Services.ReadersArray readersArray = m_EegReportControl.EegReporter.ReadersArray;
			if (readersArray == null) return false;

			EEGReportControl.Services.CDefaults c = m_EegReportControl.EegReporter.Defaults;
			if (c == null) return false;

			// Find first
			int index = readersArray.IndexByID(m_FirstID);
			// The readers are assigned to c before the institution list is checked. If that list
			// is missing, SaveRecord returns false with the new readers set on c but not written
			// to the database.
			c.FirstReader = (index >= 0) ? readersArray[index] : null;

			// Find second
			index = readersArray.IndexByID(m_SecondID);
			c.SecondReader = (index >= 0) ? readersArray[index] : null;

			// Find institution
			EEGReportControl.Services.InstitutionsArray institutionArray = m_EegReportControl.EegReporter.InstitutionsArray;
			if (institutionArray == null) return false;

			// The institution is looked up by name through the indexer, and "(None)" from
			// LoadRecord is passed in as it is.
			c.Institution = institutionArray[m_InstitutionName];

			// Save changes to the DB
			return c.DBUpdate();
		}
	}
}
