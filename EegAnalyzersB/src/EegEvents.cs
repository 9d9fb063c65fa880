using System;
using System.Xml.Serialization;
using System.Collections;
using System.Runtime.InteropServices;


namespace EegAnalyzersB
{
	/// <summary>
	/// UsesEegEvents maintains and manipulates a list of events during an openEEG session.
	/// These events have a scan (ie a time index), a type (used for filtering, analyzing
	/// and matching events), and a text description for user reference.
	/// The ordering and addition of the events is handled automatically in order to reflect
	/// the order the events originally occurred during the recording session.
	/// </summary>
	[ComVisibleAttribute(false)]
	public class EegEvents : IEnumerable
	{
		public EegEvents()
		{
			m_eventList = new ArrayList();
		}

		private ArrayList m_eventList;

		public int ScanFrom
		{
			get
			{
				return m_scanFrom;
			}
			set
			{
				m_scanFrom = value;
			}
		}
		private int m_scanFrom = 0;


		public int ScanTo
		{
			get
			{
				return m_scanTo;
			}
			set
			{
				m_scanTo = value;
			}
		}
		private int m_scanTo = int.MaxValue;

		/// <summary>
		/// Resorts the whole list on every add, at O(n log n) per call. ArrayList.Sort is not
		/// stable, so events sharing a scan may change relative order.
		/// </summary>
		public void AddEegEvent(EegEvent e)
		{
			m_eventList.Add(e);
			// since we want the events to be added, sorted by scan
			m_eventList.Sort();
		}

		public void AddEegEventIfUnique(EegEvent e)
		{
			// Contains uses EegEvent.Equals, so an event counts as a duplicate when it has the
			// same scan and the same first word of text.
			if( !m_eventList.Contains(e) )
				m_eventList.Add(e);

			// since we want the events to be added, sorted by scan
			m_eventList.Sort();
		}

		public void AddRangeEegEvent(EegEvent[] e)
		{
			m_eventList.AddRange(e);
			// since we want the events to be added, sorted by scan
			m_eventList.Sort();
		}

		public void Reset()
		{
			m_eventList.Clear();
		}

		public IEnumerator GetEnumerator()
		{
			return m_eventList.GetEnumerator();
		}

		/// <summary>
		/// Shifts the source events in place and then shares those same objects. An event at scan
		/// 10 in a slice starting at scan 5000 becomes scan 5010, and a second call shifts it
		/// again.
		/// </summary>
		public void AddSliceEegEvents( EegEvents eegEvents, UInt64 sliceScan, double sliceElapsedSec )
		{
			foreach( EegEvent e in eegEvents )
			{
				e.scan += sliceScan;
				e.time += sliceElapsedSec;
				AddEegEventIfUnique( e );
			}
		}

		/// <summary>
		/// Matches on type OR text. An empty argument matches every event, since IndexOf("") is 0.
		/// Returns the earliest match in scan order.
		/// </summary>
		public EegEvent FindFirstEventOfType( string eventType, string eventTextTarget )
		{
			foreach( EegEvent e in m_eventList )
				if( e.type.IndexOf( eventType ) != -1 || ( e.text != null && e.text.IndexOf( eventTextTarget ) != -1 ) )
					return e;

			return null;
		}

		/// <summary>
		/// Times are half-open, [startTime, endTime), in the same units as EegEvent.time. Returns
		/// an empty array when nothing matches.
		/// </summary>
		public EegEvent[] FindEventsOfTypeInRange( string eventType, string eventTextTarget, double startTime, double endTime )
		{
			ArrayList events = new ArrayList();
			foreach( EegEvent e in m_eventList )
				if( startTime <= e.time && e.time < endTime )
					if( e.type.IndexOf( eventType ) != -1 || ( e.text != null && e.text.IndexOf( eventTextTarget ) != -1 ) )
						events.Add( e );

			return (EegEvent[])events.ToArray(typeof(EegEvent));
		}

		public EegEvent[] FindEventsInRange( double startTime, double endTime )
		{
			ArrayList events = new ArrayList();
			foreach( EegEvent e in m_eventList )
				if( startTime <= e.time && e.time < endTime )
					events.Add( e );

			return (EegEvent[])events.ToArray(typeof(EegEvent));
		}
	}
}
