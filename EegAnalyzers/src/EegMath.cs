using System;
using System.Runtime.InteropServices;

namespace EegAnalyzers
{
	/// <summary>
	/// EegMath is equal to class Numerical Recipies which was written C++ to get fast fourier transformation.
	/// </summary>
	[ComVisible(false)]
	public class EegMath
	{
		/// <summary>
		/// Calculates the Fourier Transform of a set of n points in a real array. Replaces 
		/// 2n real points data[0..2n-1] by the n point complex FFT, packed as real 
		/// pairs data[0]==Re[0], data[1]==Re[n/2].N must be a power of 2.Set isign = 1 for 
		/// forward transform and isign = -1 for an inverse transform of the result. 
		/// Normalize the complex spectral data array for n points.
		/// </summary>
		/// <param name="data">Input and output data array.</param>
		/// <param name="sign">1 or -1.</param>
		public static void RealFT(float[] data, int sign)
		{
			int n = data.Length; 

			float c1 = 0.5f, c2;
			double wpr, wpi, wr, wi, wtemp;

			// n real values are handled as n/2 complex values. FFT must run first for a forward
			// transform and last for an inverse one.
			double theta = Math.PI / (n >> 1);
			if (sign == 1)
			{
				c2 = -0.5f;
				FFT(data, 1);
			}
			else 
			{
				c2 = 0.5f;
				theta = -theta;
			}

			wtemp = Math.Sin(0.5 * theta);
			wpr = -2.0 * wtemp * wtemp;

			wpi = Math.Sin(theta); wr = 1.0 + wpr; wi = wpi;

			for (int i = 1; i < n / 4; i++)
			{
				int i1 = 2 * i;
				int i2 = n - 2 * i;
				float h1r = c1 * (data[i1] + data[i2]);		// The two separate transforms are
				float h1i = c1 * (data[i1 + 1] - data[i2 + 1]);	// separated out of data.
				float h2r = -c2 * (data[i1 + 1] + data[i2 + 1]); 
				float h2i = c2 * (data[i1] - data[i2]);
				
				data[i1]  = (float)(h1r + wr * h2r - wi * h2i);	// Here they are recombined to form the 
				data[i1 + 1] = (float)(h1i + wr * h2i + wi * h2r);	// true transform of the original data.
				data[i2]  = (float)(h1r - wr * h2r + wi * h2i);
				data[i2 + 1] = (float)(-h1i + wr * h2i + wi * h2r);

				// Trigonometric recurrence that steps the twiddle factor by theta without calling
				// sin or cos for each term.
				wr = (wtemp = wr) * wpr - wi * wpi + wr;

				wi = wi * wpr + wtemp * wpi + wi;
			}

			float data0;
			if (sign == 1)
			{
				data0 = data[0];
				// Packs the real DC term into data[0] and the real Nyquist term into data[1].
				data[0] = data0 + data[1];
				data[1] = data0 - data[1];
			}
			else
			{
				data0 = data[0];
				data[0] = c1 * (data0 + data[1]);
				// An inverse result is not scaled by 2/n here.
				data[1] = c1 * (data0 - data[1]);

				FFT(data, -1);
			}
		}

		/// <summary>
		/// Replaces the data array by its normalized power spectrum.
		/// </summary>
		/// <param name="data">Input and output data array.</param>
		public static void PowerSpectrum(float[] data)
		{
			int n = data.Length;
			float siNN = (float) n * (float) n;
			RealFT(data, 1);
			int halfSize = n / 2;
			// data[1] holds the Nyquist term and is saved before the loop writes data[1].
			float re0 = data[0];
			data[0] = ( re0 * re0) / siNN;
			float reN2p1 = data[1];

			for (int j = 1; j < halfSize; j++) 
			{
				float re = data[j * 2];
				float im = data[j * 2 + 1];
				// Writing data[j] is safe because the loop has already read index 2j >= j.
				// Non-edge bins are doubled to count their negative frequencies.
				data[j] = ((re * re) + (im * im)) * 2 / siNN;
			}
			// After this, bins 0..n/2 hold the spectrum, and entries past n/2 still contain FFT
			// leftovers.
			data[halfSize] = (reN2p1 * reN2p1) / siNN;
		}

		/// <summary>
		/// Cooley-Tukey decimation-in-time radix-2 FFT (Fast Fourier Transform).  
		/// </summary>
		/// <param name="data">Input and output data array.</param>
		/// <param name="isign">1 or -1.</param>
		public static void FFT(float[] data, int isign)
		{
			int n		= data.Length,
				bitrev	= 0;

			//  Bit reversal section
			for (int i = 0; i < n; i += 2) 
			{
				// Swaps each complex pair only once, when the reversed index is the larger one.
				if (bitrev > i)
				{
					Swap(ref data[bitrev], ref data[i]);
					Swap(ref data[bitrev+1], ref data[i+1]);
				}

				int m = n >> 1;
				while (m >= 2 && bitrev >= m)
				{
					bitrev -= m;
					m >>= 1;
				}
				bitrev += m;
			}
    
			double TWO_PI = 2 * Math.PI;
			int mmax, istep;
			
			//  Danielson-Lanczos section
			for (mmax = 2; n > mmax; mmax = istep) 
			{
				// Each pass doubles the butterfly span until it covers all n/2 complex points.
				istep = mmax << 1;
				double theta = isign * ( TWO_PI / mmax);
				double sin_t_2 = Math.Sin(0.5 * theta);
				double wpr = -2.0 * sin_t_2 * sin_t_2;
				double sin_t = Math.Sin(theta);
				double wr = 1.0, wi = 0.0, wtemp;
      
				for (int m = 0; m < mmax ; m += 2) 
				{
					for (int i = m; i < n; i += istep) 
					{
						int j = i + mmax;
						float tempr = (float) (wr * data[j] - wi * data[j+1]);
						float tempi = (float) (wr * data[j+1] + wi * data[j]);

						data[j]     = data[i]   - tempr;
						data[j+1]   = data[i+1] - tempi;
						data[i]    += tempr;
						data[i+1]  += tempi;
					}

					wr = (wtemp = wr) * wpr - sin_t * wi + wr;
					wi				= wi * wpr + wtemp * sin_t + wi;
				} // end for
			} // end for
		}

		/// <summary>
		/// Swaps two float variables.
		/// </summary>
		/// <param name="a">First one.</param>
		/// <param name="b">Second one.</param>
		private static void Swap(ref float a, ref float b)
		{
			float swap = a;
			a = b;
			b = swap;
		}

	} // end of class EegMath
}
