/*
 * Holds the events of one data buffer together with a name-keyed table of event types that decides
 * how each event is drawn. Adding events appends them to an in-memory list and, when the attached
 * buffer has a writer, passes the same events on to it. Duplicate checks either use
 * ADataEvent.Equals or compare time, type and text. React dispatches a single event to configured
 * reactions, and FindEventsOfTypeInRange selects events by elapsed time and by their type or text.
 */
using System;
using System.Xml.Serialization;
using System.Collections;
using System.Drawing;
using System.Drawing.Drawing2D;

namespace FenreLin.AData
{
    //======================================================================
    //========= ADataEvents ===========
    //======================================================================
    
    [XmlRoot("Events")]
    public class ADataEvents
    {
        public long Count 
        { 
            get {
                    if (m_Events != null)   return m_Events.Count;
                    else return 0;
                }
            // The empty setter makes XmlSerializer treat the property as read-write; assigned
            // values are ignored.
            set{}
        }

        [XmlArrayItemAttribute("Event")]
        public ADataEvent[] Events 
        { 
            // Builds a new array from the list on every read.
            get { return (ADataEvent[]) m_Events.ToArray(typeof(ADataEvent));}
            set{}
        }

        /// <summary>
        /// Static, so every ADataEvents instance shares it, and each construction replaces it with
        /// a new blue dashed style.
        /// </summary>
        static EventType s_UnspecifiedEventType;
        
        [XmlIgnore]
        public EventType UnspecifiedEventType { get { return s_UnspecifiedEventType; } }

        [XmlIgnore]
        public ArrayList EventList { get { return m_Events; } }

        [XmlIgnore]
        public SortedList EventTypes {get{return m_EventTypes;}}

        private ADataBuffer m_ADataBuffer;

        private ArrayList m_Events = new ArrayList();
        private SortedList m_EventTypes = new SortedList();

        [XmlIgnore]
        public ADataBuffer DataBuffer { get { return m_ADataBuffer; } set { m_ADataBuffer = value; } }

        //==============================
        // Constructors
        //==============================

        public ADataEvents()
        {
            // A blue pen with 5-unit dashes and 5-unit gaps marks events whose type is missing or
            // unregistered.
            Pen unspecifiedPen = new Pen(Color.Blue);
            unspecifiedPen.DashStyle = System.Drawing.Drawing2D.DashStyle.Dash;
            float[] dashValues = { 5, 5 };
            unspecifiedPen.DashPattern = dashValues;
            s_UnspecifiedEventType = new EventType("Unspecified", new SolidBrush(Color.Blue), unspecifiedPen);
        }

        //==============================
        // Methods
        //==============================

        public void AddEvent(ADataEvent ev)
        {
            // The event is listed before it is written, so the list already holds it if the writer
            // call throws.
            m_Events.Add(ev);
            if (m_ADataBuffer != null && m_ADataBuffer.Writer != null)
            {
                m_ADataBuffer.Writer.WriteEvent(ev);
            }
        }

        public bool AddEventIfUnique(ADataEvent ev)
        {
            // Contains uses ADataEvent.Equals, so an event at the same scan whose text starts with
            // the same word counts as already present.
            if (!m_Events.Contains(ev))
            {
                AddEvent(ev);
                return true;
            }
            return false;
        }

        public void AddEventRange(ADataEvent[] events)
        {
            // The whole batch goes to the writer in one WriteEvents call rather than event by
            // event.
            m_Events.AddRange(events);
            if (m_ADataBuffer != null && m_ADataBuffer.Writer != null)
            {
                m_ADataBuffer.Writer.WriteEvents(events);
            }
        }

        public void AddEventRange(ArrayList events)
        {
            AddEventRange((ADataEvent[])events.ToArray(typeof(ADataEvent)));
        }

        /// <summary>
        /// Adds the events that are not here yet: same time, type and text count as the same event.
        /// </summary>
        public void AddEventRangeIfUniqueByContent(ArrayList events)
        {
            // Each accepted event joins the list before the next check runs, so duplicates inside
            // the batch are dropped as well.
            foreach (ADataEvent ev in events)
                AddEventIfUniqueByContent(ev);
        }

        public bool AddEventIfUniqueByContent(ADataEvent ev)
        {
            // Linear scan on every call. DateTime comes from each event's own clock or stored
            // time, and type and text use string equality, where null equals null.
            foreach (ADataEvent mine in m_Events)
                if (mine.DateTime == ev.DateTime && mine.type == ev.type && mine.text == ev.text)
                    return false;
            AddEvent(ev);
            return true;
        }

        public void Reset()
        {
            // Only the events are cleared; the registered event types and the buffer link remain.
            m_Events.Clear();
        }

        public EventType GetEventType(string typeName)
        {
            if (typeName == null || typeName == "") return UnspecifiedEventType;
            // SortedList returns null for a missing key, which falls back to the unspecified type,
            // just as a null or empty name does.
            EventType et = (EventType) m_EventTypes[typeName];
            if (et == null) return UnspecifiedEventType;
            else return et;
        }

        public void AddEventType(EventType et)
        {
            // SortedList.Add throws ArgumentException if a type with the same name is already
            // registered.
            m_EventTypes.Add(et.Name, et);
        }

        public void AddEventType(string typeName, Color color)
        {
            EventType newEventType = new EventType(typeName, color);
            m_EventTypes.Add(newEventType.Name, newEventType);
        }

        /// <summary>
        /// Reacts to events send by the AMap ExperimentControl class.
        /// While the event has a fixed type ("STIMULUS"), the name of the event
        /// can be different from experiment to experiment. The experimenter can specify
        /// reactions to certain events.
        /// </summary>
        public static bool React(ADataEvent ev, Reaction[] reactions)
        {
            // Holds the last reaction that matches the type and has no channel name. It is used
            // only if no reaction matches both the type and the first channel.
            Reaction defaultReaction = null;
            bool match = false;
            bool actionPerformed = false;
            foreach (Reaction reaction in reactions)
            {
                // The else below belongs to the inner channel test, so it runs when the type
                // matches but the channel does not. Example: for a STIMULUS event on C2, a
                // STIMULUS/C1 reaction is skipped, while a STIMULUS/null reaction becomes the
                // default and its selected actions run after the loop.
                if (ev.type == reaction.EventTypeName) 
                    if (ev.channels != null && ev.channels.Length > 0 && reaction.EventChannelName == ev.channels[0])
                    {
                        // If the event happens on the same channels as the reaction, this reaction is valid
                        match = true;
                        {
                            foreach (Action a in reaction.Actions)
                            {
                                if (a.Selected)
                                { 
                                    a.Perform(ev);
                                    actionPerformed = true;
                                }
                            }
                        }
                        // Stops at the first exact match even when none of its actions are
                        // selected, which also suppresses the default reaction.
                        break; // Channels did match --> O.K.
                    }
                    else if (reaction.EventChannelName == null)
                    {
                        // This reaction will be used if no "better" reaction (i.e. reaction to this type AND on this particular channel) is found.
                        defaultReaction = reaction;
                    }
            }
            if (!match && defaultReaction != null)
            {
                foreach (Action a in defaultReaction.Actions)
                {
                    if (a.Selected)
                    {
                        a.Perform(ev);
                        actionPerformed = true;
                    }
                }
            }
            return actionPerformed;
        }

        /// <summary>
        /// Looks for events starting at startTime and ending at endTime (in units of "ADataPlay" time) with eventType and eventTarget in their text fields
        /// </summary>
        public ADataEvent[] FindEventsOfTypeInRange(string eventType, string eventTextTarget, double startTime, double endTime)
        {
            ArrayList foundEvents = new ArrayList();
            foreach (ADataEvent ev in m_Events)
            {
                // Half-open range: an event at exactly endTime is excluded.
                if (startTime <= ev.ElapsedSeconds && ev.ElapsedSeconds < endTime)
                {
                    // && binds tighter than ||, so an event matches if its type contains eventType
                    // or its text contains eventTextTarget. An empty search string matches any
                    // non-null field, because IndexOf then returns 0.
                    if (ev.type != null && ev.type.IndexOf(eventType) != -1 || ev.text != null && ev.text.IndexOf(eventTextTarget) != -1)
                    {
                        foundEvents.Add(ev);
                    }
                }
            }
            return (ADataEvent[]) foundEvents.ToArray(typeof(ADataEvent));
        }

    }   // class ADataEvents

}
