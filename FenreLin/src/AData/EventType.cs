/*
 * Names an event type and carries the GraphElement that DataRegion.DrawEvents uses for events of
 * that type: the pen for the vertical marker line, and the font and text brush for the label. The
 * constructors differ only in how they set the text brush and pen. The one taking only a text
 * color sets no pen, so its events get a label but no line. ADataEvents keys its type table by
 * Name.
 */
using System.Xml.Serialization;
using System.Drawing;

namespace FenreLin.AData
{
    //======================================================================
    //========= EventType ============================ 
    //======================================================================

    public class EventType
    {
        /// <summary>
        /// Defaults to NonChannel unless a constructor or the setter changes it.
        /// </summary>
        private EventScope m_Scope = EventScope.NonChannel;
        public string Name { get { return m_Name; } set { m_Name = value; } }
        public EventScope Scope { get { return m_Scope; } set { m_Scope = value; } }

        private GraphElement m_GraphElement = new GraphElement();
        [XmlIgnore]
        public GraphElement GraphElement { get { return m_GraphElement; } set { m_GraphElement = value; } }

        private string m_Name = "";

        //============ Constructors ============

        public EventType()
        {
        }

        public EventType(string name)
        {
            m_Name = name;
        }

        public EventType(string name, EventScope scope)
        {
            m_Name = name;
            m_Scope = scope;
        }

        public EventType(string name, Color textColor)
        {
            m_Name = name;
            m_GraphElement.TextBrush = new SolidBrush(textColor);
            m_GraphElement.Pen = null;
        }

        public EventType(string name, Color textColor, Color lineColor)
        {
            m_Name = name;
            m_GraphElement.TextBrush = new SolidBrush(textColor);
            m_GraphElement.Pen = new Pen(lineColor);
        }

        public EventType(string name, Brush textBrush, Pen linePen)
        {
            m_Name = name;
            m_GraphElement.TextBrush = textBrush;
            m_GraphElement.Pen = linePen;
        }

        public EventType CreateCopy()
        {
            EventType newET = new EventType();
            newET.Name = this.Name;
            newET.Scope = this.Scope;
            // The graphic element is cloned through GraphElement.CreateCopy, so the copy's brush,
            // pen and font are separate objects.
            newET.GraphElement = this.GraphElement.CreateCopy();
            return newET;
        }

    } // EventType  
}
