namespace EEGDatabase
{
    #region Enums

    public enum AccessModeEnum
    {
        /// <summary>
        /// Unavailable has value zero, so it is the default.
        /// </summary>
        Unavailable,
        ReadOnly,
        ReadWrite,
        Locked
    }

    #endregion
}
