/*
 * Keeps a list of IDataEventSink objects that callers register and unregister; the list accepts
 * duplicates, and removing an absent sink does nothing.
 */
using System.Xml.Serialization;
using System.Collections;
using System.Drawing.Drawing2D;

namespace FenreLin.AData
{
    //======================================
    //========= ADataEventSource ===========
    //======================================
    
    public class ADataEventSource
    {
        public void AddEventSink(IDataEventSink sink) { m_ADataEventSinks.Add(sink); }
        public void RemoveEventSink(IDataEventSink sink) { m_ADataEventSinks.Remove(sink); }

        private ArrayList m_ADataEventSinks = new ArrayList();

    }   // class ADataEventSource

}
