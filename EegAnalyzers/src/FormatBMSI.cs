using System;
using Misc;
using Trace;
using AD_Error;
using ADataLib;
using ADataLib.Formats;
using ADataLib.Demographics;
using ADataLib.Montages;

namespace EegAnalyzers
{
	[System.Runtime.InteropServices.ComVisible(false)]
	public class FormatBMSI
	{
		/// <summary>
		/// Returns whether a file is an EEGSYS EEG data file.
		/// </summary>
		/// <param		name="inputPath">
		/// A string containing path and name of EEGSYS EEG data file.
		/// </param>
		public static bool IsBMSIFile(string inputPath)
		{
			// The failure reason is thrown away, so any invalid or unreadable file simply gives
			// false.
			Exception ex = null;

			EegDataInfoBMSI eegDataInfo = GetEegDataInfo(inputPath, ref ex);
			if (eegDataInfo != null)
				return true;
			else
				return false;
		}

		/// <summary>
		/// Builds an EegDataInfoBMSI object from an EEGSYS file on disk.
		/// </summary>
		/// <param		name="inputFilePath">
		/// String containing EEGSYS file path and name.
		/// </param>
		/// <param		name="ex">
		/// Holder for a possible exception from building the EegDataInfoBMSI 
		/// object.
		/// </param>
		public static EegDataInfoBMSI GetEegDataInfo(string inputFilePath, ref Exception ex)
		{
			EegDataInfoBMSI eegInfo = new EegDataInfoBMSI(inputFilePath, 0UL, null);
			// On success ex is cleared. Otherwise the object is dropped and its Exception is
			// passed back, so callers rely on the null return.
			if (eegInfo.Valid)
			{
				ex = null;
				return eegInfo;
			}
			else
			{
				ex = eegInfo.Exception;
				return null;
			}
		}
	}
}
