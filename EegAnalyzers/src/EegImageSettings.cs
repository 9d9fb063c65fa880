/*
 * Holds the fonts, brushes, grid switches and colours that an EEG image is drawn with, with
 * defaults set by the field initializers. One constructor keeps those defaults, one takes every
 * value explicitly, and one copies the current values from an EegControl, which is how Reset hands
 * options to the image builder.
 */
using System.Drawing;
using System.Drawing.Text;
using System.Runtime.InteropServices;

namespace EegAnalyzers
{
	/// <summary>
	/// Collection of EEG graphical properties: fonts, colors, background...
	/// </summary>
	[ComVisible(false)]
	public class EegImageSettings 
	{
		private Font m_eventsFont = new Font("Times New Roman", 10);
		private SolidBrush m_eventsBrush = new SolidBrush(Color.Blue);
		private Font m_labelsFont = new Font("Arial", 8);
		private SolidBrush m_labelsBrush = new SolidBrush(Color.Black);
		private bool m_gridSec = true;
		private bool m_grid200msec = true;
		private Color m_gridColor = Color.LightGray;
		/// <summary>
		/// Alpha and all three colour channels at 255, which gives opaque white.
		/// </summary>
		private Color m_backgroundColor = Color.FromArgb(255, 255, 255, 255);


		//---------------Events Font-Brush settings------------------------------
		public Font EventsFont { get {return m_eventsFont;} set {m_eventsFont=value;}}
		public SolidBrush EventsBrush { get {return m_eventsBrush;} set {m_eventsBrush=value;}}

		//---------------Labels Font-Brush settings------------------------------
		public Font LabelsFont { get {return m_labelsFont;} set {m_labelsFont=value;}}
		public SolidBrush LabelsBrush { get {return m_labelsBrush;} set {m_labelsBrush=value;}}

		//--------------Grid layout settings--------------------------------------
		public bool GridSec { get {return m_gridSec;} set {m_gridSec=value;}}
		public bool Grid200msec { get {return m_grid200msec;} set {m_grid200msec=value;}}
		public Color GridColor { get {return m_gridColor;} set {m_gridColor=value;}}
		public Color BackgroundColor { get {return m_backgroundColor;} set {m_backgroundColor=value;}}



		public EegImageSettings()
		{
		}


		/// <summary>
		/// Values are stored as given, with no null checks, so null fonts or brushes pass through
		/// unchanged.
		/// </summary>
		public EegImageSettings(Font eventsFont, SolidBrush eventsBrush, Font labelsFont, SolidBrush labelsBrush, 
								bool gridSec, bool grid200msec,
								Color gridColor, Color backgroundColor)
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


		public EegImageSettings(EegControl eegControl)
		{
			// Font and SolidBrush are reference types, so these assignments share the control's
			// instances rather than copying them; the control and this object then refer to the
			// same font and brush.
			m_eventsFont = eegControl.EventsFont;
			m_eventsBrush = eegControl.EventsBrush;
			m_labelsFont = eegControl.LabelsFont;
			m_labelsBrush = eegControl.LabelsBrush;
			// Bools and Color values are copied, so later changes on the control do not alter this
			// snapshot.
			m_gridSec = eegControl.GridSec;
			m_grid200msec = eegControl.Grid200msec;
			m_gridColor = eegControl.GridColor;
			m_backgroundColor = eegControl.BackgroundColor;
		}
	}
}
