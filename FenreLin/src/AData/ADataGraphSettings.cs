/*
 * Holds a graph's appearance: colors and fonts for events, labels, title and both axes, grid
 * options, data background and a default scale. Fonts are marked XmlIgnore, so XML serialization
 * leaves them out, and a deserialized object built through the parameterless constructor keeps the
 * default fonts. Only ViewMode acts on the graph: when this object was created with a graph whose
 * data region exists, setting it rebuilds the graph's regions. The region classes copy these
 * colors and fonts into their own brushes and fonts when they are constructed, so later changes
 * reach only regions built afterwards.
 */
using System.Drawing;
using System.Xml.Serialization;

namespace FenreLin.AData
{
	public class ADataGraphSettings
	{
		/// <summary>
		/// Back reference used only by the ViewMode setter; it stays null with the parameterless
		/// constructor.
		/// </summary>
		private ADataGraph m_ADataGraph;
        #region ViewMode

        private GraphViewMode	m_ViewMode;
		public GraphViewMode ViewMode
		{
			get { return m_ViewMode; }
			set 
			{ 
				m_ViewMode = value; 
				// Regions are rebuilt only once the graph has a data region; before that the new
				// mode is just stored and used when the regions are first set up.
				if (m_ADataGraph != null && m_ADataGraph.DataRegion != null)
				{
					m_ADataGraph.SetupRegions();
				}
			}
		}
		#endregion

        #region Events
		/// <summary>
		/// Events draw on a transparent background by default, so the data behind them stays
		/// visible.
		/// </summary>
		private Color m_eventsBackColor = System.Drawing.Color.Transparent;
        public Color EventsBackColor
        {
            get { return m_eventsBackColor; }
            set { m_eventsBackColor = value; }
        }
        private Font m_eventsFont = new System.Drawing.Font("Times New Roman", 10);
        [XmlIgnore]
        public Font EventsFont
        {
            get { return m_eventsFont; }
            set { m_eventsFont = value; }
        }
        private Color m_eventsForeColor = System.Drawing.Color.Blue;
        public Color EventsForeColor
        {
            get { return m_eventsForeColor; }
            set { m_eventsForeColor = value; }
        }

		/// <summary>
		/// The events bar is off by default.
		/// </summary>
		private bool m_eventsBar = false;
		public bool EventsBar
		{
			get { return m_eventsBar; }
			set { m_eventsBar = value; }
		}
		#endregion

        #region Labels
		/// <summary>
		/// Labels, title and both axes default to the system tooltip background color with black
		/// Arial 8 text.
		/// </summary>
		private Color m_LabelsBackColor = System.Drawing.Color.FromKnownColor(System.Drawing.KnownColor.Info);
        public Color LabelsBackColor
        {
            get { return m_LabelsBackColor; }
            set { m_LabelsBackColor = value; }
        }
        private Font m_LabelsFont = new System.Drawing.Font("Arial", 8);
        [XmlIgnore]
        public Font LabelsFont
        {
            get { return m_LabelsFont; }
            set { m_LabelsFont = value; }
        }
        private Color m_LabelsForeColor = System.Drawing.Color.Black;
        public Color LabelsForeColor
        {
            get { return m_LabelsForeColor; }
            set { m_LabelsForeColor = value; }
        }
		#endregion

        #region Title
		private Color m_TitleBackColor = System.Drawing.Color.FromKnownColor(System.Drawing.KnownColor.Info);
        public Color TitleBackColor
        {
            get { return m_TitleBackColor; }
            set { m_TitleBackColor = value; }
        }
        private Font m_TitleFont = new System.Drawing.Font("Arial", 8);
        [XmlIgnore]
        public Font TitleFont
        {
            get { return m_TitleFont; }
            set { m_TitleFont = value; }
        }
        private Color m_TitleForeColor = System.Drawing.Color.Black;
        public Color TitleForeColor
        {
            get { return m_TitleForeColor; }
            set { m_TitleForeColor = value; }
        }
        #endregion

        #region X Axis
		private Color m_AxisXBackColor = System.Drawing.Color.FromKnownColor(System.Drawing.KnownColor.Info);
        public Color AxisXBackColor
        {
            get { return m_AxisXBackColor; }
            set { m_AxisXBackColor = value; }
        }

        private Font m_AxisXFont = new System.Drawing.Font("Arial", 8);
        [XmlIgnore]
        public Font AxisXFont
        {
            get { return m_AxisXFont; }
            set { m_AxisXFont = value; }
        }
        private Color m_AxisXForeColor = System.Drawing.Color.Black;
        public Color AxisXForeColor
        {
            get { return m_AxisXForeColor; }
            set { m_AxisXForeColor = value; }
        }
        #endregion

        #region Y Axis
		private Color m_AxisYBackColor = System.Drawing.Color.FromKnownColor(System.Drawing.KnownColor.Info);
        public Color AxisYBackColor
        {
            get { return m_AxisYBackColor; }
            set { m_AxisYBackColor = value; }
        }
        private Font m_AxisYFont = new System.Drawing.Font("Arial", 8);
        [XmlIgnore]
        public Font AxisYFont
        {
            get { return m_AxisYFont; }
            set { m_AxisYFont = value; }
        }
        private Color m_AxisYForeColor = System.Drawing.Color.Black;
        public Color AxisYForeColor
        {
            get { return m_AxisYForeColor; }
            set { m_AxisYForeColor = value; }
        }
		#endregion

        #region Grid
		/// <summary>
		/// The grid is on by default and drawn dashed in light gray.
		/// </summary>
		private bool				m_grid = true;
		public	bool Grid
		{
			get { return m_grid; }
			set { m_grid = value; }
		}

		private bool				m_gridDashed = true;
		public	bool GridDashed
		{
			get { return m_gridDashed; }
			set { m_gridDashed = value; }
		}

		private Color				m_gridColor = System.Drawing.Color.LightGray;
		public	System.Drawing.Color GridColor
		{
			get { return m_gridColor; }
			set	{ m_gridColor = value; }
		}
		#endregion

		private Color				m_dataBackColor = System.Drawing.Color.White;
		public	System.Drawing.Color DataBackColor
		{
			get { return m_dataBackColor; }
			set	{ m_dataBackColor = value; }
		}

		/// <summary>
		/// The default scale comes from the parameterless ADataGraphChannelScale, so it spans -1 to
		/// 1.
		/// </summary>
		private ADataGraphChannelScale m_Scale = new ADataGraphChannelScale();
		public ADataGraphChannelScale Scale
		{
			get { return m_Scale; }
			set	{ m_Scale = value; }
		}

		/// <summary>
		/// The parameterless constructor lets XmlSerializer create instances; such an instance has
		/// no graph to notify.
		/// </summary>
		public ADataGraphSettings()
		{
		}

		public ADataGraphSettings(ADataGraph aDataGraph) 
		{
			m_ADataGraph = aDataGraph;
		}

	}
}
