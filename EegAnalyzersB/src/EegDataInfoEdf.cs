/*
 * Reads an EDF recording's header and signal descriptors into the base EEG-info properties, then
 * supplies samples one interleaved point at a time. ReadHeaderEDF fills NChan, DataOffset, Rate,
 * Labels and UvPerBit; the sample-count and offset methods then set m_SamplesCountToGo and
 * m_PointsRead, which ReadDataPoint uses to find data-record boundaries. Files that continue the
 * recording with numbered extensions are found by GetNextSliceFilePath and joined by
 * SwitchToNextSlice, which shares the exam clock and merges time breaks and events. Doctor
 * comments inside the recording's time range are attached as events when the object is built.
 */
using System;
using System.IO;
using System.Collections;
using System.Windows.Forms;

using FenreLin.AData;

namespace EegAnalyzersB
{
	[System.Runtime.InteropServices.ComVisible(false)]
	public class EegDataInfoEDF:EegDataInfo
	{
		private		const	string	FILE_NAME="EDF.log";
		private		const	short	SIZEOF_RAW_EEG_DATA=2;
		/// <summary>
		/// Block length, in samples per channel, used by the count and offset methods; each block
		/// is counted as this many plus one units per channel.
		/// </summary>
		private		const	long	NSAMPLES_IN_DATABLOCK=40;
                private	static	char[]	s_charsToTrim={'\0',' ','\n','\r','\t'};
		
		/// <summary>
		/// m_PointsRead counts interleaved points already returned, one per channel per sample row;
		/// its value modulo one record decides when ReadDataPoint reads the next record.
		/// </summary>
		private ulong			m_PointsRead=0, m_SamplesCountToGo=0;
		private	int				m_zeroOffset;
		/// <summary>
		/// Raw bytes of the current record, indexed by channel; each array holds that channel's
		/// samples_num entries at 2 bytes each.
		/// </summary>
		private	byte[][]		m_record;	// one data record
		private	long			m_dataRecordNumber;
		private	long			m_dataRecordOffsetScan;
		private	EDF_FILE_HEADER	m_fileHeader;
		private	EdfRecordDesc	m_recordDesc;

		///		<summary>channels descriptors							</summary>
		public	EdfRecordDesc	RecordDesc
		{
			set	
			{
				m_recordDesc=value;
			}
			get
			{
				return m_recordDesc;
			}
		}

		/// <summary>
		/// For example, 256 samples per channel in a 1-second record gives 256 Hz.
		/// </summary>
		public override double GetSampleRateForChannel(int srcChannelIndex)
		{
			return m_recordDesc.samples_num[srcChannelIndex]/m_fileHeader.getDataRecDurSec();
		}

		public override bool HasErrors()
		{
			return LogFile.SGetLength()!=0;
		}

		/// <summary>
		/// Example with NChan 4: the block is 41*4 = 164 units; dataLength 500 gives count 3,
		/// countBytes 492 and 8 left over, fileStreamLength drops by 8 and the result is 3*40*4 =
		/// 480.
		/// </summary>
		public override ulong	GetDataCountToGo(ref ulong fileStreamLength)
		{
			
			ulong	dataBlockSize=(ulong)(NSAMPLES_IN_DATABLOCK+1)*NChan;
			ulong	dataLength;
			if(FileLength!=0)
			 dataLength	=fileStreamLength-FileLength;
			else
			 dataLength	=fileStreamLength;
			
			
			ulong	count=dataLength/dataBlockSize;				
			ulong	countBytes=count*dataBlockSize;
			
			ulong	restoData=dataLength-countBytes;
                        
			if(restoData!=0)
			{
                                if(LogFile.SOpened()) LogFile.SWriteLine("Input file {0} contains not even amount of data samples: dataLength={1} dataBlockLength={2}",FilePath,dataLength,dataBlockSize);
				// Shortens the caller's length so that only whole blocks are read.
				fileStreamLength-=restoData;	// discard restodata
			}

			return count*NSAMPLES_IN_DATABLOCK*NChan;
		}
		/// <summary>
		/// Turns the point count into samples per channel, stores it for GetDataOffset and restarts
		/// the point counter.
		/// </summary>
		public override ulong	GetSamplesCountToGo(ref ulong fileStreamLength)
		{
			
			ulong	dataCount=GetDataCountToGo(ref fileStreamLength);
			ulong	restoPoints=dataCount%NChan;

			
			if(restoPoints!=0)
			 fileStreamLength-=restoPoints;
			
			m_SamplesCountToGo	=dataCount/NChan;
			m_PointsRead		=0;
			
			return m_SamplesCountToGo;
		}
		public override ulong GetDataOffset(ulong dataLength,ulong samplesCountToGo)
		{
			
			ulong	blockSamplesCount	=NSAMPLES_IN_DATABLOCK;
			ulong	lBlockSize			=(blockSamplesCount+1)*NChan;
			
			// Re-syncs the point counter with the position being jumped to, so that
			// ReadDataPoint's record boundaries stay aligned after a seek.
			m_PointsRead				=(m_SamplesCountToGo-samplesCountToGo)*NChan;
			
			// Remaining whole blocks take 41*NChan units each and the partial block NChan per
			// sample. With NChan 4 and 90 samples left: 2*164 + 10*4 = 368, so the offset is
			// dataLength minus 368.
			return dataLength- ((samplesCountToGo/blockSamplesCount)*lBlockSize	+
                                             (samplesCountToGo%blockSamplesCount)*NChan	);
			
		}
		public override ushort ReadDataPoint()
		{

			// One record is treated as max-samples rows of NChan points each, so channels with
			// fewer samples get rows that repeat values.
			ulong	blockSize		=(ulong)m_recordDesc.getMaxSamplesNum()*NChan;
			ulong	remainder		=m_PointsRead%blockSize;
			ushort	ret				=0;
			
			// at the begining of each new block ? 
			if(remainder==0)
			{
                                // The buffers are allocated on first use only, sized from the
                                // channel descriptors.
                                if(m_record==null)
                                {
                                        m_record			=new byte[NChan][];
                                        for(int ch=0;ch<(long)NChan;ch++)
                                                m_record[ch]	=new byte[m_recordDesc.samples_num[ch]*SIZEOF_RAW_EEG_DATA];
                                }
                                for(int ch=0;ch<(long)NChan;ch++)
                                        DataReader.Read(m_record[ch],0,m_record[ch].Length);
			}
			ulong	chanIndex=remainder%NChan;
			// Scales the row index to the channel's own rate. With a maximum of 256 and a channel
			// holding 128, row 5 maps to 5*128/256 = 2.
			ulong	sampleIndex=(ulong)((long)(remainder/NChan)*m_recordDesc.samples_num[chanIndex]/m_recordDesc.getMaxSamplesNum());
			// Reads the 16-bit sample at byte offset sampleIndex*2 and returns its bits as
			// unsigned.
			ret		=(ushort)EegAnalyzer.ReadInt16(m_record[chanIndex],sampleIndex*(ulong)SIZEOF_RAW_EEG_DATA);

			m_PointsRead++;

			
			return ret;
		}

		public override bool HasMoreSlices()
		{
                        string sliceFilePath=GetNextSliceFilePath(FilePath);
                        return sliceFilePath!=null && sliceFilePath!="";
		}

		/// <summary>
		/// Opens the next numbered file as a new slice on the shared Clock and makes it the current
		/// source.
		/// </summary>
		public override bool SwitchToNextSlice()
		{
                        string	sliceFilePath		=GetNextSliceFilePath(FilePath);
                        if(sliceFilePath!=null && sliceFilePath!="")
                        {
                            // The new slice starts at the scan of the current slice's end, so its
                            // events and breaks use the exam's timeline.
                            ulong	sliceStartScan	=(ulong)(Clock.DateTimeToScan(EndDateTime));

                            EegDataInfoEDF		importInfoEDF=new EegDataInfoEDF(sliceFilePath,sliceStartScan,Clock,false);
                            if(!importInfoEDF.Valid)
                                return false;

                            TimeSpan	timeBreak			=importInfoEDF.BeginDateTime.Subtract(EndDateTime);
                            // A positive gap between this slice's end and the next slice's start
                            // becomes a clock time break plus a "TimeBreak" event giving the gap
                            // in seconds.
                            if(timeBreak.TotalSeconds > 0)
                            {
                                Clock.AddTimeBreak(importInfoEDF.BeginDateTime,timeBreak.TotalSeconds);
                                Events.AddEvent(
                                   new ADataEvent(importInfoEDF.BeginDateTime,"TimeBreak",null,"EEG exam","Sample: "+timeBreak.TotalSeconds)
                                                );
                            }
                            // Moves the slice start back to the current end so that the timeline
                            // has no gap; the gap is kept as a time break instead.
                            importInfoEDF.BeginDateTime		=EndDateTime;
                            
                            Clock.MergeTimeBreaks(new ArrayList(importInfoEDF.Clock.TimeBreaks));
                            Events.AddEventRange(importInfoEDF.Events.EventList);

                            FilePath				=sliceFilePath;
                            HeaderPath				=importInfoEDF.HeaderPath;
                            BeginDateTime			=importInfoEDF.BeginDateTime;
                            SliceIndex				++;

                            // Sample reading restarts from the first record of the new file.
                            m_PointsRead			=0;

                            return true;
                        }
                        return false;
		}
		/// <summary>
		/// Returns only the current file's name, whatever slices have been joined.
		/// </summary>
		public override string[]	GetAllSliceNames()
		{
			string[]		allSlices	=new string[1];
			allSlices[0]			=Path.GetFileName(FilePath);

			return allSlices;
		}
        
		//
		// Read the EDF header and the doctor comments of the input file.
		//
		//		inputFilePath			- full path of the input EDF file
		//		sliceStartScan			- start scan of the slice; 0 for the first slice
		//		examClock				- exam clock; created anew for the first slice
		//		allExamDoctorComments	- take all doctor comments from the slice begin on
		//
		public EegDataInfoEDF(string inputFilePath,ulong sliceStartScan,ADataClock examClock,bool allExamDoctorComments)
		{
			// The header is read from the input file itself; if reading fails the exception is
			// stored and the object stays invalid.
			string				headerPath		=inputFilePath;
			Exception			ex				=ReadHeaderEDF(headerPath);
			
			if(ex!=null)
			{
				this.Exception					=ex;
				return;
			}
                        
			base.FilePath		=inputFilePath;
			base.HeaderPath	=headerPath;

			// The first slice gets its own clock at the header's rate; later slices pass in the
			// exam clock.
			if(sliceStartScan==0)
                        {
                           examClock        =new ADataClock(BeginDateTime,this.Rate); 
			}
                        
			DateTime			endDateTime		=EndDateTime;
			// With allExamDoctorComments set, comments are not cut off at this file's end.
			if(allExamDoctorComments)
				endDateTime							=DateTime.MaxValue;
			
			FenreLin.AData.ADataEvents		doctorComments=ReadDoctorComments(inputFilePath,examClock,out ex);
                        
			if(doctorComments!=null)
			{
				foreach(FenreLin.AData.ADataEvent doctorComment in doctorComments.Events)
				{
					// Comments are filtered to [BeginDateTime, endDateTime); the loop stops at the
					// first one past the end, so the order of the comments matters.
					if(doctorComment.DateTime<this.BeginDateTime)
						continue;
					
                    if(doctorComment.DateTime>=endDateTime)
                        break;
					
					this.Events.AddEvent(doctorComment);
				}
			}
			
			this.Exception			=null;
                              
			// Remove previos log file
	                {
	                        bool	flagGoon=false;
	                        try
	                        {
	                                // Deletes EDF.log in the executable's folder; any error is
	                                // ignored.
	                                string	logFilePath=Path.Combine(Path.GetDirectoryName(System.Windows.Forms.Application.ExecutablePath) ,FILE_NAME);
	                                if(!flagGoon)
	                                {
	                                        if(File.Exists(logFilePath))
	                                                File.Delete(logFilePath);
	                                }
	                        }
	                        catch
	                        {
	                        }
	                }
		}
		~EegDataInfoEDF()
		{

		}
		
		//
		public static string	GetNextSliceFilePath(string currentSliceFilePath)
		{
			// For "rec.edf" the search tries rec.001, rec.002 and so on; for "rec.004" it starts
			// at rec.005.
			string	dirPath		=Path.GetDirectoryName(currentSliceFilePath);
			string	fileName	=Path.GetFileNameWithoutExtension(currentSliceFilePath);
			string	fileExt		=Path.GetExtension(currentSliceFilePath).ToLower();
			int		sliceIndex	=1;
			
			int		parsed;
			// Any other non-numeric extension also starts at 1.
			if(fileExt!=".edf" && int.TryParse(fileExt.TrimStart('.'),out parsed))
				sliceIndex=parsed+1;

			// Index 999 is never tried; null is returned if no file from the start index up to 998
			// exists.
			while(sliceIndex<999)
			{
				
				fileExt			="."+sliceIndex.ToString().PadLeft(3,'0');
				string	nextSliceFilePath=Path.Combine(dirPath,fileName+fileExt);
				if(File.Exists(nextSliceFilePath))
				{
					return nextSliceFilePath;
				}
				sliceIndex++;
			}
			return null;
		}
		//
		// Read file header from file in EDF(BDF) format
		// If return Exception != NULL and the caller is the class' constructor,
		// then constructor should save this member variable in its class member variable specified for this purpose.
		//
		private	Exception	ReadHeaderEDF(string headerPath)
		{
			FileStream		fileStream		=null;
			BinaryReader	rdr				=null;

			try
			{
				fileStream		=new FileStream(headerPath,FileMode.Open,FileAccess.Read, FileShare.ReadWrite);
				rdr				=new BinaryReader(fileStream);
			}
			catch(Exception ex)
			{
				string	errorMsg="Cannot open file '"+headerPath+"'.\n\n"+ex.Message;
				return new Exception(errorMsg);
			}
			
			try
			{
				// Read common header
				m_fileHeader=new	EDF_FILE_HEADER(rdr);
				int	numberOfSignals=m_fileHeader.getNumberOfSignals();

				NChan=(uint)numberOfSignals;
				// Sample data starts after the fixed header plus one signal-descriptor block for
				// each channel.
				DataOffset=(ulong)(m_fileHeader.GetSize()+numberOfSignals*EDF_RECORD_HEADER.Size);

				// Get patient parameters
				string	patInfo=m_fileHeader.getPatientInfo();
				// The patient field is split on single spaces into ID, sex, birth date, name and
				// comment, in that order; missing parts keep their current values and underscores
				// in the name become spaces.
				string[]	astrPatParams=patInfo.Split(' ');
				
				if(astrPatParams.Length>0) PatientId	=astrPatParams[0];
				if(astrPatParams.Length>1) Sex			=astrPatParams[1];
				if(astrPatParams.Length>2) PatientDob	=astrPatParams[2];
				if(astrPatParams.Length>3) PatientName	=astrPatParams[3];
				if(astrPatParams.Length>4) Comment		=astrPatParams[4];

				if(PatientName=="") PatientName=PatientId;
				PatientName = PatientName.Replace('_',' ');

				if(Eeg_number=="")
					Eeg_number =Path.GetFileNameWithoutExtension(headerPath);
	
				// Get recording date and time
				string[]	recStartDate=m_fileHeader.getRecStartDate().Split('.');
				// The date is split on dots and reordered as part 1/part 0/part 2; fewer than
				// three parts throws, and the exception is returned as the header error.
				Date			=recStartDate[1]+"/"+recStartDate[0]+"/"+recStartDate[2];
				Time			=m_fileHeader.getRecStartTime().Replace(".",":");
					
				// Read channels parameters
				m_recordDesc	=new EdfRecordDesc(m_fileHeader, rdr);

				// The master rate uses the fastest channel. For example, 512 samples in a 2-second
				// record gives 256.
				Rate			=m_recordDesc.getMaxSamplesNum()/m_fileHeader.getDataRecDurSec();

				Clock.MasterSampleRate=Rate;

				EpochsPerSecond	=1;
				FileFormat		="EDF";
				ZeroOffset		=0;
				
				Labels			=new string[(long)NChan];
				UvPerBit		=new double[(long)NChan];

				for(int channelIndex=0;channelIndex<(long)NChan;channelIndex++)
				{
					Labels[channelIndex]			=m_recordDesc.label[channelIndex];
					// The scale per bit is physical maximum divided by digital maximum. For
					// example, 500 over 2047 gives about 0.244.
					UvPerBit[channelIndex]		=m_recordDesc.phys_max[channelIndex]/m_recordDesc.dig_max[channelIndex];
				}
			}
			catch(Exception ex)
			{
				return ex;
			}

			return null;
		}
	}
}
