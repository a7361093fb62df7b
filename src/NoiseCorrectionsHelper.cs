/*
 * Applies noise-floor corrections to measured traces through a NoiseCorrections instance created
 * from the analyzer's physics request factory. UpdateCorrectionTrace passes the sweep engine's
 * input parameters and the averaging count to that instance. It also stores the averaging type,
 * mapped to the GPSA enum. The three Apply overloads wrap a float segment, double segment or
 * double array in an adapter and correct its full length. They use whichever averaging type the
 * latest UpdateCorrectionTrace stored, so that call should come first.
 */
using System;
using Agilent.Common.MemoryManager;
using Agilent.Physics;
using Agilent.SA.GPSA;
using Agilent.SA.Instrument.Shared;
using Agilent.SA.InstInterfaces;
using Agilent.SA.MAC.AverageEnums;
using Agilent.SA.MAC.PhysicsEnums;
using Agilent.SA.Types;
using DetectorMode = Agilent.SA.MAC.PhysicsEnums.DetectorMode;

namespace Agilent.SA.MAC
{
    public class NoiseCorrectionsHelper : INoiseCorrectionsHelper
    {
        private readonly NoiseCorrections _noiseCorrections;
        private GPSA.AverageType _avgType;

        public NoiseCorrectionsHelper(IArrayManagerObserver manager)
        {
            var physicsRequestFactories = InstrumentServiceProvider.GetService<IPhysicsRequestFactories>();
            // The double cast through object yields the concrete factory type; it throws
            // InvalidCastException if the registered service is some other implementation.
            var reqFactory = (PhysicsRequestFactory)(object)physicsRequestFactories.SAPhysicsRequestFactory;

            _noiseCorrections = new NoiseCorrections(reqFactory, manager, 40001);
        }

        public void UpdateCorrectionTrace(ISASweepAcqHandler handler, bool avgState, AverageEnums.AverageType avgType, int avgNumber)
        {
            if (!avgState)
            {
                // With averaging off the correction is computed for a single measurement, whatever
                // count was passed.
                avgNumber = 1;
            }

            // Converted before the sweep parameters are touched, so an unsupported type throws
            // before anything is changed.
            _avgType = ConvertAverageType(avgType);

            SweepParms parms = handler.SweepEngine.Inputs;

            parms.AverageNumber = avgNumber;
            // Averaging is described to the corrections by the count alone; the state flag is
            // written as false in every case.
            parms.AverageState = false;
            _noiseCorrections.Update(parms, false, (float)parms.ExtAmpGain);
        }

        public void Apply(IArraySegmentEx<float> trace)
        {
            var adapter = new ArraySegmentFloatAdapter(trace);
            // Corrects the whole trace from index 0 in place through the adapter.
            _noiseCorrections.Apply(adapter, 0, trace.Length, _avgType);
        }

        public void Apply(IArraySegmentEx<double> trace)
        {
            var adapter = new ArraySegmentDoubleAdapter(trace);
            _noiseCorrections.Apply(adapter, 0, trace.Length, _avgType);
        }

        public void Apply(double[] trace)
        {
            var adapter = new DoubleArrayAdapter(trace);
            _noiseCorrections.Apply(adapter, 0, trace.Length, _avgType);
        }

        private static GPSA.AverageType ConvertAverageType(AverageEnums.AverageType type)
        {
            switch (type)
            {
                case AverageEnums.AverageType.Log:
                    return GPSA.AverageType.Log;
                case AverageEnums.AverageType.Maximum:
                case AverageEnums.AverageType.Minimum:
                case AverageEnums.AverageType.Rms:
                    // Maximum, Minimum and Rms all share the power averaging scale; any other
                    // value throws.
                    return GPSA.AverageType.Power;
                case AverageEnums.AverageType.Scalar:
                    return GPSA.AverageType.Scalar;
                default:
                    throw new ArgumentOutOfRangeException($"Not Supported AverageType:Type = {type}");
            }
        }

        private static RbwShape ConvertRbwType(string rbwType)
        {
            switch (rbwType)
            {
                // Exact, case-sensitive match, so for example "flattop" throws.
                case "Gaussian":
                    return RbwShape.Gaussian;
                case "Flattop":
                    return RbwShape.FlatTop;
                default:
                    throw new ArgumentOutOfRangeException($"Not Supported RbwType:Type = {rbwType}");
            }
        }

        private static AcquisitionTech ConvertSweepMode(SweepMode mode)
        {
            switch(mode)
            {
                case SweepMode.Swept:
                    return AcquisitionTech.Sweep;
                case SweepMode.FFT:
                    return AcquisitionTech.SpectrumAnalysis;
                default:
                    throw new ArgumentOutOfRangeException($"Not Supported SweepMode:Mode = {mode}");
            }
        }
        private static Detector ConvertDetectorMode(DetectorMode mode)
        {
            switch(mode)
            {
                case DetectorMode.Average:
                    return Detector.Average;
                case DetectorMode.Peak:
                    return Detector.Peak;
                case DetectorMode.RosenFell:
                    // RosenFell maps to the Normal detector, and CcEmiAverage below maps to the
                    // plain EmiAverage detector.
                    return Detector.Normal;
                case DetectorMode.Sample:
                    return Detector.Sample;
                case DetectorMode.QuasiPeak:
                    return Detector.QuasiPeak;
                case DetectorMode.EmiAverage:
                    return Detector.EmiAverage;
                case DetectorMode.RmsAverage:
                    return Detector.RmsAverage;
                case DetectorMode.CcEmiPeak:
                    return Detector.CcEmiPeak;
                case DetectorMode.CcEmiPit:
                    return Detector.CcEmiPit;
                case DetectorMode.CcEmiAverage:
                    return Detector.EmiAverage;
                default:
                    throw new ArgumentOutOfRangeException($"Not Supported Detector Type:Type = {mode}");
            }
        }
    }
}
