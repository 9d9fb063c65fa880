namespace EEGReportControl.Controls
{
  partial class QuickSearchToolbar
  {
    internal System.Windows.Forms.Label LabelEEG;
    internal System.Windows.Forms.TextBox TextPatient;
    internal System.Windows.Forms.Label LabelDate;
    internal System.Windows.Forms.DateTimePicker DateTimeEEG;
    internal System.Windows.Forms.Label LabelPatient;
    internal System.Windows.Forms.TextBox TextEEG;
    private EegControls.CustomButton m_btNew;
    private EegControls.CustomButton m_btImport;
    private EegControls.CustomButton m_btOpen;
    private EegControls.CustomButton m_btDelete;
    private System.Windows.Forms.ToolTip toolTip1;
    private System.Windows.Forms.ImageList imageList1;

    /// <summary> 
    /// Required designer variable.
    /// </summary>
    private System.ComponentModel.IContainer components = null;


    #region Component Designer generated code

    /// <summary> 
    /// Clean up any resources being used.
    /// </summary>
    /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
    protected override void Dispose( bool disposing )
    {
      if ( disposing && ( components != null ) )
      {
        components.Dispose();
      }
      base.Dispose( disposing );
    }

    /// <summary> 
    /// Required method for Designer support - do not modify 
    /// the contents of this method with the code editor.
    /// </summary>
    private void InitializeComponent()
    {
      this.components = new System.ComponentModel.Container();
      System.Resources.ResourceManager resources = new System.Resources.ResourceManager( typeof( QuickSearchToolbar ) );
      this.m_btNew = new EegControls.CustomButton();
      this.imageList1 = new System.Windows.Forms.ImageList( this.components );
      this.m_btImport = new EegControls.CustomButton();
      this.m_btOpen = new EegControls.CustomButton();
      this.m_btDelete = new EegControls.CustomButton();
      this.LabelEEG = new System.Windows.Forms.Label();
      this.TextPatient = new System.Windows.Forms.TextBox();
      this.LabelDate = new System.Windows.Forms.Label();
      this.DateTimeEEG = new System.Windows.Forms.DateTimePicker();
      this.LabelPatient = new System.Windows.Forms.Label();
      this.TextEEG = new System.Windows.Forms.TextBox();
      this.toolTip1 = new System.Windows.Forms.ToolTip( this.components );
      this.SuspendLayout();
      // 
      // m_btNew
      // 
      this.m_btNew.AdjustImageLocation = new System.Drawing.Point( 0, 0 );
      this.m_btNew.BtnShape = EegControls.enumType.BtnShape.Rectangle;
      this.m_btNew.BtnStyle = EegControls.enumType.BtnStyle.Modern;
      this.m_btNew.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
      this.m_btNew.ImageIndex = 6;
      this.m_btNew.ImageList = this.imageList1;
      this.m_btNew.InnerColor1 = System.Drawing.Color.FromArgb( ( (int) ( ( (byte) ( 250 ) ) ) ), ( (int) ( ( (byte) ( 250 ) ) ) ), ( (int) ( ( (byte) ( 248 ) ) ) ) );
      this.m_btNew.InnerColor2 = System.Drawing.Color.FromArgb( ( (int) ( ( (byte) ( 240 ) ) ) ), ( (int) ( ( (byte) ( 240 ) ) ) ), ( (int) ( ( (byte) ( 234 ) ) ) ) );
      this.m_btNew.Location = new System.Drawing.Point( 0, 2 );
      this.m_btNew.Name = "m_btNew";
      this.m_btNew.Size = new System.Drawing.Size( 70, 30 );
      this.m_btNew.TabIndex = 0;
      this.m_btNew.Text = "New";
      this.toolTip1.SetToolTip( this.m_btNew, "Start new blank report" );
      this.m_btNew.Click += new System.EventHandler( this.m_btNew_Click );
      // 
      // imageList1
      // 
      this.imageList1.ImageSize = new System.Drawing.Size( 16, 16 );
      this.imageList1.ImageStream = ( (System.Windows.Forms.ImageListStreamer) ( resources.GetObject( "imageList1.ImageStream" ) ) );
      this.imageList1.TransparentColor = System.Drawing.Color.Transparent;
      // 
      // m_btImport
      // 
      this.m_btImport.AdjustImageLocation = new System.Drawing.Point( 0, 0 );
      this.m_btImport.BtnShape = EegControls.enumType.BtnShape.Rectangle;
      this.m_btImport.BtnStyle = EegControls.enumType.BtnStyle.Modern;
      this.m_btImport.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
      this.m_btImport.ImageIndex = 4;
      this.m_btImport.ImageList = this.imageList1;
      this.m_btImport.InnerColor1 = System.Drawing.Color.FromArgb( ( (int) ( ( (byte) ( 250 ) ) ) ), ( (int) ( ( (byte) ( 250 ) ) ) ), ( (int) ( ( (byte) ( 248 ) ) ) ) );
      this.m_btImport.InnerColor2 = System.Drawing.Color.FromArgb( ( (int) ( ( (byte) ( 240 ) ) ) ), ( (int) ( ( (byte) ( 240 ) ) ) ), ( (int) ( ( (byte) ( 234 ) ) ) ) );
      this.m_btImport.Location = new System.Drawing.Point( 72, 2 );
      this.m_btImport.Name = "m_btImport";
      this.m_btImport.Size = new System.Drawing.Size( 70, 30 );
      this.m_btImport.TabIndex = 1;
      this.m_btImport.Text = "Import";
      this.toolTip1.SetToolTip( this.m_btImport, "Start report with data imported from exam opened in the EEG viewer" );
      this.m_btImport.Click += new System.EventHandler( this.m_btImport_Click );
      // 
      // m_btOpen
      // 
      this.m_btOpen.AdjustImageLocation = new System.Drawing.Point( 0, 0 );
      this.m_btOpen.BtnShape = EegControls.enumType.BtnShape.Rectangle;
      this.m_btOpen.BtnStyle = EegControls.enumType.BtnStyle.Modern;
      this.m_btOpen.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
      this.m_btOpen.ImageIndex = 2;
      this.m_btOpen.ImageList = this.imageList1;
      this.m_btOpen.InnerColor1 = System.Drawing.Color.FromArgb( ( (int) ( ( (byte) ( 250 ) ) ) ), ( (int) ( ( (byte) ( 250 ) ) ) ), ( (int) ( ( (byte) ( 248 ) ) ) ) );
      this.m_btOpen.InnerColor2 = System.Drawing.Color.FromArgb( ( (int) ( ( (byte) ( 240 ) ) ) ), ( (int) ( ( (byte) ( 240 ) ) ) ), ( (int) ( ( (byte) ( 234 ) ) ) ) );
      this.m_btOpen.Location = new System.Drawing.Point( 144, 2 );
      this.m_btOpen.Name = "m_btOpen";
      this.m_btOpen.Size = new System.Drawing.Size( 70, 30 );
      this.m_btOpen.TabIndex = 2;
      this.m_btOpen.Text = "Open";
      this.toolTip1.SetToolTip( this.m_btOpen, "Open report from Database" );
      this.m_btOpen.Click += new System.EventHandler( this.m_btOpen_Click );
      // 
      // m_btDelete
      // 
      this.m_btDelete.AdjustImageLocation = new System.Drawing.Point( 0, 0 );
      this.m_btDelete.BtnShape = EegControls.enumType.BtnShape.Rectangle;
      this.m_btDelete.BtnStyle = EegControls.enumType.BtnStyle.Modern;
      this.m_btDelete.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
      this.m_btDelete.ImageIndex = 1;
      this.m_btDelete.ImageList = this.imageList1;
      this.m_btDelete.InnerColor1 = System.Drawing.Color.FromArgb( ( (int) ( ( (byte) ( 250 ) ) ) ), ( (int) ( ( (byte) ( 250 ) ) ) ), ( (int) ( ( (byte) ( 248 ) ) ) ) );
      this.m_btDelete.InnerColor2 = System.Drawing.Color.FromArgb( ( (int) ( ( (byte) ( 240 ) ) ) ), ( (int) ( ( (byte) ( 240 ) ) ) ), ( (int) ( ( (byte) ( 234 ) ) ) ) );
      this.m_btDelete.Location = new System.Drawing.Point( 216, 2 );
      this.m_btDelete.Name = "m_btDelete";
      this.m_btDelete.Size = new System.Drawing.Size( 70, 30 );
      this.m_btDelete.TabIndex = 3;
      this.m_btDelete.Text = "Delete";
      this.toolTip1.SetToolTip( this.m_btDelete, "Delete report from Database" );
      this.m_btDelete.Click += new System.EventHandler( this.m_btDelete_Click );
      // 
      // LabelEEG
      // 
      this.LabelEEG.BackColor = System.Drawing.Color.Transparent;
      this.LabelEEG.Font = new System.Drawing.Font( "Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ( (byte) ( 204 ) ) );
      this.LabelEEG.Location = new System.Drawing.Point( 288, 0 );
      this.LabelEEG.Name = "LabelEEG";
      this.LabelEEG.Size = new System.Drawing.Size( 48, 34 );
      this.LabelEEG.TabIndex = 4;
      this.LabelEEG.Text = "EEG:";
      this.LabelEEG.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
      // 
      // TextPatient
      // 
      this.TextPatient.Location = new System.Drawing.Point( 544, 8 );
      this.TextPatient.Name = "TextPatient";
      this.TextPatient.Size = new System.Drawing.Size( 136, 20 );
      this.TextPatient.TabIndex = 7;
      this.TextPatient.Text = "<Patient name>";
      this.toolTip1.SetToolTip( this.TextPatient, "Type in  the patient name or it\'s part with wildcards \'*\' and hit ENTER" );
      this.TextPatient.MouseUp += new System.Windows.Forms.MouseEventHandler( this.TextPatient_MouseUp );
      this.TextPatient.KeyUp += new System.Windows.Forms.KeyEventHandler( this.TextPatient_KeyUp );
      // 
      // LabelDate
      // 
      this.LabelDate.BackColor = System.Drawing.Color.Transparent;
      this.LabelDate.Font = new System.Drawing.Font( "Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ( (byte) ( 204 ) ) );
      this.LabelDate.Location = new System.Drawing.Point( 688, 0 );
      this.LabelDate.Name = "LabelDate";
      this.LabelDate.Size = new System.Drawing.Size( 80, 34 );
      this.LabelDate.TabIndex = 8;
      this.LabelDate.Text = "Exam Date: ";
      this.LabelDate.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
      // 
      // DateTimeEEG
      // 
      this.DateTimeEEG.Format = System.Windows.Forms.DateTimePickerFormat.Short;
      this.DateTimeEEG.Location = new System.Drawing.Point( 768, 8 );
      this.DateTimeEEG.Name = "DateTimeEEG";
      this.DateTimeEEG.Size = new System.Drawing.Size( 88, 20 );
      this.DateTimeEEG.TabIndex = 9;
      this.toolTip1.SetToolTip( this.DateTimeEEG, "Select the date of exam to review" );
      this.DateTimeEEG.Enter += new System.EventHandler( this.DateTimeEEG_Enter );
      this.DateTimeEEG.CloseUp += new System.EventHandler( this.DateTimeEEG_CloseUp );
      this.DateTimeEEG.KeyUp += new System.Windows.Forms.KeyEventHandler( this.DateTimeEEG_KeyUp );
      // 
      // LabelPatient
      // 
      this.LabelPatient.BackColor = System.Drawing.Color.Transparent;
      this.LabelPatient.Font = new System.Drawing.Font( "Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ( (byte) ( 204 ) ) );
      this.LabelPatient.Location = new System.Drawing.Point( 480, 0 );
      this.LabelPatient.Name = "LabelPatient";
      this.LabelPatient.Size = new System.Drawing.Size( 64, 34 );
      this.LabelPatient.TabIndex = 6;
      this.LabelPatient.Text = "Patient:";
      this.LabelPatient.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
      // 
      // TextEEG
      // 
      this.TextEEG.Location = new System.Drawing.Point( 336, 8 );
      this.TextEEG.Name = "TextEEG";
      this.TextEEG.Size = new System.Drawing.Size( 136, 20 );
      this.TextEEG.TabIndex = 5;
      this.TextEEG.Text = "<EEG name>";
      this.toolTip1.SetToolTip( this.TextEEG, "Type in the beginning of EEG name and hit ENTER" );
      this.TextEEG.MouseUp += new System.Windows.Forms.MouseEventHandler( this.TextEEG_MouseUp );
      this.TextEEG.KeyUp += new System.Windows.Forms.KeyEventHandler( this.TextEEG_KeyUp );
      this.TextEEG.Enter += new System.EventHandler( this.TextEEG_Enter );
      // 
      // QuickSearchToolbar
      // 
      this.Controls.Add( this.TextEEG );
      this.Controls.Add( this.LabelPatient );
      this.Controls.Add( this.DateTimeEEG );
      this.Controls.Add( this.LabelDate );
      this.Controls.Add( this.TextPatient );
      this.Controls.Add( this.LabelEEG );
      this.Controls.Add( this.m_btDelete );
      this.Controls.Add( this.m_btImport );
      this.Controls.Add( this.m_btNew );
      this.Controls.Add( this.m_btOpen );
      this.Name = "QuickSearchToolbar";
      this.Size = new System.Drawing.Size( 860, 34 );
      this.Paint += new System.Windows.Forms.PaintEventHandler( this.QuickSearchToolbar_Paint );
      this.ResumeLayout( false );

    }
    #endregion
  }
}
