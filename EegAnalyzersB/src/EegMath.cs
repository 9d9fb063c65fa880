using System;

namespace EegAnalyzersB
{
	/// <summary>
	/// Static FFT and power-spectrum helpers that work in place on float or double arrays; every
	/// length they take must be a power of two, and nothing checks this.
	/// </summary>
	[System.Runtime.InteropServices.ComVisible(false)]
	public class EegMath
	{
		/*						===========================
         * 						SUPPORTING FFT ROUTINES
		*						===========================
		*/

		//---------------------------------------------------------------------
		//		FFT routines for Float values.
		//   
		// Real input and real symmetric output
		// Real input is expected in data[0...n-1], with data[n] replaced by data[1].	 
        /// <summary>
        /// Calculates a Fourier Transform for the specified data
        /// </summary>
        /// <param name="data">the input spectral data(Volts or divided by 1e5)</param>
        /// <param name="sign"></param>
        public static void RealFT(float[] data, int sign) 
		{
			int i,i1,i3; 
			float c15,c22,h1r,h1i,h2r,h2i;
			double wr,wi,wpr,wpi,wtemp,theta; 
			int n = data.Length;
			
			c15=0.5F;
			// Angle step is 2*pi/n for n real points, e.g. n = 8 gives pi/4.
			theta=3.141592653589793/(n>>1); 
			// Only sign == 1 runs forward (complex FFT first, then unpack); any other value packs
			// first and ends with the inverse complex FFT.
			if (sign == 1) 
			{
				c22 = -0.5F;
				FFT(data,1);
			} 
			else 
			{
				c22=0.5F;
				theta = -theta;
			}

			// wpr = -2*sin^2(theta/2) = cos(theta) - 1, so the rotation can be stepped by
			// recurrence without calling sin/cos for every bin; wr starts at cos(theta).
			wtemp=System.Math.Sin(0.5*theta);
			wpr = -2.0*wtemp*wtemp;
			wpi=System.Math.Sin(theta); 
			wr=1.0+wpr; 
			wi=wpi;

			// Bins i1 and i3 = n - i1 are paired from both ends, so the loop only needs to reach
			// n/4.
			for (i=1;i<n/4;i++) 
			{		/* Case i=0 separated for efficiency. */
				i1 = i<<1; 
				i3 = n-i1; 

				h1r=c15*(data[i1]+data[i3]); 
				h1i=c15*(data[i1+1]-data[i3+1]);
				h2r = -c22*(data[i1+1]+data[i3+1]); 
				h2i=c22*(data[i1]-data[i3]);
			
				data[i1]=(float)(h1r+wr*h2r-wi*h2i); 
				data[i1+1]=(float)(h1i+wr*h2i+wi*h2r);
				data[i3]=(float)(h1r-wr*h2r+wi*h2i); 
				data[i3+1]=(float)(-h1i+wr*h2i+wi*h2r);
			
				wtemp=wr;
				// Advances (wr, wi) by one angle step using the cos-1 form, which keeps rounding
				// drift small.
				wr=wtemp*wpr-wi*wpi+wr; 
				wi=wi*wpr+wtemp*wpi+wi;
			}

			if (sign == 1) 
			{
				// The packed output keeps the DC term in data[0] and the Nyquist term in data[1].
				float h0 = data[0];
				data[0] = h0+data[1]; 
				data[1] = h0-data[1];
			} 
			else 
			{
				float h0=data[0];
				// Halving here plus the unscaled complex FFT leaves the inverse result equal to
				// the input times n/2.
				data[0] = c15*(h0+data[1]); 
				data[1] = c15*(h0-data[1]);
				FFT(data,-1);
			}
		}

		//---------------------------------------------------------------------
		//		FFT routines for Double values.
		//---------------------------------------------------------------------
		// Real input and real symmetric output
		// Real input is expected in data[0...n-1], with data[n] replaced by data[1].
		//
        /// <summary>
        /// Calculates a Fourier Transform for the specified data
        /// </summary>
        /// <param name="data">the input spectral data(Volts or divided by 1e5)</param>
        /// <param name="sign"></param>
        public static void RealFT(double[] data, int sign) 
		{
			// Same algorithm as the float overload, with all arithmetic kept in double.
			int i,i1,i3; 
			double c15,c22,h1r,h1i,h2r,h2i;
			double wr,wi,wpr,wpi,wtemp,theta; 
			int n = data.Length; 

			c15=0.5; 
			theta=3.141592653589793/(n>>1); 
			if (sign == 1) 
			{
				c22 = -0.5;
				FFT(data,1);
			} 
			else 
			{
				c22=0.5;
				theta = -theta;
			}

			wtemp=System.Math.Sin(0.5*theta);
			wpr = -2.0*wtemp*wtemp;
			wpi=System.Math.Sin(theta); 
			wr=1.0+wpr; 
			wi=wpi;

			for (i=1;i<n/4;i++) 
			{		/* Case i=0 separated for efficiency. */
				i1 = i<<1; 
				i3 = n-i1; 

				h1r=c15*(data[i1]+data[i3]); 
				h1i=c15*(data[i1+1]-data[i3+1]);
				h2r = -c22*(data[i1+1]+data[i3+1]); 
				h2i=c22*(data[i1]-data[i3]);
			
				data[i1]=h1r+wr*h2r-wi*h2i; 
				data[i1+1]=h1i+wr*h2i+wi*h2r;
				data[i3]=h1r-wr*h2r+wi*h2i; 
				data[i3+1]=-h1i+wr*h2i+wi*h2r;
			
				wtemp=wr;
				wr=wtemp*wpr-wi*wpi+wr; 
				wi=wi*wpr+wtemp*wpi+wi;
			}

			if (sign == 1) 
			{
				double h0 = data[0];
				data[0] = h0+data[1]; 
				data[1] = h0-data[1];
			} 
			else 
			{
				double h0=data[0];
				data[0] = c15*(h0+data[1]); 
				data[1] = c15*(h0-data[1]);
				FFT(data,-1);
			}
		}
		//----------------------------------------------------------------------

        /// <summary>
        /// Calculates a Power Spectrum for the specified data
        /// </summary>
        /// <param name="data">
        /// the input spectral data(Volts or divided by 1e5)
        /// it will be Power Spectrum data(divided by 1e5)
        /// </param>
        public static void PowerSpectrum(float[] data) 
		{
			// perform a FFT
			RealFT(data, 1);
            // After RealFT, data[0] holds DC, data[1] holds Nyquist and data[2k], data[2k+1] hold
            // the real and imaginary parts of bin k; powers overwrite data[0..half] in place.
            int n = data.Length;

			// calculate the power spectrum
			int half = n / 2;
			// half*half is computed in int before the conversion to float, so it is exact only
			// while half <= 46340.
			float halfSquared = half * half;
			float v = data[0];
			// DC and Nyquist are divided by 4*half^2; the other bins are doubled to fold in their
			// negative frequencies. Example: n = 8 gives half = 4, so bin k becomes (re^2 + im^2)
			// * 2 / 16.
			data[0] = v * v / halfSquared / 4;
			v = data[1];
			float nyquist = v * v / halfSquared / 4;
			for (int i = 1; i < half; i++) 
			{
				float re = data[i * 2];
				float im = data[i * 2 + 1];
				data[i] = (re * re + im * im) * 2 / halfSquared;
			}
			data[half] = nyquist;
		}

		//=======================================================================
		// FFT routines
		//=======================================================================
		public static void FFT(float[] data, int isign)
		{
			// - Replaces data[0...2*N-1] by its discrete Fourier transform, if
			//    isign is input as 1.
			// - data is a float array of length 2*N, containing a complex array in a 
			//   real format (data[0] = real, data[1] = imaginary data[3] = real, etc.)
			// - N MUST be an integer power of two. This is not checked for! 
			// - if isign is input as -1, replaces data by its inverse discrete 
			//   Fourier transform.
			// - Does NOT perform scaling - inverse will not be a true inverse!
			// - Output as no redundant negative frequecies, complex output in 
			//   format :- Re(0), Re(N/2), Re(1), Im(1), Re(2), Im(2) ....
			// - n = length of data = 2 * N

			int n = data.Length;
			// data.Length must be 2*N with N a power of two. Each complex value takes two slots,
			// so every index steps by 2.
			int i, m, mMax, step;
			int j = 0;

			// bit reversal.
			for (i = 0; i < n; i += 2)
			{
				// Swapping only when j > i exchanges each bit-reversed pair exactly once.
				if (j > i)
				{
					Swap(ref data[j], ref data[i]);
					Swap(ref data[j + 1], ref data[i + 1]);
				}
				m = n >> 1;
				// This is a reversed-binary increment: leading set bits are cleared until a zero
				// bit is found and set.
				while (m >= 2 && j >= m)
				{
					j -= m;
					m = m >> 1;
				}
				j += m;
			}

			// Danielson-Lanczos algorithm
			double rpi = (2 * Math.PI);
			// mMax is the sub-transform length in array slots and doubles on each pass. Example: n
			// = 8 runs passes with mMax = 2 and mMax = 4.
			mMax = 2;
			while (n > mMax)
			{
				step = mMax << 1;
				// The sign of isign sets the direction of rotation, which separates the forward
				// transform from the inverse.
				double th = isign * (rpi / (mMax));
				double wpr = -2.0 * Math.Sin(0.5 * th) * Math.Sin(0.5 * th);
				double wpi = Math.Sin(th);
				double wr = 1.0;
				double wi = 0.0;
				double wtemp;
				for (m = 0; m < mMax; m += 2 )
				{
					for (i = m; i < n; i += step)
					{
						j = i + mMax;
						// Twiddle factors are kept in double; only the butterfly results are
						// rounded back to float.
						float tempR = (float)(wr * data[j] - wi * data[j + 1]);
						float tempI = (float)(wr * data[j + 1] + wi * data[j]);
						data[j] = data[i] - tempR;
						data[j + 1] = data[i + 1] - tempI;
						data[i] = data[i] + tempR;
						data[i+1] = data[i + 1] + tempI;
					}
                    wtemp = wr;
					wr = wtemp * wpr - wi * wpi + wr;
					wi = wi * wpr + wtemp * wpi + wi;
				}
				mMax = step;
			}
		}

		/// <summary>
		/// Double-precision twin of the float FFT, using the same layout and preconditions.
		/// </summary>
		public static void FFT(double[] data, int isign)
		{
			// - Replaces data[0...2*N-1] by its discrete Fourier transform, if
			//    isign is input as 1.
			// - data is a double array of length 2*N, containing a complex array in a 
			//   real format (data[0] = real, data[1] = imaginary data[3] = real, etc.)
			// - N MUST be an integer power of two. This is not checked for! 
			// - if isign is input as -1, replaces data by its inverse discrete 
			//   Fourier transform.
			// - Does NOT perform scaling - inverse will not be a true inverse!
			// - Output as no redundant negative frequecies, complex output in 
			//   format :- Re(0), Re(N/2), Re(1), Im(1), Re(2), Im(2) ....
			// - n = length of data = 2 * N

			int n = data.Length;
			int i, m, mMax, step;
			int j = 0;

			// bit reversal.
			for (i = 0; i < n; i += 2)
			{
				if (j > i)
				{
					Swap(ref data[j], ref data[i]);
					Swap(ref data[j + 1], ref data[i + 1]);
				}
				m = n >> 1;
				while (m >= 2 && j >= m)
				{
					j -= m;
					m = m >> 1;
				}
				j += m;
			}

			// Danielson-Lanczos algorithm
			double rpi = (2 * Math.PI);
			mMax = 2;
			while (n > mMax)
			{
				step = mMax << 1;
				double th = isign * (rpi / (mMax));
				double wpr = -2.0 * Math.Sin(0.5 * th) * Math.Sin(0.5 * th);
				double wpi = Math.Sin(th);
				double wr = 1.0;
				double wi = 0.0;
				double wtemp;
				for (m = 0; m < mMax; m += 2 )
				{
					for (i = m; i < n; i += step)
					{
						j = i + mMax;
						double tempR = wr * data[j] - wi * data[j + 1];
						double tempI = wr * data[j + 1] + wi * data[j];
						data[j] = data[i] - tempR;
						data[j + 1] = data[i + 1] - tempI;
						data[i] = data[i] + tempR;
						data[i+1] = data[i + 1] + tempI;
					}
                    wtemp = wr;
					wr = wtemp * wpr - wi * wpi + wr;
					wi = wi * wpr + wtemp * wpi + wi;
				}
				mMax = step;
			}
		}
		//======================================================================
		// End FFT
		//======================================================================

		//
		//	Swap routines
		//
		//----------------------------------------------------------------------
		// Swap two values.
		private static void Swap(ref float a, ref float b)
		{
			float tmp = a;
			a = b;
			b = tmp;
		}
		//---------------------------------------------------------------------
		private static void Swap(ref double a, ref double b)
		{
			double tmp = a;
			a = b;
			b = tmp;
		}
		//---------------------------------------------------------------------
	}
}
