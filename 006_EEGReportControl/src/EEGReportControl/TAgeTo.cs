namespace EEGReportControl {

    public enum TAgeTo {
        
        /// <summary>
        /// NOW is zero, so an unset value falls back to NOW.
        /// </summary>
        NOW,
        
        EEG

    }

}
