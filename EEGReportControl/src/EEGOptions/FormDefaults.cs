/*
 * Hosts the default grading and score-display choices as two pairs of radio buttons and hands
 * their changes and the OK and Undo clicks to a parent document. The parent is connected only by
 * Initialize; until then every handler returns without acting. Enter moves focus through the four
 * radio buttons in a fixed order, then signals the parent that the last control was left.
 */
using System;
using System.Windows.Forms;

namespace EEGOptions
{
    public partial class FormDefaults : UserControl, EEGReportControl.IEditorsForm, EEGReportControl.IOptionForm
    {
        private EEGControls.EegReportControl m_EegReportControl = null;
        /// <summary>
        /// Stays null until Initialize; every member that uses it checks for null first.
        /// </summary>
        private EEGServices.EditorImpl m_ParentDoc = null;

        public FormDefaults(EEGControls.EegReportControl eegReportControl )
        {
            this.InitializeComponent();
            m_EegReportControl = eegReportControl;
        }

        #region IEditorsForm Members

        public bool OnShow()
        {
            return false;
        }

        public void OnChangeControl( Control sender )
        {
            this.ActiveControl = sender;
        }

        public void KeyDownImpl( object sender, KeyEventArgs e )
        {
            // Only a bare Enter counts; Shift+Enter or Ctrl+Enter is ignored.
            if( e.KeyCode == System.Windows.Forms.Keys.Enter && e.Modifiers == 0 )
            {
                // Matches on the Name strings set in the designer, so renaming a radio button
                // silently drops it from this chain.
                switch( this.ActiveControl.Name ) {
                    case "radioButtonGradeMany": 
                        this.radioButtonGradeTwo.Select();
                        break;
                    case "radioButtonGradeTwo":
                        this.radioButtonScoreShow.Select();
						break;
					case "radioButtonScoreShow":
						this.radioButtonScoreHide.Select();
						break;
                    case "radioButtonScoreHide":
                        if( m_ParentDoc != null )
                            m_ParentDoc.LastControlLeave();
                        break;
                        
                    default:
                        break;
                }
            }
        }

        #endregion

        #region IOptionForm Members

        public EEGControls.ControlOptionButtons OptionButtons
        {
            get
            {
                return m_ControlOptionButtons;
            }
        }
        #endregion

        public void SetupButtons( EEGControls.EegReportControl eegReportControl )
        {
            m_EegReportControl = eegReportControl;
            
            // Undo starts disabled when the buttons are set up.
            var button = m_ControlOptionButtons[EEGReportControl.TOptionButtons.Undo];
            button.Enabled = false;
        }

        public void Initialize( EEGServices.EditorImpl pParentDoc )
        {
            m_ParentDoc = pParentDoc;
            // Casting through object lets this compile whatever EditorImpl's declared interfaces
            // are; an instance that is not an IOptionDoc throws InvalidCastException here.
            m_ControlOptionButtons.OptionDoc = (EEGReportControl.IOptionDoc)(object)m_ParentDoc;
        }
      
          private void radioButton_CheckedChanged( object sender, System.EventArgs e )
        {
            if( m_ParentDoc != null ) {
                RadioButton rb = sender as RadioButton;
                // Only GradeMany and ScoreShow are wired to this handler, but CheckedChanged fires
                // on unchecking too, so choosing either option of a pair reports that pair's first
                // button name.
                m_ParentDoc.Compare( rb.Name );
            }
        }

        private void m_ControlOptionButtons_OkClicked( object sender, System.EventArgs e )
        {
            if( m_ParentDoc != null ) {
                // Unlike the cast in Initialize, as gives null here, so a parent that is not an
                // IOptionDoc makes the click do nothing.
                var pDoc = m_ParentDoc as EEGReportControl.IOptionDoc;
                if( pDoc != null )
                    pDoc.ClickOk();
            }
        }

        private void m_ControlOptionButtons_UndoClicked( object sender, System.EventArgs e )
        {
            if( m_ParentDoc != null ) {
                var pDoc = m_ParentDoc as EEGReportControl.IOptionDoc;
                if( pDoc != null )
                    pDoc.ClickUndo();
            }
        }
    }
}
