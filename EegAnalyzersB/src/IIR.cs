/*
 * Implements per-sample IIR filters whose delay-line state changes on each Apply call, so one
 * instance must receive one signal's samples in order. Filters and Butter2Pole form one family,
 * with low-pass coefficients from Butterworth.LowPass. PoleBase with OnePole, TwoPole and FourPole
 * forms another, which NotchFilter and LoFilter create and wrap. NotchFilter picks fixed
 * coefficient tables by sample rate and mains frequency, while LoFilter computes its coefficients.
 * When inputs are rejected, arrays stay null and Valid reports false, so Apply should only be
 * called once Valid holds.
 */
using System;
using System.Runtime.InteropServices;

namespace EegAnalyzersB
{
	[ComVisibleAttribute(false)]
	public class Filters {
		private int m_indexLimit;
		/// <summary>
		/// m_coefs holds taps in the order a derived Apply indexes them; m_states is the delay
		/// line, sized once at construction.
		/// </summary>
		protected double[] m_coefs;
		protected double[] m_states;

      protected int NbrOfCoefs
      {
         get {
            // Null arrays count as 0, so the loops below skip them instead of throwing.
            if( m_coefs != null) return m_coefs.Length; else return 0;
         }
      }

      protected int NbrOfStates
      {
         get {
            if( m_states != null) return m_states.Length; else return 0;
         }
      }

      public bool Valid
      {
         // Both arrays must exist; Butter2Pole leaves m_coefs null when its cutoff is rejected.
         get { return (m_coefs != null && m_states != null); }
      }

      /// <summary>
      /// Construct a Filter object with the given coefficients and nbrOfStates.
      /// </summary>
      /// <param name="coefs"></param>
      /// <param name="nbrOfStates"></param>
      public Filters(double[] coefs, int nbrOfStates)
      {
         // The array is copied element by element, so later changes to the caller's array do not
         // reach this filter; null leaves m_coefs null.
         if (coefs != null)
         {
            int len = coefs.Length;
            m_coefs = new double[len];
            for(int ii=0;ii<len;++ii)
            {
               m_coefs[ii] = coefs[ii];
            }
         }
         // A state count of zero or less leaves m_states null and Valid false.
         if(nbrOfStates > 0)
         {
            m_states = new double[nbrOfStates];
            for(int ii=0;ii<nbrOfStates;++ii)
            {
               m_states[ii] = 0.0;
            }
         }

         // by default, use all
         m_indexLimit = (NbrOfCoefs >> 1);
      }


      /// <summary>
      /// Override this function in derived classes.  This is what marries
      /// a generic Poles class with specific filter functionality
      /// </summary>
      public virtual void Deblock() {}

      /// <summary>
      /// Override this function in derived classes
      /// </summary>
      public virtual double Apply(double val)
      {
         return val;
      }

      /// <summary>
      /// A simple copy ctor
      /// </summary>
      /// <param name="f"></param>
      public Filters(Filters f)
      {
         // This object's arrays start null, so both counts are 0 here. Arrays are allocated at f's
         // sizes, or stay null when f has none, and then filled by value. The copy shares no array
         // with f and resumes from f's current state.
         if(NbrOfStates != f.NbrOfStates)
         {
            m_states = null;
            if(f.NbrOfStates > 0)
            {
               m_states = new double[f.NbrOfStates];
            }
         }
         if(NbrOfCoefs != f.NbrOfCoefs)
         {
            m_indexLimit = (f.NbrOfCoefs >> 1);
            m_coefs = null;
            if(f.NbrOfCoefs > 0)
            {
               m_coefs = new double[f.NbrOfCoefs];
            }
         }

         if(m_states != null)
         {
            for(int ii=0;ii<NbrOfStates;++ii)
            {
               m_states[ii] = f.m_states[ii];
            }
         }

         if(m_coefs != null)
         {
            for(int ii=0;ii<NbrOfCoefs;++ii)
            {
               m_coefs[ii] = f.m_coefs[ii];
            }
         }
      }

      /// <summary>
      /// Initialize filter states with zeros
      /// </summary>
      public void Init()
      {
         // Clears the delay line so the next Apply behaves as if all earlier inputs were zero;
         // coefficients are kept.
         for(int ii=0;ii<NbrOfStates;++ii)
         {
            this.m_states[ii] = 0.0;
         }
      }

      public double[] Coefs
      {
         set
         {
            // Stores the array itself rather than a copy, unlike the constructor; a null value
            // throws when Length is read.
            m_coefs = value;
            m_indexLimit = (m_coefs.Length >> 1);
         }
      }
	}

	/// <summary>
	/// Calculate IIR Butterworth filter coefficients using the given cutoff and sample rates
	/// </summary>
	[ComVisibleAttribute(false)]
	public class ButterworthCoefficients
	{
		/// <summary>
		/// Filled by Butterworth.LowPass: a1 and a2 are the feedback weights, already divided by
		/// p1, and gain scales the input.
		/// </summary>
		public double gain;
		public double a1;
		public double a2;

		public ButterworthCoefficients() {}
	}
	[ComVisibleAttribute(false)]
	public class Butterworth
	{
		private double m_lambdaSq;

		public Butterworth()
		{
			// to eliminate a Lambda input parameter, we assume butterworth needs Math.Tan(_LAMBDA) == 1
			double _LAMBDA = (3.0*Math.PI/4.0);
			
			// Store some constants).  Assume _LAMBDA = (3.0pi/4.0), or nearly 90% the Nyquist frequency
			double tan_lam = Math.Sin(_LAMBDA);
			double cos_lam = 1.0 - Math.Cos(_LAMBDA);
			// m_lambdaSq = (sin λ / (1 − cos λ))² with λ = 3π/4: 0.7071 / 1.7071 ≈ 0.4142, squared
			// ≈ 0.1716. It is the same for every instance and is the only field LowPass reads.
			m_lambdaSq = tan_lam * tan_lam / (cos_lam * cos_lam);
		}

		/// <summary>
		/// given a specified cutoff frequency, sample rate, and butterworth coefficient structure, calculate
		/// a1, a2, and gain coefficients for our filter
		/// </summary>
		/// <param name="cutoff"></param>
		/// <param name="sampleRate"></param>
		/// <param name="coefs"></param>
		/// <returns></returns>
		public bool LowPass(double cutoff, double sampleRate, ButterworthCoefficients coefs)
		{

			// Cutoffs at or above half the sample rate are rejected and coefs is left as it was,
			// e.g. 128 Hz at 256 Hz returns false.
			if( cutoff/sampleRate >= 0.5 ) return false;

			// Do some computations
			double theta = Math.PI * (0.50 - (cutoff / sampleRate) );

			// Worked case, cutoff 32 Hz at 256 Hz: theta = 0.375π, so sin 2θ ≈ 0.7071 and cos 2θ ≈
			// −0.7071; p1 ≈ 1.7071 + 0.1716·0.2929 ≈ 1.7574, and after dividing, a1 ≈ −0.9428 and
			// a2 ≈ 0.3333.
			double p1 = 1 + Math.Sin(2.0 * theta);
			p1 += m_lambdaSq * (1 - Math.Sin(2.0 * theta));

			double a1 = 2.0 * Math.Cos(2.0 * theta);
			a1 += m_lambdaSq * (2.0 * Math.Cos(2.0 * theta));

			double a2 = 1 - Math.Sin(2.0 * theta);
			a2 += m_lambdaSq * (1.0 + Math.Sin(2.0 * theta));

			// And a little more
			a1 /= p1;
			a2 /= p1;

			coefs.a1 = a1;
			coefs.a2 = a2;
			// Butter2Pole.Apply's feed-forward weights are 1, 2, 1 and sum to 4, so dividing by 4
			// passes a constant input through unchanged; in the worked case gain ≈ (1 − 0.9428 +
			// 0.3333) / 4 ≈ 0.0976.
			coefs.gain = (1+a1+a2)/4.0;

			return true;
		}

	}

	/// <summary>
	/// Summary description for Butter2Pole.
	/// </summary>
	[ComVisibleAttribute(false)]
	public class Butter2Pole : Filters
	{
		private ButterworthCoefficients coefs = new ButterworthCoefficients();
		/// <summary>
		/// The base allocates two zeroed states and no coefficients.
		/// </summary>
		public Butter2Pole(double sampleRate, double freq): base(null, 2)
		{
			// A non-positive freq, or a cutoff that LowPass rejects, returns with m_coefs null, so
			// Valid stays false and Apply must not be called.
			if( freq > 0.0 )
			{
				Butterworth bw = new Butterworth();
				if( !bw.LowPass(freq, sampleRate, coefs) ) return;

				// Ordered as Apply reads them: a2 weighs m_states[0], the older value, and a1
				// weighs m_states[1], the newer one.
				double[] bwCoefs = {coefs.gain, coefs.a2, coefs.a1};
				Coefs = bwCoefs;

				Init();
			}
		}

		public override double Apply(double val)
		{
			// Direct form II: tmp0 is the new internal value w[n] = gain·x − a2·w[n−2] −
			// a1·w[n−1].
			double tmp0 = m_coefs[0] * val - m_coefs[1] * m_states[0] - m_coefs[2] * m_states[1];
			// The output is w[n] + 2·w[n−1] + w[n−2].
			double result = tmp0 + m_states[0] + 2.0 * m_states[1];
			// Shifting the delay line keeps m_states[1] holding the newest internal value for the
			// next call.
			m_states[0] = m_states[1];
			m_states[1] = tmp0;
			return result;
		}
	}


	/// <summary>
	/// Base Class of Poles, such as OnePole, TwoPole, etc.
	/// </summary>
	[ComVisibleAttribute(false)]
	public class PoleBase
	{
		/// <summary>
		/// Iir_coefs is held by reference and may be a shared static notch table; the Apply methods
		/// only read it. Iir_states is this instance's own delay line.
		/// </summary>
		protected double[] Iir_coefs;
		protected double[] Iir_states;

		public PoleBase(int nPoles, double[] coefs)
		{
			// A negative count leaves both arrays null, so NPoles is −1 and Valid is false.
			if( nPoles < 0 ) return;

			Iir_coefs = coefs;
			Iir_states = new double[nPoles];

			InitFilt();
		}

		public virtual double Apply(double val)
		{
			return val;	// dummy function.
		}

		public void InitFilt()
		{
			for(int i = 0; i < NPoles; i++)
			{
				Iir_states[i] = 0.0;
			}
		}

		/// <summary>
		/// determine whether this object is properly instantiated
		/// </summary>
		public bool Valid
		{
			// Needs coefficients and a state array; LoFilter passes null coefficients for any pole
			// count other than 1.
			get {return (Iir_coefs != null) && (NPoles != -1);}
		}
		public int NPoles
		{
			get
			{
				// −1 marks a missing state array, distinct from a zero-length one.
				if (Iir_states == null) return -1;
				else return Iir_states.Length;
			}
		}

	}

	/// <summary>
	/// Summary description for FourPole.
	/// </summary>
	[ComVisibleAttribute(false)]
	public class FourPole:PoleBase
	{
		/// <summary>
		/// Reads nine coefficients: [0] scales the input, [1]–[4] drive the first second-order
		/// section and [5]–[8] the second.
		/// </summary>
		public FourPole(double[] coef):base(4, coef)
		{
		}

		public override double Apply(double val)
		{
			// In each section the first two weights are feedback on the older and newer state, and
			// the next two are feed-forward on the same pair, added to the new value with weight
			// 1.
			double tmp0 = Iir_coefs[0]*val - Iir_coefs[1]*Iir_states[0] - Iir_coefs[2]*Iir_states[1];
			double result = tmp0 + Iir_coefs[3]*Iir_states[0] + Iir_coefs[4]*Iir_states[1];
			Iir_states[0] = Iir_states[1];
			Iir_states[1] = tmp0;

			// The second section filters the first section's output, using states 2 and 3.
			tmp0 = result - Iir_coefs[5]*Iir_states[2] - Iir_coefs[6]*Iir_states[3];
			result = tmp0 + Iir_coefs[7]*Iir_states[2] + Iir_coefs[8]*Iir_states[3];
			Iir_states[2] = Iir_states[3];
			Iir_states[3] = tmp0;
			
			return result;
		}
	}
	/// <summary>
	/// Summary description for TwoPole.
	/// </summary>
	[ComVisibleAttribute(false)]
	public class TwoPole:PoleBase
	{
		/// <summary>
		/// Reads only entries 0 to 4, so given a nine-entry notch table it runs the first section
		/// and ignores the second half.
		/// </summary>
		public TwoPole(double[] coef):base(2, coef)
		{
		}

		public override double Apply(double val)
		{
			double tmp0 = Iir_coefs[0]*val - Iir_coefs[1]*Iir_states[0] - Iir_coefs[2]*Iir_states[1];
			double result = tmp0 + Iir_coefs[3]*Iir_states[0] + Iir_coefs[4]*Iir_states[1];
			Iir_states[0] = Iir_states[1];
			Iir_states[1] = tmp0;
			
			return result;
		}
	}

	/// <summary>
	/// Summary description for OnePole.
	/// </summary>
	[ComVisibleAttribute(false)]
	public class OnePole:PoleBase
	{
		/// <summary>
		/// Two states, though the recursion uses one: Iir_states[1] keeps the last input for
		/// Deblock.
		/// </summary>
		public OnePole(double[] coef):base(2, coef)
		{
		}

		public override double Apply(double val)
		{
			// Internal value s[n] = c0·x + c1·s[n−1], with output s[n] − s[n−1], so a steady input
			// settles to an output of 0.
			double tmp3 = Iir_coefs[0]*val+Iir_coefs[1]*Iir_states[0];
			double result = tmp3-Iir_states[0];
			Iir_states[0]=tmp3;

			Iir_states[1] = val;
			
			return result;
		}

		public void Deblock()
		{
			double tmp0 = Iir_coefs[0]*Iir_states[1];
			// Sets the state to the fixed point s = c0·x / (1 − c1), with x the last input, so if
			// that value keeps arriving the next output is already 0 rather than a decaying
			// transient.
			Iir_states[0] = tmp0/(1.0 - Iir_coefs[1]);
		}
	}

	/// <summary>
	/// Notch filter applicable to eeg signals, built on a PoleBase filter
	/// </summary>
	[ComVisibleAttribute(false)]
	public class NotchFilter
	{

		protected int sampleRate;
		protected double[] coef;
		/// <summary>
		/// coef and pole stay null when the rate or notch frequency is not supported.
		/// </summary>
		protected PoleBase pole;


		private void Construct(int sampRate, int notchFreq, int npoles)
		{

			// Rates outside the supported list return at once, leaving Valid false.
			if( !sampleRateIsValid(sampRate) ) return;

			sampleRate = sampRate;

			/// Do for both 50 Hz and 60 Hz noise
			if( notchFreq == 50 || notchFreq == 60)
			{
				/// go through list of known notch filter coefs
				/// depending on sample Rate and notch width
				switch(sampleRate)
				{
					// Reached only for notchFreq 50 or 60; any other value leaves coef and pole
					// null. Every rate sampleRateIsValid accepts has a case here, and rates must
					// match exactly, so 255 is rejected rather than rounded.
					case 1024:
						coef = notchFreq == 50 ? notch256_50q : notch256_60q;
						break;
					case 750:
						coef = notchFreq == 50 ? notch750_50 : notch750_60;
						break;
					case 500:
						coef = notchFreq == 50 ? notch500_50 : notch500_60;
						break;
					case 420:
						coef = notchFreq == 50 ? notch420_50 : notch420_60;
						break;
					case 400:
						coef = notchFreq == 50 ? notch400_50 : notch400_60;
						break;
					case 360:
						coef = notchFreq == 50 ? notch360_50 : notch360_60;
						break;
					case 350:
						coef = notchFreq == 50 ? notch350_50 : notch350_60;
						break;
					case 300:
						coef = notchFreq == 50 ? notch300_50 : notch300_60;
						break;
					case 256:
						coef = notchFreq == 50 ? notch256_50m : notch256_60m;
						break;
					case 250:
						coef = notchFreq == 50 ? notch250_50 : notch250_60;
						break;
					case 200:
						coef = notchFreq == 50 ? notch200_50 : notch200_60;
						break;
					case 128:
						coef = notchFreq == 50 ? notch128_50 : notch128_60;
						break;
					case 125:
						coef = notchFreq == 50 ? notch125_50 : notch125_60;
						break;
				}


				/// instantiate the pole filter
				switch(npoles)
				{
					// One pole uses the first two table entries and two poles the first five.
					// Every other value, including 3, 0 or negatives, builds FourPole on all nine.
					case 1:
						pole = new OnePole(coef);
						break;
					case 2:
						pole = new TwoPole(coef);
						break;
					case 3:	// no 3 pole as of yet
					case 4:
					default:
						pole = new FourPole(coef);
						break;
				}
			}
		}

		/// <summary>
		/// Defaults to four poles.
		/// </summary>
		public NotchFilter(int sampRate, int notchFreq)
		{
			Construct(sampRate, notchFreq, 4);
		}
		public NotchFilter(int sampRate, int notchFreq, int npoles)
		{
			Construct(sampRate, notchFreq, npoles);
		}

		public PoleBase Pole
		{
			get
			{
				return pole;
			}
		}

		/// <summary>
		/// determine if filter validly constructed
		/// </summary>
		public bool Valid
		{
			get {return coef != null && pole != null;}
		}

		/// <summary>
		/// apply the notch filter to the given value
		/// </summary>
		/// <param name="val"></param>
		/// <returns></returns>
		public double Apply(double val)
		{
			// Call only when Valid holds; each call advances the pole's state.
			return Pole.Apply(val);
		}

		/// <summary>
		/// validate prarmeter list
		/// </summary>
		/// <param name="sampleRate"></param>
		/// <returns></returns>
		private static bool sampleRateIsValid(int sampleRate)
		{
			// Must list exactly the rates that the switch in Construct handles.
			return (sampleRate == 1024 ||
					sampleRate == 750 ||
					sampleRate == 500 ||
					sampleRate == 420 ||
					sampleRate == 400 ||
					sampleRate == 360 ||
					sampleRate == 350 ||
					sampleRate == 300 ||
					sampleRate == 256 ||
					sampleRate == 250 ||
					sampleRate == 200 ||
					sampleRate == 128 ||
					sampleRate == 125 );
		}

		/// <summary>
		/// notch filter coefficient list.  Use class name for
		/// clarity
		/// </summary>
		protected static double[] notch256_50q = {0.974303352666362, 0.975348252865693, -1.890876770281147,1.000,
			-1.9069350986007216, 0.973259683675811, -1.873361994681099, 1.000, -1.906935201873322};
		/// <summary>
		/// Each table holds nine entries in the order FourPole.Apply reads them. The arrays are
		/// static and shared by every filter at that rate, and Apply only reads them.
		/// </summary>
		protected static double[] notch256_60q = {0.974303352666409, 0.97516095271305, -1.852064183971423,1.000,
			-1.866301828885082, 0.973446618649783, -1.831965405833219, 1.000, -1.866301828885082};
		protected static double[] notch256_50m = {0.901095853526531, 0.899351205749528, -0.546586987182197,1.000,
			-0.6756102924831248, 0.902870615843456, -0.734500415928166, 1.000, -0.6756102924831248};
		protected static double[] notch256_60m = {0.901095853526531, 0.900625092949689, -0.087634153014456,1.000,
			-0.1965668839302826, 0.901593552468332, -0.285094566775478, 1.000, -0.1965668839302826};

		protected static double[] notch128_50 = {0.81203024, 0.79021582, 1.2643631, 1.000, 1.5629373, 
			0.83484894, 1.539867, 1.000, 1.5629373};
		protected static double[] notch128_60 = {0.6366290540229794, 0.771601321377972, 1.668040710013827, 1.000, 2.000, 0.525267225753166, 
			1.436106304226065, 1.000, 2.000};

		protected static double[] notch420_50 = {0.93857128, 0.93653562, -1.3778017, 1.000, -1.4675815, 0.94061519, 
			-1.4644381, 1.000, -1.4675815};
		protected static double[] notch420_60 = {0.93857128, 0.93706586, -1.1597047, 1.000, -1.2482365, 0.94008293, 
			-1.2577334, 1.000, -1.2482365};
		protected static double[] notch400_50 = {0.93560059, 0.93352479, -1.3216707, 1.000, -1.4157853, 0.93768562, 
			-1.4157852, 1.000, -1.4157853};
		protected static double[] notch400_60 = {0.93560059, 0.93409339, -1.0847162, 1.000, -1.176877, 0.93711482, 
			-1.1908046, 1.000, -1.176877};
		protected static double[] notch360_50 = {0.92870524, 0.92657093, -1.1837483, 1.000, -1.2873395, 0.93085145, 
			-1.2958742, 1.000, -1.2873395};
		protected static double[] notch360_60 = {0.92870524, 0.92723801, -0.90184128, 1.000, -1.0013723,0.93018177,
			-1.0269626, 1.000, -1.0013723};
		protected static double[] notch350_50 = {0.92674442, 0.92460306, -1.1426794, 1.000, -1.2487902, 0.92889854, 
			-1.2600649, 1.000, -1.2487902};
		protected static double[] notch350_60 = {0.92674442, 0.92530091, -0.84778934, 1.000, -0.94911342, 0.92819798, 
			-0.97835958, 1.000, -0.94911342};
		protected static double[] notch300_50 = {0.91506539, 0.91298318, -0.88287492, 1.000, -1.0019772, 0.91716666, 
			-1.0323563, 1.000, -1.0019772};
		protected static double[] notch300_60 = {0.91506539, 0.91389663, -0.51054489, 1.000, -0.61925595, 0.91624994, 
			-0.67313308, 1.000, -0.61925595};
		protected static double[] notch200_50 = {0.87532084, 0.87535562, 0.12520118, 1.000, 0.000, 0.87535562, 
			-0.12520118, 1.000, 0.000};
		protected static double[] notch200_60 = {0.87532084, 0.87281154, 0.45980631, 1.000, 0.62078907,
			0.87790711, 0.69952843, 1.000, 0.62078907};

		protected static double[] notch750_50 = {0.96512167, 0.96375366, -1.7797976, 1.000, -1.8276681, 0.96649201,
			-1.8106806, 1.000, -1.8276681};
		protected static double[] notch750_60 = {0.96512167, 0.96401425, -1.7042808, 1.000, -1.753167, 0.96623074,
			-1.739839, 1.000, -1.753167};
		protected static double[] notch500_50 = {0.94814071, 0.94628761, -1.5441055, 1.000, -1.6191845, 0.94999935,
			-1.6081148, 1.000, -1.6191845};
		protected static double[] notch500_60 = {0.94814071, 0.94670766, -1.3835908, 1.000, -1.4589739, 0.94957784,
			-1.4567324, 1.000, -1.4589739};
		protected static double[] notch250_50 = {0.89895889, 0.89730691, -0.49002512, 1.000, -0.61979489, 0.90064309,
			-0.68376793, 1.000, -0.61979489};
		protected static double[] notch250_60 = {0.89895889, 0.89865061, -0.0181192, 1.000, -0.12593884,0.89929641,
			-0.22038896, 1.000, -0.12593884};

		protected static double[] notch125_50 = {0.80797063, 0.78213912, 1.3286682, 1.000, 1.6366066, 0.83509812, 
			1.5998099, 1.000, 1.6366066};
		protected static double[] notch125_60 = {0.69603421, 0.59740488, 1.5368183, 1.000, 2.000, 0.81094701, 
			1.7422612, 1.000, 2.000};
	}

	/// <summary>
	/// Summary description for LoFilter.
	/// </summary>
	[ComVisibleAttribute(false)]
	public class LoFilter
	{

		protected double sampleRate;
		protected PoleBase pole;


		private static double[] CreateCoefs(double sampleRate, double freq, int nPoles)
		{
			// A zero rate, frequency or pole count gives null coefficients.
			if (sampleRate == 0.0 || freq == 0.0 || nPoles == 0)
				return null;

			double[] coefs = null;

			switch (nPoles)
			{
				case 1:
				{
					// Worked case, 100 Hz at 600 Hz: arg = π/3 and cos = 0.5, so 2(1 − cos) = 1
					// and dum = 10^−0.3 ≈ 0.5012. Then gamma ≈ 2.0024 / 1.0048 ≈ 1.9929, coefs_0 ≈
					// 1.9929 − 1.7238 ≈ 0.2691 and coefs_2 ≈ 0.6346.
					double arg = (2 * Math.PI) * freq / sampleRate;
					double dum = -0.3 - Math.Log10(2.0 * (1 - Math.Cos(arg)));
					dum = Math.Pow(10.0, dum);

					double gamma = (4.0 * dum * Math.Cos(arg) + 1.0) / (4.0 * dum - 1.0);
					double coefs_0 = (gamma - Math.Sqrt(gamma * gamma - 1.0));
					double coefs_2 = (1.0 + coefs_0) / 2.0;
					// Order matches OnePole.Apply: entry 0 scales the input and entry 1 weighs the
					// previous state.
					coefs = new double[] {coefs_2, coefs_0};
				}
					break;
				// Pole counts 2 to 4 return null.
				case 2:
					break;
				case 3:
					break;
				case 4:
					break;
			}
			return coefs;
		}
		private void Construct(double sampRate, double freq, int nPoles)
		{
			double[] coefs = null;
			// Every branch builds a pole even when coefs is null, so check Pole.Valid; only nPoles
			// 1 gets coefficients.
			switch(nPoles)
			{
				case 1:
					coefs = CreateCoefs(sampRate, freq, nPoles);
					pole = new OnePole(coefs);
					break;
				case 2:
					coefs = CreateCoefs(sampRate, freq, nPoles);
					pole = new TwoPole(coefs);
					break;
				// Any count other than 1 or 2, including 0 and negatives, makes a four-pole
				// object.
				default:
					coefs = CreateCoefs(sampRate, freq, nPoles);
					pole = new FourPole(coefs);
					break;
			}
		}

		public LoFilter(double sampRate, double freq)
		{
			// Defaults to one pole, the only count with computed coefficients.
			Construct(sampRate, freq, 1);
		}
		public LoFilter(double sampRate, double freq, int npoles)
		{
			Construct(sampRate, freq, npoles);
		}

		public PoleBase Pole
		{
			get
			{
				return pole;
			}
		}

		/// <summary>
		/// apply the low pass filter to the given value
		/// </summary>
		/// <param name="val"></param>
		/// <returns></returns>
		public double Apply(double val)
		{
			// LoFilter has no Valid of its own; Pole.Valid must be true before calling this.
			return Pole.Apply(val);
		}
	}
}
