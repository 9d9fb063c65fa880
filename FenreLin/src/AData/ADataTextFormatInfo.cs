/*
 * Holds the settings a text exam file is written with (channel count, channel infos and
 * time-column mode), and ADataTextWriter serializes it as XML into the info file. The
 * writer-taking constructor copies these settings from the writer's buffer. The parameterless one
 * leaves them at their defaults so that XmlSerializer can create the type.
 */
#region Using Directives

using System;
using System.Xml.Serialization;

#endregion
#pragma warning disable 0169
namespace FenreLin.AData
{
	/// <summary>
	/// Container for information about text exam readable format.
	/// </summary>
	public class ADataTextFormatInfo
	{
		public enum IncludeTimeMode {None = 0, DateTime, ElapsedSeconds};
		/// <summary>
		/// Excluded from XML so that the info file holds only the format fields and no
		/// back-reference to the writer.
		/// </summary>
		[XmlIgnore]
		public ADataTextWriter ADataTextWriter
		{
			get
			{
				return m_ADataTextWriter;
			}
			set
			{
				m_ADataTextWriter = value;
			}
		}
		public int NChan
		{
			get
			{
				return m_Nchan;
			}
			set
			{
				m_Nchan = value;
			}
		}
		public ADataChannelInfo[] ChannelInfos
		{
			get
			{
				return m_ChannelInfos;
			}
			set
			{
				m_ChannelInfos = value;
			}
		}
		public IncludeTimeMode IncludeTime
		{
			get
			{
				return m_IncludeTime;
			}
			set
			{
				m_IncludeTime = value;
			}
		}
		
		private ADataTextWriter m_ADataTextWriter;
		private int m_Nchan;
		private ADataChannelInfo[] m_ChannelInfos;
		private IncludeTimeMode m_IncludeTime;

		public ADataTextFormatInfo()
		{
		}

		public ADataTextFormatInfo(ADataTextWriter textWriter)
		{
			m_ADataTextWriter = textWriter;
			// The count is copied once here, so it does not follow later changes to the buffer's
			// channels.
			m_Nchan = m_ADataTextWriter.Buffer.ADataChannels.Count;
			m_ChannelInfos = m_ADataTextWriter.Buffer.ADataChannels.GetChannelInfos();
			// When this runs from ADataTextWriter's constructor, that writer's format info field
			// is still null, so this reads IncludeTimeMode.None.
			m_IncludeTime = m_ADataTextWriter.IncludeTime;
		}

		public ADataTextReader CreateWriter()
		{
			return new ADataTextReader(this);
		}
	}
}
