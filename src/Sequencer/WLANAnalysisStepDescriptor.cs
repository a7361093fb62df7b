/*
 * Builds the list of measurement descriptors for one WLAN analysis step. CreateDesiredMeasurements
 * switches on the acquisition's radio standard and casts the acquisition's mode interface to the
 * matching per-standard type. It then adds a transmit power, spectrum or EVM descriptor for each
 * matching bit set in the measurement bitmap. The EVM descriptor also receives a modulation mode
 * and radio standard chosen in the same branch. After the switch every descriptor in the list is
 * prepared and hooked to the step's completion handler, while an unrecognized standard throws
 * before that happens.
 */
using System;
using System.Collections;

using Agilent.SA.Types;

namespace Agilent.SA.MAC.Sequencer
{
    public class WLANAnalysisStepDescriptor : AnalysisStepDescriptor
    {
        #region Constructor
        /// <summary>
        /// All arguments pass through unchanged; the constructor only narrows the acquisition type
        /// to WLANAcquisitionDescriptor.
        /// </summary>
        public WLANAnalysisStepDescriptor(WLANAcquisitionDescriptor ad,
                                        int measurementBitmap, int analysisStepNumber,
                                        double measurementOffsetInSeconds, double measurementIntervalInSeconds,
                                        double expectedPower)
            : base(ad, measurementBitmap, analysisStepNumber, measurementOffsetInSeconds, measurementIntervalInSeconds, expectedPower)
        {
        }
        #endregion

        #region Protected methods
        protected
            override void CreateDesiredMeasurements(int measBitmap)
        {
            // The platform database is read once and handed to every power and spectrum
            // descriptor; the explicit cast throws InvalidCastException if that variable holds
            // something other than a Hashtable.
            Hashtable platformDatabase = (Hashtable)mAcquisition.Variables["PlatformDatabase"].Value;
            // These starting values are overwritten in every branch that does not throw.
            WlanModAccuracyBebopHandler.ModeName modeType = WlanModAccuracyBebopHandler.ModeName.OFDM;
            var radiostd = ListSequencerRadioStandard.WlessLAN11a;
            ListSequencerRadioStandard lsRadioStd = mAcquisition.RadioStandard;
            // The seven branches differ only in interface type, modulation mode and radio
            // standard: 11a and the mixed DSSS-OFDM standard use OFDM, 11b uses DSSS, and the 11n
            // and 11ac variants use OFDM11N_AC.
            switch (lsRadioStd)
            {
                case ListSequencerRadioStandard.WlessLAN11a:
                    modeType = WlanModAccuracyBebopHandler.ModeName.OFDM; 
                    radiostd = ListSequencerRadioStandard.WlessLAN11a; 
                    // The as cast yields null when AcqModeInterface is not a WLAN11AGInterface,
                    // and the first member access below would then throw NullReferenceException;
                    // no access happens if none of the three bits is set.
                    ListSequencerMac.WLAN11AGInterface wlan11aInterface = mAcquisition.AcqModeInterface as ListSequencerMac.WLAN11AGInterface;

                    // A measurement is wanted when the bit at the position given by the enum
                    // member's integer value is set; for a value n the mask is 1 << n, so a bitmap
                    // with only the TxPower and EVM bits set adds two descriptors, power first,
                    // then EVM.
                    if ((measBitmap & (1 << ((int)MfgTestRadioMeasure.TxPower))) != 0)
                        mMeasurements.Add(new TxPowerMeasurementDescriptor(this, wlan11aInterface.TxPower, platformDatabase, mAcquisition, mAcquisition.Frequency));
                    if ((measBitmap & (1 << ((int)MfgTestRadioMeasure.Spectrum))) != 0)
                        mMeasurements.Add(new SpectrumMeasurementDescriptor(this, wlan11aInterface.Spectrum, platformDatabase, mAcquisition, mAcquisition.Frequency));
                    // Unlike the power and spectrum descriptors, the EVM descriptor takes no
                    // platform database or acquisition but gets the mode and radio standard set at
                    // the top of this branch.
                    if ((measBitmap & (1 << ((int)MfgTestRadioMeasure.EVM))) != 0)
                        mMeasurements.Add(new WlanEvmMeasurementDescriptor(this, wlan11aInterface.WLANEVM, mAcquisition.Frequency, modeType,radiostd));
                    break;

                // 11b is the only branch that selects the DSSS mode.
                case ListSequencerRadioStandard.WlessLAN11b:

                    modeType = WlanModAccuracyBebopHandler.ModeName.DSSS; 
                    radiostd = ListSequencerRadioStandard.WlessLAN11b; 

                    ListSequencerMac.WLAN11BGInterface wlan11bInterface = mAcquisition.AcqModeInterface as ListSequencerMac.WLAN11BGInterface;

                    if ((measBitmap & (1 << ((int)MfgTestRadioMeasure.TxPower))) != 0)
                        mMeasurements.Add(new TxPowerMeasurementDescriptor(this, wlan11bInterface.TxPower, platformDatabase, mAcquisition, mAcquisition.Frequency));
                    if ((measBitmap & (1 << ((int)MfgTestRadioMeasure.Spectrum))) != 0)
                        mMeasurements.Add(new SpectrumMeasurementDescriptor(this, wlan11bInterface.Spectrum, platformDatabase, mAcquisition, mAcquisition.Frequency));
                    if ((measBitmap & (1 << ((int)MfgTestRadioMeasure.EVM))) != 0)
                        mMeasurements.Add(new WlanEvmMeasurementDescriptor(this, wlan11bInterface.WLANEVM, mAcquisition.Frequency, modeType,radiostd));
                    break;

                // The mixed DSSS-OFDM standard still gets OFDM mode for its EVM descriptor.
                case ListSequencerRadioStandard.WlessLANdsssofdm:
                    modeType = WlanModAccuracyBebopHandler.ModeName.OFDM; 
                    radiostd = ListSequencerRadioStandard.WlessLANdsssofdm; 
                    ListSequencerMac.WLANDSSSOFDMInterface dsssofdmInterface = mAcquisition.AcqModeInterface as ListSequencerMac.WLANDSSSOFDMInterface;

                    if ((measBitmap & (1 << ((int)MfgTestRadioMeasure.TxPower))) != 0)
                        mMeasurements.Add(new TxPowerMeasurementDescriptor(this, dsssofdmInterface.TxPower, platformDatabase, mAcquisition, mAcquisition.Frequency));
                    if ((measBitmap & (1 << ((int)MfgTestRadioMeasure.Spectrum))) != 0)
                        mMeasurements.Add(new SpectrumMeasurementDescriptor(this, dsssofdmInterface.Spectrum, platformDatabase, mAcquisition, mAcquisition.Frequency));
                    if ((measBitmap & (1 << ((int)MfgTestRadioMeasure.EVM))) != 0)
                        mMeasurements.Add(new WlanEvmMeasurementDescriptor(this, dsssofdmInterface.WLANEVM, mAcquisition.Frequency, modeType,radiostd));
                    break;

                // From here on the 11n and 11ac branches share OFDM11N_AC mode and differ only in
                // interface type and the radio standard passed along.
                case ListSequencerRadioStandard.WlessLAN11n20M:

                    modeType =WlanModAccuracyBebopHandler.ModeName.OFDM11N_AC; 
                    radiostd = ListSequencerRadioStandard.WlessLAN11n20M; 
                    ListSequencerMac.WLAN11N20MInterface wlan11n20MInterface = mAcquisition.AcqModeInterface as ListSequencerMac.WLAN11N20MInterface;

                    if ((measBitmap & (1 << ((int)MfgTestRadioMeasure.TxPower))) != 0)
                        mMeasurements.Add(new TxPowerMeasurementDescriptor(this, wlan11n20MInterface.TxPower, platformDatabase, mAcquisition, mAcquisition.Frequency));
                    if ((measBitmap & (1 << ((int)MfgTestRadioMeasure.Spectrum))) != 0)
                        mMeasurements.Add(new SpectrumMeasurementDescriptor(this, wlan11n20MInterface.Spectrum, platformDatabase, mAcquisition, mAcquisition.Frequency));
                    if ((measBitmap & (1 << ((int)MfgTestRadioMeasure.EVM))) != 0)
                        mMeasurements.Add(new WlanEvmMeasurementDescriptor(this, wlan11n20MInterface.WLANEVM, mAcquisition.Frequency, modeType,radiostd));
                    break;
                
                // The 40 MHz 11n branch mirrors the 20 MHz one with its own interface type.
                case ListSequencerRadioStandard.WlessLAN11n40M:
                    modeType = WlanModAccuracyBebopHandler.ModeName.OFDM11N_AC;
                    radiostd = ListSequencerRadioStandard.WlessLAN11n40M;
                    ListSequencerMac.WLAN11N40MInterface wlan11n40MInterface = mAcquisition.AcqModeInterface as ListSequencerMac.WLAN11N40MInterface;

                    if ((measBitmap & (1 << ((int)MfgTestRadioMeasure.TxPower))) != 0)
                        mMeasurements.Add(new TxPowerMeasurementDescriptor(this, wlan11n40MInterface.TxPower, platformDatabase, mAcquisition, mAcquisition.Frequency));
                    if ((measBitmap & (1 << ((int)MfgTestRadioMeasure.Spectrum))) != 0)
                        mMeasurements.Add(new SpectrumMeasurementDescriptor(this, wlan11n40MInterface.Spectrum, platformDatabase, mAcquisition, mAcquisition.Frequency));
                    if ((measBitmap & (1 << ((int)MfgTestRadioMeasure.EVM))) != 0)
                        mMeasurements.Add(new WlanEvmMeasurementDescriptor(this, wlan11n40MInterface.WLANEVM, mAcquisition.Frequency, modeType,radiostd));
                    break;


                case ListSequencerRadioStandard.WlessLAN11ac20M:

                    modeType = WlanModAccuracyBebopHandler.ModeName.OFDM11N_AC; 
                    radiostd = ListSequencerRadioStandard.WlessLAN11ac20M; 
                    ListSequencerMac.WLAN11AC20MInterface wlan11ac20MInterface = mAcquisition.AcqModeInterface as ListSequencerMac.WLAN11AC20MInterface;

                    if ((measBitmap & (1 << ((int)MfgTestRadioMeasure.TxPower))) != 0)
                        mMeasurements.Add(new TxPowerMeasurementDescriptor(this, wlan11ac20MInterface.TxPower, platformDatabase, mAcquisition, mAcquisition.Frequency));
                    if ((measBitmap & (1 << ((int)MfgTestRadioMeasure.Spectrum))) != 0)
                        mMeasurements.Add(new SpectrumMeasurementDescriptor(this, wlan11ac20MInterface.Spectrum, platformDatabase, mAcquisition, mAcquisition.Frequency));
                    if ((measBitmap & (1 << ((int)MfgTestRadioMeasure.EVM))) != 0)
                        mMeasurements.Add(new WlanEvmMeasurementDescriptor(this, wlan11ac20MInterface.WLANEVM, mAcquisition.Frequency, modeType,radiostd));
                    break;
                
                case ListSequencerRadioStandard.WlessLAN11ac40M:
                    modeType = WlanModAccuracyBebopHandler.ModeName.OFDM11N_AC;
                    radiostd = ListSequencerRadioStandard.WlessLAN11ac40M;
                    ListSequencerMac.WLAN11AC40MInterface wlan11ac40MInterface = mAcquisition.AcqModeInterface as ListSequencerMac.WLAN11AC40MInterface;

                    if ((measBitmap & (1 << ((int)MfgTestRadioMeasure.TxPower))) != 0)
                        mMeasurements.Add(new TxPowerMeasurementDescriptor(this, wlan11ac40MInterface.TxPower, platformDatabase, mAcquisition, mAcquisition.Frequency));
                    if ((measBitmap & (1 << ((int)MfgTestRadioMeasure.Spectrum))) != 0)
                        mMeasurements.Add(new SpectrumMeasurementDescriptor(this, wlan11ac40MInterface.Spectrum, platformDatabase, mAcquisition, mAcquisition.Frequency));
                    if ((measBitmap & (1 << ((int)MfgTestRadioMeasure.EVM))) != 0)
                        mMeasurements.Add(new WlanEvmMeasurementDescriptor(this, wlan11ac40MInterface.WLANEVM, mAcquisition.Frequency, modeType,radiostd));
                    break;

                // An unsupported standard throws, so nothing is added, prepared or subscribed by
                // this call.
                default:
                    modeType = WlanModAccuracyBebopHandler.ModeName.OFDM; 
                    throw new Exception("Radio Standard is out of range");
            }
            // The loop runs over the whole mMeasurements list, so descriptors already in it before
            // this call are prepared and subscribed as well.
            foreach (MeasurementDescriptorBase md in mMeasurements)
            {
                // Resources are prepared before the Completed handler is attached, in list order.
                md.PrepareResources();
                // Subscription covers only descriptors present when the loop runs; ones added to
                // mMeasurements later are not hooked here.
                md.Completed += new EventHandler(OnMeasurementCompleted);
            }
        }
        #endregion
    }
}
