/*
 * Builds a matrix with one row per checked channel and one column per FFT point, and keeps three
 * linked settings consistent: frequency range, seconds per FFT and FFT point count. Each property
 * setter recomputes another setting. The point count is rounded up to a power of two, and once
 * seconds are set the range is derived back from it. Both constructors go through construct, which
 * picks which settings to honour, sizes the matrix, and fills the per-channel averaging widths,
 * time steps and frequency steps.
 */
using System;

using FenreLin.BData;
using EegControls;
using EegControls.SignalMontages;
using EegControls.SignalControl.Sct;
using EegControls.EegDocControl;
namespace EegAnalyzersB
{
	public class CsaDataMatrix:DataMatrix
	{
		private	const float	 c_maxFreqRangeHz=16;
		private	const int	 c_numberOfSecondsForFFT=32;
		private const int	 c_numberOfPointsInFFT=1024;

		private		float	m_freqRangeHz;
		private		int		m_numberOfPointsInFFT;
		private		int		m_numberOfSecondsForFFT;

		protected	float[]		m_freqSteps;

		public float	 FreqRangeHz
                {
			set
			{
				// Zero falls back to 16 Hz. The point count then follows as range times seconds
				// times two, e.g. 16 Hz over 32 s gives 1024.
				if(value!=0)
				 m_freqRangeHz	=value;
				else
				 m_freqRangeHz	=c_maxFreqRangeHz;
				
				if(m_numberOfSecondsForFFT!=0)
				 this.NumberOfPointsInFFT	=(int)(m_freqRangeHz*m_numberOfSecondsForFFT*2);
				else
				 this.NumberOfPointsInFFT	=c_numberOfPointsInFFT;
			}
			get
			{
				return m_freqRangeHz;
			}
		}
		public int	NumberOfPointsInFFT
		{
			set
			{
				// Rounds up to the next power of two and, once seconds are set, recomputes the
				// range from the rounded count. A requested 20 Hz over 32 s becomes 1280, then
				// 2048 points, then 32 Hz.
				m_numberOfPointsInFFT=(int)Math.Pow(2,(int)Math.Ceiling(Math.Log(value,2)));
				if(m_numberOfSecondsForFFT!=0)
				 m_freqRangeHz	=(float)m_numberOfPointsInFFT/(m_numberOfSecondsForFFT*2f);
			}
			get
			{
				return m_numberOfPointsInFFT;
			}
		}
		public int	NumberOfSecondsForFFT
		{
			set
			{
				// Zero falls back to 32 seconds. The point count is then rebuilt from the current
				// range, or set to 1024 if no range is set yet.
				if(value!=0)
				 m_numberOfSecondsForFFT=value;
				else
				 m_numberOfSecondsForFFT	=c_numberOfSecondsForFFT;
				
				if(m_freqRangeHz!=0)
				 this.NumberOfPointsInFFT	=(int)(m_freqRangeHz*m_numberOfSecondsForFFT*2);
				else
				 this.NumberOfPointsInFFT	=c_numberOfPointsInFFT;
			}
			get
			{
				return m_numberOfSecondsForFFT;
			}
		}

		public float[]	FreqSteps
                {
			get
			{
				return m_freqSteps;
			}
		}

		public CsaDataMatrix(string			name
                                    ,string                     unitName
                                    ,double                     sizeInUnits
                                    ,DataChannelInfo[]          dataChannelInfos
                                    ,ExamTechInfo               examTechInfo
                                    ,int                        numberOfPointsInFFT
                                    ,int                        numberOfSecondsForFFT
                                    ,float                      freqRangeHz
                                    ,bool                       averageWhenResampling
                                     ):base(name,unitName,sizeInUnits,dataChannelInfos)
		{
			construct(examTechInfo
			              ,numberOfPointsInFFT
			              ,numberOfSecondsForFFT
			              ,freqRangeHz
			              ,averageWhenResampling
			              );
			
		}
		public CsaDataMatrix(DataBuffer		dataBuffer
                                    ,ExamTechInfo       examTechInfo
                                    ,int                numberOfPointsInFFT
                                    ,int                numberOfSecondsForFFT
                                    ,float              freqRangeHz
                                    ,bool               averageWhenResampling
                                    ):base(dataBuffer)
                {
			construct(examTechInfo
			              ,numberOfPointsInFFT
			              ,numberOfSecondsForFFT
			              ,freqRangeHz
			              ,averageWhenResampling
			              );
			
		}
		private void construct(ExamTechInfo		examTechInfo
                                    ,int			numberOfPointsInFFT
                                    ,int			numberOfSecondsForFFT
                                    ,float			freqRangeHz
                                    ,bool			averageWhenResampling
                                    )
		{
			// Order matters because each setter overwrites another setting: seconds are set first
			// so the later range or point setter can derive from them. With everything zero the
			// result is 32 s, 1024 points and 16 Hz.
			if(numberOfSecondsForFFT==0 && freqRangeHz==0 && numberOfPointsInFFT==0)
			{
				this.NumberOfSecondsForFFT	=c_numberOfSecondsForFFT;
				this.FreqRangeHz		=c_maxFreqRangeHz;
			}
			else
			{
				if(numberOfSecondsForFFT!=0)
				{
					this.NumberOfSecondsForFFT	=numberOfSecondsForFFT;
					if(freqRangeHz!=0)
					 this.FreqRangeHz		=freqRangeHz;
					else if(numberOfPointsInFFT!=0)
					 this.NumberOfPointsInFFT	=numberOfPointsInFFT;
					else
					 this.FreqRangeHz		=c_maxFreqRangeHz;
				}
				else if(freqRangeHz!=0)
				{
					this.FreqRangeHz=freqRangeHz;
					if(numberOfPointsInFFT!=0)
					 this.NumberOfSecondsForFFT	=(int)Math.Ceiling(numberOfPointsInFFT/(freqRangeHz*2));
					else
					 this.NumberOfSecondsForFFT	=c_numberOfSecondsForFFT;
				}
				else 
				{
					this.NumberOfSecondsForFFT	=c_numberOfSecondsForFFT;
					this.NumberOfPointsInFFT	=numberOfPointsInFFT;
				}
			}
			int		nrows			=examTechInfo.chChecked.Length;
			int		ncolumns		=this.NumberOfPointsInFFT;
			
			this.SetSize(nrows,ncolumns);

			ExtractStepSec		=NumberOfSecondsForFFT;
			m_freqSteps			=new float[nrows];

			// Rows are matched by index to the selected channels, so this list needs at least as
			// many entries as examTechInfo.chChecked.
			System.Collections.Generic.List<DataChannel>	channels		=this.m_dataBuffer.DataChannels.GetAllSelected();

			for(int row=0;row<nrows;row++)
			 {
				DataChannel	dataChannel		=channels[row];
				double		sampleRate		=dataChannel.SampleRate;
				double		sampleRateForExtract	=sampleRate/(this.FreqRangeHz*2);
				// This factor brings the sample rate down to twice the range. At 256 Hz and 16 Hz
				// it is 8, giving a time step of 8/256 = 0.03125 s and a frequency step of
				// 256/(1024*8) = 0.03125 Hz. A rate below twice the range truncates it to 0.
				int			movingAvg		=(int)sampleRateForExtract;

				// With averaging, the width spreads the whole channel over the FFT points, while
				// the time and frequency steps still use the factor above.
				if(averageWhenResampling)
				 m_movingAvg[row]			=dataChannel.DataArray.Length/NumberOfPointsInFFT;
				else
				 m_movingAvg[row]			=movingAvg;

				m_timeSteps[row]		=(float)(movingAvg/sampleRate);
				m_freqSteps[row]		=(float)(sampleRate/
                                                                                  (NumberOfPointsInFFT*movingAvg)		);
			 }

		}
		
	}
}
