/*
 * Detects whether power is rising, falling or flat around one sample. setSpec turns a dBm
 * threshold and a dB ratio into linear values and fixes the window width. Each operate call then
 * sums squared-magnitude samples in equal windows before and after index t, compares their ratio,
 * and writes slope and sums into a Variables store that the properties read back.
 */
using System;
using System.ComponentModel.Design;
using System.ComponentModel;
using Agilent.SA.MAC;
using Agilent.SA.Types;
using System.Collections;
using System.Collections.Generic;

namespace Agilent.SA.MAC
{
	public class SlopeMop
	{
		#region Self Management
		public class NameStrings {
			public const string r_Slope = "r_Slope";
			public const string r_PowerA = "r_PowerA";
			public const string r_PowerB = "r_PowerB";
		}
		private Variables m_Variables = new Variables();
		public SlopeMop()
		{
			ConstructVariables();
			// Copies the public fields, still zero here, into the store so properties and fields
			// start out equal.
			m_Variables[NameStrings.r_Slope].Value = r_slope;
			m_Variables[NameStrings.r_PowerA].Value = r_powerA;
			m_Variables[NameStrings.r_PowerB].Value = r_powerB;
		}
		private void ConstructVariables() {
			m_Variables.Add(NameStrings.r_Slope, 0);
			m_Variables.Add(NameStrings.r_PowerA, 0.0);
			m_Variables.Add(NameStrings.r_PowerB, 0.0);
		}
		#endregion

		#region Variables
		private const double DefaultEpsilon = 2.5e-15;

        [System.ComponentModel.Category("SlopeMop Parameters")]
		public int Slope {
			get { return (int)m_Variables[NameStrings.r_Slope].Value; }
			set { m_Variables[NameStrings.r_Slope].Value = value; }
		}
        [System.ComponentModel.Category("SlopeMop Parameters")]
		public double PowerA {
			get { return (double)m_Variables[NameStrings.r_PowerA].Value; }
			set { m_Variables[NameStrings.r_PowerA].Value = value; }
		}
        [System.ComponentModel.Category("SlopeMop Parameters")]
		public double PowerB {
			get { return (double)m_Variables[NameStrings.r_PowerB].Value; }
			set { m_Variables[NameStrings.r_PowerB].Value = value; }
		}
  		public int r_slope;
		public double r_powerA;
		public double r_powerB;
		#endregion

		#region Helpers
		public double magSq( double x, double y) {
			return x*x+y*y;
		}

		/// <summary>
		/// Keeps the log finite: a negative epsilon means the default, x above epsilon is used as
		/// is, otherwise epsilon (or the default when epsilon is zero) replaces it; x = 0 with
		/// epsilon 1e-10 gives -10.
		/// </summary>
		public double logBase10(double x, double epsilon) {
			if (epsilon < 0.0) {
				epsilon = SlopeMop.DefaultEpsilon;
			}
			if (x > epsilon) {
				return Math.Log10(x);
			} else if (epsilon > 0.0) {
				return Math.Log10(epsilon);
			} else {
				return Math.Log10(SlopeMop.DefaultEpsilon);
			}
		}

		public double magSqTodBm(double x, double epsilon) {
			return 10.0 * logBase10(x, epsilon) + ActiveInput.GetVoltsSqToDbm();
		}
        public double magSqTodBm(double x, double epsilon, double voltsSqToDbm) {
            return 10.0 * logBase10(x, epsilon) + voltsSqToDbm;
        }
        public double dBmToMagSq(double x ) {
			return Math.Pow(10.0, (x - ActiveInput.GetVoltsSqToDbm())/10.0);		
		}
        public double dBmToMagSq(double x, double voltsSqToDbm) {
            return Math.Pow(10.0, (x - voltsSqToDbm) / 10.0);
        }
	#endregion

		#region Operate
		#region SetSpec
		private double threshold;
		private double deltaA;
		private int deltaT;
		private double deltaTs;
		private double xMeaningDelta;
		public void setSpec(double thresh, int dT, double dA) {
			threshold = dBmToMagSq(thresh);
			// Power ratio from dB, e.g. 3 dB gives about 1.995.
			deltaA = Math.Pow(10.0,dA/10.0);
			deltaT = dT;
			// A negative span makes operate use the sample count dT as given.
			deltaTs = -1;
			xMeaningDelta = -1;
			r_powerA = 0.0;
			r_powerB = 0.0;
		}
		public void setSpec(double thresh, double dTs, double dA, double xD) {
			threshold = dBmToMagSq(thresh);
			deltaA = Math.Pow(10.0,dA/10.0);
			deltaT = 0;
			deltaTs = dTs;
			xMeaningDelta = xD;
			r_powerA = 0.0;
			r_powerB = 0.0;
		}
		public void setSpec(double thresh, double dTs, double dA, double xD, bool alwaysCalcSlope) {
			if (alwaysCalcSlope == true) {
				// A zero threshold lets every non-negative sample pass the gate in operate.
				threshold = 0.0;
			} else {
				threshold = dBmToMagSq(thresh);
			}

			deltaA = Math.Pow(10.0, dA / 10.0);
			deltaT = 0;
			deltaTs = dTs;
			xMeaningDelta = xD;
			r_powerA = 0.0;
			r_powerB = 0.0;
		}
		#endregion
		#region Transient Mop
		public void operate(IList<float> v, int t) {
			double a = r_powerA;
			double b = r_powerB;
			r_slope = 0;
			a = 0.0;
			b = 0.0;

			// On this return, or when the window runs off the list, r_slope is 0 but the stored
			// values keep the last full run.
			if (v[t] < threshold) {
				return;
			}

				
			if (deltaTs > 0) {
				// Window half-width in samples is the span divided by xMeaningDelta.
				deltaT = (int)(deltaTs/xMeaningDelta);
			}

			deltaT = (deltaT > 2) ? deltaT:2;

			int start = t-deltaT;
			int stop  = t+deltaT;

			if ((start < 0) || (stop > v.Count)) {
				return;
			}

			// With t = 10 and deltaT = 3, a = v[7]+v[8]+v[9] and b = v[10]+v[11]+v[12]; stop equal
			// to v.Count is allowed.
			for(int i = start; i < t; i++) {
				a += v[i];
			}
			for(int i = t; i < stop; i++) {
				b += v[i];
			}

			// The floor keeps the ratios finite; deltaA 1.995, a = 2, b = 5 gives b/a = 2.5, so
			// r_slope is 1.
			if (a <= 0.0) a = 2.5E-15;
			if (b <= 0.0) b = 2.5E-15;

			if (a > b) {
				if ((a/b) < deltaA) {
					r_slope = 0;
				} else {
					r_slope = -1;
				}
			} else {
				if ((b/a) < deltaA) {
					r_slope = 0;
				} else {
					r_slope = 1;
				}
			}
			m_Variables[NameStrings.r_PowerA].Value = a;
			m_Variables[NameStrings.r_PowerB].Value = b;
			m_Variables[NameStrings.r_Slope].Value = r_slope;
		}
		#endregion
		#endregion
	}
}
