/*
 * Provides XML serialization for analysis objects, a single EEG event record and a list of events
 * with merge and search helpers. EegEvent shares two static serializers, one for a single event
 * and one for an event array. EegEvents wraps an ArrayList, detects duplicates through
 * EegEvent.Equals, which compares the scan and the first space-separated token of the text, and
 * filters searches by substring matches on type or text within a half-open time range.
 */
using System;
using System.IO;
using System.Collections;
using System.Xml.Serialization;

namespace EegAnalyzers
{
	[System.Runtime.InteropServices.ComVisible(false)]
	public class AnalSerializer
	{
		XmlSerializer xmlSerializer;

		public AnalSerializer(Type type)
		{
			xmlSerializer = new XmlSerializer(type);
		}
		public AnalSerializer(Type type, XmlAttributeOverrides attrOverrides)
		{
			xmlSerializer = new XmlSerializer(type, attrOverrides);
		}
		public string SerializeXml(object o)
		{
				// Serializing into a StringBuilder-backed writer lets ToString return the XML text
				// that was written.
				System.Text.StringBuilder stringBuilder = new  System.Text.StringBuilder();
				StringWriter w = new StringWriter(stringBuilder);
				xmlSerializer.Serialize(w, o);
				w.Close();
				return w.ToString();
		}
		public object DeserializeXml(string eventStringXml)
		{
			System.IO.StringReader reader = new System.IO.StringReader(eventStringXml);
			// Deserialize to event
			object o = null;
			// Any deserialization failure is swallowed, so callers get null instead of an
			// exception, and casting callers such as EegEvent.DeserializeXml then also return
			// null.
			try
			{
				o = xmlSerializer.Deserialize(reader);
			}
			catch
			{
			}
			reader.Close();
			return o;
		}
		public void SaveXml(object o, string filename)
		{
				StreamWriter w = new StreamWriter(filename);
				xmlSerializer.Serialize(w, o);
				w.Close();
		}
		public void SaveXml(object o, StreamWriter writer)
		{
			// The writer is not closed here, so the caller keeps ownership of it.
			xmlSerializer.Serialize(writer, o);
		}
		public object LoadXml(StreamReader reader)
		{
			return (xmlSerializer.Deserialize(reader));
		}
	}

	/// <summary>
	/// Summary description for EegEvent.
	/// </summary>
	[System.Runtime.InteropServices.ComVisible(false)]
	public class EegEvent : System.IComparable
	{
		public ulong scan = 0;  	// referent scan number for the event. Should be the last scan of the epoch the event that was found in...
		public double time = 0;		// = scan / EegSampleRate;
		public string text;	// text with variables
		public string source = "";	// event function name
		public string type = "Unspecified";	// Marker, Staging, Rem, ...
		public string chName = "";	// "LEOG", ...

		public EegEvent()
		{
		}

		public EegEvent(double evTime, ulong evScan, string evType , string evText)
		{
			time = evTime;
			scan = evScan;
			type = evType;
			text = evText;
		}
		public string SerializeXml()
		{
			return s_eegEventSerializer.SerializeXml(this);
		}
		static public EegEvent DeserializeXml(string eventStringXml)
		{
			return (EegEvent) s_eegEventSerializer.DeserializeXml(eventStringXml);
		}
		static public EegEvent[] DeserializeEventsXml(string eventStringXml)
		{
			return (EegEvent[])s_eegEventsSerializer.DeserializeXml(eventStringXml);
		}
        // Equal when scans are equal and for staging, text is equal up to blank
        public override bool Equals(object obj)
        {
            EegEvent e = obj as EegEvent;
            if (e == null)
                return false;
            // If either text is null, the events match only when both texts are null and the scans
            // are equal.
            if (e.text == null || this.text == null)
                return (e.scan == this.scan) && (e.text == this.text);
            string[] tokens1 = e.text.Split(' ');
            string[] tokens2 = this.text.Split(' ');
 
            // Otherwise only the first space-separated token is compared, so at scan 500 the texts
            // "W 12" and "W 30" are equal while "W" and "N1" are not.
            return ((e.scan == this.scan) && ((tokens1.Length == 0) && (tokens2.Length == 0) || tokens1[0] == tokens2[0]));
        }
        // Compare on scan
        public int CompareTo(object obj)
        {
            EegEvent b = obj as EegEvent;
 
            // Ordering uses the scan alone, so events with equal scans but different text compare
            // as 0.
            return this.scan.CompareTo(b.scan);
        }
		/// <summary>
		/// The single-event serializer backs SerializeXml and DeserializeXml, and the array
		/// serializer backs DeserializeEventsXml; both are shared by all instances.
		/// </summary>
		public static AnalSerializer s_eegEventSerializer = new AnalSerializer(typeof(EegEvent));
		public static AnalSerializer s_eegEventsSerializer = new AnalSerializer(typeof(EegEvent[]));
    }

    
	[System.Runtime.InteropServices.ComVisible(false)]
	public class EegEvents : IEnumerable
	{
		ArrayList m_eventList;  
		int m_scanFrom = 0;

		public int ScanFrom { get { return m_scanFrom; } set { m_scanFrom = value; } }
		public int ScanTo { get { return m_scanTo; } set { m_scanTo = value; } }
		int m_scanTo = int.MaxValue;

		public EegEvents()
		{
			m_eventList = new ArrayList();
		}
		public void AddEegEvent(EegEvent e)
		{
			m_eventList.Add(e);
		}
		// Add event only if it is not already there
		public void AddEegEventIfUnique(EegEvent e)
		{
			// Contains calls EegEvent.Equals, so an event with the same scan and first text token
			// as one already in the list is dropped.
			if (!m_eventList.Contains(e))
				m_eventList.Add(e);
		}
		public void AddRangeEegEvent(EegEvent[] e)
		{
			m_eventList.AddRange(e);
		}
		public void Reset()
		{
			m_eventList.Clear();
		}

		public IEnumerator GetEnumerator()
		{
			return m_eventList.GetEnumerator();
		}

		public ArrayList EventList
		{
			get
			{
				return m_eventList;
			}
		}
		public void AddSliceEegEvents(EegEvents eegEvents, ulong sliceScan, double sliceElapsedSec)
		{
			// The passed events are shifted in place, so the source collection changes too; scan
			// 100 from a slice starting at scan 5000 becomes 5100 before the uniqueness check.
			foreach (EegEvent eegEvent in eegEvents)
			{
				// adapt scan and time
				eegEvent.scan += sliceScan;
				eegEvent.time += sliceElapsedSec;
				AddEegEventIfUnique(eegEvent);
			}
		}
		public EegEvent FindFirstEventOfType(string eventType, string eventTextTarget)
		{
			foreach (EegEvent evt in m_eventList)
			{
				// An event matches when its type contains eventType or its text contains
				// eventTextTarget; an empty search string matches every event, since IndexOf of an
				// empty string returns 0.
				if (evt.type.IndexOf(eventType) != -1 ||  (evt.text != null && evt.text.IndexOf(eventTextTarget) != -1))
					return evt;
			}
			return null;
		}
		public EegEvent[] FindEventsOfTypeInRange(string eventType, string eventTextTarget, double startTime, double endTime)
		{
			ArrayList events = new ArrayList();
			foreach (EegEvent evt in m_eventList)
			{
				// The range is half-open, so an event at exactly endTime is excluded and adjacent
				// ranges such as 0-30 and 30-60 never both return it.
				if (startTime <= evt.time && evt.time < endTime)
				{
					if (evt.type.IndexOf(eventType) != -1 || (evt.text != null && evt.text.IndexOf(eventTextTarget) != -1))
						 events.Add(evt);
				}
			}
			return (EegEvent [])events.ToArray(typeof(EegEvent));
		}
		public EegEvent[] FindEventsInRange(double startTime, double endTime)
		{
			ArrayList events = new ArrayList();
			foreach (EegEvent evt in m_eventList)
			{
				if (startTime <= evt.time && evt.time < endTime)
				{
					events.Add(evt);
				}
			}
			return (EegEvent [])events.ToArray(typeof(EegEvent));
		}
	}


}
