#region

using System;
using System.Windows.Forms;
using Word = Microsoft.Office.Interop.Word;

#endregion

namespace WordReport
{
    #region Enumerations

    /// <summary>
    ///   Type of report the Word document defines
    /// </summary>
    public enum ReportType
    {
        /// <summary>
        /// Being first, Archived has value 0, so default(ReportType) is Archived.
        /// </summary>
        Archived,
        New,
        Undefined
    } ;

    #endregion
}
