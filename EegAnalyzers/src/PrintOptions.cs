using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.Runtime.InteropServices;

namespace EegAnalyzers
{
	/// <summary>
	/// Options page with print settings.
	/// </summary>
	[System.Runtime.InteropServices.ComVisible(false)]
	public class PrintOptions : System.Windows.Forms.UserControl, IOptionsAppliable
	{
		/// <summary>
		/// Both lists start with caption text and are editable, so Text may hold typed input rather
		/// than a listed item.
		/// </summary>
		private System.Windows.Forms.ComboBox comboBoxFontName;
		private System.Windows.Forms.ComboBox comboBoxFontSize;
		/// <summary> 
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;

		public PrintOptions()
		{
			// This call is required by the Windows.Forms Designer.
			InitializeComponent();
		}

		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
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

		#region Component Designer generated code
		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.comboBoxFontName = new System.Windows.Forms.ComboBox();
			this.comboBoxFontSize = new System.Windows.Forms.ComboBox();
			this.SuspendLayout();
			// 
			// comboBoxFontName
			// 
			this.comboBoxFontName.Location = new System.Drawing.Point(24, 24);
			this.comboBoxFontName.Name = "comboBoxFontName";
			this.comboBoxFontName.Size = new System.Drawing.Size(121, 21);
			this.comboBoxFontName.TabIndex = 0;
			this.comboBoxFontName.Text = "FontNames";
			// 
			// comboBoxFontSize
			// 
			this.comboBoxFontSize.Location = new System.Drawing.Point(192, 24);
			this.comboBoxFontSize.Name = "comboBoxFontSize";
			this.comboBoxFontSize.Size = new System.Drawing.Size(88, 21);
			this.comboBoxFontSize.TabIndex = 1;
			this.comboBoxFontSize.Text = "FontSizes";
			// 
			// PrintOptions
			// 
			this.Controls.AddRange(new System.Windows.Forms.Control[] {this.comboBoxFontSize,
																		  this.comboBoxFontName});
			this.Name = "PrintOptions";
			this.Size = new System.Drawing.Size(328, 232);
			this.Tag = "Print";
			this.Load += new System.EventHandler(this.UserControl1_Load);
			this.ResumeLayout(false);
            
		}
		#endregion
		/// <summary>
		/// The IOptionsAppliable entry point. Here its only effect is the message box.
		/// </summary>
		public void Apply()
		{
			MessageBox.Show("Applying Printer option's settings");
		}

		/// <summary>
		/// Wired to Load in InitializeComponent, so removing this method means removing that line
		/// too.
		/// </summary>
		private void UserControl1_Load(object sender, System.EventArgs e)
		{
		}
	}
}
