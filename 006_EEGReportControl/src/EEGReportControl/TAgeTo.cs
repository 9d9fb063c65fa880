namespace EEGReportControl {

    public enum TAgeTo {
        
        /// <summary>
        /// NOW is zero, so an unset value falls back to NOW.
        /// </summary>
        NOW,
        
        EEG,

        /// <summary>
        /// Names the 3.0 callers read: age to the exam date, or to the report date (now).
        /// </summary>
        Now = NOW,

        Report = NOW,

        Exam = EEG

    }

}
