/*
 * Holds the fonts, brushes, grid flags and colors that control how the EEG image looks, with
 * defaults set in the field initializers. One instance lives inside EegControl and backs its
 * designer properties. Reset builds a second instance from the control through the EegControl
 * constructor and hands it to EegImageBuilder. The constructor that takes every value lets a
 * caller set all eight values at once instead.
 */
using System.Drawing;
using System.Windows.Forms;
using System.Runtime.InteropServices;
using FenreLin.AData;

namespace EegAnalyzersB
{
	/// <summary>
	/// Layout values handed to EegImageBuilder. Fonts and brushes are shared by reference, not
	/// copied.
	/// </summary>
	[ComVisible(false)]
    public class EegImageSettings
    {
        /// <summary>
        /// These defaults apply only to the parameterless constructor; the other two constructors
        /// overwrite every field.
        /// </summary>
        Font m_eventsFont = new Font("Times New Roman", 10);
        SolidBrush m_eventsBrush = new SolidBrush(Color.Blue);
        Font m_labelsFont = new Font("Arial", 8);
        SolidBrush m_labelsBrush = new SolidBrush(Color.Black);
        /// <summary>
        /// Both grid flags start enabled, so an unconfigured control uses both grid settings.
        /// </summary>
        bool m_gridSec = true;
        bool m_grid200msec = true;
        Color m_gridColor = Color.LightGray;
        /// <summary>
        /// Alpha and all three color channels are at their maximum here, giving opaque white.
        /// </summary>
        Color m_backgroundColor = Color.FromArgb(255, 255, 255, 255);

        public Font EventsFont
        {
            get { return m_eventsFont; }
            set { m_eventsFont = value; }
        }
        public SolidBrush EventsBrush
        {
            get { return m_eventsBrush; }
            set { m_eventsBrush = value; }
        }
        public Font LabelsFont
        {
            get { return m_labelsFont; }
            set { m_labelsFont = value; }
        }
        public SolidBrush LabelsBrush
        {
            get { return m_labelsBrush; }
            set { m_labelsBrush = value; }
        }
        public bool GridSec
        {
            get { return m_gridSec; }
            set { m_gridSec = value; }
        }
        public bool Grid200msec
        {
            get { return m_grid200msec; }
            set { m_grid200msec = value; }
        }
        public Color GridColor
        {
            get { return m_gridColor; }
            set { m_gridColor = value; }
        }
        public Color BackgroundColor
        {
            get { return m_backgroundColor; }
            set { m_backgroundColor = value; }
        }

        public EegImageSettings()
        {
        }

        /// <summary>
        /// Each argument is stored as given, without null checks, so a null font or brush reaches
        /// the builder unchanged.
        /// </summary>
        public EegImageSettings(Font eventsFont, SolidBrush eventsBrush,
            Font labelsFont, SolidBrush labelsBrush,
            bool gridSec, bool grid200msec, Color gridColor, Color backgroundColor)
        {
            m_eventsFont = eventsFont;
            m_eventsBrush = eventsBrush;
            m_labelsFont = labelsFont;
            m_labelsBrush = labelsBrush;
            m_gridSec = gridSec;
            m_grid200msec = grid200msec;
            m_gridColor = gridColor;
            m_backgroundColor = backgroundColor;
        }

        /// <summary>
        /// Takes a snapshot of the control's layout properties at the moment it is built.
        /// </summary>
        public EegImageSettings(EegControl eegControl)
        {
            // Each control property reads from the control's own settings object, so this copies
            // its current values. A later set on the control replaces that object's reference and
            // leaves this instance unchanged.
            m_eventsFont = eegControl.EventsFont;
            m_eventsBrush = eegControl.EventsBrush;
            m_labelsFont = eegControl.LabelsFont;
            m_labelsBrush = eegControl.LabelsBrush;
            m_gridSec = eegControl.GridSec;
            m_grid200msec = eegControl.Grid200msec;
            m_gridColor = eegControl.GridColor;
            m_backgroundColor = eegControl.BackgroundColor;
        }
    }
}
