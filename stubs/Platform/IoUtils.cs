// Stand-in for the analyzer platform's IO facts (Agilent.SA.Utils.IoUtils, PlatformUtils) and its platform
// database (Agilent.SA.Types.Util.GetSystemPlatformDatabase): the facts of the stand-in instrument, an RF
// input into 50 ohms with no capture-playback hardware, no hardware acceleration and no optional IF paths.
using System;
using System.Collections;

namespace Agilent.SA.Utils
{
    public static class IoUtils
    {
        /// <summary>Largest IQ capture, in complex points.</summary>
        public static int MaxIQPoints
        {
            get { return PlatformFacts.MaxIQPoints; }
        }

        /// <summary>The platform database: one table, shared by every caller.</summary>
        public static Hashtable SystemPlatformDatabase
        {
            get { return PlatformFacts.Database; }
        }

        public static bool SyncPXIeSupported
        {
            get { return false; }
        }

        public static bool RFInputPowerRangingAvailable
        {
            get { return (bool)SystemPlatformDatabase["RFInputPowerRangingExists"]; }
        }

        public static bool IsLOCanSweep
        {
            get { return (bool)SystemPlatformDatabase["LOCanSweep"]; }
        }

        /// <summary>The input is the RF input, not an IF input used as RF.</summary>
        public static bool IsIfioAsRfio
        {
            get { return false; }
        }

        public static bool IsFrequencyCountAvailable
        {
            get { return (bool)SystemPlatformDatabase["FrequencyCountAvailable"]; }
        }

        public static bool SingleLimitedAttenIsAvailable
        {
            get { return false; }
        }

        /// <summary>There is no capture-playback hardware.</summary>
        public static bool IsCapturePlaybackDisabled
        {
            get { return true; }
        }

        public static bool IsSteppedBucketsAvailable
        {
            get { return false; }
        }

        public static bool IsImageProtectionAvailable
        {
            get { return false; }
        }

        public static bool IsIfDitheringAvailable
        {
            get { return false; }
        }

        /// <summary>True: the stand-in digitizer takes any rate, so no path assumes fixed-rate (30.72 MHz) hardware.</summary>
        public static bool HwRxCFreqAndPwrRangeSettable()
        {
            return true;
        }

        public static bool AutoFeGainAvailable()
        {
            return false;
        }

        public static bool AutoRFRangeAvailable()
        {
            return false;
        }

        public static bool ZeroSpanAvailable()
        {
            return true;
        }

        /// <summary>dB to add to 10*log10(V^2) to get dBm into the 50 ohm input: 10*log10(1000/50).</summary>
        public static double GetVoltsSqToDbmForInput()
        {
            return 10.0 * Math.Log10(1000.0 / PlatformFacts.InputImpedanceOhms);
        }

        /// <summary>The hardware sample rate for a wanted rate: the stand-in digitizer takes any rate.</summary>
        public static double DetermineHwDefaultFs(double desiredFs,
            Agilent.SA.Types.NonFractionFsIndex index = Agilent.SA.Types.NonFractionFsIndex.N01)
        {
            return desiredFs;
        }

        /// <summary>The IF gain the hardware applies for a wanted gain in dB: the stand-in has none.</summary>
        public static double DetermineIfGain(double desiredGainDb)
        {
            return 0.0;
        }
    }

    public static class PlatformUtils
    {
        public static bool LOCanSweep(Hashtable platformDatabase)
        {
            object value = platformDatabase != null ? platformDatabase["LOCanSweep"] : null;
            return value is bool && (bool)value;
        }

        public static bool IsHwAccelerationAvailable(Hashtable platformDatabase)
        {
            return false;
        }

        public static bool IsMEQHardwareCapabilityAvailable(Hashtable platformDatabase)
        {
            return false;
        }
    }

    /// <summary>The facts of the stand-in instrument, kept in one place.</summary>
    internal static class PlatformFacts
    {
        public const int MaxIQPoints = 1 << 20;
        public const double InputImpedanceOhms = 50.0;

        /// <summary>Read only once made (a Hashtable reads safely from many threads), so it crosses to a served
        /// measurement as a plain table.</summary>
        public static readonly Hashtable Database = Create();

        private static Hashtable Create()
        {
            Hashtable db = new Hashtable();
            db["FreqMax"] = 26.5e9;
            db["MaxIFBW"] = 40e6;
            db["NarrowIFBwMax"] = 10e6;
            db["HighBandThreshold"] = 3.6e9;
            db["FftWidthHi"] = -1.0;   // no narrower FFT width in high band
            db["FftWidthUwPreselected"] = 40e6;
            db["MaxInfoBWForIQMeas"] = 40e6;
            db["ListSequenceAllowedMaxIFBW"] = 40e6;
            db["MaxIfGainInDb"] = 0.0;
            db["MinFeGain"] = 0.0;
            db["ElectricalAttenMaxFreq"] = 3.6e9;
            db["PreampMaxFreq"] = 3.6e9;
            db["PreampLowBandMaxFreq"] = 3.6e9;
            db["PreampLowBandGainDb"] = 0.0;
            db["PreampHighBandGainDb"] = 0.0;
            db["LOCanSweep"] = true;
            db["FrequencyCountAvailable"] = true;   // the FreqCount stand-in counts on the file signal
            db["SteppedBucketsAvailable"] = false;
            db["ListSequenceSupported"] = true;
            db["IncrementalPowerUpdatesSupported"] = false;
            db["RFInputPowerRangingExists"] = false;
            db["RFInputHighPowerProtectionBreakerExists"] = false;
            db["AlignmentDataAvailable"] = true;    // the DANL tables the list sequencer reads (AlignmentDataAccess)
            db["PhaseNoiseOptAvail"] = false;
            db["PhaseNoiseOptimizationEnable"] = false;
            db["RfBurstTriggerBandwidthAvail"] = false;
            db["WBDIFAvailable"] = false;
            db["WBDIF_ExtendedAvailable"] = false;
            db["DIFB10MAvailable"] = false;
            db["DIFB25MAvailable"] = false;
            db["DIFB40MAvailable"] = false;
            db["SweptDIFT1Available"] = false;
            // The swept IF path the HWCapability stand-in reports (SweptT2), with the RBW shapes of the sweep stand-in.
            db["SweptDIFT2Available"] = true;
            db["SweptDIFT2Capabilities"] = new Hashtable { { "SupportedFilterShapes", new[] { "Gaussian", "FlatTop" } } };
            db["LOMapping"] = new Agilent.SA.PlatformDatabase.LoMapping();
            db["LOTechnology"] = Agilent.SA.Types.LOTechnology.Standard;
            // IF gain range of the digital IF paths (dB): the stand-in IF has no switchable gain.
            db["DIFB10MCapabilities"] = new Hashtable { { "MinIFGain", 0.0 }, { "MaxIFGain", 0.0 } };
            db["AuxWBDIFCapabilities"] = new Hashtable { { "MinIFGain", 0.0 }, { "MaxIFGain", 0.0 } };
            return db;
        }
    }
}

namespace Agilent.SA.Types
{
    public static class Util
    {
        /// <summary>The platform database of the stand-in instrument (the same table as IoUtils').</summary>
        public static Hashtable GetSystemPlatformDatabase()
        {
            return Agilent.SA.Utils.IoUtils.SystemPlatformDatabase;
        }

        /// <summary>
        /// Adds a simulated peak to a linear power trace: a Gaussian of power 10^(levelDb/10) centred on
        /// point center, width points wide at half height.
        /// </summary>
        public static void AddPeak(double[] data, double levelDb, int center, int width)
        {
            double power = Math.Pow(10.0, levelDb / 10.0);
            double sigma = Math.Max(width, 1) / (2.0 * Math.Sqrt(2.0 * Math.Log(2.0)));
            for (int i = 0; i < data.Length; i++)
            {
                double x = (i - center) / sigma;
                data[i] += power * Math.Exp(-0.5 * x * x);
            }
        }
    }
}
