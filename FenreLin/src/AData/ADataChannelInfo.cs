/*
 * Describes one channel: its name, help text, sample rate, units, scale per bit, the element type
 * of its stored samples, and whether it is selected. The element type is exposed twice.
 * ElementType is for code and is skipped by XML serialization, while ElementTypeName carries the
 * same type as a string that can be serialized.
 */
using System;

namespace FenreLin.AData
{
	/// <summary>
	/// Summary description for ADataChannelInfo.
	/// </summary>
	public class ADataChannelInfo
	{
		private string	m_Name;
		private string  m_HelpString;
		private double	m_SampleRate;
		private string	m_Units;
		private double	m_UnitsPerBit;
		private Type	m_ElementType;
		private bool	m_Selected = true;

#region Member Properties
		public string Name
		{
			get	{ return m_Name; }
			set { m_Name = value; }
		}

		public string HelpString
		{
			get	{ return m_HelpString; }
			set { m_HelpString = value; }
		}

		public double SampleRate
		{
			get { return m_SampleRate; }
			set { m_SampleRate = value; }
		}

		public string Units
		{
			get { return m_Units; }
			set { m_Units = value; }
		}

		public double UnitsPerBit
		{
			get { return m_UnitsPerBit; }
			set { m_UnitsPerBit = value; }
		}

		public string ElementTypeName
		{
			// The getter throws if no element type has been set. On set, Type.GetType returns null
			// for a name it cannot resolve, and the element type is then left unset.
			get { return m_ElementType.ToString(); }
			set { m_ElementType = Type.GetType(value); }
		}

		[System.Xml.Serialization.XmlIgnore]
		public Type	ElementType
		{
			get { return m_ElementType; }
			set { m_ElementType = value; }
		}
		/// <summary>
		/// Whether the channel is one of those chosen for processing; new channels are.
		/// </summary>
		public bool Selected
		{
			get { return m_Selected; }
			set { m_Selected = value; }
		}
#endregion

        /// <summary>
        /// XML serialization needs this parameterless constructor. It leaves every field at its
        /// default except Selected, which starts as true.
        /// </summary>
        public ADataChannelInfo()
        {
        }


		public ADataChannelInfo(string name, double sampleRate, string units, double unitsPerBit, Type elementType)
		{
			Name = name;
            HelpString = null;
            SampleRate = sampleRate;
			Units = units;
			UnitsPerBit = unitsPerBit;
			ElementType = elementType;
		}

		/// <summary>
		/// This overload leaves ElementType null, so it must be set before a channel is built from
		/// this info, or Array.CreateInstance throws.
		/// </summary>
		public ADataChannelInfo(string name, double sampleRate, string units, double unitsPerBit)
		{
			Name = name;
			HelpString = null;
			SampleRate = sampleRate;
			Units = units;
			UnitsPerBit = unitsPerBit;
		}

		public ADataChannelInfo(string name, string helpString, double sampleRate, string units, double unitsPerBit, Type elementType)
		{
			Name = name;
			HelpString = helpString;
			SampleRate = sampleRate;
			Units = units;
			UnitsPerBit = unitsPerBit;
			ElementType = elementType;
		}


		/// <summary>
		/// Copies every described value except Selected, which is true again in the copy. The Type
		/// and the strings are shared, not duplicated.
		/// </summary>
		public ADataChannelInfo CreateCopy()
		{
			return new ADataChannelInfo(Name, HelpString, SampleRate, Units, UnitsPerBit, ElementType);
		}
	}
}
