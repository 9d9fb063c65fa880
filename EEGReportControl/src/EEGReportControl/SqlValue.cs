using System;

namespace EEGReportControl
{
	public enum SqlValueTypeEnum
	{
		Undefined = -1,
		Double	= 0,
		Bool = 1,
		String = 2,
		DateTime = 3,
		Serialized = 4,
		NullDouble = 5,
		StringCombo
	}

	/// <summary>
	/// Contains information about data stored in the database.
	/// </summary>
	public class SqlValue
	{
		/// <summary>
		/// Prefixed is only stored; the prefix checks below work from fldName alone.
		/// </summary>
		public SqlValue(string formName, string fldName, SqlValueTypeEnum type, bool prefixed)
		{
			m_InternalName = fldName;
			m_VisibleName = fldName;
			m_FormName = "frm" + formName;
			m_Prefixed = prefixed;

			// Type comes from the prefix only when the caller passes Undefined; an explicit type
			// keeps the full field name as VisibleName.
			if (fldName.StartsWith("cbo") && type == SqlValueTypeEnum.Undefined)
			{
				m_VisibleName = fldName.Substring(3);
				m_Type = SqlValueTypeEnum.StringCombo;
			}
			else if (fldName.StartsWith("chk") && type == SqlValueTypeEnum.Undefined)
			{
				// There is a special case where we don't want to report this field (# 214)
				if (fldName == "chkAsymmetricSpindle")
				{
					// VisibleName is left empty and Type stays Undefined.
					m_VisibleName = "";
					return;
				}

				m_VisibleName = fldName.Substring(3);
				m_Type = SqlValueTypeEnum.Bool;
			}
			else
			{
				m_Type = type;
				return;
			}

			// Check if the form name is in the control name; if so, strip it out.
			int fmPos = m_VisibleName.IndexOf(formName);
			if (fmPos != -1)
			{
				m_VisibleName = m_VisibleName.Substring(fmPos + formName.Length);
			}
		}

		#region Properties

		public string VisibleName
		{
			get { return m_VisibleName; }
		}

		public string InternalName
		{
			get { return m_InternalName; }
		}

		public string FormName
		{
			get { return m_FormName; }
		}

		public bool Prefixed
		{
			get { return m_Prefixed; }
		}

		public SqlValueTypeEnum Type
		{
			get { return m_Type; }
		}

		#endregion

		private string m_VisibleName = "";
		private string m_InternalName = "";
		private string m_FormName = "";
		private bool m_Prefixed = false;			// Is the control prefixed by 'cbo', 'chk', etc.
		private SqlValueTypeEnum m_Type = SqlValueTypeEnum.Undefined;
	}
}
