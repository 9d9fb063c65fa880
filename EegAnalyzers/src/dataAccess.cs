/*
 * Builds and runs per-sample IIR filters for EEG signals: a two-pole low-pass from a Butterworth
 * design, notch filters from fixed coefficient tables, and a one-pole filter whose coefficients
 * are computed from a corner frequency. Butterworth.LowPass fills a ButterworthCoefficients
 * object, which Butter2Pole packs into the Filters base. NotchFilter and LoFilter instead pick or
 * compute a coefficient array and hand it to a PoleBase subclass chosen by pole count. Each Apply
 * call consumes one sample and updates the stored states, so samples must arrive in time order and
 * each stream needs its own instance. Valid reports whether construction produced usable
 * coefficients.
 */
using System;
using System.Runtime.InteropServices;

namespace EegAnalyzers
{
	[ComVisible(false)]
	public class ButterworthCoefficients
	{
		/// <summary>
		/// Filled by Butterworth.LowPass. a1 and a2 are the normalized feedback terms, and gain
		/// scales the input so that a constant signal passes at unity.
		/// </summary>
		public double gain, a1, a2;
		public ButterworthCoefficients()
		{
		}
	}

	[ComVisible(false)]
	public class Butterworth
	{
		private double m_lambdaSq;
		public Butterworth()
		{
			// Lambda is 3π/4, so sin λ ≈ 0.7071 and 1 − cos λ ≈ 1.7071, giving m_lambdaSq ≈
			// 0.1716. Nothing else feeds this value, so every instance holds the same constant.
			double lambda = 2.0 * Math.PI * (3.0/8.0);
			double t = Math.Sin(lambda);
			double t2 = (1.0 - Math.Cos(lambda));
			m_lambdaSq = (t * t) / (t2 * t2);
		}
		public bool LowPass(
			double cutoff,
			double sampleRate,
			ButterworthCoefficients coefs)
		{
			// Rejects cutoffs at or above half the sample rate. In that case coefs is left
			// untouched and the caller must treat false as meaning no design was produced.
			if(cutoff / sampleRate >= 0.5)
				return false;
			// Example: a cutoff of 64 at a sample rate of 256 gives omega = π/4, so sin 2ω = 1 and
			// cos 2ω = 0. That yields a = 2, b = 0 and c ≈ 0.3431, so after dividing by a, a1 = 0
			// and a2 ≈ 0.1716.
			double omega = Math.PI * (0.5 - cutoff / sampleRate);
			double a = 1.0 + Math.Sin(2.0 * omega);
			a += m_lambdaSq * (1.0 - Math.Sin(2.0 * omega));
			double b = 2.0 * Math.Cos(2.0 * omega);
			b += m_lambdaSq * (2.0 * Math.Cos(2.0 * omega));
			double c = 1.0 - Math.Sin(2.0 * omega);
			c += m_lambdaSq * (1.0 + Math.Sin(2.0 * omega));
			b /= a;
			c /= a;
			coefs.a1 = b;
			coefs.a2 = c;
			// Butter2Pole.Apply subtracts a1 and a2 in its feedback and uses a 1, 2, 1 numerator,
			// so its steady-state output is 4·gain·x/(1 + a1 + a2). This gain therefore passes a
			// constant input unchanged; the example above gives gain ≈ 0.2929.
			coefs.gain = (1.0 + b + c) / 4.0;
			return true;
		}
	}

	[ComVisible(false)]
	public class Butter2Pole : Filters
	{
		ButterworthCoefficients coefs = new ButterworthCoefficients();

		/// <summary>
		/// Starts with two zeroed states and no coefficients. A non-positive freq, or a cutoff at
		/// or above half the sample rate, returns early and leaves Valid false.
		/// </summary>
		public Butter2Pole(double sampleRate, double freq)
		: base(null, 2)
		{
			if(freq <= 0)
				return;
			Butterworth bw = new Butterworth();
			if(!bw.LowPass(freq, sampleRate, coefs))
				return;

			double[] c = new double[3];
			// The order matches Apply: index 1 weights the older state and index 2 the newer one.
			c[0] = coefs.gain;
			c[1] = coefs.a2;
			c[2] = coefs.a1;
			Coefs = c;
			Init();
		}

		/// <summary>
		/// Direct form II biquad: states[0] holds the intermediate value from two samples back and
		/// states[1] the one from one sample back. The output adds them, with weights 1 and 2, to
		/// the new intermediate value, and then the states shift by one.
		/// </summary>
		public override double Apply(double val)
		{
			double ip = m_coefs[0] * val - m_coefs[1] * m_states[0] - m_coefs[2] * m_states[1];
			double op = ip + m_states[0] + m_states[1] * 2.0;
			m_states[0] = m_states[1];
			m_states[1] = ip;
			return op;
		}
	}

	[ComVisible(false)]
	public class PoleBase
	{
		/// <summary>
		/// Stored by reference, not copied, so NotchFilter instances built from the same static
		/// table share it; the shown Apply methods only read it.
		/// </summary>
		protected double[] Iir_coefs;
		protected double[] Iir_states;

		/// <summary>
		/// A negative pole count returns early with both arrays null, so NPoles reports -1 and
		/// Valid is false. A null coefs array also makes Valid false even though the states are
		/// allocated.
		/// </summary>
		public PoleBase(int nPoles, double[] coefs)
		{
			if(nPoles < 0)
				return;
			Iir_coefs = coefs;
			Iir_states = new double[nPoles];
			InitFilt();
		}

		public virtual double Apply(double val)
		{
			return val;
		}

		public void InitFilt()
		{
			for(int i = 0; i < NPoles; i++)
				Iir_states[i] = 0;
		}

		public bool Valid
		{
			get { return Iir_coefs != null && NPoles != -1; }
		}
		public int NPoles
		{
			get { if(Iir_states == null) return -1; else return Iir_states.Length; }
		}
	}

	[ComVisible(false)]
	public class FourPole : PoleBase
	{
		public FourPole(double[] coef)
		: base(4, coef)
		{
		}

		/// <summary>
		/// Two biquad sections in cascade over nine coefficients, with the gain at index 0 applied
		/// only to the input. Section one uses feedback 1 and 2 and feed-forward 3 and 4 on states
		/// 0 and 1. Its output feeds section two, which uses feedback 5 and 6 and feed-forward 7
		/// and 8 on states 2 and 3. In each pair, the lower index weights the older state.
		/// </summary>
		public override double Apply(double val)
		{
			double ip = Iir_coefs[0] * val - Iir_coefs[1] * Iir_states[0] - Iir_coefs[2] * Iir_states[1];
			double op = ip + Iir_coefs[3] * Iir_states[0] + Iir_coefs[4] * Iir_states[1];
			Iir_states[0] = Iir_states[1];
			Iir_states[1] = ip;
			ip = op - Iir_coefs[5] * Iir_states[2] - Iir_coefs[6] * Iir_states[3];
			op = ip + Iir_coefs[7] * Iir_states[2] + Iir_coefs[8] * Iir_states[3];
			Iir_states[2] = Iir_states[3];
			Iir_states[3] = ip;
			return op;
		}
	}

	[ComVisible(false)]
	public class TwoPole : PoleBase
	{
		public TwoPole(double[] coef)
		: base(2, coef)
		{
		}

		public override double Apply(double val)
		{
			// Same as the first FourPole section, so only the first five coefficients are read;
			// with a nine-entry notch table, the second section is ignored.
			double ip = Iir_coefs[0] * val - Iir_coefs[1] * Iir_states[0] - Iir_coefs[2] * Iir_states[1];
			double op = ip + Iir_coefs[3] * Iir_states[0] + Iir_coefs[4] * Iir_states[1];
			Iir_states[0] = Iir_states[1];
			Iir_states[1] = ip;
			return op;
		}
	}

	[ComVisible(false)]
	public class OnePole : PoleBase
	{
		/// <summary>
		/// Two states: states[0] keeps the previous intermediate value and states[1] the previous
		/// input, which Deblock reads.
		/// </summary>
		public OnePole(double[] coef)
		: base(2, coef)
		{
		}

		public override double Apply(double val)
		{
			// The output is the intermediate value minus its previous value, so a constant input
			// settles to zero output. With LoFilter's coefficients {(1+α)/2, α}, an input that
			// alternates sign each sample passes at unity gain.
			double ip = Iir_coefs[0] * val + Iir_coefs[1] * Iir_states[0];
			double op = ip - Iir_states[0];
			Iir_states[0] = ip;
			Iir_states[1] = val;
			return op;
		}

		/// <summary>
		/// Sets states[0] to the steady-state value c0·x/(1 − c1), with x the last input, so
		/// repeating that input next gives 0 output instead of a decaying transient. For example,
		/// c0 0.988, c1 0.976 and last input 10 give about 411.7. Before any Apply call, states[1]
		/// is 0, so this sets states[0] to 0.
		/// </summary>
		public void Deblock()
		{
			double t = Iir_coefs[0] * Iir_states[1];
			Iir_states[0] = t / (1.0 - Iir_coefs[1]);
		}
	}

	[ComVisible(false)]
	public class NotchFilter
	{
		protected int sampleRate;
		protected double[] coef;
		protected PoleBase pole;

		/// <summary>
		/// An unsupported sample rate returns before anything is stored. A notch frequency other
		/// than 50 or 60 stores the rate but leaves coef and pole null. Either way Valid is false,
		/// and Apply, which dereferences pole, must not be called.
		/// </summary>
		private void Construct(int sampRate, int notchFreq, int npoles)
		{
			if(!sampleRateIsValid(sampRate))
				return;
			sampleRate = sampRate;

			// Filters with frequencies other than 50 & 60 Hz are no longer supported.
			if(notchFreq == 50 || notchFreq == 60)
			{
				// Every rate accepted by sampleRateIsValid has a case here, so coef is always set
				// on this path.
				switch (sampleRate)
				{
					case 1024: coef = notchFreq == 50 ? notch256_50q : notch256_60q; break; // sampRate = 256*4
					case  750: coef = notchFreq == 50 ? notch750_50 : notch750_60; break;
					case  500: coef = notchFreq == 50 ? notch500_50 : notch500_60; break;
					case  420: coef = notchFreq == 50 ? notch420_50 : notch420_60; break;
					case  400: coef = notchFreq == 50 ? notch400_50 : notch400_60; break;
					case  360: coef = notchFreq == 50 ? notch360_50 : notch360_60; break;
					case  350: coef = notchFreq == 50 ? notch350_50 : notch350_60; break;
					case  300: coef = notchFreq == 50 ? notch300_50 : notch300_60; break;
					case  256: coef = notchFreq == 50 ? notch256_50m : notch256_60m; break; // sampRate = 128*2
					case  250: coef = notchFreq == 50 ? notch250_50 : notch250_60; break;
					case  200: coef = notchFreq == 50 ? notch200_50 : notch200_60; break;
					case  128: coef = notchFreq == 50 ? notch128_50 : notch128_60; break;
					case  125: coef = notchFreq == 50 ? notch125_50 : notch125_60; break; // sampRate = 125 or 128*2*(1/2)
				}
				// Any count other than 1 or 2, including 0 or a negative number, builds a
				// FourPole. The two-argument constructor passes 4.
				switch (npoles)
				{
					case 1: pole = new OnePole(coef); break;
					case 2: pole = new TwoPole(coef); break;
					case 3:
					case 4:
					default: pole = new FourPole(coef); break;
				}
			}
		}

		public NotchFilter(int sampRate, int notchFreq){ Construct(sampRate, notchFreq, 4); }

		public NotchFilter(int sampRate, int notchFreq, int npoles){ Construct(sampRate, notchFreq, npoles); }

		public PoleBase Pole
		{ get{ return pole; } }

		public bool Valid
		{ get { return coef != null && pole != null; } }

		public double Apply(double val)
		{ return Pole.Apply(val); }

		/// <summary>
		/// Accepts exactly the thirteen listed rates; for example, 512 or 1000 fail and leave the
		/// filter invalid.
		/// </summary>
		private static bool sampleRateIsValid(int sampleRate) {
		    return sampleRate >= 125 &&
		    (sampleRate == 1024 || sampleRate == 750 || sampleRate == 500 ||
		     sampleRate == 420 || sampleRate == 400 || sampleRate == 360 ||
		     sampleRate == 350 || sampleRate == 300 || sampleRate == 256 ||
		     sampleRate == 250 || sampleRate == 200 || sampleRate == 128 || sampleRate == 125);
		}

		/// <summary>
		/// Each table holds nine entries in the order FourPole.Apply reads them: the input gain,
		/// then the feedback and feed-forward pairs of the first section, then those of the second.
		/// TwoPole reads the first five entries and OnePole the first two.
		/// </summary>
		protected static double[] notch256_50q = new double[] { 0.974303352666362, 0.975348252865693, -1.890876770281147, 1.0,
		-1.9069350986007216, 0.973259683675811, -1.873361994681099, 1.0, -1.906935201873322};

		protected static double[] notch256_60q = new double[] { 0.974303352666409, 0.97516095271305, -1.852064183971423, 1.0,
		-1.866301828885082, 0.973446618649783, -1.831965405833219, 1.0, -1.866301828885082};

		protected static double[] notch256_50m = new double[] { 0.901095853526531, 0.899351205749528, -0.546586987182197, 1.0,
		-0.6756102924831248, 0.902870615843456, -0.734500415928166, 1.0, -0.6756102924831248};

		protected static double[] notch256_60m = new double[] { 0.901095853526531, 0.900625092949689, -0.087634153014456, 1.0,
		-0.1965668839302826, 0.901593552468332, -0.285094566775478, 1.0, -0.1965668839302826};

		protected static double[] notch128_50 = new double[] { 0.81203024, 0.79021582, 1.2643631, 1.0,
		1.5629373, 0.83484894, 1.539867, 1.0, 1.5629373};

		protected static double[] notch128_60 = new double[] { 0.6366290540229794, 0.771601321377972, 1.668040710013827, 1.0,
		2.0, 0.525267225753166, 1.436106304226065, 1.0, 2.0};

		protected static double[] notch420_50 = new double[] { 0.93857128, 0.93653562, -1.3778017, 1.0,
		-1.4675815, 0.94061519, -1.4644381, 1.0, -1.4675815};

		protected static double[] notch420_60 = new double[] { 0.93857128, 0.93706586, -1.1597047, 1.0,
		-1.2482365, 0.94008293, -1.2577334, 1.0, -1.2482365};

		protected static double[] notch400_50 = new double[] { 0.93560059, 0.93352479, -1.3216707, 1.0,
		-1.4157853, 0.93768562, -1.4157852, 1.0, -1.4157853};

		protected static double[] notch400_60 = new double[] { 0.93560059, 0.93409339, -1.0847162, 1.0,
		-1.176877, 0.93711482, -1.1908046, 1.0, -1.176877};

		protected static double[] notch360_50 = new double[] { 0.92870524, 0.92657093, -1.1837483, 1.0,
		-1.2873395, 0.93085145, -1.2958742, 1.0, -1.2873395};

		protected static double[] notch360_60 = new double[] { 0.92870524, 0.92723801, -0.90184128, 1.0,
		-1.0013723, 0.93018177, -1.0269626, 1.0, -1.0013723};

		protected static double[] notch350_50 = new double[] { 0.92674442, 0.92460306, -1.1426794, 1.0,
		-1.2487902, 0.92889854, -1.2600649, 1.0, -1.2487902};

		protected static double[] notch350_60 = new double[] { 0.92674442, 0.92530091, -0.84778934, 1.0,
		-0.94911342, 0.92819798, -0.97835958, 1.0, -0.94911342};

		protected static double[] notch300_50 = new double[] { 0.91506539, 0.91298318, -0.88287492, 1.0,
		-1.0019772, 0.91716666, -1.0323563, 1.0, -1.0019772};

		protected static double[] notch300_60 = new double[] { 0.91506539, 0.91389663, -0.51054489, 1.0,
		-0.61925595, 0.91624994, -0.67313308, 1.0, -0.61925595};

		protected static double[] notch200_50 = new double[] { 0.87532084, 0.87535562, 0.12520118, 1.0,
		0.0, 0.87535562, -0.12520118, 1.0, 0.0};

		protected static double[] notch200_60 = new double[] { 0.87532084, 0.87281154, 0.45980631, 1.0,
		0.62078907, 0.87790711, 0.69952843, 1.0, 0.62078907};

		protected static double[] notch750_50 = new double[] { 0.96512167, 0.96375366, -1.7797976, 1.0,
		-1.8276681, 0.96649201, -1.8106806, 1.0, -1.8276681};

		protected static double[] notch750_60 = new double[] { 0.96512167, 0.96401425, -1.7042808, 1.0,
		-1.753167, 0.96623074, -1.739839, 1.0, -1.753167};

		protected static double[] notch500_50 = new double[] { 0.94814071, 0.94628761, -1.5441055, 1.0,
		-1.6191845, 0.94999935, -1.6081148, 1.0, -1.6191845};

		protected static double[] notch500_60 = new double[] { 0.94814071, 0.94670766, -1.3835908, 1.0,
		-1.4589739, 0.94957784, -1.4567324, 1.0, -1.4589739};

		protected static double[] notch250_50 = new double[] { 0.89895889, 0.89730691, -0.49002512, 1.0,
		-0.61979489, 0.90064309, -0.68376793, 1.0, -0.61979489};

		protected static double[] notch250_60 = new double[] { 0.89895889, 0.89865061, -0.0181192, 1.0,
		-0.12593884, 0.89929641, -0.22038896, 1.0, -0.12593884};

		protected static double[] notch125_50 = new double[] { 0.80797063, 0.78213912, 1.3286682, 1.0,
		1.6366066, 0.83509812, 1.5998099, 1.0, 1.6366066};

		protected static double[] notch125_60 = new double[] { 0.69603421, 0.59740488, 1.5368183, 1.0,
		2.0, 0.81094701, 1.7422612, 1.0, 2.0};
	}

	[ComVisible(false)]
	public class LoFilter
	{
		protected double sampleRate;
		protected PoleBase pole;
		/// <summary>
		/// Returns null when any argument is zero, and for every pole count except 1, so only
		/// one-pole filters get coefficients.
		/// </summary>
		private static double[] CreateCoefs(double sampleRate, double freq, int nPoles)
		{
			if(sampleRate == 0 || freq == 0 || nPoles == 0)
				return null;
			double[] coef = null;
			double radi, temp_1, g, hi2, gx2, alpha;
			switch (nPoles)
			{
				case 1:
					// Example: freq 1 at a sample rate of 256 gives radi ≈ 0.0245, g ≈ 832 and hi2
					// ≈ 1.0003. That yields alpha ≈ 0.976, so coef is about {0.988, 0.976}.
					radi = 2.0 * Math.PI * freq / sampleRate;
					temp_1 = -0.3 - Math.Log10(2.0 * (1.0 - Math.Cos(radi)));
					g = Math.Pow(10.0, temp_1);
					gx2 = 4.0 * g * Math.Cos(radi);
					hi2 = (gx2 + 1.0) / (4.0 * g - 1.0);
					// Alpha is the smaller root of α² − 2·hi2·α + 1 = 0 and becomes the feedback
					// weight on the previous intermediate value in OnePole.Apply.
					alpha = hi2 - Math.Sqrt(hi2 * hi2 - 1.0);

					coef = new double[2];
					coef[0] = (1.0 + alpha) / 2.0;
					coef[1] = alpha;
					break;
				case 2:
				case 3:
				case 4: break;
			}
			return coef;
		}
		/// <summary>
		/// Pole count 1 builds a OnePole, 2 a TwoPole, and anything else a FourPole. Since
		/// CreateCoefs returns null for counts other than 1, those poles have null coefficients and
		/// report Valid false.
		/// </summary>
		private void Construct(double sampRate, double freq, int nPoles)
		{
			double[] t = null;
			switch (nPoles)
			{
				case 1:
					t = CreateCoefs(sampRate, freq, nPoles);
					pole = new OnePole(t);
					break;
				case 2:
					t = CreateCoefs(sampRate, freq, nPoles);
					pole = new TwoPole(t);
					break;
				case 4:
				default:
					t = CreateCoefs(sampRate, freq, nPoles);
					pole = new FourPole(t);
					break;
			}
		}
		/// <summary>
		/// Defaults to one pole, the only count that gets computed coefficients.
		/// </summary>
		public LoFilter(double sampRate, double freq)
		{ Construct(sampRate, freq, 1); }
		public LoFilter(double sampRate, double freq, int npoles)
		{ Construct(sampRate, freq, npoles); }
		public PoleBase Pole
		{ get { return pole; } }
		/// <summary>
		/// Needs a pole with coefficients; feed one sample per call, in time order.
		/// </summary>
		public double Apply(double val)
		{ return Pole.Apply(val); }
	}
}
