/*
 * Start panel used as an editor page. It inherits the StartupControl buttons, and its own
 * InitializeComponent subscribes to the base events. Each button then calls the matching report
 * action on the parent editor's EegReportControl, with a wait cursor shown during the call.
 * Attaching the panel to a parent or detaching it swaps which menus are enabled, and OnShow checks
 * the versions reported by WordVersionsStatic and warns at most once per instance.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.ComponentModel;

using EEGReportControl.Controls;
using EEGReportControl.Services;

namespace EEGReportControl.Tasks
{
	public class FormEmpty : StartupControl, IEditorsForm
	{
		private EditorImpl m_ParentEditor;
		/// <summary>
		/// Set on the first warning so that later OnShow calls return without showing it again.
		/// </summary>
		private bool m_MessageShown = false;

		private System.ComponentModel.IContainer components = null;

		public FormEmpty( EditorImpl parentEditor )
		{
			InitializeComponent();
			m_ParentEditor = parentEditor;
		}

		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		private void InitializeComponent()
		{
			this.Name = "FormEmpty";
			this.Size = new System.Drawing.Size(469, 497);

			this.OpenClicked += new System.EventHandler(this.FormEmpty_OpenClicked);
			this.NewClicked += new System.EventHandler(this.FormEmpty_NewClicked);
			this.SecretDoubleClicked += new System.EventHandler(this.FormEmpty_SecretDoubleClicked);
			this.ImportClicked += new System.EventHandler(this.FormEmpty_ImportClicked);
			this.ParentChanged += new System.EventHandler(this.FormEmpty_ParentChanged);
		}

		public bool OnShow()
		{
			string wordVersions = "";
			wordVersions = WordReport.ReportWordApplication.WordVersionsStatic;

			// Warns only when the version string lacks "14.0"; the added advice depends on which
			// other tag it contains, checked in the order "9.0", "11.0", "10.0".
			if ( wordVersions.IndexOf( "14.0" ) == -1 )
			{
				if ( m_MessageShown )
					return false;

				m_MessageShown = true;
				string message = "MS Word 2010 for current version of EEG Reporter is not\ninstalled and you will not be able to create MS Word documents.";
				if ( wordVersions.IndexOf( "9.0" ) != -1 )
					message += "\n\nPossible solutions are:\n1. Install EEG Reporter for MS Word 2000 with SR1 from www.reporter-vendor.example\n2. Install MS Word 2007.";
				else if ( wordVersions.IndexOf( "11.0" ) != -1 )	
					message += "\n\nPossible solutions are:\n1. Install EEG Reporter for MS Word 2003 from www.reporter-vendor.example\n2. Install MS Word 2007.";
				else if ( wordVersions.IndexOf( "10.0" ) != -1 )
					message += "\n\nPossible solutions are:\n1. Install EEG Reporter for MS Word 2002 with SP1 from www.reporter-vendor.example\n2. Install MS Word 2007.";
				else
					message += "\n\nPossible solution is to install MS Word 2007.";

				MessageBox.Show( message, "EEG Reporter", MessageBoxButtons.OK, MessageBoxIcon.Hand );
			}
			// OnShow returns false on every path, whether or not a message was shown.
			return false; 
		}

		public void OnChangeControl( Control sender ) {}

		public void KeyDownImpl( object sender, KeyEventArgs e ) {}
		#region forms events handlers
		private void FormEmpty_ImportClicked( object sender, System.EventArgs e )
		{
			Cursor.Current = Cursors.WaitCursor;
			m_ParentEditor.EegReportControl.CreateImportedReport( "" );
			Cursor.Current = Cursors.Default;
		}

		private void FormEmpty_NewClicked( object sender, EventArgs e )
		{
			Cursor.Current = Cursors.WaitCursor;
			m_ParentEditor.EegReportControl.CreateNewReport();
			Cursor.Current = Cursors.Default;
		}

		private void FormEmpty_OpenClicked( object sender, EventArgs e )
		{
			Cursor.Current = Cursors.WaitCursor;
			m_ParentEditor.EegReportControl.OpenReportFromDB();
			Cursor.Current = Cursors.Default;
		}

		private void FormEmpty_ParentChanged( object sender, System.EventArgs e )
		{
			// When attached, the database menu is on and the report close menu is off; when
			// detached, the reverse.
			if ( Parent != null )
			{
				m_ParentEditor.EegReportControl.EnableDataBaseMenu( true );
				m_ParentEditor.EegReportControl.EnableReportCloseMenu( false );
			}
			else
			{
				m_ParentEditor.EegReportControl.EnableDataBaseMenu( false );
				m_ParentEditor.EegReportControl.EnableReportCloseMenu( true );
			}
		}
		private void FormEmpty_SecretDoubleClicked( object sender, System.EventArgs e )
		{
			// Double-clicking the textless label calls Purchase and then Deactivate on the trial
			// manager, in that order.
			m_ParentEditor.EegReportControl.EegReporter.TrialManager.Purchase();
			m_ParentEditor.EegReportControl.EegReporter.TrialManager.Deactivate();
		}

		#endregion
	}
}
