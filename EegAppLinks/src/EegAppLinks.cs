/*
 * Describes the EEG applications the program can link to, and retrieves EEG data info from the
 * linked one. GetEegDataInfo tries three sources in turn: a string from the application itself, an
 * exam file found through window-caption text, and a fixed export file. Each subclass only fills
 * the base fields in its constructor, and the Insight links also override the application query.
 * EegAppLinks holds the list for XML serialization and resolves links by name or type. The
 * attached name takes priority over the selected name when choosing the current link.
 */
using System;
using System.Xml.Serialization;
using EegAnalyzersB;
using EegAnalyzers.InverseSoft;

namespace EegAppLinks
{
	/// <summary>
	/// These XmlInclude attributes let XmlSerializer write and read the seven listed subclasses
	/// wherever the base type is declared.
	/// </summary>
	[XmlInclude(typeof(AllianceEegAppLink))]
	[XmlInclude(typeof(BWAnalysisEegAppLink))]
	[XmlInclude(typeof(BmsiEegAppLink))]
	[XmlInclude(typeof(InsightIIEegAppLink))]
	[XmlInclude(typeof(VeegerEegAppLink))]
	[XmlInclude(typeof(MelnotroEegAppLink))]
	[XmlInclude(typeof(InsightEegAppLink))]
	public class EegAppLink
	{
		protected string m_LinkName;
		protected string m_LinkType;
		/// <summary>
		/// Prefix and postfix are passed together to WinApi.GetFilePathByCaption in the second
		/// lookup step of GetEegDataInfo.
		/// </summary>
		protected string m_CaptionPrefix;
		protected string m_CaptionPostfix;
		/// <summary>
		/// A null or empty value skips the export-file step. The base constructor sets it to empty,
		/// so only subclasses that assign a path use that step.
		/// </summary>
		protected string m_ExamExportFile;
		protected bool m_Selected;

		public string LinkName
		{
			get { return m_LinkName; }
			set { m_LinkName = value; }
		}

		public string LinkType
		{
			get { return m_LinkType; }
			set { m_LinkType = value; }
		}

		public string CaptionPrefix
		{
			get { return m_CaptionPrefix; }
			set { m_CaptionPrefix = value; }
		}

		public string CaptionPostfix
		{
			get { return m_CaptionPostfix; }
			set { m_CaptionPostfix = value; }
		}

		public string ExamExportFile
		{
			get { return m_ExamExportFile; }
			set { m_ExamExportFile = value; }
		}

		public bool Selected
		{
			get { return m_Selected; }
			set { m_Selected = value; }
		}

		/// <summary>
		/// LinkType is left null here, so every subclass constructor that wants a type must set it.
		/// Subclass constructors run after this one and overwrite these defaults.
		/// </summary>
		public EegAppLink()
		{
			m_LinkName = "none";
			m_CaptionPrefix = "";
			m_CaptionPostfix = "";
			m_ExamExportFile = "";
			m_Selected = false;
		}

		/// <summary>
		/// The copy is a plain EegAppLink holding only the six base fields, and a null argument
		/// throws NullReferenceException.
		/// </summary>
		public EegAppLink(EegAppLink eegAppLink)
		{
			eegAppLink.CopyTo(this);
		}

		/// <summary>
		/// The base version returns null, so links that do not override it always fall through to
		/// the caption and export-file steps.
		/// </summary>
		protected virtual string GetEegDataInfoFromApplication(ref Exception ex)
		{
			return null;
		}
		
		public virtual void Terminate()
		{
		}

		
		public EegDataInfo GetEegDataInfo(ref Exception ex)
		{
			// ex is cleared first, and each later step may overwrite it. The fixed message at the
			// end is set only when all three steps yield nothing.
			ex = null;
			EegDataInfo eegDataInfo = null;

			// Get the information from currently opening exam first.
			string eegDataInfoStr = GetEegDataInfoFromApplication(ref ex);
			eegDataInfo = EegDataInfo.DeserializeFromString(eegDataInfoStr);
			if (eegDataInfo != null)
				return eegDataInfo;


			// With the Veeger link, the prefix "Veeger - [" and the postfix " - " are handed to
			// the caption search. An empty or null result skips this step.
			string examFilePath =WinApi.GetFilePathByCaption(m_CaptionPrefix, m_CaptionPostfix);
			if (examFilePath != null && examFilePath != "")
			{
				eegDataInfo = EegDataInfo.GetEegDataInfoFromExamFile(examFilePath, ref ex);

				if (eegDataInfo != null)
					return eegDataInfo;
			}


			if (m_ExamExportFile != null && m_ExamExportFile != "")
			{
				
				eegDataInfo = EegDataInfo.GetEegDataInfoFromApplicationExport(m_ExamExportFile, ref ex);
				if (eegDataInfo != null)
					return eegDataInfo;
			}

			ex = new Exception("No EEG application link is available.");
			return null;			
		}

		public void CopyTo(EegAppLink eegAppLink)
		{
			eegAppLink.LinkName = this.LinkName;
			eegAppLink.LinkType = this.LinkType;
			eegAppLink.CaptionPrefix = this.CaptionPrefix;
			eegAppLink.CaptionPostfix = this.CaptionPostfix;
			eegAppLink.ExamExportFile = this.ExamExportFile;
			eegAppLink.Selected = this.Selected;
		}
	}	

	/// <summary>
	/// This class supplies the link type and the export path. Its subclass then fills the name and
	/// caption fields.
	/// </summary>
	public class FenreLinEegAppLink:  EegAppLink
	{
		protected string m_Caption;

		public FenreLinEegAppLink()
		{
			m_Selected = false;
			m_LinkType = "Veeger";
			m_ExamExportFile = @"c:\reports\report.asc";
		}
	}


	public class VeegerEegAppLink:  FenreLinEegAppLink
	{
		public VeegerEegAppLink(): base()
		{
			m_LinkName = "Veeger EEG Review";
			m_Caption = "Veeger";
			// Because base() has already run, LinkType "Veeger" and the export path are inherited
			// and only the name and caption fields are set here.
			m_CaptionPrefix = m_Caption + " - [";
			m_CaptionPostfix = " - ";
		}	
	}
	


	public class NicoletEegAppLink:  EegAppLink
	{
		protected string m_Caption;

		public NicoletEegAppLink()
		{
			m_Selected = false;
			m_LinkType = "Melnotro";
			m_ExamExportFile = @"c:\reports\report.asc";
		}
	}

	public class MelnotroEegAppLink:  NicoletEegAppLink
	{
		public MelnotroEegAppLink(): base()
		{
			m_LinkName = "Nicolet Universal ReVue (EEG Vue/LTM)";
			m_Caption = "EEG Vue/LTM";
			// For example, the caption "EEG Vue/LTM" gives the prefix "EEG Vue/LTM - [" with the
			// postfix " - ".
			m_CaptionPrefix = m_Caption + " - [";
			m_CaptionPostfix = " - ";
		}	
	}	

	public class AllianceEegAppLink:  NicoletEegAppLink
	{
		public AllianceEegAppLink(): base()
		{
			m_LinkName = "Nicolet AllianceWorks";
			m_Caption = "Alliance EEG-Intuition";
			m_CaptionPrefix = m_Caption + " - [";
			m_CaptionPostfix = " - ";
		}	
	}

	public class BmsiEegAppLink:  NicoletEegAppLink
	{
		public BmsiEegAppLink(): base()
		{
			m_LinkName = "BMSI 6000";
			m_Caption = "BMSI 6000";
			m_CaptionPrefix = m_Caption + " - [";
			m_CaptionPostfix = " - ";
		}	
	}

	public class InsightEegAppLink : EegAppLink
	{
		/// <summary>
		/// The implicit base constructor leaves ExamExportFile empty, so for Insight links
		/// GetEegDataInfo never reaches the export-file step.
		/// </summary>
		public InsightEegAppLink()
		{
			m_LinkName = "Insight";
			m_LinkType = "Insight";
			m_CaptionPrefix = "Insight - ";
			m_CaptionPostfix = "";
		}

		/// <summary>
		/// A fresh adapter object is created on each call. Any exception is handed back through the
		/// parameter, and an empty result becomes null so the caller moves on to the caption
		/// lookup.
		/// </summary>
		protected override string GetEegDataInfoFromApplication(ref Exception exception)
		{
			InsightEegPluginAdapter.CInsightPluginClass insightClass = null;
			string dataInfo = "";
			try
			{
				insightClass = new InsightEegPluginAdapter.CInsightPluginClass();
				insightClass.GetExamInfo(out dataInfo);
			}
			catch (Exception ex)
			{
				exception = ex;
				return null;
			}
			
			if(dataInfo == "")
				return null;
			
			return dataInfo;
		}

		/// <summary>
		/// Sets Terminated on a newly created adapter object. Every exception is swallowed, so this
		/// call never throws.
		/// </summary>
		public override void Terminate()
		{
			InsightEegPluginAdapter.CInsightPluginClass insightClass = null;
			try
			{
				insightClass = new InsightEegPluginAdapter.CInsightPluginClass();
				insightClass.Terminated = true;
			}
			catch
			{
			}
		}
	}

	public class InsightIIEegAppLink : InsightEegAppLink
	{
		/// <summary>
		/// The base constructor runs first, so LinkType stays "Insight" and the application query
		/// is inherited unchanged.
		/// </summary>
		public InsightIIEegAppLink()
		{
			m_LinkName = "InsightII";
			m_CaptionPrefix = "InsightII - ";
			m_CaptionPostfix = "";
		}
	}

	public class BWAnalysisEegAppLink : EegAppLink
	{
		public BWAnalysisEegAppLink()
		{
			m_LinkName = "BWAnalysis";
			m_LinkType = "BWAnalysis";
			m_CaptionPrefix = "BWAnalysis - [";
			m_CaptionPostfix = " - ";
		}

	}
	
	
	public class EegAppLinks
	{
		private EegAppLink[] m_EegAppLinkList;
		private string m_SelectedEegAppLinkName;
		private string m_AttachedEegAppLinkName;
		private string m_AttachedEegAppLinkFileName;

		public string SelectedEegAppLinkName
		{
			get { return m_SelectedEegAppLinkName; }
			set { m_SelectedEegAppLinkName = value; }
		}

		/// <summary>
		/// Attached values carry XmlIgnore, so only the selected name and the link list are saved
		/// and restored.
		/// </summary>
		[XmlIgnore]
		public string AttachedEegAppLinkName
		{
			get { return m_AttachedEegAppLinkName; }
			set { m_AttachedEegAppLinkName =  value; }
		}

		[XmlIgnore]
		public string AttachedEegAppLinkFileName
		{
			get { return m_AttachedEegAppLinkFileName; }
			set { m_AttachedEegAppLinkFileName =  value; }
		}
		
		/// <summary>
		/// For each array entry, XmlSerializer uses the element name mapped to that entry's runtime
		/// type.
		/// </summary>
		[XmlArrayItem(ElementName="BWAnalysisEegAppLink", Type=typeof(BWAnalysisEegAppLink))]
		[XmlArrayItem(ElementName="VeegerEegAppLink", Type=typeof(VeegerEegAppLink))]
		[XmlArray]
		[XmlArrayItem(ElementName="AllianceEegAppLink", Type=typeof(AllianceEegAppLink))]
		[XmlArrayItem(ElementName="MelnotroEegAppLink", Type=typeof(MelnotroEegAppLink))]
		[XmlArrayItem(ElementName="BmsiEegAppLink", Type=typeof(BmsiEegAppLink))]
		[XmlArrayItem(ElementName="InsightEegAppLink", Type=typeof(InsightEegAppLink))]
		[XmlArrayItem(ElementName="InsightIIEegAppLink", Type=typeof(InsightIIEegAppLink))]
		public EegAppLink[] EegAppLinkList
		{
			get { return m_EegAppLinkList; }
			set { m_EegAppLinkList =  value; }
		}

		[XmlIgnore]
		public EegAppLink CurrentEegAppLink
		{
			get
			{
				string appLinkName;
				// Any non-null attached name wins, even one that matches no link. In that case
				// this returns null instead of falling back to the selected name.
				if (AttachedEegAppLinkName != null)
					appLinkName = AttachedEegAppLinkName;
				else
					appLinkName = SelectedEegAppLinkName;
				
				return GetEegAppLinkByName(appLinkName);
			}
		}

		public EegAppLink SelectedEegAppLink
		{
			get
			{
				return GetEegAppLinkByName(SelectedEegAppLinkName);
			}
		}

		// shall not be used.  Interface will crash without it.
		public EegAppLinks()
		{
		}
		
		public EegAppLinks(EegAppLink[] eegAppLinks)
		{
			m_EegAppLinkList = eegAppLinks;
			// The first link becomes the default selection. An empty array throws
			// IndexOutOfRangeException, and a null array throws NullReferenceException.
			m_SelectedEegAppLinkName = m_EegAppLinkList[0].LinkName;
		}

		public EegAppLink GetEegAppLinkByName(string appLinkName)
		{
			// The search is linear, returns the first exact match or null, and throws
			// NullReferenceException if the list was never set.
			foreach (EegAppLink link in m_EegAppLinkList)
			{
				if (link.LinkName == appLinkName)
					return link;
			}

			return null;
		}

		public EegAppLink GetEegAppLinkByType(string appLinkType)
		{
			foreach (EegAppLink link in m_EegAppLinkList)
			{
				// Several links share a type, for example every Nicolet-derived link reports
				// "Melnotro", so this returns only the first of them in array order.
				if (link.LinkType == appLinkType)
					return link;
			}

			return null;
		}
		
	}
}
