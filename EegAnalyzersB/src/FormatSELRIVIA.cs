/*
 * Detects a SELRIVIA file by building an EegDataInfoSELRIVIA for the path and taking its Valid
 * flag; on failure, the exception from building it is passed back through the ref parameter.
 */
using System;

namespace EegAnalyzersB
{
	/// <summary>
	/// Summary description for FormatSELRIVIA.
	/// </summary>
	[System.Runtime.InteropServices.ComVisible(false)]
	public class FormatSELRIVIA
	{
		static public bool IsSELRIVIAFile (string inputPath)
		{
			Exception ex = null;
			// The exception is discarded, so only the yes/no answer is returned.
			EegDataInfoSELRIVIA eegDataInfo = GetEegDataInfo (inputPath, ref ex);
			if (eegDataInfo != null)
				return true;
			return false;
		}

		static public EegDataInfoSELRIVIA GetEegDataInfo (string inputFilePath, ref Exception ex)
		{
			EegDataInfoSELRIVIA info = new EegDataInfoSELRIVIA (inputFilePath, 0, null, true);
			if (info.Valid)
			{
				ex = null;
				return info;
			}
			ex = info.Exception;
			return null;
		}
	}
}
