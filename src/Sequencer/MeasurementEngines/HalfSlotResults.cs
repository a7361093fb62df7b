/*
 * Groups one half-slot's modulation and code-domain results into plain mutable fields that callers
 * write and read directly. Clear returns the struct to an empty state: every double becomes NaN,
 * every int 0 and every presence flag false. The channel groups (RRI, DRC, ACK, DSC, AuxPilot,
 * data) each carry a VSqr and a Db power, a total-power figure and a relative dB figure. Each
 * group has a bool beside it except pilot and DRC.
 */
namespace Agilent.SA.MAC.Sequencer.MeasurementEngines
{
    /// <summary>
    /// A default instance holds 0.0 in every double rather than NaN, so a real zero and an unfilled
    /// value look alike until Clear has run.
    /// </summary>
    internal struct HalfSlotResults
    {
        internal double rmsEvm;
        internal double peakEvm;
        internal double rmsMagErr;
        internal double rmsPhaseErr;
        internal double rmsFreqErr;
        internal double rho;
        internal double iqOffset;
        internal double timeOffset;

        internal int numActiveChannels;
        internal double peakCdeValue;
        internal int peakCdeCodeIndex;
        internal int peakCdeCodeLevel;
        internal int peakCdeIqPart;

        internal double totalPowerVSqr;
        internal double totalPowerDb;

        internal double pilotPowerVSqr;
        internal double pilotPowerDb;
        internal double totalPowerForPilotVSqr;
        internal double unnormalizedPilotPowerVSqr;

        /// <summary>
        /// The bool flags are separate from the values: Clear sets them false, and nothing in this
        /// struct ties a flag to whether its powers are NaN.
        /// </summary>
        internal bool rriPresent;
        internal double rriPowerInVSqr;
        internal double rriPowerInDb;
        internal double totalPowerForRriVSqr;
        internal double rriRelativePowerInDb;

        internal double unnormalizedRriPowerInVSqr;
        internal double rriPilotPowerInVSqr;
        internal double rriPilotPowerInDb;
        internal double totalPowerForRriPilotVSqr;
        internal double rriPilotRatioInDb;

        // DRC is always there
        internal double drcPowerInVSqr;
        internal double drcPowerInDb;
        internal double totalPowerForDrcVSqr;
        internal double drcRelativePowerInDb;

        internal bool ackPresent;
        internal double ackPowerInVSqr;
        internal double ackPowerInDb;
        internal double totalPowerForAckVSqr;
        internal double ackRelativePowerInDb;

        internal bool dscPresent;
        internal double dscPowerInVSqr;
        internal double dscPowerInDb;
        internal double totalPowerForDscVSqr;
        internal double dscRelativePowerInDb;
        /// <summary>
        /// The max-inactive-channel fields follow the DSC group but have no presence flag of their
        /// own; after Clear the power is NaN and its code level, index and IQ part are 0.
        /// </summary>
        internal double maxInactiveChanPower;
        internal int maxInactiveChanCodeLevel;
        internal int maxInactiveChanCodeIndex;
        internal int maxInactiveChanCodeIqPart;

        // AuxPilot
        internal bool auxPilotPresent;
        internal double auxPilotPowerInVSqr;
        internal double auxPilotPowerInDb;
        internal double totalPowerForAuxPilotVSqr;
        internal double auxPilotRelativePowerInDb;

        // Data Channel
        internal bool dataPresent;
        internal double dataPowerInVSqr;
        internal double dataPowerInDb;
        internal double totalPowerForDataVSqr;
        internal double dataRelativePowerInDb;

        /// <summary>
        /// Test cleared doubles with double.IsNaN, because NaN compares unequal to everything,
        /// itself included; rmsEvm == double.NaN is false even right after Clear. This differs from
        /// Cdma1xevBebopTracesSlot.ClearTracesSlot, which uses NegativeInfinity and int.MinValue
        /// instead.
        /// </summary>
        internal void Clear()
        {
            rmsEvm = double.NaN;
            peakEvm = double.NaN;
            rmsMagErr = double.NaN;
            rmsPhaseErr = double.NaN;
            rmsFreqErr = double.NaN;
            rho = double.NaN;
            iqOffset = double.NaN;
            timeOffset = double.NaN;

            // Counts, code indices, levels and IQ parts go to 0, a value a real index can also
            // take. A cleared peak is therefore recognised by peakCdeValue being NaN, not by these
            // ints.
            numActiveChannels = 0;
            peakCdeValue = double.NaN;
            peakCdeCodeIndex = 0;
            peakCdeCodeLevel = 0;
            peakCdeIqPart = 0;

            totalPowerVSqr = double.NaN;
            totalPowerDb = double.NaN;

            pilotPowerVSqr = double.NaN;
            pilotPowerDb = double.NaN;
            totalPowerForPilotVSqr = double.NaN;
            unnormalizedPilotPowerVSqr = double.NaN;

            rriPresent = false;
            rriPowerInVSqr = double.NaN;
            rriPowerInDb = double.NaN;
            totalPowerForRriVSqr = double.NaN;
            rriRelativePowerInDb = double.NaN;

            unnormalizedRriPowerInVSqr = double.NaN;
            rriPilotPowerInVSqr = double.NaN;
            rriPilotPowerInDb = double.NaN;
            totalPowerForRriPilotVSqr = double.NaN;
            rriPilotRatioInDb = double.NaN;

            // DRC is always there
            drcPowerInVSqr = double.NaN;
            drcPowerInDb = double.NaN;
            totalPowerForDrcVSqr = double.NaN;
            drcRelativePowerInDb = double.NaN;

            ackPresent = false;
            ackPowerInVSqr = double.NaN;
            ackPowerInDb = double.NaN;
            totalPowerForAckVSqr = double.NaN;
            ackRelativePowerInDb = double.NaN;

            dscPresent = false;
            dscPowerInVSqr = double.NaN;
            dscPowerInDb = double.NaN;
            totalPowerForDscVSqr = double.NaN;
            dscRelativePowerInDb = double.NaN;
            maxInactiveChanPower = double.NaN;
            maxInactiveChanCodeLevel = 0;
            maxInactiveChanCodeIndex = 0;
            maxInactiveChanCodeIqPart = 0;

            // AuxPilot
            auxPilotPresent = false;
            auxPilotPowerInVSqr = double.NaN;
            auxPilotPowerInDb = double.NaN;
            totalPowerForAuxPilotVSqr = double.NaN;
            auxPilotRelativePowerInDb = double.NaN;

            // Data Channel
            dataPresent = false;
            dataPowerInVSqr = double.NaN;
            dataPowerInDb = double.NaN;
            totalPowerForDataVSqr = double.NaN;
            dataRelativePowerInDb = double.NaN;
        }
    }
}
