/*
 * Specialises the LTE-Advanced calc engine for NB-IoT. Averaging and the per-acquisition reset of
 * the output table are rerouted whenever IsCurrentNBIoT is true, and the base class handles the
 * other standards. Averaging is passed to a helper object whose delegates point back at the base
 * averaging methods, so NB-IoT results follow the same averaging rules. ResetOutPutDataSpecial
 * fills the Bebop output table with zeroed scalars and zero-length vectors for only those keys the
 * active traces need, split into downlink and uplink sets. Missing keys read through
 * SafeGetParameterOutputData return defaults, because GetValueWithNoException is fixed to true.
 */
using System;
using System.Collections;
using Agilent.SA.MAC.Msr;

namespace Agilent.SA.MAC.LteAdv
{
    public class BebopCalcEngineNBIoT : BebopCalcEngineLteAdv
    {
        #region Declarations
        /// <summary>
        /// Holds a helper bound to this engine. Each constructor builds a new one, so a clone never
        /// shares its helper with the source.
        /// </summary>
        BebopCalcEngineNBIoTHelper _ceHelper;
        #endregion

        #region Properties
        /// <summary>
        /// Fixed to true, so SafeGetParameterOutputData returns a default for a missing key instead
        /// of hitting the dictionary indexer.
        /// </summary>
        protected override bool GetValueWithNoException { get { return true;} }
        #endregion

        #region Methods
        public BebopCalcEngineNBIoT(IArrayManagerObserverImpl arrManagerObserver) :
            base(arrManagerObserver)
        {
            // The delegate type of each target property picks which AveragingLinearSub overload
            // binds, the Hashtable one or the double one.
            _ceHelper = new BebopCalcEngineNBIoTHelper(this)
            {

                AveragingLinearWithHashtable = AveragingLinearSub,
                AveragingLinearWithDouble = AveragingLinearSub,
                AveragingPowerDbm = AveragingPowerSub,
            };
        }

        protected BebopCalcEngineNBIoT(BebopCalcEngineNBIoT original, IArrayManagerObserverImpl arrManagerObserver) :
            base(original, arrManagerObserver)
        {
            // The helper is rebuilt against the new instance, so its callbacks act on the clone's
            // tables rather than the original's.
            _ceHelper = new BebopCalcEngineNBIoTHelper(this)
            {

                AveragingLinearWithHashtable = AveragingLinearSub,
                AveragingLinearWithDouble = AveragingLinearSub,
                AveragingPowerDbm = AveragingPowerSub,
            };
        }

        /// <summary>
        /// The standard is checked on every call, so one engine instance can switch between NB-IoT
        /// and the base averaging as IsCurrentNBIoT changes.
        /// </summary>
        protected override void AverageResults(Hashtable bebopOutputData, int averageCount)
        {
            if (!IsCurrentNBIoT)
            {
                base.AverageResults(bebopOutputData, averageCount);
                return;
            }
            
            _ceHelper.AverageResults(bebopOutputData, averageCount);
        }

        public override object Clone()
        {
            return new BebopCalcEngineNBIoT(this, _arrayManagerObserver);
        }

        /// <summary>
        /// Hashtable.Add throws if the key already exists, so the table must not already hold any
        /// key added here. Entries set through the indexer simply overwrite.
        /// </summary>
        protected override void ResetOutPutDataSpecial(Hashtable bebopOutputData)
        {
            if (!IsCurrentNBIoT)
            {
                base.ResetOutPutDataSpecial(bebopOutputData);
                return;
            }

            bebopOutputData.Add("nbiotRSPower", 0.0);
            bebopOutputData.Add("nbiotPowerInTimeDomain", 0.0);
            bebopOutputData.Add("nbiotRSTP", 0.0);
            bebopOutputData.Add("nbiotOSTP", 0.0);
            bebopOutputData.Add("nbiotanalysisStartSlotIdx", 0);
            // Data points at the engine's existing ChanTypePerRBLayer0VTemp array rather than a
            // new one, while Length 0 marks it as holding no values yet.
            bebopOutputData["nbiotChanTypePerRBLayer0V"] = new Bebop.ManagedVector { Data = ChanTypePerRBLayer0VTemp, Length = 0 };
            bebopOutputData["nbiotPowerPerRbV"] = new Bebop.ManagedVector { Data = PwrPerRBLayer0V, Length = 0 };

            // Only lteLinkDirection 1 takes the downlink branch. Every other value takes the
            // uplink branch. The unboxing needs a boxed int under that key.
            bool isDL = ((int)ParameterData["lteLinkDirection"] == 1);
            if (isDL)
            {
                bebopOutputData.Add("nbiotDetNcellId", 0);
                bebopOutputData.Add("nbiotDetNCellIdGroup", 0);
                bebopOutputData.Add("nbiotDetNCellIdSector", 0);
                bebopOutputData.Add("nbiotRSRP", 0.0);
                bebopOutputData.Add("nbiotRSRQ", 0.0);
                bebopOutputData.Add("nbiotRSSI", 0.0);

                // Vectors are seeded only for active traces, so inactive traces leave no key in
                // the table.
                if (IsChanTypeNeeded)
                {
                    bebopOutputData["nbiotChanTypeLayer0V"] = new Bebop.ManagedVector { Data = FofdmModFmtTemp, Length = 0 }; 
                }

                if (IsIqMeasTraceActive || IsIqMeasTimeTraceActive)
                {
                    // The measured and reference IQ vectors reuse the engine's IqMeas and IqRef
                    // buffers, and the error vector reuses ErrorVectorV.
                    bebopOutputData["nbiotMeasLayer0V"] = new Bebop.ManagedVector { Data = IqMeas, Length = 0 }; 
                }

                if (IsIqRefTraceActive || IsIqRefTimeTraceActive)
                {
                    bebopOutputData["nbiotRefV"] = new Bebop.ManagedVector { Data = IqRef, Length = 0 };
                }

                if (IsErrorVectorSpectrumTraceActive || IsErrorVectorTimeTraceActive || IsRmsErrorVectorSpectrumTraceActive || IsRmsErrorVectorTimeTraceActive)
                {
                    bebopOutputData["fofdmErrVectV"] = new Bebop.ManagedVector { Data = ErrorVectorV, Length = 0 };
                }

                if (IsConstellationNeeded)
                {
                    bebopOutputData["fofdmStatePosV"] = new Bebop.ManagedVector { Data = new float[0], Length = 0 };

                    // The derotated state position vector is seeded only when constellation data
                    // is needed and at least one derotated IQ trace is active.
                    if ((IsDerotatedIqMeasTraceActive || IsDerotatedIqMeasTimeTraceActive || IsDerotatedIqRefTraceActive || IsDerotatedIqRefTimeTraceActive))
                    {
                        bebopOutputData["nbiotDerotatedStatePosV"] = new Bebop.ManagedVector { Data = new float[0], Length = 0 };
                    }
                }

                // The frame summary needs the per-channel EVM, power and RB-count scalars together
                // with the per-user vectors.
                if (IsFrameSummaryTraceActive)
                {
                    bebopOutputData.Add("nbiotNpssEVM", 0.0);
                    bebopOutputData.Add("nbiotNpssPower", 0.0);
                    bebopOutputData.Add("nbiotPSCHNumRb", 0.0);
                    bebopOutputData.Add("nbiotNsssEVM", 0.0);
                    bebopOutputData.Add("nbiotNsssPower", 0.0);
                    bebopOutputData.Add("nbiotSSCHNumRb", 0.0);
                    bebopOutputData.Add("nbiotNpbchEVM", 0.0);
                    bebopOutputData.Add("nbiotNpbchPower", 0.0);
                    bebopOutputData.Add("nbiotPBCHNumRb", 0.0);
                    bebopOutputData.Add("nbiotNpdcchEVM", 0.0);
                    bebopOutputData.Add("nbiotNpdcchPower", 0.0);
                    bebopOutputData.Add("nbiotPXCCHNumRb", 0.0);
                    bebopOutputData.Add("nbiotPXSCHPower", 0.0);
                    bebopOutputData.Add("nbiotPXSCHNumRb", 0.0);
                    bebopOutputData.Add("nbiotRefPower", 0.0);
                    bebopOutputData.Add("nbiotRSNumRb", 0.0);
                    bebopOutputData.Add("nbiotInactiveEVM", 0.0);
                    bebopOutputData["nbiotEvmPerUserV"] = new Bebop.ManagedVector { Data = new float[0], Length = 0 };
                    bebopOutputData["nbiotNumRbPerUserV"] = new Bebop.ManagedVector { Data = new float[0], Length = 0 };
                    bebopOutputData["nbiotModFormatPerUserV"] = new Bebop.ManagedVector { Data = new float[0], Length = 0 };
                }

                // Power per user is also seeded when IsCopyAutoToManualVectorsCached is set, even
                // while the frame summary trace is off.
                if (IsFrameSummaryTraceActive || IsCopyAutoToManualVectorsCached)
                {
					bebopOutputData["nbiotPowerPerUserV"] = new Bebop.ManagedVector { Data = new float[0], Length = 0 };
                }

                if (IsDLRbErrorPowerSpectrum1Active || IsDLRbErrorPowerTime1Active || IsDLRbErrorMagSpectrum1Active || IsDLRbErrorMagTime1Active)
                {
                    // The frame summary block above already adds these two keys. Adding them again
                    // would make Hashtable.Add throw, so they are added here only when frame
                    // summary is off.
                    if ((!IsFrameSummaryTraceActive))
                    {
                        bebopOutputData.Add("nbiotRSNumRb", 0.0);
                        bebopOutputData.Add("nbiotRefPower", 0.0);
                    }
                }

                if (IsDLRbErrorMagSpectrum1Active || IsDLRbErrorMagTime1Active)
                {
                    // The EVM-per-RB vector reuses the engine's RbErrorMagV buffer and is needed
                    // only for the magnitude traces, not the power ones.
                    bebopOutputData["nbiotEvmPerRbV"] = new Bebop.ManagedVector { Data = RbErrorMagV, Length = 0 };
                }

                // Any active MIMO view needs the detected-antenna vector and the
                // include-inactive-paths flag, set to false here.
                if (IsMimoInfoTableActive || IsMimoEqChFreqRespActive || IsMimoEqChFreqRespDiffActive || IsMimoEqImplsRespActive || IsMimoCTEActive)
                {
                    bebopOutputData["nbiotIncludeInactivePaths"] = false;
                    bebopOutputData["nbiotDetAntennaV"] = new Bebop.ManagedVector { Data = new float[0], Length = 0 };
                }

                // The MIMO info table also sets "lteReportEvmInDb" to false and seeds seven
                // per-antenna vectors.
                if (IsMimoInfoTableActive)
                {
                    bebopOutputData["lteReportEvmInDb"] = false;
                    bebopOutputData["nbiotPowerPerAntennaV"] = new Bebop.ManagedVector { Data = new float[0], Length = 0 };
                    bebopOutputData["nbiotTimingOffsetPerAntennaV"] = new Bebop.ManagedVector { Data = new float[0], Length = 0 };
                    bebopOutputData["nbiotPhaseOffsetPerAntennaV"] = new Bebop.ManagedVector { Data = new float[0], Length = 0 };
                    bebopOutputData["nbiotFreqOffsetPerAntennaV"] = new Bebop.ManagedVector { Data = new float[0], Length = 0 };
                    bebopOutputData["nbiotSymClkOffsetPerAntennaV"] = new Bebop.ManagedVector { Data = new float[0], Length = 0 };
                    bebopOutputData["nbiotRSEvmPerAntennaV"] = new Bebop.ManagedVector { Data = new float[0], Length = 0 };
                    bebopOutputData["nbiotCpePerAntennaV"] = new Bebop.ManagedVector { Data = new float[0], Length = 0 };
                }

                if (IsMimoEqChFreqRespActive)
                {
                    // Each 2D vector starts empty, with zero rows, columns and length and with
                    // Type "Real".
                    bebopOutputData["nbiotChanEstPerAntennaV2D"] = new Bebop.Managed2DVector
                    {
                        Data = new float[0],
                        Type = "Real",
                        Rows = 0,
                        Cols = 0,
                        Length = 0,
                        DataStartIndex = 0
                    };
                }

                if (IsMimoEqChFreqRespDiffActive)
                {
                    bebopOutputData["nbiotChanEstDiffPerAntennaV2D"] = new Bebop.Managed2DVector
                    {
                        Data = new float[0],
                        Type = "Real",
                        Rows = 0,
                        Cols = 0,
                        Length = 0,
                        DataStartIndex = 0
                    };
                }

                if (IsMimoEqImplsRespActive)
                {
                    // Unlike the other 2D vectors, the impulse response one reuses the engine's
                    // ChanEstImpPerAntennaInstV2D buffer instead of a new empty array.
                    bebopOutputData["nbiotChanEstImpPerAntennaV2D"] = new Bebop.Managed2DVector
                    {
                        Data = ChanEstImpPerAntennaInstV2D,
                        Type = "Real",
                        Rows = 0,
                        Cols = 0,
                        Length = 0,
                        DataStartIndex = 0
                    };
                }

                if (IsMimoCTEActive)
                {
                    bebopOutputData["nbiotCpePerAntennaV2D"] = new Bebop.Managed2DVector
                    {
                        Data = new float[0],
                        Type = "Real",
                        Rows = 0,
                        Cols = 0,
                        Length = 0,
                        DataStartIndex = 0
                    };
                }

            }

            else
            {
                // Uplink branch. The unboxing of nbiotNprachActive needs a boxed bool under that
                // key in ParameterData.
                bebopOutputData.Add("nbiotSingleToneRUIndex", 0);
                var isPrachActive = (bool)ParameterData["nbiotNprachActive"];
                if (IsChanTypeNeeded)
                {
                    bebopOutputData["nbiotChanTypeLayer0V"] = new Bebop.ManagedVector { Data = FofdmModFmtTemp, Length = 0 };
                }

                // With NPRACH active, measured and reference IQ go under the non-IDFT keys.
                // Otherwise they go under the IDFT-layer keys.
                if (IsIqMeasTraceActive || IsIqMeasTimeTraceActive)
                {
                    if (isPrachActive)
                    {
                        bebopOutputData["nbiotMeasLayer0V"] = new Bebop.ManagedVector { Data = IqMeas, Length = 0 };
                    }
                    else
                    {
                        bebopOutputData["nbiotMeasIdftLayer0V"] = new Bebop.ManagedVector { Data = IqMeas, Length = 0 };
                    }
                }

                if (IsDerotatedIqMeasTraceActive || IsDerotatedIqMeasTimeTraceActive)
                {
                    bebopOutputData["nbiotMeasDeRotIdftLayer0V"] = new Bebop.ManagedVector { Data = DerotatedIqMeas, Length = 0 };
                }

                if (IsIqRefTraceActive || IsIqRefTimeTraceActive)
                {
                    if (isPrachActive)
                    {
                        bebopOutputData["nbiotRefV"] = new Bebop.ManagedVector { Data = IqRef, Length = 0 };
                    }
                    else
                    {
                        bebopOutputData["nbiotRefIdftLayer0V"] = new Bebop.ManagedVector { Data = IqRef, Length = 0 };
                    }
                }

                if (IsDerotatedIqRefTraceActive || IsDerotatedIqRefTimeTraceActive)
                {
                    bebopOutputData["nbiotRefDeRotIdftLayer0V"] = new Bebop.ManagedVector { Data = DerotatedIqRef, Length = 0 };
                }

                // The frequency-domain IQ traces write to the same keys as the NPRACH time-domain
                // ones. Because these assignments come later, their buffers replace the earlier
                // entries when both apply.
                if (IsIqFreqMeasTraceActive)
                {
                    bebopOutputData["nbiotMeasLayer0V"] = new Bebop.ManagedVector { Data = IqFreqMeas, Length = 0 };
                }

                if (IsIqFreqRefTraceActive)
                {
                    bebopOutputData["nbiotRefV"] = new Bebop.ManagedVector { Data = IqFreqRef, Length = 0 };
                }

                if (IsErrorVectorSpectrumTraceActive || IsErrorVectorTimeTraceActive || IsRmsErrorVectorTimeTraceActive || IsRmsErrorVectorSpectrumTraceActive)
                {
                    bebopOutputData["fofdmErrVectV"] = new Bebop.ManagedVector { Data = ErrorVectorV, Length = 0 };
                }

                if (IsConstellationNeeded)
                {
                    bebopOutputData["fofdmStatePosV"] = new Bebop.ManagedVector { Data = new float[0], Length = 0 };

                    if ((IsDerotatedIqMeasTraceActive || IsDerotatedIqMeasTimeTraceActive || IsDerotatedIqRefTraceActive || IsDerotatedIqRefTimeTraceActive))
                    {
                        bebopOutputData["nbiotDerotatedStatePosV"] = new Bebop.ManagedVector { Data = new float[0], Length = 0 };
                    }
                }

                // The uplink frame summary adds NPRACH scalars instead of the downlink channel
                // set, and it always seeds power per user.
                if (IsFrameSummaryTraceActive)
                {

                    bebopOutputData.Add("nbiotInactiveEVM", 0.0); 
                    bebopOutputData.Add("nbiotRSNumRb", 0.0);
                    bebopOutputData.Add("nbiotRefPower", 0.0);

                    bebopOutputData.Add("nbiotNprachEVM", 0.0);
                    bebopOutputData.Add("nbiotNprachPower", 0.0);
                    bebopOutputData.Add("nbiotPRACHNumRb", 0.0);
                    bebopOutputData["nbiotEvmPerUserV"] = new Bebop.ManagedVector { Data = new float[0], Length = 0 };
                    bebopOutputData["nbiotPowerPerUserV"] = new Bebop.ManagedVector { Data = new float[0], Length = 0 };
                    bebopOutputData["nbiotNumRbPerUserV"] = new Bebop.ManagedVector { Data = new float[0], Length = 0 };
                    bebopOutputData["nbiotModFormatPerUserV"] = new Bebop.ManagedVector { Data = new float[0], Length = 0 };
                }

                if (IsULRbErrorPowerSpectrum1Active || IsULRbErrorPowerTime1Active || IsULRbErrorMagSpectrum1Active || IsULRbErrorMagTime1Active)
                {
                    // As in the downlink branch, these keys are added only when the frame summary
                    // has not already added them, which avoids a duplicate-key exception from
                    // Hashtable.Add.
                    if ((!IsFrameSummaryTraceActive))
                    {
                        bebopOutputData.Add("nbiotRSNumRb", 0.0);
                        bebopOutputData.Add("nbiotRefPower", 0.0);
                    }
                }

                if (IsULRbErrorMagSpectrum1Active || IsULRbErrorMagTime1Active)
                {
                    bebopOutputData["nbiotEvmPerRbV"] = new Bebop.ManagedVector { Data = RbErrorMagV, Length = 0 };
                }

                // The per-tone channel type and in-band emission vectors are seeded on every
                // uplink reset, whatever traces are active.
                bebopOutputData["nbiotChanTypePerToneLayer0V"] = new Bebop.ManagedVector { Data = new float[0], Length = 0 };
                bebopOutputData["nbiotInbandEmissionsPwrPerToneLayer0V"] = new Bebop.ManagedVector { Data = new float[0], Length = 0 };
                bebopOutputData["nbiotInbandEmissionsTestLimitPerToneLayer0V"] = new Bebop.ManagedVector { Data = new float[0], Length = 0 };
            }
        }
        #endregion
    }    
}
