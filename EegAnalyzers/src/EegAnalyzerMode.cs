namespace EegAnalyzers
{
    /// <summary>
    /// Review has underlying value 0, so it is this enum's default.
    /// </summary>
    public enum EegAnalyzerMode
    {
        Review,
        /// <summary>
        /// Acquisition has underlying value 1.
        /// </summary>
        Acquisition
    }
}
