/*
 * Exposes six spectrum-channel settings as typed properties over a named variable store that this
 * class fills in DoConstructVariables, and ties them to the spectrum entry of the list sequencer
 * measurement bitmap. Each getter looks up a string key and casts its Value, so a key must be
 * spelled exactly as registered and the stored value must hold the type the cast expects.
 */
using System;
using Agilent.SA.Instrument.Shared;
using Agilent.SA.Types;
using Agilent.SA.MAC.PhysicsEnums;
using System.ComponentModel;


namespace Agilent.SA.MAC.Sequencer
{
    public class SpectrumInterface : MeasInterfaceBase
    {
        // Spectrum is the key of the SEM interface added beside it in each WLAN mode.
        public SpectrumInterface() : base(ListSequencerMeasBitMap.ListSequencerMeas_Spectrum)
        {
        }

        /// <summary>
        /// Has no Category attribute, so tools that group properties by Category list it apart from
        /// the SEM Parameters entries.
        /// </summary>
        public Detector DetectorMode
        {
            get { return (Detector)this["ChannelDetector"].Value; }
            set { this["ChannelDetector"].Value = value; }
        }

       
        [Category("SEM Parameters")]
        public string ResolutionBWType
        {
            get { return (string)this["ChanFilterType"].Value; }
            set { this["ChanFilterType"].Value = value; }
        }

        [Category("SEM Parameters")]
        public double Span
        {
            get { return (double)this["ChanSpan"].Value; }
            set { this["ChanSpan"].Value = value; }
        }

        [Category("SEM Parameters")]
        public double NoiseBwRatio
        {
            get { return (double)this["ChanNoiseBwRatio"].Value; }
            set { this["ChanNoiseBwRatio"].Value = value; }
        }

        [Category("SEM Parameters")]
        public double VideoBW
        {
            get { return (double)this["ChanVideoBw"].Value; }
            set { this["ChanVideoBw"].Value = value; }
        }

        [Category("SEM Parameters")]
        public double ResolutionBW
        {
            get { return (double)this["ChanResBw"].Value; }
            set { this["ChanResBw"].Value = value; }
        }

         /// <summary>
         /// Registers each key read by the properties above with its default; at these defaults the
         /// span of 20e6 is 200 times the resolution bandwidth of 100e3.
         /// </summary>
         protected override void DoConstructVariables()
        {
            this.Add<Detector>("ChannelDetector", Detector.RosenFell);
            this.Add<string>("ChanFilterType", "Gaussian");
            this.Add<double>("ChanSpan", 20e6);
            // The explicit double type argument turns the literal 1 into 1.0, so the stored value
            // suits the double cast in NoiseBwRatio.
            this.Add<double>("ChanNoiseBwRatio", 1);
            this.Add<double>("ChanVideoBw", 1e6);
            this.Add<double>("ChanResBw", 100e3); 
        }
    }
}
