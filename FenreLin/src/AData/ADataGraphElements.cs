/*
 * Provides the drawing pieces of a data graph. GraphElement bundles a font, brushes, a pen and a
 * Graphics surface, GraphRegion adds a rectangle, and DataRegion paints channel traces, event
 * markers and thresholds inside that rectangle. DrawStep clips the surface to the rectangle and
 * draws each channel either in its own band or against one shared scale. It then lays event labels
 * and thresholds over the traces and lifts the clip. Scans map linearly across the width from the
 * view's first scan, and values map linearly up the height from the scale minimum.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Xml.Serialization;

namespace FenreLin.AData
{
    //======================================================================
    //========= GraphElement ================ 
    //======================================================================
    
    public class GraphElement
    {
        /// <summary>
        /// DataRegion reads its settings and view through this field, so a DataRegion needs a
        /// non-null graph.
        /// </summary>
        protected ADataGraph m_ADataGraph;

        protected Font m_TextFont = new Font("Arial", 8);
        
        protected Brush m_TextBrush = new SolidBrush(Color.Black);
        
        protected Brush m_BackgroundBrush = new SolidBrush(Color.FromKnownColor(KnownColor.Info));
        
        protected Pen m_Pen = new Pen(Color.Black);
        
        protected Graphics m_Graphics;

        [XmlIgnore]
        public Font TextFont { get { return m_TextFont;} set { m_TextFont = value; } }

        [XmlIgnore]
        public Brush TextBrush { get { return m_TextBrush; } set { m_TextBrush = value; } }
        
        [XmlIgnore]
        public Brush BackgroundBrush { get { return m_BackgroundBrush; } set { m_BackgroundBrush = value; } }

        [XmlIgnore]
        public Pen Pen { get { return m_Pen; } set { m_Pen = value; } }

        [XmlIgnore]
        public Graphics Graphics { get { return m_Graphics; } set {m_Graphics = value;} }

        //============ Constructors ============

        public GraphElement()
        {
        }

        public GraphElement(ADataGraph aDataGraph)
        {
            m_ADataGraph = aDataGraph;
        }

        //========= Methods
        public void Setup()
        {
        }

        public GraphElement CreateCopy()
        {
            GraphElement newElement = new GraphElement();
            // Brushes, pen and font are cloned so that the copy can change them independently,
            // while the Graphics surface is shared and the graph link is left out.
            newElement.TextBrush = (Brush) this.TextBrush.Clone();
            newElement.Pen = (Pen) this.Pen.Clone();
            newElement.TextFont = (Font) this.TextFont.Clone();
            newElement.Graphics = this.Graphics;
            newElement.BackgroundBrush = (Brush)this.BackgroundBrush.Clone();
            newElement.m_ADataGraph = null;
            return newElement;
        }
    } // GraphElement


    public class GraphRegion : GraphElement
    {
        protected Region m_Region;
        protected Rectangle m_Rectangle = new Rectangle(0,0,0,0);

        public Rectangle Rectangle { get { return m_Rectangle; } set { m_Rectangle = value; } }
        /// <summary>
        /// These setters change the field in place; going through the Rectangle property would
        /// change only a copy of the struct.
        /// </summary>
        public Size Size { get { return m_Rectangle.Size; } set { m_Rectangle.Size = value; } }
        public Point Location { get { return m_Rectangle.Location; } set { m_Rectangle.Location = value; } }

        public GraphRegion(ADataGraph aDataGraph)
            : base(aDataGraph)
        {
        }

        public bool Contains(Point p)
        {
            // Rectangle.Contains includes the left and top edges but excludes the right and bottom
            // ones.
            return m_Rectangle.Contains(p);
        }
    }



    
    //======================================================================
    //========= DataRegion ================ 
    //======================================================================
    
    public class DataRegion : GraphRegion
    {
        /// <summary>
        /// The screen figures are static, so every region shares them, and they stay zero until
        /// SetupScreenSizes runs.
        /// </summary>
        private static int s_screenWidth;
        private static int s_screenHeight;
        private static double s_screenWidthMm;
        private static double s_screenHeightMm;
        private static double s_pixelsPerMm;

        public static double PixelsPerMm { get { return s_pixelsPerMm; } }
        public ADataGraphSettings Settings { get { return m_ADataGraph.Settings; } }

        //============ Constructors ============

        public static void SetupScreenSizes(Graphics g)
        {
            Size sz = SystemInformation.PrimaryMonitorSize;
            s_screenWidth = sz.Width;
            s_screenHeight = SystemInformation.PrimaryMonitorSize.Height;
            // Millimetres are pixels divided by pixels per millimetre (dpi / 25.4). For example,
            // 1080 pixels at 96 dpi gives 1080 / 3.78 ≈ 285.75 mm.
            s_screenWidthMm = s_screenWidth / (g.DpiX / 25.4);
            s_screenHeightMm = s_screenHeight / (g.DpiY / 25.4);
            // This works out to DpiY / 25.4, about 3.78 at 96 dpi, whatever the screen height is.
            s_pixelsPerMm = s_screenHeight / s_screenHeightMm;
        }

        public DataRegion(ADataGraph aDataGraph, Graphics graphics, Rectangle rect)
            : base(aDataGraph)
        {
            m_Graphics = graphics;
            // The clip is set on the caller's Graphics, so it stays on that surface after
            // construction.
            m_Graphics.SetClip(rect);
            construct();
        }

        public DataRegion(ADataGraph aDataGraph)
            : base(aDataGraph)
        {
            construct();
        }

        private void construct()
        {
            // The background color is read from the graph's settings, so the graph must already be
            // set.
            this.m_BackgroundBrush = new SolidBrush(m_ADataGraph.Settings.DataBackColor);
        }

        private void DrawEvents()
        { 
            ADataEvents events = m_ADataGraph.ADataView.ADataBuffer.Events;
            if (events == null || events.Count == 0) return;

            // Determine the height of the graphic text by the bounding rectangle of the letter "W".
            float height = m_Graphics.MeasureString("W", Settings.EventsFont).Height;
            float width;
            // Labels are stacked in rows one text height tall. A height of 12 in a rectangle 50
            // high gives 4 rows, and 0 rows means no label is drawn. Row height uses EventsFont,
            // while label width uses the type's font.
            int numElements = (int) (Rectangle.Height / height);
            float[] lastRightEnd = new float[numElements];
            // float.MinValue marks a row as free, so the first visible label always lands in the
            // top row.
            for (int i=0; i<lastRightEnd.Length; i++) lastRightEnd[i]=float.MinValue;
            for (int i = 0; i < events.Count; i++)
            {
                ADataEvent ev = events.Events[i];
                // A label uses the event's text, or its type name when the text is null. Styling
                // comes from the event type, and a per-event color name replaces the type's text
                // brush.
                string t = ev.text != null ? ev.text : ev.type;
                GraphElement ge = events.GetEventType(ev.type).GraphElement;
                Brush textBrush;

                if (ev.textColorName != null)
                {
                    textBrush = new SolidBrush(Color.FromName(ev.textColorName));
                }
                else textBrush = ge.TextBrush;

                width = m_Graphics.MeasureString(t, ge.TextFont).Width;

                // Only the vertical marker needs x inside the rectangle. A label starting left of
                // the rectangle is still drawn if its right end reaches the left edge.
                int x =  ExamScanToPixel(ev.scan);
                int right = (int) (x + width);

                if (x >= Rectangle.Left && x < Rectangle.Right && ge.Pen != null)
                {
                    m_Graphics.DrawLine(ge.Pen, x, Rectangle.Top, x, Rectangle.Bottom);
                }
                if (right >= Rectangle.Left && x < Rectangle.Right)
                {
                    // Each label takes the first row whose previous label ended, plus a 20-pixel
                    // gap, at or before x. Example: a 30-wide label at x=100 sets row 0 to 150, so
                    // a label at x=120 goes to row 1. If every row is taken, the label is skipped.
                    for (int j = 0; j < lastRightEnd.Length; j++)
                    {
                        if (x >= lastRightEnd[j])
                        {
                            lastRightEnd[j] = x + width + 20;
                            int y = (int)(height * j);
                            m_Graphics.DrawString(t, ge.TextFont, textBrush, x, y + Rectangle.Top);
                            break;
                        }
                    }
                }
            }

        }

        public void ClearDataRegion()
        {
            if (m_Graphics == null)
                return;
            // Fills with a new brush built from the current settings color rather than with
            // m_BackgroundBrush.
            m_Graphics.FillRectangle(new SolidBrush(Settings.DataBackColor), Rectangle);
        }

        public void DrawStep()
        {
            if (m_Graphics == null) return;
            // The clip keeps traces and labels inside the rectangle; the parameterless Region at
            // the end makes the clip unlimited again.
            m_Graphics.Clip = new Region(Rectangle);

            if (this.m_ADataGraph.Settings.ViewMode == GraphViewMode.SeparateChannels)
            {
                for (int i = 0; i < m_ADataGraph.Channels.Length; i++)
                {
                    DrawChannelDataSeparate(m_Graphics, i);
                }
            }
            else
            {
                for (int i = 0; i < m_ADataGraph.Channels.Length; i++)
                {
                    DrawChannelDataCombine(m_Graphics, i);
                }
            }
            // Events and thresholds are drawn after the traces, so they are painted on top of
            // them.
            DrawEvents();
            m_ADataGraph.Thresholds.DrawThresholds();
            m_Graphics.Clip = new Region();
        }

        private void DrawChannelData(Graphics graphics, int chIndex)
        {
            if (this.m_ADataGraph.Settings.ViewMode == GraphViewMode.SeparateChannels)
            {
                DrawChannelDataSeparate(graphics, chIndex);
            }
            else
            {
                DrawChannelDataCombine(graphics, chIndex);
            }
        }

        private void DrawChannelDataSeparate(Graphics graphics, int chIndex)
        {
            ADataChannel aDataChannel = m_ADataGraph.Channels[chIndex].Channel;
            int nChannels = m_ADataGraph.Channels.Length;
            ADataGraphChannelInfo chInfo = m_ADataGraph.Channels[chIndex].ChannelInfo;
            if (!chInfo.Enabled) return;
            // Dividing by nChannels + 1 leaves half a band above the first channel and below the
            // last. With height 500 and 4 channels each band is 100, so channel 1 spans 150 to
            // 250.
            float channelHeightInPixels = (float)Rectangle.Height / (nChannels + 1);
            float y0 = (Rectangle.Top) + (float)(channelHeightInPixels / 2) + chIndex * channelHeightInPixels;

            double maxValue = chInfo.Scale.MaxValue;
            double minValue = chInfo.Scale.MinValue;
            long nScans = m_ADataGraph.ADataView.SizeInScans;

            PointF[] points = new PointF[nScans];
            for (int i = 0; i < nScans; i++)
            {
                float f = Convert.ToSingle(aDataChannel.GetData(i + m_ADataGraph.ADataView.FromScan));
                // minValue maps to the band's bottom (y0 + band) and maxValue maps to y0; values
                // outside the scale are drawn outside the band.
                double y = y0 + channelHeightInPixels - ((f - minValue) / (maxValue - minValue)) * channelHeightInPixels;
                points[i].Y = (float)y;
                // X advances by Width / nScans per scan, so the last point sits one step short of
                // the right edge.
                points[i].X = Rectangle.Left + ((float)i / (float)nScans * (float)Rectangle.Width);
            }

            Color color = chInfo.Color;
            graphics.DrawLines(new Pen(color), points);
        }

        private void DrawChannelDataCombine(Graphics graphics, int chIndex)
        {
            ADataChannel aDataChannel = m_ADataGraph.Channels[chIndex].Channel;
            ADataGraphChannelInfo chInfo = m_ADataGraph.Channels[chIndex].ChannelInfo;
            if (!chInfo.Enabled) return;
            
            double maxValue = m_ADataGraph.Settings.Scale.MaxValue;
            double minValue = m_ADataGraph.Settings.Scale.MinValue;
            long nScans = m_ADataGraph.ADataView.SizeInScans;
            PointF[] points = new PointF[nScans];
            for (int i = 0; i < nScans; i++)
            {
                float f = Convert.ToSingle(aDataChannel.GetData(i + m_ADataGraph.ADataView.FromScan));
                // Same linear mapping, but over the full rectangle using the graph-wide scale, so
                // enabled channels overlay one another.
                double y = Rectangle.Bottom - ((f - minValue) / (maxValue - minValue)) * Rectangle.Height;
                points[i].Y = (float)y;
                points[i].X = Rectangle.Left + ((float)i / (float)nScans * (float)Rectangle.Width);
            }
            Color color = chInfo.Color;
            graphics.DrawLines(new Pen(color), points);
        }

        public double ValueToPixelCombined(double val)
        {
            double maxValue = m_ADataGraph.Settings.Scale.MaxValue;
            double minValue = m_ADataGraph.Settings.Scale.MinValue;
            // Example: with a scale of 0 to 100, bottom 400 and height 400, value 25 gives 300.
            // PixelToValueCombined is the inverse and maps 300 back to 25.
            return Rectangle.Bottom - ((val - minValue) / (maxValue - minValue)) * Rectangle.Height;
        }

        public double PixelToValueCombined(int YPixel)
        {
            double maxValue = m_ADataGraph.Settings.Scale.MaxValue;
            double minValue = m_ADataGraph.Settings.Scale.MinValue;
            return minValue + (((Rectangle.Bottom - YPixel)) / ((double)Rectangle.Height) * (maxValue - minValue));
        }

        public int ExamScanToPixel(ulong scan)
        {
            // origin is the scan at the view's left edge: ExamScan minus the buffer size plus
            // FromScan. Example: 10000 − 2000 + 500 gives 8500. With a 1000-scan view 800 pixels
            // wide starting at 0, scan 8750 maps to pixel 200.
            double origin = (double)m_ADataGraph.ADataView.ADataBuffer.ExamScan - m_ADataGraph.ADataView.ADataBuffer.SizeInScans + m_ADataGraph.ADataView.FromScan;
            double scanWidth = m_ADataGraph.ADataView.SizeInScans;
            int pixel = Rectangle.Left;
            pixel += (int)(((double)scan - origin) / scanWidth * Rectangle.Width);
            return pixel;
        }

        public int PixelsToScans(int pixels)
        {
            // Truncates the result, so 200 of 800 pixels across a 1000-scan view is 250 scans.
            return (int)((double)pixels / Rectangle.Width * m_ADataGraph.ADataView.SizeInScans);
        }
    } // class DataRegion
}
