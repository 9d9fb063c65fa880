/*
 * Represents one recorded event: a type, channel names, source, label text, an optional text color
 * and a body. It is placed either by a scan number in an ADataBuffer or by a stored date and time.
 * When a buffer is attached, the date, the elapsed time and the ordering all come from the
 * buffer's clock at that scan; otherwise the stored DateTime is used. Public lowercase properties
 * with setters carry the data through XmlSerializer, while the buffer link and Tag stay out of the
 * XML. Equality by scan and first text word drives ADataEvents.AddEventIfUnique.
 */
using System;
using System.Xml.Serialization;
using System.Drawing;

namespace FenreLin.AData
{
    //======================================================================
    //========= ADataEvent === A single event in an ADataEvents collection =
    //======================================================================
    
    public class ADataEvent : IComparable
    {
        //========= Properties

        private ulong m_scan;

        /// <summary>
        /// Scan index into the attached buffer. It is excluded from XML, so a deserialized event
        /// keeps scan 0 unless it is set afterwards.
        /// </summary>
        [XmlIgnore]
        public ulong scan {set{m_scan=value;} get{return m_scan;}}

        /// <summary>
        /// Formatted as the short date plus the long time of DateTime. The empty setter lets
        /// XmlSerializer write the value, and any value read back is dropped.
        /// </summary>
        public string time
        {
            get
            {
                DateTime dt = DateTime;
                return dt.ToShortDateString()+" "+dt.ToLongTimeString();
            }
            set{}
        }

        /// <summary>
        /// With a buffer, the time is computed from the buffer's clock at m_scan and the stored
        /// value is ignored. Without one, the value given to the date constructor or to this setter
        /// is returned.
        /// </summary>
        [XmlIgnore]
        public DateTime DateTime { get{return m_ADataBuffer != null ? m_ADataBuffer.Clock.GetDateTime(m_scan) : m_DateTime;} set{m_DateTime=value;} }

        /// <summary>
        /// Reads the buffer's clock, so the event must have been built with a buffer;
        /// ADataEvents.FindEventsOfTypeInRange filters on this value.
        /// </summary>
        [XmlIgnore]
        public double ElapsedSeconds { get { return m_ADataBuffer.Clock.GetElapsedSecondsWithBreaks(m_scan); } set { } }

        [XmlIgnore]
        public object Tag { get { return m_Tag; } set { m_Tag = value; } }

        //--------------------
        private string m_typeName;
        public string type {set{m_typeName=value;} get{return m_typeName;}}

        //--------------------
        private string[] m_channelNames=new string[0];
        /// <summary>
        /// Starts as an empty array, but the constructors store whatever array they are given;
        /// ADataEvents.React looks only at the first entry.
        /// </summary>
        public string[] channels {set{m_channelNames=value;} get{return m_channelNames;}}

        //--------------------
        private string m_source;
        public string source {set{m_source=value;} get{return m_source;}}

        //--------------------
        private string m_text;
        public string text {set{m_text=value;} get{return m_text;}}

        //--------------------
        private string m_textColorName;
        public string textColorName {set{m_textColorName=value;} get{return m_textColorName;}}

        /// <summary>
        /// Kept as a color name string so that it serializes through textColorName;
        /// DataRegion.DrawEvents builds the label brush from that name.
        /// </summary>
        [XmlIgnore]
        public Color TextColor { get { return Color.FromName(m_textColorName); } set { m_textColorName = value.Name; } }

        //--------------------
        private string m_body;
        public string body {set{m_body=value;} get{return m_body;}}

        /// <summary>
        /// Null for events made by the date constructor or by deserialization, which makes DateTime
        /// fall back to m_DateTime.
        /// </summary>
        private ADataBuffer m_ADataBuffer;
        private object m_Tag;
        private DateTime m_DateTime;

        //========= Constructors =================
        public ADataEvent(){}

        /// <summary>
        /// An event of an exam file, placed by its date and time rather than by a buffer's scan.
        /// </summary>
        public ADataEvent(DateTime dateTime, string typeName, string[] channelNames, string source, string text)
        {
            // No buffer is stored here, so scan stays 0 and DateTime returns this value.
            m_DateTime = dateTime;
            m_typeName = typeName;
            m_channelNames = channelNames;
            m_source = source;
            m_text = text;
        }

        public ADataEvent(ADataBuffer aDataBuffer, ulong scan, string typeName)
        {
            m_ADataBuffer = aDataBuffer;
            m_scan = scan;
            m_typeName = typeName;
        }

        public ADataEvent(ADataBuffer aDataBuffer, ulong scan, string typeName, string[] channelNames)
        {
            m_ADataBuffer = aDataBuffer;
            m_scan = scan;
            m_typeName = typeName;
            m_channelNames = channelNames;
        }

        public ADataEvent(ADataBuffer aDataBuffer, ulong scan, string typeName, string[] channelNames, string source)
        {
            m_ADataBuffer = aDataBuffer;
            m_scan = scan;
            m_typeName = typeName;
            m_channelNames = channelNames;
            m_source = source;
        }

        public ADataEvent(ADataBuffer aDataBuffer, ulong scan, string typeName, string[] channelNames, string source, string text)
        {
            m_ADataBuffer = aDataBuffer;
            m_scan = scan;
            m_typeName = typeName;
            m_channelNames = channelNames;
            m_source = source;
            m_text = text;
        }

        public ADataEvent(ADataBuffer aDataBuffer, ulong scan, string typeName, string[] channelNames, string source, string text, string textColorName)
        {
            m_ADataBuffer = aDataBuffer;
            m_scan = scan;
            m_typeName = typeName;
            m_channelNames = channelNames;
            m_source = source;
            m_text = text;
            m_textColorName = textColorName;
        }

        public ADataEvent(ADataBuffer aDataBuffer, ulong scan, string typeName, string[] channelNames, string source, string text, Color textColor)
        {
            m_ADataBuffer = aDataBuffer;
            m_scan = scan;
            m_typeName = typeName;
            m_channelNames = channelNames;
            m_source = source;
            m_text = text;
            m_textColorName = textColor.Name;
        }

        /// <summary>
        /// Events are ordered by their date and time.
        /// </summary>
        public int CompareTo(object obj)
        {
            // obj must be a non-null ADataEvent, since the cast throws otherwise.
            return DateTime.CompareTo(((ADataEvent)obj).DateTime);
        }

        /// <summary>
        /// Two ADataEvents are equal when their scan numbers are equal, and their text starts with the same word
        /// </summary>
        /// <param name="obj">The object to be compared like an event</param>
        /// <returns>Whether the two events are equal</returns>
        public override bool Equals(object obj)
        {
            ADataEvent ev2 = obj as ADataEvent;
            if (ev2 == null)
                return false;
            // Null text counts as an empty string, and the first word is everything before the
            // first space. For example, "Stim A" and "Stim B" both give "Stim", so at the same
            // scan the two events are equal.
            string[] words = (ev2.text ?? "").Split(' ');
            string[] mywords = (this.text ?? "").Split(' ');
            return (ev2.scan == scan) && (words.Length == 0 && mywords.Length == 0 || words[0] == mywords[0]);
        }
    }   // class ADataEvent

    
}
