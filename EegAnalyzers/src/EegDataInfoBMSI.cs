using System;
using System.IO;
using System.Runtime.InteropServices;

using FenreLin.AData;
using FenreLin.AExceptions;
using Log = FenreLin.ADataDebug.Log;

namespace EegAnalyzers
{
	/// <summary>
	/// EegDataInfo class to read data in BMSI-TAG format.
	/// </summary>
	[ComVisible(false)]
	public class EegDataInfoBMSI : EegDataInfo
	{
		#region Assembly part

		private const string FILE_NAME = "Bmsi-tag.log";
		private const short SIZEOF_RAW_EEG_DATA = 2;
		private const long NSAMPLES_IN_DATABLOCK = 40L;

		private ulong   m_PointsRead;				//readed points
		private ulong   m_PointsToSkip;				//points to pass over before the next returned point
		private ulong   m_SamplesCountToGo;			//file content - number of even samples
		private int     m_zeroOffset;				//12->16bit voltage node etc.
		private byte[]  m_DataBuffer = null;		//readed data into buffer
		private ushort[]m_FeducialValues = null;	//feducial values for all channels

		private static char[] s_charsToTrim = {'\0', ' ', '\n', '\r', '\t'};

		/// <summary>
		/// Checks if file contain error.
		/// </summary>
		/// <returns>
		/// True if LogFile is not empty.
		/// </returns>
		public override bool  HasErrors()
		{
			return ( LogFile.SGetLength() == 0 ) ? false : true ;	
		}

		/// <summary>
		/// Gets number of data points in file. 
		/// </summary>
		/// <param name="fileStreamLength">Stream length, is changed if some datablock are skipped.</param>
		/// <returns>Number of data points.</returns>
		public override ulong GetDataCountToGo(ref ulong fileStreamLength)
		{
			// A data block is 41 bytes per channel: one 16-bit fiducial value per channel followed
			// by 39 signed 8-bit differences per channel, which gives 40 samples per channel.
			ulong dataBlockLength = 41 * NChan;
			
			// A nonzero FileLength is treated as a leading part of the stream that holds no sample
			// blocks.
			ulong dataLength = ( FileLength == 0 ) ? fileStreamLength : fileStreamLength - FileLength ;
			ulong dataBlocks = dataLength / dataBlockLength;
			// Despite the name, this is the byte count covered by whole blocks, not the remainder.
			ulong restDataLength = dataBlocks * dataBlockLength;
			ulong restDataBlockLength = dataLength - restDataLength ;	//rest bytes count
			
			if(restDataBlockLength != 0)
			{	
				LogFile.SWriteLine("Input file {0} contains not even amount of data samples: dataLength={1} dataBlockLength={2}", 
					this.FilePath, dataLength, dataBlockLength );

				// A trailing partial block is dropped from the stream length, so reading stops at
				// the last whole block.
				fileStreamLength -=  restDataBlockLength;
			}

			// Each whole block yields 40 points per channel. For example, 8 channels and 1000
			// bytes give 3 blocks of 328 bytes, 16 dropped bytes and 960 points.
			return dataBlocks * 40 * NChan;
		}
		
		/// <summary>
		/// Gets number of even samples in file and sets actual number _SamplesCountToGo and _Number of readed points _PointsRead.
		/// </summary>
		/// <param name="fileStreamLength">Stream length, which maybe can be changed for odd octets.</param>
		/// <returns>Number of even samples.</returns>
		public override ulong GetSamplesCountToGo(ref ulong fileStreamLength)
		{
			ulong dataCountToGo = GetDataCountToGo(ref fileStreamLength);
			// Whole blocks always hold a multiple of NChan points, so this remainder is zero for
			// the value returned above.
			ulong notEvenSamples = dataCountToGo % NChan;
			
			if(notEvenSamples != 0)
				fileStreamLength -= notEvenSamples;
			
			m_SamplesCountToGo = dataCountToGo / NChan;
			m_PointsRead = 0;
			return m_SamplesCountToGo;
		}

		/// <summary>
		/// Gets data offset from data length and number of even counts counted from the end of file to the go.
		/// </summary>
		/// <param name="dataLength">Even count of bytes.</param>
		/// <param name="samplesCountToGo">Even samples counted from the end of file.</param>
		/// <returns>Even count of readed bytes.</returns>
		public override ulong GetDataOffset(ulong dataLength, ulong samplesCountToGo)
		{
			ulong dataBlockLength = 41 * NChan;
			// Rewinds the point counter to the start of the block that holds the requested sample;
			// ReadDataPoint then passes over the points before that sample.
			ulong blocksToGo = ( samplesCountToGo + 39 ) / 40;
			m_PointsToSkip = ( blocksToGo * 40 - samplesCountToGo ) * NChan;
			m_PointsRead = (m_SamplesCountToGo - blocksToGo * 40) * NChan;

			// The tail is counted from the end in whole blocks at 41*NChan bytes each. With 8
			// channels and 85 samples to go, this is 3*328 = 984 bytes before the end.
			return dataLength - blocksToGo * dataBlockLength;
		}

		/// <summary>
		/// Reads next one data point from input data stream.
		/// </summary>
		/// <returns>
		/// Next data point value in actual MicroUoltsPerBit value.
		/// </returns>
		public override ushort ReadDataPoint()
		{
			if( m_PointsToSkip != 0 )
			{
				ulong skip = m_PointsToSkip;
				m_PointsToSkip = 0;
				for( ulong k = 0; k < skip; k++ )
					ReadDataPoint();
			}

			ulong eegBlockLength		= 40 * NChan;
			// The position within the current 40-sample block, counted in points; zero means a new
			// block must be loaded.
			ulong reviewPointerIndex	= m_PointsRead % eegBlockLength;
			int iPoint = 0;
			
			if( reviewPointerIndex == 0 )
			{
				// The buffer holds one whole block, so a block is read only at the start of each
				// block.
				iPoint = (int)  (41 * NChan);
				
				if(m_DataBuffer == null)  //only first time initialize buffers
				{
					m_DataBuffer = new byte[iPoint];
					m_FeducialValues = new ushort[NChan];
				}	

				DataReader.Read(m_DataBuffer, 0, iPoint);
			}

			ushort retPoint;
			
			// The first NChan points of a block come from the 16-bit absolute values, minus the
			// zero offset.
			if(reviewPointerIndex < NChan)
			{
				m_FeducialValues[reviewPointerIndex] = (ushort)( EegAnalyzer.ReadInt16(m_DataBuffer, reviewPointerIndex * 2 ) - m_zeroOffset);
				retPoint = m_FeducialValues[reviewPointerIndex];
			}
			else
			{
				//gets differential value
				int channel = (int) ( reviewPointerIndex % NChan );
				// Difference byte k lies after the 2*NChan header bytes and NChan*(sample-1)
				// earlier differences, which works out to index k + NChan. The byte is
				// sign-extended before it is accumulated.
				short diffPoint = (sbyte)  m_DataBuffer[ reviewPointerIndex + NChan ];
				// The running value wraps modulo 65536 because the arithmetic is unsigned 16-bit.
				m_FeducialValues[channel] += (ushort) diffPoint;
				//return max precision value 
				retPoint = m_FeducialValues[channel];
			}

			m_PointsRead++;
			return retPoint;
		}

		/// <summary>
		/// Checks if more slices are available.
		/// </summary>
		/// <returns>
		/// True if next slice file exists.
		/// </returns>
		public override bool  HasMoreSlices()
		{
			string nextPath = GetNextSliceFilePath( FilePath );
			if( nextPath != null && nextPath != "" )
				return true;

			return false;
		}

		/// <summary>
		/// Goes to next file slice.
		/// </summary>
		/// <returns>
		/// True if next slice file exists and was switch to.
		/// </returns>
		public override bool SwitchToNextSlice()
		{
			string newSlicePath = GetNextSliceFilePath( FilePath );
			if( newSlicePath != null && newSlicePath != "" )
			{
				// Scans in the next slice continue from the end of this slice, so scan numbers
				// stay continuous across files.
				ulong newSliceStartScan = CurrentSliceStartScan + DataLengthScans( FilePath );
				EegDataInfoBMSI eegSlice = new EegDataInfoBMSI( newSlicePath, newSliceStartScan, Clock );
				if( eegSlice.Valid != true )
				{
					return false;
				}   

				double dt = eegSlice.BeginDateTime.Subtract( BeginDateTime ).TotalSeconds;
				TimeSpan break_periods = eegSlice.BeginDateTime.Subtract( Clock.GetDateTime( newSliceStartScan ) );
				
				// A positive gap between the next slice's recorded start and the clock time at
				// that scan is recorded as a time break and as an event.
				if( break_periods.TotalSeconds > 0 )
				{
					Clock.AddTimeBreak( newSliceStartScan, break_periods.TotalSeconds );
					EegEvents.AddEegEvent( new EegEvent( dt, newSliceStartScan, "TimeBreak", "Sample: "+break_periods.TotalSeconds ) );
				}	
				
				Clock.AddSliceTimeBreaks( eegSlice.Clock.TimeBreaks );
				EegEvents.AddSliceEegEvents( eegSlice.EegEvents, newSliceStartScan, dt );
				
				//reset init data
				FilePath			= newSlicePath;
				Date				= eegSlice.Date;
				Time				= eegSlice.Time;
				// Only file identity and position change here; the header details stay those of
				// the first slice.
				SliceIndex			+= 1;
				CurrentSliceStartScan = newSliceStartScan;
				m_PointsRead		= 0;
				
				return true;
			}

			return false;
		}

		/// <summary>
		/// Gets slide names of all file parts belong to this object.
		/// </summary>
		/// <returns>
		/// String array of all slice names.
		/// </returns>
		public override string[] GetAllSliceNames()
		{
			// Only the current slice name is returned, not the earlier slices.
			string[] names = new string[1];
			names[0] = Path.GetFileName(FilePath);

			return names;
		}
		#endregion

		#region Construction and helper part

		/// <summary>
		/// Object constructor. Initialize object and read first slice of input file and 
		/// information from first header file.
		/// </summary>
		///<param name="inputFilePath">Path to input file.</param>
		public EegDataInfoBMSI(string inputFilePath, ulong sliceStartScan, ADataClock examClock) 
		{
			// find the tag file
			string headerPath = Path.Combine(Path.GetDirectoryName(inputFilePath), 
				Path.GetFileNameWithoutExtension(inputFilePath) + ".tag");

			// read header file
			HeaderBMSI hdr = null;
			Exception e = ReadHeaderBMSI( headerPath, ref hdr );
			if( e != null )
			{
				Exception = e;
				return;
			}
			FilePath = inputFilePath;
			HeaderPath = headerPath;
			
			//check if opening file is continuation of previous, take doctor comments times
			if(sliceStartScan == 0)
			{
				// A first slice starts a new exam clock; later slices use the clock passed by the
				// previous slice.
				examClock = new ADataClock(this.BeginDateTime, this.Rate);
			}
		
			EegEvents doctorComments = ReadDoctorComments( inputFilePath, examClock, out e);
			if( doctorComments != null )
			{
				ulong sliceEndScans = sliceStartScan + DataLengthScans(inputFilePath);
				foreach( EegEvent ev in doctorComments.EventList )
				{
					// Only comments whose scans fall in [sliceStartScan, sliceEndScans) are kept.
					// The break assumes the events are sorted by scan.
					if( ev.scan >= sliceStartScan )
					{
						if( ev.scan >= sliceEndScans )
							break;

						EegEvents.AddEegEvent( ev );
					}
				}
			}
			// Cleared here because the comment reader's error in e is not treated as fatal.
			Exception = null;
			
			try
			{
				bool createNewLogGile = false;	// true creates new log file for each session
				string fileName = System.IO.Path.Combine( System.IO.Path.GetDirectoryName( System.Windows.Forms.Application.ExecutablePath ),FILE_NAME );

				// The shared log is deleted and reopened by every instance, so each new slice
				// starts the log over.
				if ( !createNewLogGile && System.IO.File.Exists(fileName) )
					System.IO.File.Delete( fileName );

				LogFile.SOpen( fileName, createNewLogGile );
			}
			catch{}	
		}
		
		/// <summary>
		/// Object destructor. Close log stream.
		/// </summary>
		~EegDataInfoBMSI()
		{
			LogFile.SClose();
		}

		/// <summary>
		/// Creates next slice file path and checks if file exists.
		/// </summary>
		/// <param name="currentSliceFilePath">Current file slice path.</param>
		/// <returns>
		/// String path of next slice file.
		/// </returns>
		private static string GetNextSliceFilePath(string currentSliceFilePath)
		{
			string newSlicePath,
				sliceDir = Path.GetDirectoryName(currentSliceFilePath),
				sliceName = Path.GetFileNameWithoutExtension(currentSliceFilePath),
				sliceExt = Path.GetExtension(currentSliceFilePath).ToLower();
			
			// The first slice is ".eeg"; the ones after it are ".001", ".002" and so on. A
			// non-numeric extension makes int.Parse throw.
			if(sliceExt == ".eeg")
				sliceExt = ".001";
			else
			{
				sliceExt = (int.Parse( sliceExt.Substring(1) ) + 1).ToString();
				sliceExt = "."+sliceExt.PadLeft(3, '0');
			}
			newSlicePath = Path.Combine(sliceDir, sliceName + sliceExt);

			// Returns an empty string, not null, when the next slice file does not exist.
			return (File.Exists(newSlicePath)) ? newSlicePath : "";	
		}

		/// <summary>
		/// Reads header information from header file (.tag).
		/// </summary>
		///<param name="headerPath">File path to header file.</param>
		///<param name="header">Header object in/out parameter.</param>
		private Exception ReadHeaderBMSI(string headerPath, ref HeaderBMSI header)
		{
			FileStream fs = null;
			string errString;
			// Defaults used when the header lacks the gain, ADC range or bits-per-sample tags.
			short userGain	= 1350, 
				  nAdcRange = 6000, 
				  bpSample	= 10; 

			byte[] buf		= new Byte[ TagProtocolBMSI.LARGEST_TAG ];
			TagProtocolBMSI tag_protocol = new TagProtocolBMSI();
			System.Text.ASCIIEncoding enc = new System.Text.ASCIIEncoding();
			bool bContinue	= true;
			char[] charsToTrim = {'\0'};

			//open file stream
			try
			{
				fs = new FileStream( headerPath, FileMode.Open, FileAccess.Read,FileShare.ReadWrite );
			}
			catch(Exception e )
			{
				errString = "Cannot open file '"+ headerPath + "'.\n\n" + e.Message;
				return new Exception( errString );
			}

			BinaryReader br	= new BinaryReader( fs );

			header = new HeaderBMSI();
			
			//set startups
			FileFormat		= "";
			NChan			= 0;
			Labels			= null;
			UvPerBit		= null;

			DataOffset		= 0;
			ZeroOffset		= 0;

			while (bContinue) 
			{
				string tagvalues;
				Array.Clear(buf, 0, buf.Length);
				TAGTYPE type = header.ReadNextTag(TAGTYPE.TAG_DONT_CARE, ref buf, br);
				
				if ( type == TAGTYPE.TAG_DONT_CARE )
					break;

				tagvalues = enc.GetString(buf).Trim(charsToTrim);
				
				//decode tags
				switch( type ) 
				{
					case TAGTYPE.TAG_START_TIME:
						break;

					case TAGTYPE.TAG_MONTAGE:
						break;

					case TAGTYPE.TAG_SDMONTAGE:
						break;

					case TAGTYPE.TAG_SDPARAMETERS:
						break;

					case TAGTYPE.TAG_PAT_NAME:
						PatientName = tagvalues;
						break;

					case TAGTYPE.TAG_PAT_ID:
						PatientId = tagvalues;
						break;

					case TAGTYPE.TAG_PAT_BD:
						PatientDob = tagvalues;
						break;

					case TAGTYPE.TAG_PAT_SEX:
						Sex = tagvalues;
						break;
	
					case TAGTYPE.TAG_COMMENT:
						Comment = tagvalues;
						break;

					// Date and Time may arrive in either order, so the clock start is set once
					// both are known.
					case TAGTYPE.TAG_DATE:
						Date = tagvalues;
						if( Time != "" )
							Clock.StartDateTime = BeginDateTime;

						break;

					case TAGTYPE.TAG_TIME:
						int nullCharIndex = tagvalues.IndexOf('\0');
						if ( nullCharIndex != - 1)
							tagvalues = tagvalues.Substring(0, nullCharIndex);
						
						Time = tagvalues;

						if( Date != "" )
							Clock.StartDateTime = DateTime.Parse(Date + " " + Time);

						break;

					case TAGTYPE.TAG_PROTOCOL:			// see tag_protocol
						tag_protocol.ReadFromByteArray( buf );
						break;

					case TAGTYPE.TAG_DATA_FORMAT:	// comment example: 0x12 - BMSI TAG format
						FileFormat = "BMSI_TAG_"+ EegAnalyzer.ReadInt16( buf, 0 );
						break;
					
					case TAGTYPE.TAG_NCHANNELS:
						NChan	= (uint) EegAnalyzer.ReadInt16( buf, 0 );
						break;

					case TAGTYPE.TAG_SAMPLE_RATE:
						Rate = EegAnalyzer.ReadInt16( buf, 0 );
						Clock.MasterSampleRate = Rate;
						break;

					case TAGTYPE.TAG_BITS_PER_SAMPLE:  //valid for compressed short gains and differential short ones
						bpSample = EegAnalyzer.ReadInt16( buf, 0 );
						break;

					case TAGTYPE.TAG_EEG_GAIN:
						userGain = EegAnalyzer.ReadInt16( buf, 0 );
						break;

					case TAGTYPE.TAG_ADC_RANGE:
						nAdcRange = EegAnalyzer.ReadInt16( buf, 0 );
						break;

					case TAGTYPE.TAG_EVENT:
						EventBMSI ev = new EventBMSI();
						ev.ReadFromByteArray( buf );
						break;
				}
			}

			//close reader
			br.Close();
			fs.Close();

			// Computes 2^(bpSample-1); with the default of 10 bits this is 512, which is the
			// midpoint subtracted from raw values.
			m_zeroOffset = 1;
			for (int i = 1; i < bpSample; i++)
				m_zeroOffset *= 2;
			
			// With the defaults: 6000/2*1000/1350/512 ≈ 4.34 µV per bit.
			double microUVperBit = ( nAdcRange / 2d ) * 1000d / userGain / m_zeroOffset;
			// Sized from the NChAN tag value before NChan is replaced by the protocol channel
			// count below.
			UvPerBit = new double[ NChan ];

			for (int i = 0; i < UvPerBit.Length; i++) 
			{
				UvPerBit[i] = microUVperBit;
			}
		
			// The channel count in the protocol tag overrides the NCHANNELS tag. With no protocol
			// tag it is 0, and no labels are created.
			NChan = tag_protocol.nchannels;
    
			EpochsPerSecond = ( NChan > 64 ) ? (short)5 : (short)1;

			Labels = new string[ NChan ];
			for (int i = 0; i < (int) NChan; i++) 
			{
				Labels[i] = tag_protocol.channel_names[i];
			}

			if( Labels.Length != 0 )
				NChan = (uint) Labels.Length;
			
			//necessary for LFCC output
			Comment = Comment.Replace("\n"," ");

			//sucessully file open
			return null;
		}
	
		/// <summary>
		/// BMSI header class. Reads all tags of header file.
		/// </summary>
		[ComVisible(false)]
		public class HeaderBMSI
		{
			public TAGTYPE ReadNextTag(TAGTYPE tagType, ref byte[] buf, BinaryReader br) 
			{
				TagBMSI tag = new TagBMSI();

				while ( tag.ReadFromBinaryReader( br ) ) 
				{
					// this file pointer probably won't be used for long, so we can mangle it
					long top = br.BaseStream.Position;

					if ( tagType == TAGTYPE.TAG_DONT_CARE || tag.Type == (int) tagType ) 
					{
						if (tag.Len > 0) 
						{
							// Payloads longer than buf are cut short, and the rest of buf keeps
							// the bytes from earlier tags.
							br.Read( buf, 0, tag.Len <= buf.Length ? tag.Len : buf.Length );
							br.BaseStream.Seek(top + tag.Len, SeekOrigin.Begin);
						}
						return (TAGTYPE) tag.Type;
					} 
					else 
					{
						br.BaseStream.Seek(top + tag.Len, SeekOrigin.Begin);
					}
				}
				return TAGTYPE.TAG_DONT_CARE; // end of file reached
			}
		} 
	
		/// <summary>
		/// BMSI tag class. Contains tag type and tag length.
		/// </summary>
		[ComVisible(false)]	
		public class TagBMSI
		{
			private short m_type;
			private ushort m_len;

			public short Type 
			{ 
				get { return m_type; } 
				set { m_type = value; }
			}

			public ushort Len 
			{
				get { return m_len; }
				set { m_len = value; }
			}

			public bool ReadFromBinaryReader( BinaryReader br )
			{
				try
				{
					Type = br.ReadInt16();
					Len = br.ReadUInt16();
				}
				catch
				{
					// Any read failure, including end of stream, ends the tag scan.
					return false;
				}
				return true;
			}
		}	

		/// <summary>
		/// BMSI tag protocol class.
		/// </summary>
		[ComVisible(false)]
		public class TagProtocolBMSI 
		{
			public static short MAXNCHANNELS = 128;
			public static short CHAN_NAME_LEN	= 4;
			public static short LARGEST_TAG		= 2048;
			
			public short version;
			public byte[] code = new byte[8];
			public byte[] abbr = new byte[2];
			public byte[] name = new byte[24];
			public byte nchannels;
			public byte sample_rate_index;
			public string[] channel_names = new string[ MAXNCHANNELS ];

			/// <summary>
			/// Layout: version(2), code(8), abbr(2), name(24), nchannels(1), rate index(1), then
			/// 128 names of 4 ASCII bytes each, which is 550 bytes in total.
			/// </summary>
			public bool ReadFromByteArray(byte[] bytes)
			{
				ulong i = 0;
				System.Text.ASCIIEncoding enc = new System.Text.ASCIIEncoding();
				version = EegAnalyzer.ReadInt16(bytes,i);i+= 2;

				for (int j = 0; j < 8; j++) 
				{
					code[j] = bytes[i]; i++;
				}
				
				for (int j = 0; j < 2; j++) 
				{
					abbr[j] = bytes[i]; i++;
				}
				
				for (int j = 0; j < 24; j++) 
				{
					name[j] = bytes[i]; i++;
				}
		
				nchannels = bytes[i];
				i++;
				sample_rate_index = bytes[i];

				i++;
				for (int j = 0; j < MAXNCHANNELS; j++) 
				{
					channel_names[j] = enc.GetString(bytes, (int) i, (int) CHAN_NAME_LEN) ;
					i += (ulong) CHAN_NAME_LEN;
				}

				return true;
			}
		}

		/// <summary>
		/// BMSI event class.
		/// </summary>
		[ComVisible(false)]
		public class EventBMSI 
		{
			public short type;
			public long time;
			public long addr;

			public bool  ReadFromByteArray(byte[] bytes)
			{
				ulong i = 0;
				type = EegAnalyzer.ReadInt16(bytes, i);i+=2;
				time = EegAnalyzer.ReadInt32(bytes, i);i+=4;
				addr = EegAnalyzer.ReadInt32(bytes, i);i+=4;
			
				return true;
			}
		}
	
		/// <summary>
		/// BMSI start store event class.
		/// </summary>
		[ComVisible(false)]
		public class START_STORE_EVENT 
		{
			public EventBMSI ev;
			public short whatfor;
		}
	
		/// <summary>
		/// BMSI event type enum.
		/// </summary>
		[ComVisible(false)]
		public enum EVENTTYPE 
		{
			EVENT_START_STORE	= 0,
			EVENT_SAMPLE		= 1,
			EVENT_SPIKE			= 2,
			EVENT_ED			= 3,
			EVENT_PB			= 4,
			EVENT_END_STORE		= 5
		}

		/// <summary>
		/// BMSI tag type enum.
		/// </summary>
		[ComVisible(false)]
		public enum TAGTYPE 
		{
			TAG_DONT_CARE		=    0,
			TAG_PAT_NAME		=  256, 
			TAG_PAT_ID			=  257, 
			TAG_PAT_BD			=  258, 
			TAG_PAT_SEX			=  259, 
			TAG_COMMENT			=  260, 
			TAG_START_TIME		=  261, 
			TAG_DATE			=  262,
			TAG_TIME			=  263, 
			TAG_PROTOCOL		=  264, 
			TAG_MONTAGE			=  265, 
			TAG_SDMONTAGE		=  266, //short-differential montage
			TAG_SDPARAMETERS	=  267, //short-differential parameters
			TAG_DATA_FORMAT		=  268, 
			TAG_NCHANNELS		=  269, 
			TAG_SAMPLE_RATE		=  270, 
			TAG_BITS_PER_SAMPLE	=  271, 
			TAG_EEG_GAIN		=  272, 
			TAG_ADC_RANGE		=  273, 
			TAG_ARCHIVE			=  274,
			TAG_END_OF_HEADER_DATA = 512,
			TAG_EVENT			=  513, 
			TAG_WRITE_ERROR		=  514
		}

		#endregion

	} // end of class EegDataInfoBMSI
}
