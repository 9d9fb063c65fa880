/*
 * Recognises NK-format files by building an EegDataInfoNK from the path and checking its Valid
 * flag. GetEegDataInfo returns that object or null and hands the stored exception out through ex.
 * IsNKFile discards the exception and reports only whether the object was valid.
 */
namespace EegAnalyzersB {
    using System;
    using System.Runtime.InteropServices;

    [ComVisibleAttribute(false)]
    public class FormatNK {
        public static bool IsNKFile(string inputPath) {
            Exception exceptionCatched = null;
            EegDataInfoNK eegInfoNK = GetEegDataInfo(inputPath, ref exceptionCatched);
            if (eegInfoNK != null) {
                return true;
            } else {
                return false;
            }
        }

        public static EegDataInfoNK GetEegDataInfo(string inputFilePath, ref Exception ex) {
            EegDataInfoNK eegInfoNK = new EegDataInfoNK(inputFilePath, 0, null, true);
            if (eegInfoNK.Valid) {
                ex = null;
                return eegInfoNK;
            } else {
                ex = eegInfoNK.Exception;
                return null;
            }
        }
    }
}
