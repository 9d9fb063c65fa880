/*
 * Wraps one XmlSerializer, built once for a given type, to turn objects into XML strings or files
 * and back. String reads catch any parse error, store it in the Exception property and return
 * null. The stream and file methods let exceptions reach the caller.
 */
using System;
using System.IO;
using System.Xml.Serialization;
using System.Text;
using System.Runtime.InteropServices;

namespace EegAnalyzersB
{
	[ComVisibleAttribute(false)]
	/// <summary>
	/// Summary description for Serializer.
	/// </summary>
	public class AnalSerializer
	{
		// Added this exception so we can capture deserialization errors
		private Exception m_exception;

		public Exception Exception { get { return m_exception; } }


		public AnalSerializer(Type type)
		{
			xmlSerializer = new XmlSerializer(type);
		}

		public AnalSerializer(Type type, XmlAttributeOverrides attrOverrides)
		{
			xmlSerializer = new XmlSerializer(type, attrOverrides);
		}

		public string SerializeXml(object o)
		{
			StringBuilder stringBuilder = new StringBuilder();
			StringWriter stringWriter = new StringWriter(stringBuilder);

			xmlSerializer.Serialize(stringWriter, o);

			stringWriter.Close();

			return stringWriter.ToString();
		}

		public object DeserializeXml(string eventStringXml)
		{
			// Cleared first so Exception reports only this call's failure; after a null result, a
			// non-null Exception means the XML could not be read.
			m_exception = null;
			StringReader stringReader = new StringReader(eventStringXml);
			object o = null;
			try
			{
				o = xmlSerializer.Deserialize(stringReader);
			}
			catch(Exception e)
			{
				m_exception = e;
			}
			
			stringReader.Close();
			
			return o;
		}

		public void SaveXml(object o, string filename)
		{
			StreamWriter streamWriter = new StreamWriter(filename);			

			xmlSerializer.Serialize(streamWriter, o);

			streamWriter.Close();
		}

		/// <summary>
		/// Leaves the caller's writer open; the caller owns and closes it, as with the reader given
		/// to LoadXml.
		/// </summary>
		public void SaveXml(object o, StreamWriter writer)
		{
			xmlSerializer.Serialize(writer, o);
		}

		public object LoadXml(StreamReader reader)
		{
			return xmlSerializer.Deserialize(reader);
		}


		private XmlSerializer xmlSerializer;
	}
}
