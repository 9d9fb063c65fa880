namespace WordReport
{
    #region Enumerations

    /// <summary>
    ///   How a QueuedThreadClass runs its tasks
    /// </summary>
    public enum ThreadModels
    {
        /// <summary>
        /// Each task runs at once on the thread that adds it.
        /// </summary>
        NoThread,
        /// <summary>
        /// Tasks run in order on the class's own worker thread.
        /// </summary>
        Thread,
        ThreadPool,
        /// <summary>
        /// The reporter's working thread (archiving): its tasks run on the thread pool, so they
        /// still run after the thread class is aborted when Word starts.
        /// </summary>
        Busy = ThreadPool
    }

    public enum StartMSWordMode
    {
        /// <summary>
        /// Word is started and driven on the calling thread.
        /// </summary>
        Inline,
        /// <summary>
        /// Word is started and driven on the engine's own queued thread.
        /// </summary>
        OnNonUIThread,
        Threaded = OnNonUIThread
    }

    public enum WaitForIdleEnum
    {
        /// <summary>
        /// The abort is queued behind the tasks already waiting.
        /// </summary>
        WaitForIdle,
        Wait,
        Abort,
        RETURN_ON_TIMEOUT
    }

    public enum LoadReportMode
    {
        NonThreaded,
        OnNonUIThread,
        ReadOnly,
        Editable
    }

    /// <summary>
    ///   What setting a bookmark to empty text does
    /// </summary>
    public enum BookmarkEmpty
    {
        /// <summary>
        /// The bookmark is emptied.
        /// </summary>
        DoNone,
        /// <summary>
        /// The bookmark keeps the text it has.
        /// </summary>
        Skip
    }

    #endregion

    /// <summary>
    /// Raised when a queued task or a document operation has finished.
    /// </summary>
    public delegate void ProgressCallBack();
}
