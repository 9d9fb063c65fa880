/*
 * Start panel with three image buttons, each beside a descriptive label, plus a small textless
 * label in the control's background colour. Clicking a button or double-clicking that label only
 * re-raises the matching public event, so the host decides what happens. Hovering a button turns
 * its label text white and swaps its image, and leaving restores black text and another image.
 * Image indices are offset by C_ImageSet blocks of six images, once in the constructor and again
 * in every hover handler.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.ComponentModel;

namespace EEGReportControl.Controls
{
	public class StartupControl : System.Windows.Forms.UserControl
	{
		[Category("Button Actions")]
		[Description("Fired when New button clicked.")]
		public event EventHandler NewClicked;
		[Category("Button Actions")]
		[Description("Fired when Import button clicked.")]
		public event EventHandler ImportClicked;
		[Category("Button Actions")]
		[Description("Fired when Open button clicked.")]
		public event EventHandler OpenClicked;
		[Category("Button Actions")]
		[Description("Fired when Secret label double clicked.")]
		public event EventHandler SecretDoubleClicked;

		/// <summary>
		/// Selects which block of six images in imageListButtons the buttons use, as index =
		/// C_ImageSet * 6 + slot; with 1, slots 0 to 5 map to indices 6 to 11.
		/// </summary>
		const int C_ImageSet = 1;

		private System.Windows.Forms.Button m_btNew;
		private System.Windows.Forms.Button m_btImport;
		private System.Windows.Forms.Button m_btOpen;
		private System.Windows.Forms.Label m_labelNew;
		private System.Windows.Forms.Label m_labelImport;
		private System.Windows.Forms.Label m_labelOpen;
		private System.Windows.Forms.ImageList imageListButtons;
		private System.Windows.Forms.GroupBox groupBox;
		private System.Windows.Forms.Label m_labelTop;
		private System.Windows.Forms.Label m_labelBottom;
		private System.Windows.Forms.Label m_SecretLabel;

		private System.ComponentModel.IContainer components;

		public StartupControl()
		{
			// This call is required by the Windows.Forms Designer.
			InitializeComponent();

			// Shifts the designer indices 1, 3 and 5 into the chosen block, giving 7, 9 and 11,
			// the same values the MouseLeave handlers later set.
			m_btNew.ImageIndex += C_ImageSet * 6;
			m_btImport.ImageIndex += C_ImageSet * 6;
			m_btOpen.ImageIndex += C_ImageSet * 6;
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
			this.components = new System.ComponentModel.Container();
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(StartupControl));
			this.m_btNew = new System.Windows.Forms.Button();
			this.imageListButtons = new System.Windows.Forms.ImageList(this.components);
			this.m_btImport = new System.Windows.Forms.Button();
			this.m_btOpen = new System.Windows.Forms.Button();
			this.m_labelNew = new System.Windows.Forms.Label();
			this.m_labelImport = new System.Windows.Forms.Label();
			this.m_labelOpen = new System.Windows.Forms.Label();
			this.groupBox = new System.Windows.Forms.GroupBox();
			this.m_SecretLabel = new System.Windows.Forms.Label();
			this.m_labelBottom = new System.Windows.Forms.Label();
			this.m_labelTop = new System.Windows.Forms.Label();
			this.groupBox.SuspendLayout();
			this.SuspendLayout();
			// 
			// m_btNew
			// 
			this.m_btNew.CausesValidation = false;
			this.m_btNew.Font = new System.Drawing.Font("Microsoft Sans Serif", 12.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.m_btNew.ImageIndex = 1;
			this.m_btNew.ImageList = this.imageListButtons;
			this.m_btNew.Location = new System.Drawing.Point(32, 104);
			this.m_btNew.Name = "m_btNew";
			this.m_btNew.Size = new System.Drawing.Size(88, 72);
			this.m_btNew.TabIndex = 6;
			this.m_btNew.Click += new System.EventHandler(this.m_btNew_Click);
			this.m_btNew.MouseEnter += new System.EventHandler(this.m_btNew_MouseEnter);
			this.m_btNew.MouseLeave += new System.EventHandler(this.m_btNew_MouseLeave);
			// 
			// imageListButtons
			// 
			this.imageListButtons.ColorDepth = System.Windows.Forms.ColorDepth.Depth24Bit;
			this.imageListButtons.ImageSize = new System.Drawing.Size(88, 72);
			this.imageListButtons.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageListButtons.ImageStream")));
			this.imageListButtons.TransparentColor = System.Drawing.Color.Transparent;
			// 
			// m_btImport
			// 
			this.m_btImport.CausesValidation = false;
			this.m_btImport.Font = new System.Drawing.Font("Microsoft Sans Serif", 12.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.m_btImport.ImageIndex = 3;
			this.m_btImport.ImageList = this.imageListButtons;
			this.m_btImport.Location = new System.Drawing.Point(32, 208);
			this.m_btImport.Name = "m_btImport";
			this.m_btImport.Size = new System.Drawing.Size(88, 72);
			this.m_btImport.TabIndex = 8;
			this.m_btImport.Click += new System.EventHandler(this.m_btImport_Click);
			this.m_btImport.MouseEnter += new System.EventHandler(this.m_btImport_MouseEnter);
			this.m_btImport.MouseLeave += new System.EventHandler(this.m_btImport_MouseLeave);
			// 
			// m_btOpen
			// 
			this.m_btOpen.CausesValidation = false;
			this.m_btOpen.Font = new System.Drawing.Font("Microsoft Sans Serif", 12.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.m_btOpen.ImageIndex = 5;
			this.m_btOpen.ImageList = this.imageListButtons;
			this.m_btOpen.Location = new System.Drawing.Point(32, 312);
			this.m_btOpen.Name = "m_btOpen";
			this.m_btOpen.Size = new System.Drawing.Size(88, 72);
			this.m_btOpen.TabIndex = 16;
			this.m_btOpen.Click += new System.EventHandler(this.m_btOpen_Click);
			this.m_btOpen.MouseEnter += new System.EventHandler(this.m_btOpen_MouseEnter);
			this.m_btOpen.MouseLeave += new System.EventHandler(this.m_btOpen_MouseLeave);
			// 
			// m_labelNew
			// 
			this.m_labelNew.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
			this.m_labelNew.Font = new System.Drawing.Font("Microsoft Sans Serif", 11.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.m_labelNew.Location = new System.Drawing.Point(144, 104);
			this.m_labelNew.Name = "m_labelNew";
			this.m_labelNew.Size = new System.Drawing.Size(248, 72);
			this.m_labelNew.TabIndex = 18;
			this.m_labelNew.Text = "Start EEG Reporter with new EEG exam report (manual mode)";
			this.m_labelNew.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// m_labelImport
			// 
			this.m_labelImport.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
			this.m_labelImport.Font = new System.Drawing.Font("Microsoft Sans Serif", 11.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.m_labelImport.Location = new System.Drawing.Point(144, 208);
			this.m_labelImport.Name = "m_labelImport";
			this.m_labelImport.Size = new System.Drawing.Size(248, 64);
			this.m_labelImport.TabIndex = 19;
			this.m_labelImport.Text = "Start EEG Reporter with last EEG exam reviewed with Melnotro (import mode)";
			this.m_labelImport.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// m_labelOpen
			// 
			this.m_labelOpen.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
			this.m_labelOpen.Font = new System.Drawing.Font("Microsoft Sans Serif", 11.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.m_labelOpen.Location = new System.Drawing.Point(144, 312);
			this.m_labelOpen.Name = "m_labelOpen";
			this.m_labelOpen.Size = new System.Drawing.Size(248, 64);
			this.m_labelOpen.TabIndex = 20;
			this.m_labelOpen.Text = "Open existing report from database";
			this.m_labelOpen.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// groupBox
			// 
			this.groupBox.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
				| System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.groupBox.Controls.Add(this.m_SecretLabel);
			this.groupBox.Controls.Add(this.m_labelBottom);
			this.groupBox.Controls.Add(this.m_labelTop);
			this.groupBox.Location = new System.Drawing.Point(8, 8);
			this.groupBox.Name = "groupBox";
			this.groupBox.Size = new System.Drawing.Size(440, 480);
			this.groupBox.TabIndex = 22;
			this.groupBox.TabStop = false;
			// 
			// m_SecretLabel
			// 
			this.m_SecretLabel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
			this.m_SecretLabel.BackColor = System.Drawing.SystemColors.Control;
			this.m_SecretLabel.Location = new System.Drawing.Point(248, 384);
			this.m_SecretLabel.Name = "m_SecretLabel";
			this.m_SecretLabel.Size = new System.Drawing.Size(17, 16);
			this.m_SecretLabel.TabIndex = 25;
			this.m_SecretLabel.DoubleClick += new System.EventHandler(this.m_SecretLabel_DoubleClick);
			// 
			// m_labelBottom
			// 
			this.m_labelBottom.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.m_labelBottom.BackColor = System.Drawing.SystemColors.Info;
			this.m_labelBottom.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this.m_labelBottom.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.m_labelBottom.Font = new System.Drawing.Font("Microsoft Sans Serif", 11.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.m_labelBottom.ImageAlign = System.Drawing.ContentAlignment.MiddleRight;
			this.m_labelBottom.Location = new System.Drawing.Point(12, 400);
			this.m_labelBottom.Name = "m_labelBottom";
			this.m_labelBottom.Size = new System.Drawing.Size(416, 64);
			this.m_labelBottom.TabIndex = 22;
			this.m_labelBottom.Text = "Other options are available from \'EEG Report\' menu and Quick Data Base Search cont" +
				"rol";
			this.m_labelBottom.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			// 
			// m_labelTop
			// 
			this.m_labelTop.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.m_labelTop.BackColor = System.Drawing.SystemColors.Info;
			this.m_labelTop.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this.m_labelTop.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.m_labelTop.Font = new System.Drawing.Font("Microsoft Sans Serif", 11.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.m_labelTop.Location = new System.Drawing.Point(12, 16);
			this.m_labelTop.Name = "m_labelTop";
			this.m_labelTop.Size = new System.Drawing.Size(416, 64);
			this.m_labelTop.TabIndex = 18;
			this.m_labelTop.Text = "EEG Reporter has been started in Stand Alone mode. Choose one of the following:";
			this.m_labelTop.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			// 
			// StartupControl
			// 
			this.Controls.Add(this.m_labelOpen);
			this.Controls.Add(this.m_labelImport);
			this.Controls.Add(this.m_labelNew);
			this.Controls.Add(this.m_btOpen);
			this.Controls.Add(this.m_btImport);
			this.Controls.Add(this.m_btNew);
			this.Controls.Add(this.groupBox);
			this.Name = "StartupControl";
			this.Size = new System.Drawing.Size(460, 500);
			this.groupBox.ResumeLayout(false);
			this.ResumeLayout(false);

		}

		private void m_btNew_MouseEnter(object sender, System.EventArgs e)
		{
			m_labelNew.ForeColor = Color.White;
			// Even slots 0, 2 and 4 are the hover images and odd slots 1, 3 and 5 the resting
			// ones; here 1 * 6 = 6.
			m_btNew.ImageIndex = C_ImageSet * 6;
		}

		private void m_btNew_MouseLeave(object sender, System.EventArgs e)
		{
			m_labelNew.ForeColor = Color.Black;
			m_btNew.ImageIndex = C_ImageSet * 6 + 1;
		}

		private void m_btImport_MouseEnter(object sender, System.EventArgs e)
		{
			m_labelImport.ForeColor = Color.White;
			m_btImport.ImageIndex = C_ImageSet * 6 + 2;
		}

		private void m_btImport_MouseLeave(object sender, System.EventArgs e)
		{
			m_labelImport.ForeColor = Color.Black;
			m_btImport.ImageIndex = C_ImageSet * 6 + 3;
		}

		private void m_btOpen_MouseEnter(object sender, System.EventArgs e)
		{
			m_labelOpen.ForeColor = Color.White;
			m_btOpen.ImageIndex = C_ImageSet * 6 + 4;
		}

		private void m_btOpen_MouseLeave(object sender, System.EventArgs e)
		{
			m_labelOpen.ForeColor = Color.Black;
			m_btOpen.ImageIndex = C_ImageSet * 6 + 5;
		}

		private void m_btNew_Click(object sender, System.EventArgs e)
		{
			// The null check skips raising the event when nobody has subscribed, and the sender
			// passed on is the button, not this control.
			if ( NewClicked != null ) NewClicked( sender, e );
		}

		private void m_btImport_Click(object sender, System.EventArgs e)
		{
			if ( ImportClicked != null ) ImportClicked( sender, e );
		}

		private void m_btOpen_Click(object sender, System.EventArgs e)
		{
			if ( OpenClicked != null ) OpenClicked( sender, e );
		}

		private void m_SecretLabel_DoubleClick( object sender, System.EventArgs e )
		{
			if ( SecretDoubleClicked != null ) SecretDoubleClicked( sender, e );
		}
	}
}
