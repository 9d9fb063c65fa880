/*
 * Lays out four action buttons, two search text boxes and an exam date picker, and re-raises their
 * clicks, key releases and date choices as the control's own events so the host runs the actions.
 * Button clicks forward the original sender and arguments unchanged, while the text boxes forward
 * every key release and leave key checks to the handler. The date picker reports a choice when its
 * drop-down closes or when a bare Return is released. The only shared state is m_DateEntering,
 * which guards the picker's Enter handler against running inside itself.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using EegControls;

namespace EEGReportControl.Controls
{
  public partial class QuickSearchToolbar : UserControl 
  {
    /// <summary>
    /// These placeholder texts are returned by EegNameDefaultText and PatientNameDefaultText.
    /// </summary>
    private const string c_EegNameDefaultText =     "<EEG Name>";
    private const string c_PatientNameDefaultText = "<PatientName>";
    /// <summary>
    /// Set only while DateTimeEEG_Enter is calling Select, so an Enter raised inside that call
    /// returns at once.
    /// </summary>
    private bool m_DateEntering = false;

    [System.ComponentModel.Description( "Fired when New button clicked." )]
    [System.ComponentModel.Category( "Quick Search Actions" )]
    public event System.EventHandler NewClicked;

    [System.ComponentModel.Category( "Quick Search Actions" )]
    [System.ComponentModel.Description( "Fired when Import button clicked." )]
    public event System.EventHandler ImportClicked;

    [System.ComponentModel.Description( "Fired when Open button clicked." )]
    [System.ComponentModel.Category( "Quick Search Actions" )]
    public event System.EventHandler OpenClicked;

    [System.ComponentModel.Description( "Fired when Delete button clicked." )]
    [System.ComponentModel.Category( "Quick Search Actions" )]
    public event System.EventHandler DeleteClicked;

    /// <summary>
    /// Raised for every key release in the EEG box, not only ENTER, with the TextBox as sender;
    /// handlers must inspect the KeyEventArgs themselves.
    /// </summary>
    [System.ComponentModel.Description( "Fired when EEG selected." )]
    [System.ComponentModel.Category( "Quick Search Actions" )]
    public event KeyEventHandler EegSelected;

    [System.ComponentModel.Description( "Fired when Patient selected." )]
    [System.ComponentModel.Category( "Quick Search Actions" )]
    public event KeyEventHandler PatientSelected;

    /// <summary>
    /// Raised from two paths: the calendar drop-down closing, or Return released with no modifiers
    /// while the picker has focus. In both cases the picker is the sender.
    /// </summary>
    [System.ComponentModel.Category( "Quick Search Actions" )]
    [System.ComponentModel.Description( "Fired when Exam Date selected." )]
    public event EventHandler DateSelected;

    //-------------------------------------------------------------------------
    public TextBox TextBoxEEG
    {
      // Returns the designer-created box itself, so callers can change its text and handlers
      // directly.
      get{ return TextEEG; }
    }
    
    //-------------------------------------------------------------------------
    public TextBox TextBoxPatient
    {
      get{ return TextPatient; }
    }
    
    //-------------------------------------------------------------------------
    public DateTime ExamDateTime
    {
      // Reads and writes the picker's Value directly. Setting it does not raise DateSelected,
      // because that event is raised only from CloseUp and KeyUp here.
      get{ return DateTimeEEG.Value; }
      set{ DateTimeEEG.Value = value; }
    }

    //-------------------------------------------------------------------------
    public string EegNameDefaultText{ get{return c_EegNameDefaultText;} }
    public string PatientNameDefaultText{ get{return c_PatientNameDefaultText;} }


    //-------------------------------------------------------------------------
    public QuickSearchToolbar()
    {
      // This call is required by the Windows.Forms Designer.
      InitializeComponent();
    }


    //-------------------------------------------------------------------------
    public void HideApplicationOnlyControls()
    {
      // shift controls left so that the Open button comes first
      int openbtn_shift = m_btOpen.Left;
      // With Open at Left 144, every child control moves 144 pixels left, including the hidden
      // ones: Open goes to 0, Delete to 72 and LabelEEG to 144. On a second call Open's Left is
      // already 0, so nothing moves.
      m_btNew.Hide();
      m_btImport.Hide();
      foreach( Control ctrl in Controls)
      {
        ctrl.Left -= openbtn_shift;
      }
      // Repaints at once so the shifted layout and the gradient background are redrawn together.
      this.Refresh();
    }


    private void QuickSearchToolbar_Paint(object sender, PaintEventArgs e)
    {
      // The whole background is drawn by the shared gradient helper, and the labels show it
      // through their transparent BackColor.
      ButtonControlPaint.PaintControlWithGradientBrush( this, e); 
    }


    private void TextBoxSelectAll( object sender )
    {
      TextBox tb = (TextBox)sender;
      // Text is selected only when nothing is selected yet, so a range the user has just dragged
      // with the mouse is kept on the MouseUp that follows.
      if( tb.SelectionLength == 0 )
      {
        tb.SelectAll();
      }
    }


    private void m_btNew_MouseEnter( object sender, EventArgs e )
    {
      m_btNew.ImageIndex = 0;
      m_btNew.ForeColor = Color.Blue;
    }
    
    
    private void m_btNew_MouseLeave( object sender, EventArgs e)
    {
      m_btNew.ImageIndex = 1;
      m_btNew.ForeColor = Color.Black;
    }

    private void m_btOpen_MouseEnter(object sender, EventArgs e)
    {
      m_btOpen.ImageIndex = 4; 	
      m_btOpen.ForeColor = Color.Blue;
    }

    private void m_btOpen_MouseLeave(object sender, EventArgs e)
    {
      m_btOpen.ImageIndex = 5; 	
      m_btOpen.ForeColor = Color.Black;
    }

    private void m_btImport_MouseEnter(object sender, EventArgs e)
    {
      m_btImport.ImageIndex = 4;
      m_btImport.ForeColor = Color.Blue;
    }

    private void m_btImport_MouseLeave(object sender, EventArgs e)
    {
      m_btImport.ImageIndex = 5; 	
      m_btImport.ForeColor = Color.Black;
    }

    private void m_btDelete_MouseEnter(object sender, EventArgs e)
    {
      m_btDelete.ImageIndex = 2;
      m_btDelete.ForeColor = Color.Blue;
    }

    private void m_btDelete_MouseLeave(object sender, EventArgs e)
    {
      m_btDelete.ImageIndex = 5; 	
      m_btDelete.ForeColor = Color.Black;
    }

    
    /// <summary>
    /// Each click handler checks for subscribers first, because raising an event with no
    /// subscribers would throw. It then forwards the button as sender.
    /// </summary>
    private void m_btNew_Click( object sender, EventArgs e )
    {
      if( NewClicked != null )
      {
        NewClicked( sender, e );
      }
    }


    private void m_btImport_Click( object sender, EventArgs e )
    {
      if( ImportClicked != null )
      {
        ImportClicked( sender, e);
      }
    }


    private void m_btOpen_Click( object sender, EventArgs e )
    {
      if( OpenClicked != null )
      {
        OpenClicked( sender, e);
      }
    }


    private void m_btDelete_Click( object sender, EventArgs e )
    {
      if( DeleteClicked != null )
      {
        DeleteClicked( sender, e);
      }
    }
    
    
    private void TextEEG_KeyUp( object sender, KeyEventArgs e )
    {
      if( EegSelected != null )
      {
        EegSelected( sender, e);
      }
    }
    
    
    private void TextEEG_Enter(object sender, EventArgs e)
    {
      TextBoxSelectAll( sender );
    }


    private void TextPatient_KeyUp( object sender, KeyEventArgs e )
    {
      if( PatientSelected != null )
      {
        PatientSelected( sender, e);
      }
    }

    
    private void TextPatient_Enter( object sender, EventArgs e )
    {
      TextBoxSelectAll( sender );
    }
    
    
    private void DateTimeEEG_Enter(object sender, EventArgs e)
    {
      // Selecting the picker enters it again before it is the active control (Mono does): that
      // Enter is not handled again.
      if( m_DateEntering )
        return;
      // The finally block clears the flag even if Select throws, so later Enter events are still
      // handled.
      m_DateEntering = true;
      try
      {
        ((DateTimePicker)sender).Select();
      }
      finally
      {
        m_DateEntering = false;
      }
    }
    
    
    private void TextPatient_MouseUp(object sender, MouseEventArgs e)
    {
      TextBoxSelectAll( sender );
    }

    
    private void TextEEG_MouseUp(object sender, MouseEventArgs e)
    {
      TextBoxSelectAll( sender );
    }

    
    private void DateTimeEEG_CloseUp(object sender, EventArgs e)
    {
      if( DateSelected != null )
      {
        DateSelected( sender, e);
      }
    }

    
    private void DateTimeEEG_KeyUp(object sender, KeyEventArgs e)
    {
      // Only a bare Return counts. Shift+Return and all other keys raise nothing.
      if( e.KeyCode == Keys.Return && e.Modifiers == Keys.None )
      {
        if( DateSelected != null )
        {
          DateSelected( sender, e );
        }
      }
    }
    
  }
}
