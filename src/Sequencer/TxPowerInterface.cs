/*
 * Exposes transmit-power settings and limits as typed properties over a named variable store
 * filled in DoConstructVariables, tied to the TxPower entry of the list sequencer measurement
 * bitmap. The first six properties share names with those of SpectrumInterface but read unprefixed
 * keys, so the two classes register different keys with matching defaults. Each getter casts the
 * stored Value, so the type given to Add must match the cast.
 */
using System;
using Agilent.SA.Instrument.Shared;
using Agilent.SA.Types;
using Agilent.SA.MAC.PhysicsEnums;
using System.ComponentModel;
using Agilent.Physics;


namespace Agilent.SA.MAC.Sequencer
{
    public class TxPowerInterface : MeasInterfaceBase
    {
        public TxPowerInterface() : base(ListSequencerMeasBitMap.TxPower)
        {
        }
        
        /// <summary>
        /// The value is registered and read back as Detector.
        /// </summary>
        public Detector DetectorMode
        {
            get { return (Detector)this["DetectorMode"].Value; }
            set { this["DetectorMode"].Value = value; }
        }

        [Category("TxPower Parameters")]
        public string ResolutionBWType
        {
            get { return (string)this["ResolutionBWType"].Value; }
            set { this["ResolutionBWType"].Value = value; }
        }

        [Category("TxPower Parameters")]
        public double Span
        {
            get { return (double)this["Span"].Value; }
            set { this["Span"].Value = value; }
        }

        [Category("TxPower Parameters")]
        public double NoiseBwRatio
        {
            get { return (double)this["NoiseBwRatio"].Value; }
            set { this["NoiseBwRatio"].Value = value; }
        }

        [Category("TxPower Parameters")]
        public double VideoBW
        {
            get { return (double)this["VideoBW"].Value; }
            set { this["VideoBW"].Value = value; }
        }

        [Category("TxPower Parameters")]
        public double ResolutionBW
        {
            get { return (double)this["ResolutionBW"].Value; }
            set { this["ResolutionBW"].Value = value; }
        }

        [Category("TxPower Parameters")]
        public double IntegrationBW
        {
            get { return (double)this["IntegrationBW"].Value; }
            set { this["IntegrationBW"].Value = value; }
        }

        /// <summary>
        /// The property name differs from its key: it reads and writes EnablePeakDensityPerMHz,
        /// which is on by default.
        /// </summary>
        [Category("TxPower Parameters")]
        public bool WLANTxpEnablePeakDensityPerMHz
        {
            get { return (bool)this["EnablePeakDensityPerMHz"].Value; }
            set { this["EnablePeakDensityPerMHz"].Value = value; }
        }

        /// <summary>
        /// This and the next two properties carry no Category attribute, and their keys contain
        /// spaces, so any new accessor must copy the key text exactly, spaces included.
        /// </summary>
        public double PwrLimit
        {
            get { return (double)this["TXP Power limit"].Value; }
            set { this["TXP Power limit"].Value = value; }
        }

        public double PSDLimit
        {
            get { return (double)this["TXP PSD limit"].Value; }
            set { this["TXP PSD limit"].Value = value; }
        }

        public bool LimitOn
        {
            get { return (bool)this["WLAN TXP limit on"].Value; }
            set { this["WLAN TXP limit on"].Value = value; }
        }

        protected override void DoConstructVariables()
        {
            this.Add<Detector>("DetectorMode", Detector.RosenFell);
            this.Add<string>("ResolutionBWType", "Gaussian");
            this.Add<double>("Span", 20e6);
            // The explicit double type argument turns the literal 1 into 1.0, so the stored value
            // suits the double cast in NoiseBwRatio.
            this.Add<double>("NoiseBwRatio", 1);
            this.Add<double>("VideoBW", 1e6);
            this.Add<double>("ResolutionBW", 100e3);
            // The integration bandwidth default of 20e6 equals the span default, so at defaults
            // the integration covers the whole span.
            this.Add<double>("IntegrationBW", 20e6);
            this.Add<bool>("EnablePeakDensityPerMHz", true);
            this.Add<double>("TXP Power limit", 16);
            this.Add<double>("TXP PSD limit", 4);
            // Limit checking starts on, with the power limit at 16 and the PSD limit at 4.
            this.Add<bool>("WLAN TXP limit on", true);

        }
    }
}
