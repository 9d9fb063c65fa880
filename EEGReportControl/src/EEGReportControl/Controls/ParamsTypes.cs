/*
 * Declares two enums: archived or current parameters, and SQL value kinds ending with Undefined.
 */
using System;

namespace EEGReportControl.Controls
{
    #region ParamsTypes

    public enum ParamsTypes
    {
        Archived,
        Current,
    }

    public enum SqlValueTypeEnum
    {
        String,

        Bool,

        Int,

        StringCombo,

        StringInt,

        Undefined
    }

    #endregion
}
