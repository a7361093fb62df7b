/*
 * Adjusts one detector trace in place, point by point, using the difference between two other
 * traces, but only for a known detector combination at a matching rbw and rbwx.
 * CompensateAmplitude first maps up to three detector modes to flags and to positions in result.
 * It then runs at most one correction loop, chosen from rbw and rbwx. Each loop divides a trace
 * difference by a coefficient, clamps the quotient to 0..1, and adds that fraction of a factor to
 * the target trace.
 */
using Agilent.Common.MemoryManager;

namespace Agilent.SA.MAC
{
	/// <summary>
	/// This class implements the EMI emission processing operations.
	/// </summary>
	public class Emi
	{
		/// <summary>
		/// result holds one trace per detector at positions 0, 1 and 2. length is the exclusive end
		/// index, not a count, so startIndex 10 and length 20 process points 10 through 19.
		/// </summary>
		public static void CompensateAmplitude(ArraySegmentEx<float>[] result,
			int startIndex,
			int length, 
			PhysicsEnums.DetectorMode detector1, 
			PhysicsEnums.DetectorMode detector2, 
			PhysicsEnums.DetectorMode detector3, 
			int numberOfDetector,
            Agilent.SA.Types.EmcStandard emcStandard,
			double rbw, 
			double rbwx)
		{
			bool rms = false;
			bool qp = false;
			bool ccEmi = false;
			bool ccPk = false;
			bool av = false;

			int idxRMS = 0;
			int idxQP = 0;
			int idxCCEmi = 0;
			int idxCCPk = 0;
			int idxAv = 0;
		
			// Entry k belongs to rbw 200, 9000 and 120000 in turn. Example for rbw 200 with QP
			// 50.0 and RMS 49.35: (50.0 − 49.35) / 1.3 = 0.5, so RMS changes by 0.5 × −0.62 =
			// −0.31.
			double[] coefficient = new double[] { 1.3, 10, 13 };
			double[] adjustmentFactorQPToRMS = new double[] { -0.62, 0.4, 0.87 };
			double[] adjustmentFactorCCToRMS = new double[] { 1.24, -0.8, 1.74 };

			if (numberOfDetector <= 1)
			{
				return;
			}

			// Under Bc any rbw continues, but an unsupported value matches none of the blocks
			// below and changes nothing.
			if (emcStandard != Agilent.SA.Types.EmcStandard.Bc)
			{
				if (rbw != 200 && rbw != 9000 && rbw != 120000)
				{
					return;
				}
			}

			// Detector 1 sets only flags; its indexes keep 0, which is its position in result.
			rms = (detector1 == PhysicsEnums.DetectorMode.RmsAverage);
			qp = (detector1 == PhysicsEnums.DetectorMode.QuasiPeak);
			ccEmi = (detector1 == PhysicsEnums.DetectorMode.CcEmiPeak);
			ccPk = (detector1 == PhysicsEnums.DetectorMode.CcEmiPit);
			av = (detector1 == PhysicsEnums.DetectorMode.EmiAverage);

			if (numberOfDetector >= 2)
			{
				// A mode repeated in a later position overwrites the index, so the last trace with
				// that mode is used.
				switch (detector2)
				{
					case PhysicsEnums.DetectorMode.RmsAverage:
						rms = true;
						idxRMS = 1;
						break;
					case PhysicsEnums.DetectorMode.QuasiPeak:
						qp = true;
						idxQP = 1;
						break;
					case PhysicsEnums.DetectorMode.CcEmiPeak:
						ccEmi = true;
						idxCCEmi = 1;
						break;
					case PhysicsEnums.DetectorMode.CcEmiPit:
						ccPk = true;
						idxCCPk = 1;
						break;
					case PhysicsEnums.DetectorMode.EmiAverage:
						av = true;
						idxAv = 1;
						break;
				}
			}
			if (numberOfDetector >= 3)
			{
				switch (detector3)
				{
					case PhysicsEnums.DetectorMode.RmsAverage:
						rms = true;
						idxRMS = 2;
						break;
					case PhysicsEnums.DetectorMode.QuasiPeak:
						qp = true;
						idxQP = 2;
						break;
					case PhysicsEnums.DetectorMode.CcEmiPeak:
						ccEmi = true;
						idxCCEmi = 2;
						break;
					case PhysicsEnums.DetectorMode.CcEmiPit:
						ccPk = true;
						idxCCPk = 2;
						break;
					case PhysicsEnums.DetectorMode.EmiAverage:
						av = true;
						idxAv = 2;
						break;
				}
			}

			if (rbw == 200)
			{
				if (qp && rms && rbwx == 150)
				{
					for (int t = startIndex; t < length; t++)
					{
                        double ySub = ((result[idxQP][t] - result[idxRMS][t]) / (coefficient[0]));
                        // A difference at or below zero adds nothing; one at or above the
                        // coefficient adds the full factor.
                        ySub = (ySub < 0) ? 0 : ySub;
						ySub = (ySub > 1) ? 1 : ySub;
						result[idxRMS][t] = result[idxRMS][t] + (float)(ySub * adjustmentFactorQPToRMS[0]);
					}
				}
				else if (ccEmi && rms && rbwx == 130)
				{
					for (int t = startIndex; t < length; t++)
					{
						double ySub = ((result[idxCCEmi][t] - result[idxRMS][t]) / (coefficient[0]));
						ySub = (ySub < 0) ? 0 : ySub;
						ySub = (ySub > 1) ? 1 : ySub;
						result[idxCCEmi][t] = result[idxCCEmi][t] + (float)(ySub * adjustmentFactorCCToRMS[0]);
                    }
				}
			}

			if (rbw == 9000)
			{
				if (qp && rms && rbwx == 6200)
				{
					for (int t = startIndex; t < length; t++)
					{
                        // With coefficient 10, a QP − RMS difference of 5 adds 0.5 × 0.4 = 0.2 to
                        // RMS.
                        double ySub = ((result[idxQP][t] - result[idxRMS][t]) / (coefficient[1]));
                        ySub = (ySub < 0) ? 0 : ySub;
						ySub = (ySub > 1) ? 1 : ySub;
						result[idxRMS][t] = result[idxRMS][t] + (float)(ySub * adjustmentFactorQPToRMS[1]);
					}
				}
                else if (ccEmi && rms && rbwx == 6800)
                {
					for (int t = startIndex; t < length; t++)
					{
						double ySub = ((result[idxCCEmi][t] - result[idxRMS][t]) / (coefficient[1]));
						ySub = (ySub < 0) ? 0 : ySub;
						ySub = (ySub > 1) ? 1 : ySub;
						result[idxCCEmi][t] = result[idxCCEmi][t] + (float)(ySub * adjustmentFactorCCToRMS[1]);
                    }
                }
			}

			if (rbw == 120000)
			{
                // The branches are tried in order and only the first match runs, so QuasiPeak,
                // RmsAverage and CcEmiPeak together take the first branch.
                if (rbwx == 75000)
                {
				if (qp && rms)
				{
					for (int t = startIndex; t < length; t++)
					{
						// ySub comes from the unadjusted RMS, so the CcEmiPeak correction uses the
						// same difference, scaled by 1.74 instead of 0.87.
						double ySub = ((result[idxQP][t] - result[idxRMS][t]) / (coefficient[2]));
						ySub = (ySub < 0) ? 0 : ySub;
						ySub = (ySub > 1) ? 1 : ySub;
						result[idxRMS][t] = result[idxRMS][t] + (float)(ySub * adjustmentFactorQPToRMS[2]);

						if (ccEmi)
						{
                             result[idxCCEmi][t] = result[idxCCEmi][t] + (float)(ySub * adjustmentFactorCCToRMS[2]);
						}
					}
				}
				else if (ccEmi && rms)
				{
					for (int t = startIndex; t < length; t++)
					{
						double ySub = ((result[idxCCEmi][t] - result[idxRMS][t]) / (coefficient[2]));
						ySub = (ySub < 0) ? 0 : ySub;
						ySub = (ySub > 1) ? 1 : ySub;
						result[idxCCEmi][t] = result[idxCCEmi][t] + (float)(ySub * adjustmentFactorCCToRMS[2]);
					}
				}
				else if (ccEmi && ccPk && av)
				{
					for (int t = startIndex; t < length; t++)
					{
						double ySub = ((result[idxCCEmi][t] - result[idxCCPk][t]) / (coefficient[2]));
						ySub = (ySub < 0) ? 0 : ySub;
						ySub = (ySub > 1) ? 1 : ySub;
						result[idxCCEmi][t] = result[idxCCEmi][t] + (float)(ySub * adjustmentFactorCCToRMS[2]);
					}
				}
				else if (qp && ccPk && ccEmi)
				{
					for (int t = startIndex; t < length; t++)
					{
						double ySub = ((result[idxQP][t] - result[idxCCPk][t]) / (coefficient[2]));
						ySub = (ySub < 0) ? 0 : ySub;
						ySub = (ySub > 1) ? 1 : ySub;
						result[idxCCEmi][t] = result[idxCCEmi][t] + (float)(ySub * adjustmentFactorCCToRMS[2]);
					}
				}
				else if (qp && av && ccEmi)
				{
					for (int t = startIndex; t < length; t++)
					{
						double ySub = ((result[idxQP][t] - result[idxAv][t]) / (coefficient[2]));
						ySub = (ySub < 0) ? 0 : ySub;
						ySub = (ySub > 1) ? 1 : ySub;
						result[idxCCEmi][t] = result[idxCCEmi][t] + (float)(ySub * adjustmentFactorCCToRMS[2]);
					}
				}
			}
		}
		}
	}
}
