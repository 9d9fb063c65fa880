/*
 * Holds five text fields (findings, conclusion, comment, comparison, free text) with helpers to
 * reset, fill defaults, clear, copy and compare them. Defaults come from static strings shared by
 * every instance. SetDefaultValues applies them either to all fields or only to null or empty
 * ones. CopyTo and CompareParams work field by field.
 */
using System;

namespace EEGReportControl.Tasks
{
    /// <summary>
    /// The static s_ fields are class-wide defaults shared by every instance, and SetDefaultValues
    /// copies from them.
    /// </summary>
    public class DerivativeParams
    {
        //
        // Default strings
        //
        private static string s_Findings    = "";
        private static string s_Conclusion  = "";
        private static string s_Comment     = "";
        private static string s_Comparison  = "";
        private static string s_FreeText    = "";

        #region Parameters
        private string m_Findings   = "";
        private string m_Conclusion = "";
        private string m_Comment    = "";
        private string m_Comparison = "";
        private string m_FreeText   = "";

        public string Findings
        {
            get { return m_Findings; }
            set { m_Findings = value; }
        }

        public string Conclusion
        {
            get { return m_Conclusion; }
            set { m_Conclusion = value; }
        }

        public string Comment
        {
            get { return m_Comment; }
            set { m_Comment = value; }
        }

        public string Comparison
        {
            get { return m_Comparison; }
            set { m_Comparison = value; }
        }

        public string FreeText
        {
            get { return m_FreeText; }
            set { m_FreeText = value; }
        }
        #endregion

        /// <summary>
        /// Every field is overwritten with its static default, so a new instance starts equal to
        /// the defaults.
        /// </summary>
        public DerivativeParams()
        {
            // Default values
            SetDefaultValues(ParametersToSet.All);
        }

        public void ResetParams()
        {
            SetDefaultValues(ParametersToSet.All);
        }

        /// <summary>
        /// Fills only fields that are null or empty and keeps any text already set.
        /// </summary>
        public void SetEmptyParamsToDefaults()
        {
            SetDefaultValues(ParametersToSet.Empty);
        }
 
        /// <summary>
        /// 1. Sets text fields to empty.
        /// </summary>
        public void SetToNewValues()
        {
            m_Findings  = "";
            m_Conclusion= "";
            m_Comment   = "";
            m_Comparison= "";
            m_FreeText  = "";
        }

        /// <summary>
        /// Writes p's private fields directly, bypassing its property setters; p must not be null.
        /// </summary>
        public void CopyTo(DerivativeParams p)
        {
            p.m_Findings  = m_Findings;
            p.m_Conclusion= m_Conclusion;
            p.m_Comment   = m_Comment;
            p.m_Comparison= m_Comparison;
            p.m_FreeText  = m_FreeText;
        }

        private enum ParametersToSet
        {
            All,
            Empty
        }

        /// <summary>
        /// All overwrites each field; Empty replaces only null or empty ones. For example, with
        /// Findings "x" and Comment null, Empty keeps "x" and sets Comment to s_Comment.
        /// </summary>
        private void SetDefaultValues(ParametersToSet whatToSet)
        {
            if (m_Findings==null || m_Findings=="" || whatToSet==ParametersToSet.All)
                m_Findings = s_Findings;
            if (m_Conclusion==null || m_Conclusion=="" || whatToSet==ParametersToSet.All)
                m_Conclusion = s_Conclusion;
            if (m_Comment==null || m_Comment=="" || whatToSet==ParametersToSet.All)
                m_Comment = s_Comment;
            if (m_Comparison==null || m_Comparison=="" || whatToSet==ParametersToSet.All)
                m_Comparison = s_Comparison;
            if (m_FreeText==null || m_FreeText=="" || whatToSet==ParametersToSet.All)
                m_FreeText = s_FreeText;
        }

        public bool CompareParams(DerivativeParams p)
        {
            // String == compares contents, so equal text in different string objects compares
            // equal, and null equals only null.
            if (p.m_Findings == m_Findings && p.m_Conclusion == m_Conclusion &&
                p.m_Comment == m_Comment && p.m_Comparison == m_Comparison &&
                p.m_FreeText == m_FreeText)
                return true;
            return false;
        }

        
    }
}
