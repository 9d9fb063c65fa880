#region Using Directives

using System;
using System.Collections;

#endregion

namespace FenreLin.AData
{
	/// <summary>
	/// A pass-through node: it forwards nothing itself, and FeedData always reports success unless
	/// a subclass overrides it.
	/// </summary>
	public class ADataProcessor: IDataSink, IDataSource
	{
		protected IDataSource m_DataSource;
		protected ADataChannelInfo[] m_OutgoingChannelInfos;
		protected uint m_OutgoingScansPerEpoch;
		
		public string Name
		{
			get 
			{
				return m_Name;
			}
		}
		public ArrayList DataSinks
		{
			get
			{
				return m_DataSinks;
			}
		}

		protected string m_Name = "";
		protected ArrayList m_DataSinks = new ArrayList();
		
		protected ADataClock m_Clock = new ADataClock();
		
		public ADataProcessor()
		{
		}

		public ADataProcessor(string name)
		{
			m_Name = name;
		}

		/// <summary>
		/// adds new node to DataSink and specifies it's datasource as this
		/// </summary>
		/// <param name="sink">new node</param>
		public void AddSink(IDataSink sink)
		{
			// The sink's DataSource is overwritten, so adding one sink to two processors leaves it
			// pointing at the last one.
			m_DataSinks.Add(sink);
			sink.DataSource = this;
		}

		/// <summary>
		/// gets or sets channel infos
		/// </summary>
		public ADataChannelInfo[] ChannelInfos
		{
			get
			{
				return m_OutgoingChannelInfos;
			}
			set
			{
				m_OutgoingChannelInfos = value;
			}
		}

		/// <summary>
		/// gets / sets number of scans per epoch
		/// </summary>
		public uint ScansPerEpoch
		{
			get
			{
				return m_OutgoingScansPerEpoch;
			}
			set
			{
				m_OutgoingScansPerEpoch = value;
			}
		}

		public double SampleRate
		{
			get
			{
				return m_Clock.MasterSampleRate;
			}
			set
			{
				m_Clock.MasterSampleRate = value;
			}
		}

		/// <summary>
		/// will never run, just due to implementation of interface. If call by error - will return null
		/// </summary>
		public object[] GetNextData()
		{
			return null;
		}

		public IDataSource DataSource
		{
			get
			{
				return m_DataSource;
			}
			set
			{
				m_DataSource = value;
			}
		}

		public virtual bool FeedData(object[] data, uint numberOfScans)
		{
			return true;
		}

		
		public ADataClock Clock
		{
			get
			{
				return m_Clock;
			}
		}

		
		/// <summary>
		/// Ignores time breaks; scans keep their clock time without gaps here.
		/// </summary>
		public void AddTimeBreak(ulong dataSourceScan, DateTime dateTime)
		{
		}

	}
}
