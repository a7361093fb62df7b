/*
 * Computes a per-slot average power trace from descrambled chip samples in a shared Variables
 * collection. Execute hands the collection to the uplink routine, which squares interleaved I/Q
 * pairs into powers, averages 2560 chips per slot, converts to dB, adds an impedance-derived
 * offset and writes the result back under "SlotAverageTrace".
 */
using System;
using Agilent.SA.SAPhysics;


namespace Agilent.SA.MAC
{
	public class CalcResultsPowerStep
	{
        protected const double STD_IMPEDANCE_CONVERT_VAL = 50;
        protected const int NUM_OF_CHIPS_IN_SLOT = 2560;

        public CalcResultsPowerStep()
		{
		}

		public static void Execute(Variables CalcData)
		{
            // calculate and generate desired traces
            ProcUplink.SubProcSpvt(CalcData);
		}

        protected class ProcUplink
        {
            public static void SubProcSpvt(Variables CalcData)
            {
                double dStdImp = (double)CalcData["StdImpedanceForBBIQ"].Value;
                // With a 50 ohm impedance, 50*1e-3*2 = 0.1, its square root is about 0.316, and
                // the offset is +10 dB.
                double dInputOffsettoIQ = -20 * Utilities.Log10(System.Math.Pow((dStdImp * 1e-3 * 2.0), 0.5));
                double dTempUnitConvert = -10 * Utilities.Log10(((double)(dStdImp / STD_IMPEDANCE_CONVERT_VAL)));

                float fSigChipRate = (float)CalcData["signalChipRate"].Value;
                int   nNumSlot = (int)CalcData["totalNumSlots"].Value;
                float[]   fChipPtrI = (float[])CalcData["descrambledChipV"].Value; // actually IQ

                double[] dTrace = new double[fChipPtrI.Length / 2];
                for(int i=0; i<dTrace.Length; i+=1)
                {
                    dTrace[i] = (fChipPtrI[i*2]*fChipPtrI[i*2]) + (fChipPtrI[(i*2)+1]*fChipPtrI[(i*2)+1]);
                }

                double[] dPowTrace = new double[nNumSlot];
                for(int i=0; i<nNumSlot; i+=1)
                {
                    double dSum = 0;
                    int nCount = 0;
                    // Each slot covers chips i*2560 up to the next slot start, cut off at the
                    // trace end, so a final partial slot averages fewer chips.
                    for(int j=i*NUM_OF_CHIPS_IN_SLOT; j<(i+1)*NUM_OF_CHIPS_IN_SLOT && j<dTrace.Length; j+=1)
                    {
                        dSum += dTrace[j];
                        nCount += 1;
                    }
                    // A zero-power slot has a mean squared magnitude of 0, so its log value is not a
                    // finite dB figure.
                    dPowTrace[i] = (10*Utilities.Log10((dSum / nCount))) + dInputOffsettoIQ;
                }

                CalcData["SlotAverageTrace"].Value = dPowTrace;
            }
        }
    }
}
