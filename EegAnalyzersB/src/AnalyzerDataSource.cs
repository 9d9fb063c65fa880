/*
 * Exposes an EegAnalyzer's exam settings as an IDataSource. Channel descriptions, sample rate and
 * epoch size are read from its ExamTechInfo on every access and never cached. Events and pulled
 * data are null, and Clock is only stored here for callers.
 */
using System;
using System.Runtime.InteropServices;
using FenreLin.AData;
using System.Windows.Forms;

namespace EegAnalyzersB
{
	[ComVisible(false)]
	public class AnalyzerDataSource : IDataSource
	{
		private EegAnalyzer m_eegAnalyzer;
		public EegAnalyzer EegAnalyzer { get { return m_eegAnalyzer; } }
		private ADataClock m_clock;
		public ADataClock Clock { get { return m_clock; } set { m_clock = value; } }

		public AnalyzerDataSource(EegAnalyzer eegAnalyzer)
		{
			m_eegAnalyzer = eegAnalyzer;
		}

		/// <summary>
		/// Builds a new array on each get. A channel is Selected when its index appears anywhere in
		/// chChecked, so chChecked {0,2} over three channels selects the first and third.
		/// </summary>
		public ADataChannelInfo[] ChannelInfos
		{
			get
			{
				Channel[] eegChannels = m_eegAnalyzer.ExamTechInfo.channels;
				short[] eegChannelsChecked = m_eegAnalyzer.ExamTechInfo.chChecked;
				double sampleRate = m_eegAnalyzer.ExamTechInfo.sampleRate;
				int nchan = m_eegAnalyzer.ExamTechInfo.Nchan;

				ADataChannelInfo[] res = new ADataChannelInfo[nchan];
				for (short ich = 0; ich < nchan; ich++)
				{
					string  name = eegChannels[ich].name;
					double  unitsPerBit = eegChannels[ich].uvPerBit;
					ADataChannelInfo dci = new ADataChannelInfo(name, sampleRate, "", unitsPerBit, typeof(Single));
					dci.Selected = Array.IndexOf(eegChannelsChecked, ich) != -1;
					res[ich] = dci;
				}

				return res;
			}
		}
		public double SampleRate {	get { return m_eegAnalyzer.ExamTechInfo.sampleRate;	} }
		/// <summary>
		/// The cast truncates: 256 Hz at 1 epoch per second gives 256, and 250 Hz at 3 epochs per
		/// second gives 83.
		/// </summary>
		public uint ScansPerEpoch { get { return (uint)(m_eegAnalyzer.ExamTechInfo.sampleRate / m_eegAnalyzer.ExamTechInfo.epochsPerSecond); } }
		public ADataEvents Events { get { return null; } }
		/// <summary>
		/// The host pushes the data through EegAnalyzer.FeedData, so nothing waits here to be pulled.
		/// </summary>
		public Object[] GetNextData() { return null; }
	}
}
