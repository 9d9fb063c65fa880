/*
 * Reads the info of the data file at the given path and returns it when valid. Otherwise it
 * returns null and passes the failure out through ex.
 */
using System;



namespace EegAnalyzersB
{
    [System.Runtime.InteropServices.ComVisible(false)]
    public class FormatTUFF
    {
        public static EegDataInfoTUFF GetEegDataInfo(string inputFilePath, ref Exception ex) 
        {
            EegDataInfoTUFF dataInfoEeg = new EegDataInfoTUFF(inputFilePath, 0ul, null, true);
            if (dataInfoEeg.Valid) 
            {
                ex = null;
                return dataInfoEeg;
            }
            ex = dataInfoEeg.Exception;
            return null;
        }
    }
}
