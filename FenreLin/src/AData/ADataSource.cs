/*
 * Base data source holding channel descriptions, scans per epoch and sample rate. GetNextData
 * returns null here, which ADataRecord treats as no data for that poll, so subclasses override it
 * to deliver epochs.
 */
using System.Collections;

namespace FenreLin.AData
{
	/// <summary>
	/// a container for data
	/// </summary>
	public class ADataSource : IDataSource
	{
		#region members

		protected ArrayList m_ChannelInfos;
		protected uint m_ScansPerEpoch;
		protected double m_SampleRate;
		#endregion

		#region properties
		public ADataChannelInfo[] ChannelInfos {
			// Copies the list into a new typed array on each read; throws if the list holds
			// anything other than ADataChannelInfo.
			get { return (ADataChannelInfo[])m_ChannelInfos.ToArray(typeof(ADataChannelInfo)); } 
		}

		public uint ScansPerEpoch
		{
			get { return m_ScansPerEpoch; }
			set { m_ScansPerEpoch = value; }
		}

		public double SampleRate
		{
			get { return m_SampleRate; }
			set { m_SampleRate = value; }
		}

		#endregion

		#region constructors
		public ADataSource() {
			m_ChannelInfos = new ArrayList();
		}

		#endregion

		#region interface methods
		public virtual object[] GetNextData()
		{
			return null;
		}

		#endregion
	}
}
