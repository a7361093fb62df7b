/*
 * Holds the settings and result slots of a Bluetooth ACP measurement step as named entries in the
 * store inherited from MeasInterfaceBase. Each typed property reads its entry through the string
 * indexer with a cast and writes back the same way. DoConstructVariables registers every key the
 * properties use, with a type and a default. The caller supplies the measurement bit map.
 */
using Agilent.SA.Types;
using Agilent.SA.MAC.BTAcpEnums;
using System;

namespace Agilent.SA.MAC.Sequencer
{
    public class BtAcpInterface : MeasInterfaceBase
    {
        /// <summary>
        /// Passes the caller's bit map straight to the base constructor without checking it.
        /// </summary>
        public BtAcpInterface(ListSequencerMeasBitMap measBitMap) : base(measBitMap) { }
        #region PublicSingles
        public double Span
        {
            get { return (double)this["Span"].Value; }
            set { this["Span"].Value = value; }
        }

        public int TotalChannel
        {
            get { return (int)this["TotalChannel"].Value; }
            set { this["TotalChannel"].Value = value; }
        }

        public AveragingMethod TraceAverageType
        {
            get { return (AveragingMethod)this["TraceAverageType"].Value; }
            set { this["TraceAverageType"].Value = value; }
        }
        public FftMeasureMethod FftMeasMethod
        {
            get { return (FftMeasureMethod)this["FftMeasMethod"].Value; }
            set { this["FftMeasMethod"].Value = value; }
        }
        public double BandPowersStartFreq
        {
            get { return (double)this["BandPowersStartFreq"].Value; }
            set { this["BandPowersStartFreq"].Value = value; }
        }
        public double BandPowersStopFreq
        {
            get { return (double)this["BandPowersStopFreq"].Value; }
            set { this["BandPowersStopFreq"].Value = value; }
        }
        public bool LimitTestState
        {
            get { return (bool)this["LimitTestState"].Value; }
            set { this["LimitTestState"].Value = value; }
        }
        public double NearLimit
        {
            get { return (double)this["NearLimit"].Value; }
            set { this["NearLimit"].Value = value; }
        }
        public double FarLimit
        {
            get { return (double)this["FarLimit"].Value; }
            set { this["FarLimit"].Value = value; }
        }
        public int TxRefIndex
        {
            get { return (int)this["TxRefIndex"].Value; }
            set { this["TxRefIndex"].Value = value; }
        }
        /// <summary>
        /// TxRefPower and the two ±1 MHz powers default to NaN, so a reader gets NaN until a value
        /// is set. Any comparison against NaN is false.
        /// </summary>
        public double TxRefPower
        {
            get { return (double)this["TxRefPower"].Value; }
            set { this["TxRefPower"].Value = value; }
        }
        public double Pos1MHzTxPower
        {
            get { return (double)this["Pos1MHzTxPower"].Value; }
            set { this["Pos1MHzTxPower"].Value = value; }
        }
        public double Neg1MHzTxPower
        {
            get { return (double)this["Neg1MHzTxPower"].Value; }
            set { this["Neg1MHzTxPower"].Value = value; }
        }
        public int NumOfExceptions
        {
            get { return (int)this["NumOfExceptions"].Value; }
            set { this["NumOfExceptions"].Value = value; }
        }
        #endregion

        /// <summary>
        /// Defaults to a one-element array. Nothing here ties its length to TotalChannel.
        /// </summary>
        public float[] BandPowers
        {
            get { return (float[])this["BandPowers"].Value; }
            set { this["BandPowers"].Value = value; }
        }

        protected override void DoConstructVariables()
        {
            // new float() is 0f, so the default BandPowers array is {0f}, one element rather than
            // an empty array.
            float [] temp = {new float()};

            Add<double>("Span",11e6);
            // TxFrequency and, below, ErrorStatus are registered without typed properties. They
            // can only be reached through the indexer by name.
            Add<double>("TxFrequency",2.402E9);
            Add<double>("BandPowersStartFreq", 2.40155E9);
            Add<double>("BandPowersStopFreq", 2.48055E9);
            Add<AveragingMethod>("TraceAverageType", AveragingMethod.MaxHold);
            Add<int>("TxRefIndex", 3);
            Add<int>("TotalChannel", 11);
            Add<double>("TxRefPower", double.NaN);
            Add<double>("Pos1MHzTxPower", double.NaN);
            Add<double>("Neg1MHzTxPower", double.NaN);
            Add<float[]>("BandPowers", temp);
            Add<FftMeasureMethod>("FftMeasMethod", FftMeasureMethod.Normal);
            Add<ErrorStatus>("ErrorStatus", ErrorStatus.NoError);
            // LimitTestState defaults to true here, while the Bluetooth EVM interface defaults it
            // to false. NearLimit defaults to -20 and FarLimit to -40.
            Add<bool>("LimitTestState", true);
            Add<double>("NearLimit", -20);
            Add<double>("FarLimit", -40);
            Add<int>("NumOfExceptions", 0);

        }
    }

}
