/*
 * Holds a set of channels and spreads incoming scan data across them. Each AddData overload splits
 * interleaved samples so that every channel reads the column named by its own Index. It then sets
 * ExamScan one past the last scan and raises OnNewDataAdded, which the Writer setter subscribes
 * the writer to. Overrun flags and review-pointer moves go to every channel, while review queries
 * read only the first channel. The Clock starts out null and must be assigned before SizeInScans
 * or elapsed time is read. Assigning Events links the collection back to this buffer.
 */
using System;
using System.Xml.Serialization;
using System.Collections;

namespace FenreLin.AData
{
    //======================================================================
    //========= DataChannels ============================ 
    //======================================================================

    public class ADataChannels:ArrayList
    {
        //============ Constructors ============
        public ADataChannels():base(){}

        /// <summary>
        /// Infos come back in channel list order.
        /// </summary>
        public ADataChannelInfo[] GetChannelInfos()
        {
            // The array is sized from Count beforehand. Because the base ArrayList accepts any
            // object, the foreach cast throws if a non-channel was ever added.
            ADataChannelInfo[] infos = new ADataChannelInfo[this.Count];
            int i=0;
            foreach(ADataChannel ch in this)
            {
                infos[i] = ch.ChannelInfo;
                i++;
            }
            return infos;
        }

        /// <summary>
        /// A new list is built on each call, kept in channel-list order. A channel whose
        /// ChannelInfo is null throws here.
        /// </summary>
        public System.Collections.Generic.List<ADataChannel> GetAllSelected()
        {
            System.Collections.Generic.List<ADataChannel> selected = new System.Collections.Generic.List<ADataChannel>();
            foreach (ADataChannel ch in this)
                if (ch.ChannelInfo.Selected)
                    selected.Add(ch);
            return selected;
        }
    }



    //======================================================================
    //========= ADataBuffer ============================ 
    //======================================================================
    
    public class ADataBuffer
    {
        //========= Events

        public event ChannelOverrunHandler OnOverrun;
        /// <summary>
        /// Every AddData overload raises this with the number of scans just stored, after ExamScan
        /// has been updated.
        /// </summary>
        public event NewDataAddedHandler OnNewDataAdded;

        //========= Properties

        private string m_Name;
        public string Name { get { return m_Name; } set { m_Name = value; } }

        /// <summary>
        /// List order sets the order in which AddData and Channels visit the channels. The data
        /// column comes from each channel's Index, not from its position in this list.
        /// </summary>
        private ADataChannels m_ADataChannels;

        private double m_SizeInSec;
        public double SizeInSec { get { return m_SizeInSec; } }

        /// <summary>
        /// This counts channels, not columns. The interleaved width in AddData may be larger than
        /// Nchan.
        /// </summary>
        public int Nchan{ get{return m_ADataChannels.Count;} }

        public ADataChannels ADataChannels {get{return m_ADataChannels;}}

       public ADataChannel[] Channels 
        { 
            // A new array is copied from the list on every read. AddData reads it twice per
            // channel per scan, so 3 channels and 100 scans make 600 copies.
            get { return (ADataChannel[]) m_ADataChannels.ToArray(typeof(ADataChannel));}

        }


        private ADataWriter m_Writer;
        public ADataWriter Writer 
        { 
            get {return m_Writer;} 
            set 
            { 
                if (m_Writer != null) OnNewDataAdded -= new NewDataAddedHandler(m_Writer.WriteData);
                m_Writer = value;
                // The handler of a previous writer is removed first, and null simply detaches it.
                if (m_Writer != null) OnNewDataAdded += new NewDataAddedHandler(m_Writer.WriteData);
            } 
        }

        private ADataClock m_Clock;
        public ADataClock Clock { get { return m_Clock; } set { m_Clock = value; } }

        private ADataEvents m_Events;
        /// <summary>
        /// Assigning an event collection also links it back to this buffer, so events are written
        /// through this buffer's writer.
        /// </summary>
        public ADataEvents Events { get { return m_Events; } set { m_Events = value; m_Events.DataBuffer = this;} }

        /// <summary>
        /// Only AddData changes this value. It stays 0 until the first data arrives.
        /// </summary>
        private ulong m_ExamScan;
        /// <summary>
        /// Throws if Clock has not been assigned.
        /// </summary>
        public double ExamElapsedSecondsWithBreaks { get { return m_Clock.GetElapsedSecondsWithBreaks(m_ExamScan); } }
        public ulong ExamScan { get { return m_ExamScan; } }

        /// <summary>
        /// SizeInScans needs a clock; for example, 10 s at 500 Hz gives 5000 scans.
        /// </summary>
        public long SizeInScans { get { return (long)(m_SizeInSec * m_Clock.MasterSampleRate); } }

        /// <summary>
        /// Reads true if any channel reports an overrun, and false with no channels. Setting it
        /// writes the same value to every channel, for example false to clear all flags at once.
        /// </summary>
        public bool Overrun 
        { 
            get 
            {
                foreach(ADataChannel ch in m_ADataChannels)
                {
                    if (ch.Overrun) return true;
                }
                return false;
            } 
            set 
            {
                foreach(ADataChannel ch in m_ADataChannels)
                {
                    ch.Overrun = value;
                }
            } 
        }

        private ADataView m_ADataView;
        public ADataView ADataView { get { return m_ADataView; } set { m_ADataView = value; } }

        private ADataRecord m_ADataRecord;
        public ADataRecord ADataRecord { get { return m_ADataRecord; } set { m_ADataRecord = value; } }

        public ulong ExamScanOfReviewPointer 
        {
            get{ 
                // The first channel stands for the whole buffer, so all channels are assumed to
                // share review state.
                if(Nchan>0)return ((ADataChannel) this.ADataChannels[0]).ExamScanOfReviewPointer;
                else return 0;
            } 
        }

        //============ Constructors ============
        public ADataBuffer(double sizeInSec)
        {
            construct(sizeInSec, null, null, null, null);
        }

        public ADataBuffer(string name, double sizeInSec)
        {
            construct(sizeInSec, name, null, null, null);
        }

        public ADataBuffer(ADataRecord record, string name, double sizeInSec)
        {
            construct(sizeInSec, name, record, null, null);
        }

        /// <summary>
        /// The clock and events start out null and have to be assigned before time or event
        /// features are used.
        /// </summary>
        private void construct(double sizeInSec, string name, ADataRecord record, ADataClock clock, ADataEvents events)
        {
            m_Name = name;
            m_ADataRecord = record;
            m_Clock = clock;
            m_Events = events;
            m_SizeInSec = sizeInSec;
            // The buffer starts with an empty channel list. Channels are added only through
            // AddDataChannel.
            m_ADataChannels  =  new ADataChannels();
            // With no writer, nothing is subscribed to OnNewDataAdded. A later Writer assignment
            // subscribes it.
            m_Writer = null;
        }

        //========= Methods

        public void AddDataChannel(ADataChannel aDataChannel)
        {
            // Nothing is checked here. A channel added twice appears twice and receives every
            // value twice.
            m_ADataChannels.Add(aDataChannel);
        }
        
        /// <summary>
        /// Each channel's own Reset is called while the channels stay in the list. ExamScan is not
        /// changed.
        /// </summary>
        public void Reset()
        {
            foreach(ADataChannel ch in m_ADataChannels)
                ch.Reset();
        }

        public void Clear()
        {
            // Removes the channels themselves. ExamScan, Writer and Events stay as they are.
            m_ADataChannels.Clear();
        }

        public void CloseWriter()
        {
            // Closing leaves the writer assigned, and its handler stays subscribed to
            // OnNewDataAdded.
            if (Writer != null)
            {
                Writer.Close();
            }
        }
        
        public void AddData(object[] dataArray, uint numberOfScans, ulong examScanNumber)
        {
            // The data is interleaved by scan; width is the number of values per scan, so values 0
            // to width-1 belong to scan 0. A numberOfScans of 0 throws on the division.
            long width = dataArray.Length / numberOfScans;
            // Example: 12 values and 4 scans give a width of 3. A channel with Index 2 then reads
            // element 2 + 1*3 = 5 for scan 1. With 13 values the width is still 3 by integer
            // division, and the last value is never read.
            for(uint ns = 0; ns < numberOfScans ; ns++)
            {
                for(int i = 0; i < Nchan; i++)
                {  
                    // Channel.Index selects the column in the interleaved data, so channels may
                    // read columns in any order or skip some.
                    int chIndex = Channels[i].Index;
                    // Each sample is tagged with its own exam scan, so scan ns of this block
                    // becomes examScanNumber + ns.
                    Channels[i].AddData(dataArray[chIndex + ns * width], examScanNumber + ns);
                }
            }
            // ExamScan points one past the last scan added.
            m_ExamScan = examScanNumber + numberOfScans;
            if (OnNewDataAdded != null)
            {
                // Subscribers, such as the writer, are notified only after every channel holds the
                // new scans.
                OnNewDataAdded(numberOfScans);
            }
        }

        /// <summary>
        /// Uses the same interleaved layout and ExamScan rule as the object overload. The float and
        /// int overloads below repeat it for their own element types.
        /// </summary>
        public void AddData(double[] doubleArray, uint numberOfScans, ulong examScanNumber)
        {
            long width = doubleArray.Length / numberOfScans;
            for (uint ns = 0; ns < numberOfScans; ns++)
            {
                for (int i = 0; i < Nchan; i++)
                {
                    int chIndex = Channels[i].Index;
                    Channels[i].AddData(doubleArray[chIndex + ns * width], examScanNumber + ns);
                }
            }
            m_ExamScan = examScanNumber + numberOfScans;
            if (OnNewDataAdded != null)
            {
                OnNewDataAdded(numberOfScans);
            }
        }

        public void AddData(float[] floatArray, uint numberOfScans, ulong examScanNumber)
        {
            long width = floatArray.Length / numberOfScans;
            for (uint ns = 0; ns < numberOfScans; ns++)
            {
                for (int i = 0; i < Nchan; i++)
                {
                    int chIndex = Channels[i].Index;
                    Channels[i].AddData(floatArray[chIndex + ns * width], examScanNumber + ns);
                }
            }
            m_ExamScan = examScanNumber + numberOfScans;
            if (OnNewDataAdded != null)
            {
                OnNewDataAdded(numberOfScans);
            }
        }

        public void AddData(int[] intArray, uint numberOfScans, ulong examScanNumber)
        {
            long width = intArray.Length / numberOfScans;
            for (uint ns = 0; ns < numberOfScans; ns++)
            {
                for (int i = 0; i < Nchan; i++)
                {
                    int chIndex = Channels[i].Index;
                    Channels[i].AddData(intArray[chIndex + ns * width], examScanNumber + ns);
                }
            }
            m_ExamScan = examScanNumber + numberOfScans;
            if (OnNewDataAdded != null)
            {
                OnNewDataAdded(numberOfScans);
            }
        }

        /// <summary>
        /// Both overloads move every channel by the same amount. Converting seconds to scans is
        /// left to each channel.
        /// </summary>
        public void IncreaseReviewPointer(double seconds)
        {
            foreach (ADataChannel ch in m_ADataChannels)
            {
                ch.IncreaseReviewPointer(seconds);
            }
        }

        public void IncreaseReviewPointer(int scans)
        {
            foreach (ADataChannel ch in m_ADataChannels)
            {
                ch.IncreaseReviewPointer(scans);
            }
        }

        /// <summary>
        /// Only the first channel is asked, and an empty buffer reports 0 seconds.
        /// </summary>
        public double GetNonReviewedDataAmountSec()
        {
            if (m_ADataChannels.Count > 0)
            {
                return ((ADataChannel)m_ADataChannels[0]).GetNonReviewedDataAmountSec();
            }
            return 0;
        }

        /// <summary>
        /// The overrun handler receives the channel index.
        /// </summary>
        public void ChannelOverrun(int chIndex)
        {
            // With no subscriber the overrun report is dropped.
            if (OnOverrun != null)
            {
                OnOverrun(chIndex);
            }
        }

        private void FeedSinks(uint numberOfScans)
        {
            // Data is fed only to a record that has at least one sink.
            if (m_ADataRecord == null) return;
            if (m_ADataRecord.DataSinks == null) return;
            if (m_ADataRecord.DataSinks.Count == 0) return;
            // One slot per channel per scan, so 2 channels and 3 scans need 6 slots.
            object[] data =  new object[Nchan * numberOfScans];
            int k=0;
            // For 3 scans, i runs 0 to 2 and the offsets passed to GetData are -3, -2 and -1.
            for (long i=0; i<numberOfScans; i++)
            {
                foreach(ADataChannel ch in this.Channels)
                {
                    // Reads the last numberOfScans samples via negative offsets relative to the
                    // newest sample, in scan-major order.
                    data[k] = ch.GetData(i - numberOfScans);
                    k++;
                }
            }
            // Every sink receives the same array object.
            foreach(IDataSink sink in m_ADataRecord.DataSinks)
            {
                sink.FeedData(data, numberOfScans);
            }
                
        }

    } // class ADataBuffer

}
