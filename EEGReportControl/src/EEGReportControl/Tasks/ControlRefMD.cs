/*
 * A combo box listing referring physicians, backed by a private ReportReferringPhysicians
 * collection whose item order matches the combo's item order. UpdateReferringPhysicians creates
 * that collection and fills it, and the event handlers read it, so it must be called before the
 * user interacts with the control. EditorID must also be set before the edit button or Enter key
 * is used. User changes made by selecting an item or typing text update the collection and raise
 * ComboBoxValueChanged.
 */
namespace EEGReportControl.Tasks
{
	using System;
	using System.ComponentModel;
	using System.Windows.Forms;

	using EEGReportControl.Controls;
	using EEGReportControl.Services;

	/// <summary>
	/// Summary description for ControlRefMD.
	/// </summary>
	public class ControlRefMD : ControlComboBox
	{
		private ReportReferringPhysicians m_ReferringPhysicians;
		private EditorID m_EditorID;
	
		private System.ComponentModel.IContainer components;

		public ReportReferringPhysicians ReferringPhysicians
		{
			get
			{
				return m_ReferringPhysicians;
			}
		}

		public EditorID EditorID
		{
			set
			{
				m_EditorID = value;
			}
		}

		public ControlRefMD()
		{
			// This call is required by the Windows.Forms Designer.
			InitializeComponent();
		}

#region Events

		[Category("ControlComboBox events"),
		Description("Fired when ComboBox value changed.")]
		public event EventHandler ComboBoxValueChanged;

#endregion

		#region Component Designer generated code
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

		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			// 
			// ButtonEdit
			// 
			this.ButtonEdit.Name = "ButtonEdit";
			this.ButtonEdit.TabIndex = 1;
			this.ButtonEdit.Click += new System.EventHandler(this.ButtonEdit_Click);

			// 
			// ComboBox
			// 
			this.ComboBox.Name = "ComboBox";
			this.ComboBox.TabIndex = 0;
			this.ComboBox.KeyDown += new System.Windows.Forms.KeyEventHandler(this.ComboBox_KeyDown);
			this.ComboBox.Validating += new System.ComponentModel.CancelEventHandler(this.ComboBox_Validating);
			this.ComboBox.SelectionChangeCommitted += new System.EventHandler(this.ComboBox_SelectionChangeCommitted);
			// 
			// ControlRefMD
			// 
			this.Name = "ControlRefMD";
		}
		#endregion

		public void UpdateReferringPhysicians( ReportReferringPhysicians refPhys )
		{
			// The held instance is reused across calls; the contents of refPhys are copied into
			// it.
			if( m_ReferringPhysicians == null )
				m_ReferringPhysicians = new ReportReferringPhysicians();

			refPhys.CopyTo( m_ReferringPhysicians );

			UpdateComboItems();
		}

		private void ButtonEdit_Click(object sender, EventArgs e)
		{
			FormSelectRefMD form  = new FormSelectRefMD(m_EditorID.EegReportControl, 3 );

			DialogResult dr = form.ShowDialog();

			// The list is replaced only when the dialog returns OK, but the combo is rebuilt and
			// the editor notified in every case.
			if( dr == DialogResult.OK )
			{
				m_ReferringPhysicians.Items.Clear();
				m_ReferringPhysicians.Items.AddRange( form.PhysycianList );
			}

			UpdateComboItems();
			m_EditorID.AddParamsFromFormIfDifferent( (Control)sender );
		}

		private void UpdateComboItems()
		{
			ComboBox.BeginUpdate();
			ComboBox.Items.Clear();

			ComboBox.DisplayMember = "FullNameSFL";
			foreach( CPhysician phys in m_ReferringPhysicians.Items )
				ComboBox.Items.Add( phys );
			// With an empty collection, a blank CPhysician keeps SelectedIndex = 0 valid; this
			// placeholder is not added to m_ReferringPhysicians.
			if( ComboBox.Items.Count == 0 )
			{
				CPhysician refMD = new CPhysician();
				ComboBox.Items.Add( refMD );
			}
			ComboBox.SelectedIndex = 0;

			ComboBox.EndUpdate();
		}

		/// <summary>
		/// The chosen item moves to the front and the collection is rewritten in combo order; for
		/// example, picking C from A,B,C gives C,A,B.
		/// </summary>
		private void ComboBox_SelectionChangeCommitted(object sender, EventArgs e)
		{
			// no more than 1 item: don't update
			if( ComboBox.Items.Count == 1 )
				return;

			// put it first
			Object obj = ComboBox.SelectedItem;
			ComboBox.Items.Remove( obj );
			ComboBox.Items.Insert( 0, obj );
			ComboBox.SelectedIndex = 0;

			// update underlying collection
			m_ReferringPhysicians.Items.Clear();
			foreach( CPhysician i in ComboBox.Items )
				m_ReferringPhysicians.Items.Add( i );

			ValueChanged();
		}

		private void ComboBox_KeyDown(object sender, KeyEventArgs e)
		{
			// Only Enter is forwarded to the editor form's handler.
			if( e.KeyCode == Keys.Return )
				((IEditorsForm)m_EditorID.EditorForm).KeyDownImpl( sender, e );
		}

		private void ValueChanged()
		{
			// The event is raised with a null sender and null arguments.
			if( ComboBoxValueChanged != null )
				ComboBoxValueChanged( null, null );
		}

		private void ComboBox_Validating(object sender, System.ComponentModel.CancelEventArgs e)
		{
			// Typed text is passed to AddPhysicians, and the list is rebuilt and the event raised
			// only when that call returns true.
			if( m_ReferringPhysicians.AddPhysicians( ComboBox.Text, false ) )
			{
				UpdateComboItems();
				ValueChanged();
			}
		}

	}
}
