using System;
using System.Collections;

namespace Agilent.SA.MAC.Msr
{
    /// <summary>
    /// Implements a calculation engine for measuring the Error Vector Magnitude (EVM) of a
    /// signal that conforms to the IS 95 uplink modulation format.
    /// </summary>
    public class BebopCalcEngineCdma2kUplinkIS95 : BebopCalcEngineCdma2k
    {
        /// <summary>
        /// Initializes a new instance of the BebopCalcEngineCdma2kUplinkIS95 class.
        /// </summary>
        public BebopCalcEngineCdma2kUplinkIS95()
        {
        }

        /// <summary>
        /// Initializes a new instance of the BebopCalcEngineCdma2kUplinkIS95 class from an existing instance.
        /// </summary>
        /// <param name="original">The original instance.</param>
        protected BebopCalcEngineCdma2kUplinkIS95(BebopCalcEngineCdma2kUplinkIS95 original)
            : base(original)
        {
            // Copy other constants and member data from the original instance
            this.SampleInterval = original.SampleInterval;
        }

        /// <summary>
        /// Calculates the sampling frequency based on available data.
        /// </summary>
        /// <param name="handler">The calling MAC engine.</param>
        internal override void SetupSamplingFrequency(IMacEngine handler)
        {
            // Get the sample interval from the upstream data engine.

            SampleInterval = (double)handler.Variables["SampleInterval"].Value;

            // A zero or negative interval leaves the sampling frequency as it was, which also
            // avoids dividing by zero.
            if (SampleInterval > 0.0)
            {
                // The rate is the reciprocal of the interval; for example, an interval of 1e-6 s
                // gives 1e6 Hz.
                float freq = (float)(1.0 / SampleInterval);

                // The comparison is done in float, so a change too small to show in float
                // precision does not reinitialize the handler.
                if ((float)ParameterData["samplingFrequency"] != freq)
                {
                    ParameterData["samplingFrequency"] = freq;
                    // Reinitialization runs only when the frequency actually changes, so repeated
                    // calls with the same interval cost nothing.
                    BebopHandler.ForceInitialization();
                }
            }
        }

        /// <summary>
        /// Averages the specified results.
        /// </summary>
        /// <param name="bebopOutputData">The bebop output data hashtable.</param>
        /// <param name="averageCount">The average count.</param>
        protected override void AverageResults(Hashtable bebopOutputData, int averageCount)
        {
            double symRmsEvm     = (double)bebopOutputData["symbolRmsEVM"];
            double symPeakEvm    = (double)bebopOutputData["symbolPeakEVM"];
            double symRmsMag     = (double)bebopOutputData["symbolRmsMagnitudeError"];
            double symRmsPhase   = (double)bebopOutputData["symbolRmsPhaseError"];
            double symIQOffset   = (double)bebopOutputData["symbolIQOffset"];
            double symRmsFreq    = (double)bebopOutputData["symbolRmsFrequencyError"];
            double symRho        = (double)bebopOutputData["symbolRho"];

            ErrorStatusBits tempError = ErrorStatusBits.NoError;
            if (BebopHandler.Error != 0)
            {
                tempError = ErrorStatusBits.SyncError;
            }

            // averageCount is the number of records already averaged, so this record is number
            // averageCount + 1; for example, 3 earlier records give a count of 4.
            int count = averageCount + 1;

            // A negative averageCount would give a zero or negative weight, so it is clamped to 1,
            // which starts the average afresh from this record.
            if (count <= 0)
            {
                count = 1;
            }

            // Any nonzero handler error discards the whole record; every global result becomes NaN
            // rather than mixing a bad record into the running averages.
            if (tempError != 0)
            {
                // There were errors. Throw away the data
                CalcEngineOutputData["globalRmsEVM"]          = double.NaN;
                CalcEngineOutputData["globalPeakEVM"]         = double.NaN;
                CalcEngineOutputData["globalRmsMagnitudeError"] = double.NaN;
                CalcEngineOutputData["globalRmsPhaseError"]   = double.NaN;
                CalcEngineOutputData["globalIQOffset"]        = double.NaN;
                CalcEngineOutputData["globalRmsFrequencyError"] = double.NaN;
                CalcEngineOutputData["globalRho"]             = double.NaN;
            }
            else
            {
                // No errors; compute averages
                CalcEngineOutputData["globalRmsEVM"] = AveragingRemove.DoAverage(
                    symRmsEvm, (double)CalcEngineOutputData["globalRmsEVM"], count, AveragingMethod.Linear);

                // Peak EVM uses MaxHold instead of Linear, so it keeps the largest peak seen over
                // the records rather than their mean.
                CalcEngineOutputData["globalPeakEVM"] = AveragingRemove.DoAverage(
                    symPeakEvm, (double)CalcEngineOutputData["globalPeakEVM"], count, AveragingMethod.MaxHold);

                CalcEngineOutputData["globalRmsMagnitudeError"] = AveragingRemove.DoAverage(
                    symRmsMag, (double)CalcEngineOutputData["globalRmsMagnitudeError"], count, AveragingMethod.Linear);

                CalcEngineOutputData["globalRmsPhaseError"] = AveragingRemove.DoAverage(
                    symRmsPhase, (double)CalcEngineOutputData["globalRmsPhaseError"], count, AveragingMethod.Linear);

                CalcEngineOutputData["globalIQOffset"] = AveragingRemove.DoAverage(
                    symIQOffset, (double)CalcEngineOutputData["globalIQOffset"], count, AveragingMethod.Linear);

                CalcEngineOutputData["globalRmsFrequencyError"] = AveragingRemove.DoAverage(
                    symRmsFreq, (double)CalcEngineOutputData["globalRmsFrequencyError"], count, AveragingMethod.Linear);

                CalcEngineOutputData["globalRho"] = AveragingRemove.DoAverage(
                    symRho, (double)CalcEngineOutputData["globalRho"], count, AveragingMethod.Linear);
            }

            // These values are not computed for IS95; they are set to NaN.
            CalcEngineOutputData["peakCdeValue"]    = double.NaN;
            CalcEngineOutputData["peakCdeCodeIndex"] = double.NaN;
            CalcEngineOutputData["numActiveChannels"] = double.NaN;
            CalcEngineOutputData["timeOffset"]      = double.NaN;

            // The error is ORed into ErrorStatus, so a sync error stays set for the sweep even
            // when later records succeed.
            ErrorStatus = ErrorStatus | tempError;
        }

        /// <summary>
        /// Applies initial values to the Bebop handler object.
        /// </summary>
        protected override void InitializeBebopHandler()
        {
            base.InitializeBebopHandler();

            if (BebopHandler.BebopInterface.ParameterData.Contains("flexModulationFormat"))
            {
                object paramValue = new object();
                BebopHandler.BebopInterface.getParameterData("flexModulationFormat", ref paramValue);
            }
        }

        /// <summary>
        /// Creates and returns a clone of this instance.
        /// </summary>
        /// <returns>A clone of the object.</returns>
        public override object Clone()
        {
            // The copy constructor also carries SampleInterval over, so a clone has the same
            // sampling setup as this instance.
            return new BebopCalcEngineCdma2kUplinkIS95(this);
        }
    }
}
