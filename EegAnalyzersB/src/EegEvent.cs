using System;
using System.Xml.Serialization;
using System.Runtime.InteropServices;

namespace EegAnalyzersB
{
	/// <summary>
	/// EegEvent represents an event associated with a given point in time during a recording session.
	/// </summary>
	[ComVisibleAttribute(false)]
	public class EegEvent : IComparable
	{
		// convenient to have our own serializer for this class
		public static AnalSerializer s_eegEventSerializer = new AnalSerializer(typeof(EegEvent));
		/// <summary>
		/// Used for lists of events; the default root element for EegEvent[] is ArrayOfEegEvent.
		/// </summary>
		public static AnalSerializer s_eegEventsSerializer = new AnalSerializer(typeof(EegEvent[]));

		/// <summary>
		/// XmlSerializer needs a public parameterless constructor.
		/// </summary>
		public EegEvent()
		{
		}

		public EegEvent(double evTime, UInt64 evScan, string evType, string evText)
		{
			time = evTime;
			scan = evScan;
			type = evType;
			text = evText;
		}

		// convenient accessors for serialization and deserialization of the events
		public string SerializeXml()
		{
			return s_eegEventSerializer.SerializeXml(this);
		}

		public static EegEvent DeserializeXml(string eventStringXml)
		{
			return (EegEvent)s_eegEventSerializer.DeserializeXml(eventStringXml);
		}

		public static EegEvent[] DeserializeEventsXml(string eventStringXml)
		{
			return (EegEvent[])s_eegEventsSerializer.DeserializeXml(eventStringXml);
		}

		public UInt64 scan;
		public double time;
		public string source = "";		// client-configurable. Could be OM, Simple Scripting, EegLab, task, etc.
		public string type = "Unspecified";		// something like EyesClose, FragmentOn, Action, etc.
		public string text;
		public string chName = "";

		# region IComparable Members

		/// <summary>
		/// Two events are equal when they share a scan and the first space-separated word of their
		/// text, so scan 100 "EyesClose 3s" equals scan 100 "EyesClose now". A null text equals
		/// only another null text.
		/// </summary>
		public override bool Equals(object obj)
		{
			EegEvent r = obj as EegEvent;
			if (r == null)
				return false;
			if (r.text == null || text == null)
				return r.scan == scan && r.text == text;
			// Comparison made in terms of events > scan and text
			string[] rText = r.text.Split(' ');
			string[] tText = text.Split(' ');
			return r.scan == scan && ( (rText.Length == 0 && tText.Length == 0) || rText[0] == tText[0]);
		}

		/// <summary>
		/// A constant hash stays consistent with Equals, which ignores most fields; every event
		/// falls into the same bucket in hashed collections.
		/// </summary>
		public override int GetHashCode()
		{
			return 0;
		}

		/// <summary>
		/// Orders by scan only, so events with equal scans compare as 0. obj must be an EegEvent.
		/// </summary>
		public int CompareTo(object obj)
		{
			EegEvent r = obj as EegEvent;

			return scan.CompareTo(r.scan);
		}
		#endregion
	}
}
