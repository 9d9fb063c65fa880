namespace EEGReportControl {

    public enum TAgeTo {
        
        /// <summary>
        /// NOW is zero, so an unset value falls back to NOW.
        /// </summary>
        NOW,
        
        EEG,

        /// <summary>
        /// Names the 3.0 callers read: age to the exam date, or to the report date (now); the options file keeps NOW/EEG.
        /// </summary>
        [System.Xml.Serialization.XmlIgnore] Now = NOW,

        [System.Xml.Serialization.XmlIgnore] Report = NOW,

        [System.Xml.Serialization.XmlIgnore] Exam = EEG

    }

}
