/*
 * Extends the list sequencer for WLAN. It registers the seven WLAN mode interfaces and adds the
 * measurement setup and advanced variables. It also lowers electronic attenuation per acquisition
 * and runs the combined SEM measurements. For each burst, the combined step stitches three
 * acquisitions' 3001-point spectra into one 9003-point trace. It optionally saves that trace to a
 * binary or CSV file when simulation saving is selected, then runs that burst's
 * WLANCombinedSEMMeasurementDescriptor on it. The SEM list, enable flag and analysis step index
 * are public settings read each time combined processing runs.
 */
using Agilent.SA.Physics;
using Agilent.SA.Types;
using System;
using System.Collections.Generic;
using Agilent.Common.MemoryManager;
using System.IO;

namespace Agilent.SA.MAC
{
    public class WLANListSequencerMac : ListSequencerMac
    {
        #region Additional measurement description list and default values
        /// <summary>
        /// One descriptor per burst, indexed by burst number; ProcessCombinedMeas needs at least
        /// NumberOfAcquisitions / 3 entries.
        /// </summary>
        private List<WLANCombinedSEMMeasurementDescriptor> m_SemMeasList;
        private bool m_SEMEnable = true;
        /// <summary>
        /// ProcessCombinedMeas adds one before passing it to GetMeasurement, which is given
        /// one-based numbers here, so the default selects step 3.
        /// </summary>
        private int m_SEMAnalysisStepIndex = 2; // as in [Setup][Initialize][Signal_Analysis]
        #endregion

        #region Public Properties
        public ListSequencerMac.WLAN11AGInterface WLAN11AG { get; private set; }
        public ListSequencerMac.WLAN11BGInterface WLAN11BG { get; private set; }
        public ListSequencerMac.WLANDSSSOFDMInterface WLANDSSSOFDM { get; private set; }
        public ListSequencerMac.WLAN11N20MInterface WLAN11N20M { get; private set; }
        public ListSequencerMac.WLAN11N40MInterface WLAN11N40M { get; private set; }
        public ListSequencerMac.WLAN11AC20MInterface WLAN11AC20M { get; private set; }
        public ListSequencerMac.WLAN11AC40MInterface WLAN11AC40M { get; private set; }

        public List<WLANCombinedSEMMeasurementDescriptor> WLANCombinedSemMeasList
        {
            get { return m_SemMeasList; }
            set { m_SemMeasList = value; }
        }

        public bool SEMEnable
        {
            get{return m_SEMEnable; }
            set{m_SEMEnable = value;}
        }

        public int SEMAnalysisStepIndex
        {
            get{return m_SEMAnalysisStepIndex;}
            set{m_SEMAnalysisStepIndex = value;}
        }

        #endregion
               
        #region Constructor
        public WLANListSequencerMac()
            : base(1000)
        {
        }
        #endregion

        #region Overrides
        protected override void AddModeSectionInterfaces()
        {
            WLAN11AG = new WLAN11AGInterface();
            WLANDSSSOFDM = new WLANDSSSOFDMInterface();
            WLAN11BG = new WLAN11BGInterface();
            WLAN11N20M = new WLAN11N20MInterface();
            WLAN11N40M = new WLAN11N40MInterface();
            WLAN11AC20M = new WLAN11AC20MInterface();
            WLAN11AC40M = new WLAN11AC40MInterface();
            // Each interface is kept in its property and also registered with the base sequencer.
            AddModeInterface(WLAN11AG);
            AddModeInterface(WLAN11BG);
            AddModeInterface(WLANDSSSOFDM);
            AddModeInterface(WLAN11N20M);
            AddModeInterface(WLAN11N40M);
            AddModeInterface(WLAN11AC20M);
            AddModeInterface(WLAN11AC40M);            
        }

        protected override void AddMeasSetVariables()
        {
            ConstructMeasSetupVariables();
            // Every acquisition's setup reads the advanced spectrum settings (Overlapped Spectrum State).
            ConstructAdvancedMeasVariables();
        }

        /// <summary>
        /// For WLAN we will do the decrease in mech direction first then elec
        /// direction. The reason for doing this is that it is fairly easy to
        /// rapidly change elec attenuation becuase no relays are involved
        /// </summary>
        /// <param name="MaxExtraMechRequired">
        /// Extra mechanical emuator attenuation needed to
        /// prevent overdriving the analyzer front end.
        /// </param>
        protected override void OptimizeEAttByMAtt(double MaxExtraMechRequired, ArraySegmentEx<double> ExtraMechRequiredArray)
        {
            // Each acquisition's electronic attenuation drops by the part of the overall shortfall
            // its own mechanical need leaves: with MaxExtraMechRequired 10 and 4 required, 8
            // becomes 2, while 5 would go to -1 and is set to 0 with the attenuator bypassed.
            ArraySegmentEx<double> edMechRequiredArr = ExtraMechRequiredArray;
            double eleAtt = 0;
            double mechRequired = 0;
            double missingAtt = MaxExtraMechRequired;
            // ExtraMechRequiredArray must have an entry for every acquisition in the sequence.
            for (int acquisi = 0; acquisi < Sequence.NumberOfAcquisitions; acquisi++)
            {
                eleAtt = this.ListSequenceAcquisitionInfo[acquisi].ElecAttenuation;
                mechRequired = edMechRequiredArr[acquisi];
                // A result of exactly zero also takes the bypass branch, since the test is
                // strictly greater than zero.
                if ((eleAtt - (missingAtt - mechRequired)) > 0)
                {
                    ListSequenceAcquisitionInfo[acquisi].ElecAttenuation = eleAtt - (missingAtt - mechRequired);
                    ListSequenceAcquisitionInfo[acquisi].ElecAttBypass = false;
                }
                else
                {
                    ListSequenceAcquisitionInfo[acquisi].ElecAttenuation = 0;
                    ListSequenceAcquisitionInfo[acquisi].ElecAttBypass = true;
                }
            }
        }

        protected override void ProcessCombinedMeas()
        {
            bool enableSEM = m_SEMEnable;
            // These variables are read and cast even when SEM is disabled, so each must exist with
            // the expected type.
            ListSequencerSimulationState simState = (ListSequencerSimulationState)this.Variables["Simulation State"].Value;
            string simFilePath = (string)this.Variables["Simulation File Path"].Value;
            ListSequencerSimulationFileType simFileType = (ListSequencerSimulationFileType)this.Variables["Simulation File Type"].Value;

            if (enableSEM != false)
            {
                int stepIndex = m_SEMAnalysisStepIndex + 1;

                ArraySegmentEx<float> SPANtraceArrSegFloat = new ArraySegmentEx<float>();
                int _INPoints = 3001; // Slower impl
                // One buffer of 3 × 3001 = 9003 points holds the three stitched spectra; it is
                // allocated once and refilled for every burst.
                this.AllocSegment<float>(SPANtraceArrSegFloat, 3 * _INPoints); // Slower impl

                int nMeas_SpanSize;
                // Acquisitions are split into three equal groups of bursts; with 10 acquisitions
                // the group size is 3 and the tenth acquisition is never read.
                nMeas_SpanSize = Sequence.NumberOfAcquisitions / 3;

                for (int tCapIndex = 0; tCapIndex < nMeas_SpanSize; tCapIndex++)
                {
                    SpectrumMeasurementDescriptor measSIG;

                    // Each burst's first-group spectrum comes from the SEM analysis step and fills
                    // the middle block, points 3001 to 6001.
                    measSIG = (SpectrumMeasurementDescriptor)Sequence.GetMeasurement(tCapIndex + 1, stepIndex,
                        ListSequencerMeasBitMap.ListSequencerMeas_Spectrum);
                    int vectorStartIndex = _INPoints;
                    for (int point = 0; point < _INPoints; point++)
                    {
                        SPANtraceArrSegFloat[vectorStartIndex + point] = measSIG.SpectrumTrace[point];
                    }

                    // The matching second-group acquisition, read at step 1, fills the upper
                    // block, points 6002 to 9002; with 6 acquisitions, burst 1 uses acquisitions
                    // 1, 3 and 5.
                    measSIG = (SpectrumMeasurementDescriptor)Sequence.GetMeasurement(
                        (nMeas_SpanSize + tCapIndex + 1), 1,
                        ListSequencerMeasBitMap.ListSequencerMeas_Spectrum);
                    vectorStartIndex = 2 * _INPoints;
                    for (int point = 0; point < _INPoints; point++)
                        SPANtraceArrSegFloat[vectorStartIndex + point] = measSIG.SpectrumTrace[point];

                    measSIG = (SpectrumMeasurementDescriptor)Sequence.GetMeasurement(
                            (2 * nMeas_SpanSize + tCapIndex + 1), 1,
                            ListSequencerMeasBitMap.ListSequencerMeas_Spectrum);
                    // The third group fills the lowest block, so the stitched order is third,
                    // first, second group; every SpectrumTrace needs at least 3001 points.
                    vectorStartIndex = 0;
                    for (int point = 0; point < _INPoints; point++)
                        SPANtraceArrSegFloat[vectorStartIndex + point] = measSIG.SpectrumTrace[point];

                    // In save mode each burst's stitched trace is written out, and the measurement
                    // below still runs on it afterwards.
                    if (simState == ListSequencerSimulationState.SimSaveDataFileAndExit)
                    {
                        FileStream theFile = null;
                        BinaryWriter theBinaryFile = null;
                        StreamWriter theTextFile = null;
                        DirectoryInfo theDir = null;

                        // Create directory specified
                        try
                        {
                            // If the specified directory exists no new directory will be created
                            theDir = Directory.CreateDirectory(simFilePath);
                        }
                        catch (Exception theException)
                        {
                            // A directory failure is only logged, and the file write below is
                            // still attempted.
                            System.Diagnostics.Trace.WriteLineIf(Diagnostics.TraceSwitch.TraceInfo, theException.Message, "LSEQ Simulation Mode");
                            System.Diagnostics.Trace.WriteLineIf(Diagnostics.TraceSwitch.TraceInfo, "Create Directory Failed. Return", "LSEQ Basic IQ");
                        }

                        // Write spectrum data to file specified
                        try
                        {
                            // Create or open the specified file. If the file exists, it is overwritten.
                            string filename = "CombinedSEM_Spectrum_Burst" + (tCapIndex + 1);
                            if (simFileType == ListSequencerSimulationFileType.File_Bin)
                            {
                                theFile = new FileStream(System.IO.Path.Combine(simFilePath, filename + ".bin"), FileMode.Create);
                                theBinaryFile = new BinaryWriter(theFile);
                            }
                            else
                            {
                                theFile = new FileStream(System.IO.Path.Combine(simFilePath, filename + ".csv"), FileMode.Create);
                                theTextFile = new StreamWriter(theFile);
                            }


                            float tempVal;

                            for (int i = 0; i < SPANtraceArrSegFloat.Length; ++i)
                            {
                                tempVal = (float)SPANtraceArrSegFloat[i];
                                if (simFileType == ListSequencerSimulationFileType.File_Bin)
                                {
                                    // BinaryWriter stores each float as 4 raw little-endian bytes,
                                    // so a .bin file holds 9003 × 4 = 36012 bytes.
                                    theBinaryFile.Write(tempVal);
                                }
                                else
                                {
                                    // One value per line, formatted with the current culture's
                                    // float formatting.
                                    theTextFile.WriteLine(tempVal.ToString());
                                }
                            }
                        }
                        catch (Exception theException)
                        {
                            System.Diagnostics.Trace.WriteLineIf(Diagnostics.TraceSwitch.TraceInfo, theException.Message, "LSEQ Simulation Mode");
                            System.Diagnostics.Trace.WriteLineIf(Diagnostics.TraceSwitch.TraceInfo, "Save IQ Data Failed. Return", "LSEQ Basic IQ");
                        }
                        finally
                        {
                            // Each writer is closed before the stream it wraps; closing the
                            // already-closed stream afterwards has no further effect.
                            if (theTextFile != null)
                            {
                                theTextFile.Close();
                            }
                            if (theBinaryFile != null)
                            {
                                theBinaryFile.Close();
                            }
                            if (theFile != null)
                            {
                                theFile.Close();
                            }
                        }
                    }

                    //do measurement
                    WLANCombinedSEMMeasurementDescriptor semMeas = m_SemMeasList[tCapIndex] as WLANCombinedSEMMeasurementDescriptor;
                    // Prepare runs first and the stitched trace is handed over before the engine
                    // is set up and run, so the trace is in place for both.
                    semMeas.Prepare();
                    // The descriptor holds the shared buffer, which the next burst overwrites, so
                    // each measurement runs within its own iteration.
                    semMeas.TraceDataArraySegmentFloat = SPANtraceArrSegFloat;
                    semMeas.SetupMeasEngine();
                    semMeas.RunMeasurement();
                }
            }
            
            return;
        }


        #endregion
    }
}
