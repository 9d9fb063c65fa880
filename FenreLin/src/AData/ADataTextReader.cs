#region Using Directives

using System.Xml.Serialization;

#endregion
#pragma warning disable 0169
namespace FenreLin.AData
{
	/// <summary>
	/// Reads files created by ADataTextWriter. 
	/// </summary>
	public class ADataTextReader
	{
		/// <summary>
		/// Keeps the format info of the files written by ADataTextWriter.
		/// </summary>
		private ADataTextFormatInfo m_ADataTextFormatInfo;

		public ADataTextReader(ADataTextFormatInfo info)
		{
			m_ADataTextFormatInfo = info;
		}
	}
}
