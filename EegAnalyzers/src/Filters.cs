/*
 * Base class for a sample-by-sample filter that holds a coefficient array and a state array. Here
 * Apply returns its input unchanged and Deblock does nothing, so derived types such as Butter2Pole
 * do the actual filtering. Valid is true only once both arrays exist, and Init zeroes the states
 * so the filter restarts from rest.
 */
using System.Runtime.InteropServices;

namespace EegAnalyzers
{
	[ComVisible(false)]
  public class Filters
	{
		private int m_indexLimit;
		protected double[] m_coefs;
		protected double[] m_states;

		protected int NbrOfCoefs
		{
			get { if(m_coefs != null) return m_coefs.Length; else return 0; }
		}

		protected int NbrOfStates
		{
			get { if(m_states != null) return m_states.Length; else return 0; }
		}

		public bool Valid
		{
			get { return m_coefs != null && m_states != null; }
		}

		/// <summary>
		/// Copies the coefficients, so later changes to the caller's array do not reach the filter.
		/// A null coefs array, or a state count of 0 or less, leaves that array null.
		/// </summary>
		public Filters(double[] coefs, int nbrOfStates)
		{
			if(coefs != null)
			{
				int n = coefs.Length;
				m_coefs = new double[n];
				for(int i = 0; i < n; i++)
					m_coefs[i] = coefs[i];
			}
			if(nbrOfStates > 0)
			{
				m_states = new double[nbrOfStates];
				for(int i = 0; i < nbrOfStates; i++)
					m_states[i] = 0;
			}
			m_indexLimit = NbrOfCoefs >> 1;
		}

		public virtual void Deblock()
		{
			// do nothing
		}

		public virtual double Apply(double val)
		{
			return val;
		}

		public Filters(Filters f)
		{
			if(NbrOfStates != f.NbrOfStates)
			{
				m_states = null;
				if(f.NbrOfStates > 0)
					m_states = new double[f.NbrOfStates];
			}
			if(NbrOfCoefs != f.NbrOfCoefs)
			{
				m_indexLimit = f.NbrOfCoefs >> 1;
				m_coefs = null;
				if(f.NbrOfCoefs > 0)
					m_coefs = new double[f.NbrOfCoefs];
			}
			if(m_states != null)
			{
				for(int i = 0; i < NbrOfStates; i++)
					m_states[i] = f.m_states[i];
			}
			if(m_coefs != null)
			{
				for(int i = 0; i < NbrOfCoefs; i++)
					m_coefs[i] = f.m_coefs[i];
			}
		}

		public void Init()
		{
			for(int i = 0; i < NbrOfStates; i++)
				m_states[i] = 0;
		}

		/// <summary>
		/// Unlike the constructor, this stores the given array itself rather than a copy.
		/// </summary>
		public double[] Coefs
		{
			set
			{
				m_coefs = value;
				m_indexLimit = m_coefs.Length >> 1;
			}
		}
	}
}
