using System;
using System.Windows.Forms;

using FenreLin.AData;



namespace EegAnalyzersB
{
	// Import file in format EDF (European Data Format)

	[System.Runtime.InteropServices.ComVisible(false)]
	public class FormatEDF
	{
		// Check if the input file with path inputPath is conformed with EDF specification
		public static bool IsEDFFile(string	inputPath)
		{
			Exception		ex=null;
			EegDataInfoEDF	eegImportInfo=GetEegDataInfo(inputPath,ref ex);

			return eegImportInfo!=null;
		}
		//
		// Get EEG data info for the input EDF(.EDF extension) file path
		//
		//        inputFilePath - full path of the input data file
		//        ex				- ref. NULL if opea operation is successfull. otherwise contains Exception with error message.
		//retun: return eegDataInfoEDF object in case of success, otherwise - NULL
		public static EegDataInfoEDF	GetEegDataInfo(string inputFilePath,ref Exception	ex)
		{
			
			EegDataInfoEDF	eegDataInfo=new EegDataInfoEDF(inputFilePath,0,null,true);
			
			if(eegDataInfo.Valid)
			{
				ex	=null;
				return eegDataInfo;
			}
			
			ex		=eegDataInfo.Exception;
			return null;
		}

	}
}
