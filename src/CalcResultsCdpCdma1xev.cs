using System;
using Agilent.Common.MemoryManager;
using Agilent.SA.MAC.EVDO;

namespace Agilent.SA.MAC
{
    /// <summary>
    /// Class to manage the calculation of results for CdpCdma1xev composite measurement
    /// </summary>
    public class CalcResultsCdpCdma1xev
    {
        /// <summary>
        /// Phase state of an active channel entry: 0 I only, 1 Q only, 2 both.
        /// </summary>
        private enum Phase
        {
            I = 0,
            Q = 1,
            IQ = 2
        }

        #region Local Data

        /// <summary>
        /// Names used for keys in the Envirment HashTable
        /// </summary>
        class NameInternal
        {
            public const string MacChanType = "MacChanType";
            public const string SymbolRefValue = "SymbolRefValue";
            public const string SymbolVectorList = "SymbolVectorList";
            public const string SymbolLengthList = "SymbolLengthList";
            public const string WordCodeLengthList = "WordCodeLengthList";
            public const string SymbolLengthListData = "SymbolLengthListData";
            public const string WordCodeLengthListData = "WordCodeLengthListData";
            public const string ActiveFlagI = "ActiveFlagI";
            public const string ActiveFlagQ = "ActiveFlagQ";
            public const string DataChanType = "DataChanType";
            public const string SlotPower = "SlotPower";
            public const string DemodBitsVectorList = "DemodBitsVectorList";
            public const string ModuTypes = "ModuTypes";
            public const string DemodBitsVectorMuxList = "DemodBitsVectorMuxList";
            public const string FirstSlot = "FirstSlot";
            public const string ArrayIndexForIqSymbol = "ArrayIndexForIqSymbol";
            public const string ActiveFlagForDemodBits = "ActiveFlagForDemodBits";
            public const string ActiveFlagForMux = "ActiveFlagForMux";
        }

        /// <summary>
        /// Enum used for identifying per-capture interval observed channel type
        /// </summary>
        private enum DataChanType
        {
            DATA_CH_TYPE_UNKNOWN,			// data/pilot/MAC demapping wasn't successful
            DATA_CH_19p2_CONTROL,			// data interval is IS-856 19.2 ksps data control channel
            DATA_CH_38p4_CONTROL,			// data interval is IS-856 38.4 ksps data control channel
            DATA_CH_76p8_CONTROL,			// data interval is IS-856 76.8 ksps data control channel
            DATA_CH_MULTI_USER_PACKET,		// data interval is IS-856 Multi-User packet
            DATA_CH_BROADCAST,				// data interval is IS-856 Broadcast
            DATA_CH_FWD_TRAFFIC,			// data interval is IS-856 Forward Traffic channel
        };

        /// <summary>
        /// Enum used for identifying per-capture interval observed MAC channel type
        /// </summary>
        private enum MacChanType
        {
            MAC_UNKNOWN,		// data/pilot/MAC demapping wasn't successful
            MAC_RA_CH,			// mac channel is IS-856 Reverse Activity Channel (RA)
            MAC_RPC_or_DRCLock_CH,	// mac channel is IS-856 RPC/DRCLock
            MAC_RPC_CH,			// mac channel is IS-856 Reverse Power Control (RPC)
            MAC_DRCLock_CH,		// mac channel is IS-856 DRC Lock (DRCLock)
            MAC_P_ARQ,			// mac channel is IS-856 Primary Acknowledgment (ACK)
            MAC_H_ARQ,			// mac channel is IS-856 High Capacity Acknowledgment (ACK)
            MAC_L_ARQ,			// mac channel is IS-856 Low Capacity Acknowledgment (ACK)
            MAC_H_or_L_ARQ,		// mac channel is IS-856 both High & Low Capacity Acknowledgment
            MAC_RPC_or_RA_CH,	// mac channel is IS-856 RA/RPC
            MAC_DRCLock_or_RA_CH// mac channel is IS-856 RA/DRCLock
        };
        #endregion //Local Data

        #region Create, Init and Release Environment

        /// <summary>
        /// Create a "Calculation Environment" HashTable to be used by the Excute and many other methods in this class.
        /// This HashTable caches data and some parameters so that they do not need to be re-calculated every time the Excute method
        /// is called.  They are usable only within this object (hence the word "Environment")
        /// 
        /// The HashTable contains these Key-Value pairs:
        /// SymbolRefValue -         float
        /// SymbolVectorList -        ArrayList
        /// DemodBitsVectorList -     ArrayList
        /// DemodBitsVectorMuxList -  ArrayList
        /// FirstSlot -               int
        /// SlotPower -               ArraySegementEx<float>
        /// MacIndexTrace -           ArraySegementEx<float>
        /// PreambleLengthTrace -     ArraySegementEx<float>
        /// ActiveFlagI -             ArraySegementEx<float>
        /// ActiveFlagQ -             ArraySegementEx<float>
        /// ActiveFlagForDemodBits -  ArraySegementEx<float>
        /// ActiveFlagForMux -        ArraySegementEx<float>
        /// DataChanType -            ArraySegementEx<float>
        /// MacChanType -             ArraySegementEx<float>
        /// ModuTypes -               ArraySegementEx<float>
        /// SymbolLengthList -        ArraySegementEx<float>
        /// SymbolLengthListData - 		ArraySegementEx<float>
        /// WordCodeLengthList -      ArraySegementEx<float>
        /// WordCodeLengthListData -  ArraySegementEx<float>
        /// ArrayIndexForIqSymbol -   int
        /// </summary>
        /// <param name="calcEnvironment">The HashTable used to hold "Calc Environment" data.</param>
        public static void CreateEnvironment(System.Collections.Hashtable calcEnvironment)
        {
            if ((calcEnvironment.Contains(NameInternal.SymbolRefValue)) ||
                (calcEnvironment.Contains(NameInternal.SymbolVectorList)) ||
                (calcEnvironment.Contains(NameInternal.SymbolLengthList)) ||
                (calcEnvironment.Contains(NameInternal.ActiveFlagI)) ||
                (calcEnvironment.Contains(NameInternal.ActiveFlagQ)) ||
                (calcEnvironment.Contains(NameInternal.DataChanType)) ||
                (calcEnvironment.Contains(NameInternal.MacChanType)) ||
                (calcEnvironment.Contains(NameInternal.WordCodeLengthList)) ||
                (calcEnvironment.Contains(NameInternal.DemodBitsVectorList)) ||
                (calcEnvironment.Contains(NameInternal.ModuTypes)) ||
                (calcEnvironment.Contains(NameInternal.SymbolLengthListData)) ||
                (calcEnvironment.Contains(NameInternal.WordCodeLengthListData)) ||
                (calcEnvironment.Contains(NameInternal.SlotPower)) ||
                (calcEnvironment.Contains(NameInternal.DemodBitsVectorMuxList)))
            {
                throw new ArgumentException("CalcResultsCdpCdma1xev.CreateEnvironment(): " +
                    "CalcEnvironment HashTable should not already contain entries that are going to be added.");
            }

            // float reference value for symbol normalization
            calcEnvironment.Add(NameInternal.SymbolRefValue, 0f);

            // Array list of symbols
            calcEnvironment.Add(NameInternal.SymbolVectorList, new System.Collections.ArrayList());

            // Array list of symbols demod bits
            calcEnvironment.Add(NameInternal.DemodBitsVectorList, new System.Collections.ArrayList());

            //array list of demod bits for Data Mux
            calcEnvironment.Add(NameInternal.DemodBitsVectorMuxList, new System.Collections.ArrayList());

            // Output variable
            calcEnvironment.Add(NameInternal.FirstSlot, -1);

            // These items are created because we can't get information for Data Slot and
            // Preamble slot at the same time because of different walshcode.
            // Each captureLength we calcualte those local data(an place in environment) to use. 
            calcEnvironment.Add(NameInternal.SlotPower, new Agilent.Common.MemoryManager.ArraySegmentEx<float>());
            calcEnvironment.Add("MacIndexTrace", new Agilent.Common.MemoryManager.ArraySegmentEx<float>());
            calcEnvironment.Add("PreambleLengthTrace", new Agilent.Common.MemoryManager.ArraySegmentEx<float>());
            calcEnvironment.Add(NameInternal.ActiveFlagI, new Agilent.Common.MemoryManager.ArraySegmentEx<float>());
            calcEnvironment.Add(NameInternal.ActiveFlagQ, new Agilent.Common.MemoryManager.ArraySegmentEx<float>());
            calcEnvironment.Add(NameInternal.ActiveFlagForDemodBits, new Agilent.Common.MemoryManager.ArraySegmentEx<float>());
            calcEnvironment.Add(NameInternal.ActiveFlagForMux, new Agilent.Common.MemoryManager.ArraySegmentEx<float>());



            calcEnvironment.Add(NameInternal.DataChanType, new Agilent.Common.MemoryManager.ArraySegmentEx<float>());
            calcEnvironment.Add(NameInternal.MacChanType, new Agilent.Common.MemoryManager.ArraySegmentEx<float>());
            calcEnvironment.Add(NameInternal.ModuTypes, new Agilent.Common.MemoryManager.ArraySegmentEx<float>());
            calcEnvironment.Add(NameInternal.SymbolLengthList, new Agilent.Common.MemoryManager.ArraySegmentEx<float>());
            calcEnvironment.Add(NameInternal.SymbolLengthListData, new Agilent.Common.MemoryManager.ArraySegmentEx<float>());
            calcEnvironment.Add(NameInternal.WordCodeLengthList, new Agilent.Common.MemoryManager.ArraySegmentEx<float>());
            calcEnvironment.Add(NameInternal.WordCodeLengthListData, new Agilent.Common.MemoryManager.ArraySegmentEx<float>());
            calcEnvironment.Add(NameInternal.ArrayIndexForIqSymbol, -1);
        }

        /// <summary>
        /// Allocate memory for all of the ArraySegemntEx entries in the provided calcEnvironment HashTable.
        /// This method should be called after CreateEnvironment and only if the Observer is a TM observer.
        /// If the observer is a "synchronous" observer, the MeasurementFactory already allocates space for each
        /// of the parameters being used by the traceMath core, so an additional allocation here would break the measurement.
        /// </summary>
        /// <param name="calcEnvironment">The HashTable used to hold "Calc Environment" data.</param>
        /// <param name="arrManObserver">The Observer (created by the GetObserver method in this class) to use when allocating memory</param>
        public static void OnAllocateArraySegments(System.Collections.Hashtable calcEnvironment, IArrayManagerObserverImpl arrManObserver)
        {
            //32 is for up to 32 captured intervals
            arrManObserver.AllocSegment(calcEnvironment[NameInternal.SlotPower] as ArraySegmentEx<float>, 32);
            arrManObserver.AllocSegment(calcEnvironment["MacIndexTrace"] as ArraySegmentEx<float>, 32);
            arrManObserver.AllocSegment(calcEnvironment["PreambleLengthTrace"] as ArraySegmentEx<float>, 32);
            arrManObserver.AllocSegment(calcEnvironment[NameInternal.ActiveFlagI] as ArraySegmentEx<float>, 32);
            arrManObserver.AllocSegment(calcEnvironment[NameInternal.ActiveFlagQ] as ArraySegmentEx<float>, 32);
            arrManObserver.AllocSegment(calcEnvironment[NameInternal.ActiveFlagForDemodBits] as ArraySegmentEx<float>, 32);
            arrManObserver.AllocSegment(calcEnvironment[NameInternal.ActiveFlagForMux] as ArraySegmentEx<float>, 32);
            arrManObserver.AllocSegment(calcEnvironment[NameInternal.DataChanType] as ArraySegmentEx<float>, 32);
            arrManObserver.AllocSegment(calcEnvironment[NameInternal.MacChanType] as ArraySegmentEx<float>, 32);
            arrManObserver.AllocSegment(calcEnvironment[NameInternal.ModuTypes] as ArraySegmentEx<float>, 32);
            arrManObserver.AllocSegment(calcEnvironment[NameInternal.SymbolLengthList] as ArraySegmentEx<float>, 32);
            arrManObserver.AllocSegment(calcEnvironment[NameInternal.SymbolLengthListData] as ArraySegmentEx<float>, 32);
            arrManObserver.AllocSegment(calcEnvironment[NameInternal.WordCodeLengthList] as ArraySegmentEx<float>, 32);
            arrManObserver.AllocSegment(calcEnvironment[NameInternal.WordCodeLengthListData] as ArraySegmentEx<float>, 32);
        }

        /// <summary>
        /// Initialize the "Calc Environment" HashTable to a defined state.  In Init called every time measurement is armed.
        /// </summary>
        /// <param name="calcEnvironment">The HashTable used to hold "Calc Environment" data.</param>
        public static void InitEnvironment(System.Collections.Hashtable calcEnvironment)
        {
            calcEnvironment[NameInternal.SymbolRefValue] = 1f;
            calcEnvironment[NameInternal.FirstSlot] = -1;
            calcEnvironment[NameInternal.ArrayIndexForIqSymbol] = -1;

            foreach (System.Collections.DictionaryEntry param in calcEnvironment)
            {
                if (param.Value is System.Collections.ArrayList)
                {
                    ((System.Collections.ArrayList) param.Value).Clear();
                }
            }
        }

        /// <summary>
        /// Release "Calc Environment" HashTable.
        /// </summary>
        /// <param name="calcEnvironment">The HashTable used to hold "Calc Environment" data.</param>
        public static void ReleaseEnvironment(System.Collections.Hashtable calcEnvironment)
        {
            calcEnvironment[NameInternal.SymbolRefValue] = null;
            calcEnvironment[NameInternal.SymbolVectorList] = null;
            calcEnvironment[NameInternal.DemodBitsVectorList] = null;
            calcEnvironment[NameInternal.FirstSlot] = null;
            calcEnvironment[NameInternal.ArrayIndexForIqSymbol] = null;
            ((ArraySegmentEx<float>) calcEnvironment[NameInternal.SlotPower]).Resize(0);
            ((ArraySegmentEx<float>) calcEnvironment["MacIndexTrace"]).Resize(0);
            ((ArraySegmentEx<float>) calcEnvironment["PreambleLengthTrace"]).Resize(0);
            ((ArraySegmentEx<float>) calcEnvironment[NameInternal.ActiveFlagI]).Resize(0);
            ((ArraySegmentEx<float>) calcEnvironment[NameInternal.ActiveFlagQ]).Resize(0);
            ((ArraySegmentEx<float>) calcEnvironment[NameInternal.ActiveFlagForDemodBits]).Resize(0);
            ((ArraySegmentEx<float>) calcEnvironment[NameInternal.ActiveFlagForMux]).Resize(0);
            ((ArraySegmentEx<float>) calcEnvironment[NameInternal.DataChanType]).Resize(0);
            ((ArraySegmentEx<float>) calcEnvironment[NameInternal.MacChanType]).Resize(0);
            ((ArraySegmentEx<float>) calcEnvironment[NameInternal.ModuTypes]).Resize(0);
            ((ArraySegmentEx<float>) calcEnvironment[NameInternal.SymbolLengthListData]).Resize(0);
            ((ArraySegmentEx<float>) calcEnvironment[NameInternal.SymbolLengthList]).Resize(0);
            ((ArraySegmentEx<float>) calcEnvironment[NameInternal.WordCodeLengthList]).Resize(0);
            ((ArraySegmentEx<float>) calcEnvironment[NameInternal.WordCodeLengthListData]).Resize(0);
        }

        #endregion //Create, Init and Release Environment

        #region Calculate

        /// <summary>
        /// This method is the main calculation function for results.  It should be called from the observer every time there is
        /// new data available (once by each observer for every slot).
        /// </summary>
        /// <param name="slotIndex">Actual zero based index into the slot list (different from slot number).</param>
        /// <param name="calcData">Pointer to an IVariables object that has been populated with the required inputs by the Observer.</param>
        /// <param name="errorId">Array of int error ids every slot.</param>
        /// <param name="dataErrorId">Array of int error ids for data mux every slot.</param>
        /// <param name="calcEnvironment">HashTable containing entries created by CreateEnvironment.</param>
        public static void Excute(int slotIndex, IVariables calcData, int[] errorId, int[] dataErrorId, System.Collections.Hashtable calcEnvironment)
        {
            int totalMeas = (int) calcData["MeasInterval"].Value;
            int totalNumSlots = (int) calcData["totalNumSlots"].Value;

            bool isCurrentSlotResultValid = IsValidResult(slotIndex, errorId);

            if (slotIndex == 0) // the first captured slot
            {
                ((ArraySegmentEx<float>)calcEnvironment[NameInternal.SlotPower]).Resize(totalNumSlots);
                ((ArraySegmentEx<float>)calcEnvironment["MacIndexTrace"]).Resize(totalMeas);
                ((ArraySegmentEx<float>)calcEnvironment["PreambleLengthTrace"]).Resize(totalMeas);

                calcData["MacIndexTrace"].Value = calcEnvironment["MacIndexTrace"];
                calcData["PreambleLengthTrace"].Value = calcEnvironment["PreambleLengthTrace"];

                ((ArraySegmentEx<float>)calcEnvironment[NameInternal.ActiveFlagI]).Resize(totalMeas);
                ((ArraySegmentEx<float>)calcEnvironment[NameInternal.ActiveFlagQ]).Resize(totalMeas);
                ((ArraySegmentEx<float>)calcEnvironment[NameInternal.ActiveFlagForDemodBits]).Resize(totalMeas);
                ((ArraySegmentEx<float>)calcEnvironment[NameInternal.ActiveFlagForMux]).Resize(totalMeas);
                ((ArraySegmentEx<float>)calcEnvironment[NameInternal.DataChanType]).Resize(totalMeas);
                ((ArraySegmentEx<float>)calcEnvironment[NameInternal.MacChanType]).Resize(totalMeas);
                ((ArraySegmentEx<float>)calcEnvironment[NameInternal.ModuTypes]).Resize(totalMeas);
                ((ArraySegmentEx<float>)calcEnvironment[NameInternal.SymbolLengthListData]).Resize(32);
                ((ArraySegmentEx<float>)calcEnvironment[NameInternal.SymbolLengthList]).Resize(32);
                ((ArraySegmentEx<float>)calcEnvironment[NameInternal.WordCodeLengthList]).Resize(32);
                ((ArraySegmentEx<float>)calcEnvironment[NameInternal.WordCodeLengthListData]).Resize(32);

                ((ArraySegmentEx<float>)calcEnvironment[NameInternal.SymbolLengthListData]).Clear();
                ((ArraySegmentEx<float>)calcEnvironment[NameInternal.SymbolLengthList]).Clear();
                ((ArraySegmentEx<float>)calcEnvironment[NameInternal.WordCodeLengthList]).Clear();
                ((ArraySegmentEx<float>)calcEnvironment[NameInternal.WordCodeLengthListData]).Clear();

                GetChipPower(totalNumSlots, calcData);
            }

            int measOffset = (int)calcData["MeasOffset"].Value;

            GetCurrentSlotPower(slotIndex, calcData, isCurrentSlotResultValid, calcEnvironment);

            if ((slotIndex >= measOffset) && (slotIndex < (measOffset + totalMeas)))
            {
                // copy what we need for SymbolLengthList and IQSymbol
                RecordCalcEnvironmentParameters(slotIndex, isCurrentSlotResultValid, calcData, calcEnvironment);

                // calculation for IQ Symbol
                GetIqSymble(slotIndex, calcData, isCurrentSlotResultValid, calcEnvironment);

                // get preamble parameter
                GetPreamblePara(slotIndex, calcData);

                // get demodbits for chan data and mac channels
                GetChanDataDemodBits(slotIndex, calcData, errorId, calcEnvironment);

                // get channel type
                GetChanType(slotIndex, calcData, calcEnvironment);

                // get modu type 
                GetModuType(slotIndex, calcData, calcEnvironment);

                // get data demodbits for Traffic Channels
                GetMuxDataDemodBits(slotIndex, calcData, calcEnvironment, errorId, dataErrorId);
            }
        }

        /// <summary>
        /// private function that calculate the IQ symbles per slot, both output and local for Mux demodbits
        /// if there are multiple allocations in a captured interval for similar channel type
        /// "symble length list" and "IQ symble" calculated for them.
        /// </summary>
        /// <param name="slotIndex">slotIndex of the slot that we're currently executing; used to determine if we need to recalculate</param>
        /// <param name="calcData">IVariables (pointer) object containing the input quantities required for this calculation</param>
        private static void GetIqSymble(int slotIndex, IVariables calcData, bool isCurrentSlotResultValid, System.Collections.Hashtable calcEnvironment)
        {
            int i = (int)calcData["WalshCodeNum"].Value;
            int measOffset = (int) calcData["MeasOffset"].Value;

            ArraySegmentEx<float> symblelengthlist = (ArraySegmentEx<float>)calcEnvironment[NameInternal.SymbolLengthList];
            ArraySegmentEx<float> symbleV;
            System.Collections.ArrayList symbleVList = (System.Collections.ArrayList)calcEnvironment[NameInternal.SymbolVectorList];

            if (symbleVList == null)
            {
                symbleVList = new System.Collections.ArrayList();
                calcEnvironment[NameInternal.SymbolVectorList] = symbleVList; 
            }

            // the maximum power maximum power on either Q or I (whatever is greater), per slot
            float maxPower = Single.NegativeInfinity;

            // Get results for this slot if this slot's data is valid
            int evdoDownSubtype = (int)calcData["EVDODownSubtype"].Value;
            string burstType = (string)calcData["burstSelection"].Value;
            int symbolIncrement = 0;
            // for evdo downlik preamble , symbols in a diffirent a seris of walsh code appear after nomal symbols    
            if ((burstType == "Preamble") && (evdoDownSubtype == 3))
            {
                symbolIncrement = 256;
            }

            symbleV = (ArraySegmentEx<float>)calcData["dataSymbolV"].Value;
            
            int preamblelengthfound = (int)calcData["EVDOPreambleLengthFound"].Value;

            //Check symbles which can be used
            if (symbleV.Length < GetSoltSymbolLength(preamblelengthfound, calcData))
            {
                if (burstType != "Preamble")
                {
                    return;
                }
            }

            if (isCurrentSlotResultValid)
            {
                int index = (int)calcEnvironment[NameInternal.ArrayIndexForIqSymbol];
                index += 1;
                calcEnvironment[NameInternal.ArrayIndexForIqSymbol] = index;

                // Slots are counted only when valid, so this index selects the entry that
                // RecordCalcEnvironmentParameters appended for this valid slot. Both methods must
                // skip invalid slots in the same way, or the list gets out of step.
                int symbols = (int)symblelengthlist[index];

                for (int n = 0; n < symbols; ++n)
                {
                    float symbleMaxI = symbleV[2 * symbols * i + 2 * n + symbolIncrement];
                    float symbleMaxQ = symbleV[2 * symbols * i + 2 * n + 1 + symbolIncrement];
                    float pw = (float)System.Math.Sqrt(symbleMaxI * symbleMaxI + symbleMaxQ * symbleMaxQ);
                    if (maxPower < pw)
                    {
                        maxPower = pw;
                    }
                }
                // A zero peak would make the later normalization divide by zero, so the reference
                // falls back to 1.
                if (maxPower == 0)
                {
                    calcEnvironment[NameInternal.SymbolRefValue] = 1f;
                }
                else
                {
                    // Only the last valid slot's peak survives. It normalizes every slot in the
                    // final IQ output.
                    calcEnvironment[NameInternal.SymbolRefValue] = maxPower;

                }
                symbleVList.Add(symbleV);
            }

            // calculate the output symbles at the end of each capture interval
            int totalMeas = (int)calcData["MeasInterval"].Value;
            // Output is built only on the last slot of the capture interval, once every per-slot
            // vector has been stored.
            if (slotIndex == totalMeas + measOffset - 1)
            {
                // calc total Symbles in one captured interval
                int countNonzeroChanslot = 0;
                for (int n = 0; n < symblelengthlist.Length; n++)
                {
                    if (symblelengthlist[n] != 0)
                    {
                        countNonzeroChanslot += 1;
                    }
                }
                // Each nonzero entry in the symbol length list must pair with a stored symbol
                // vector; entries of 0 pair with vectors that hold no symbols. More nonzero entries
                // than vectors would make the indexes below read the wrong slot.
                if (countNonzeroChanslot > symbleVList.Count)
                {
                    throw new System.ArgumentException("Symbol length list should be the "
                        + "same with measoffset and symbol slot list count");
                }

                int totalSymbles = 0;
                for (int n = 0; n < symblelengthlist.Count; n++)
                {
                    totalSymbles += (int)symblelengthlist[n];
                }

                float refValue = (float)calcEnvironment[NameInternal.SymbolRefValue];

                ArraySegmentEx<float> iqSymbleV = (ArraySegmentEx<float>)(calcData["IQSymble"].Value);
                iqSymbleV.Resize(totalSymbles * 2);

                int iqindex = 0;
                // move along slot by slot 
                int nn = -1;
                // The loop walks the stored vectors in order, one per valid slot.
                for (int j = 0; j < totalMeas; j++)
                {
                    if (nn + 1 < symbleVList.Count)
                    {
                        nn = nn + 1;
                        int maxSymbles = (int)symblelengthlist[nn];
                        ArraySegmentEx<float> symbleV1 = (ArraySegmentEx<float>)symbleVList[nn];
                        if (symbleV1.Length < maxSymbles)
                        {
                            if (burstType != "Preamble")
                            {
                                return;
                            }
                        }
                        // bit modulate each slot
                        for (int r = 0; r < maxSymbles; r++)
                        {
                            // Interleaved I/Q output, divided by the peak magnitude so that the
                            // largest value in the reference slot has magnitude 1.
                            iqSymbleV[iqindex + 2 * r] = symbleV1[2 * maxSymbles * i + 2 * r + symbolIncrement] / refValue;
                            iqSymbleV[iqindex + 2 * r + 1] = symbleV1[2 * maxSymbles * i + 2 * r + 1 + symbolIncrement] / refValue;
                        }
                        iqindex += maxSymbles * 2;
                    }
                }
            }
        }

        /// <summary>
        /// private function that calculate current slot's total IQ power of selected pchannel
        /// specifically design for TM (slotIndex should be 0 for the first slot observed)
        /// </summary>
        /// <param name="currentSlotNumber">The slot we're about to execute. Used to determine output array sizes.</param>
        /// <param name="calcData">IVariables (pointer) object containing the input quantities required for this calculation</param>
        private static void GetCurrentSlotPower(int currentSlotNumber, IVariables calcData, bool isCurrentSlotResultValid, System.Collections.Hashtable calcEnvironment)
        {
            int i = (int)calcData["WalshCodeNum"].Value;
            ArraySegmentEx<float> slotpower = (ArraySegmentEx<float>)calcEnvironment[NameInternal.SlotPower]; 
            if (!isCurrentSlotResultValid)
            {
                // Invalid slots get -infinity, which the dB trace shows as no power. The trace is
                // still published on the last slot, so the output keeps its full length.
                slotpower[currentSlotNumber] = System.Single.NegativeInfinity;

                int totalNumSlots = (int)calcData["totalNumSlots"].Value;
                if (currentSlotNumber == totalNumSlots - 1)
                {
                    calcData["SlotPower"].Value = slotpower;
                }
                return;
            }

            // this is part of power calculation for Preamble. By assumption, preamble will be I stream
            string burstType = (string)calcData["burstSelection"].Value;
            ArraySegmentEx<float> unnormalizedCDPV = (ArraySegmentEx<float>)(calcData["unnormalizedCDPV"].Value);
            // The check below uses 2*i, but the reads use 2*i+1. For non-Preamble bursts the
            // -infinity written here is overwritten by the code that follows.
            if (unnormalizedCDPV.Length < 2 * i)
            {
                if (burstType != "Preamble")
                {
                    slotpower[currentSlotNumber] = System.Single.NegativeInfinity;
                }
            }

            if (!((bool)calcData["IQCombined"].Value))
            {
                if (IsIPhase(calcData))
                {
                    slotpower[currentSlotNumber] = (float)Utilities.TranslateVoltSqrToDb(unnormalizedCDPV[2 * i], false, 0.0);
                }
                else
                {
                    slotpower[currentSlotNumber] = (float)Utilities.TranslateVoltSqrToDb(unnormalizedCDPV[2 * i + 1], false, 0.0);
                }
            }
            else
            {
                slotpower[currentSlotNumber] = (float)Utilities.TranslateVoltSqrToDb((float)(unnormalizedCDPV[2 * i] + unnormalizedCDPV[2 * i + 1]), false, 0.0);
            }

            int tn = (int)calcData["totalNumSlots"].Value;
            if (currentSlotNumber == tn - 1)
            {
                calcData["SlotPower"].Value = slotpower;
            }
        }

        /// <summary>
        /// private function that calculate the chip power per slot
        /// </summary>
        /// <param name="totalMeas">total captured intervals.</param>
        /// <param name="calcData">IVariables (pointer) object containing the input quantities required for this calculation</param>
        private static void GetChipPower(int totalMeas, IVariables calcData)
        {
            int totalMeasinSlot = totalMeas;

            ArraySegmentEx<float> chippowerV = (ArraySegmentEx<float>)(calcData["ChipPower"].Value);
            // There are 2048 chips per slot. Example: 3 slots give 6144 power values, taken from
            // 12288 interleaved I/Q floats.
            chippowerV.Resize(totalMeasinSlot * 2048);

            ArraySegmentEx<float> descrambledChipV =
                (ArraySegmentEx<float>)(calcData["descrambledChipV"].Value);
            // If the descrambled chip data is shorter than the slot count needs, the output stays
            // resized but unfilled.
            if (descrambledChipV.Length < totalMeasinSlot * 2048 * 2)
            {
                return;
            }

            for (int i = 0; i < totalMeasinSlot * 2048; i++)
            {
                float pi = descrambledChipV[i * 2];
                float pq = descrambledChipV[i * 2 + 1];
                // Chip power is I² + Q², converted from volts squared to dB.
                float chip = pi * pi + pq * pq;
                chippowerV[i] = (float)Utilities.TranslateVoltSqrToDb(chip, false, 0.0);
            }

            calcData["ChipPower"].Value = chippowerV;
        }

        /// <summary>
        /// private function that calculate the trace for preamble index and length
        /// </summary>
        /// <param name="slotIndex">slotIndex of the slot that we're currently executing; used to determine if we need to recalculate</param>
        /// <param name="calcData">IVariables (pointer) object containing the input quantities required for this calculation</param>
        private static void GetPreamblePara(int slotIndex, IVariables calcData)
        {
            int measoffset = (int)calcData["MeasOffset"].Value;
            ArraySegmentEx<float> macIndexTrace = (ArraySegmentEx<float>)(calcData["MacIndexTrace"].Value);
            ArraySegmentEx<float> preambleLengthTrace = (ArraySegmentEx<float>)(calcData["PreambleLengthTrace"].Value);

            int preambleIndex; 
            int preambleLength; 
            // when the mode is not data, use preamble parameters found in the data slot
            if ((string)calcData["burstSelection"].Value != "Data")
            {
                preambleIndex = (int)calcData["EVDOPreambleIndexFoundData"].Value;
                preambleLength = (int)calcData["EVDOPreambleLengthFoundData"].Value;
            }
            else
            {
                preambleIndex = (int)calcData["EVDOPreambleIndexFound"].Value;
                preambleLength = (int)calcData["EVDOPreambleLengthFound"].Value;
            }

            // A zero-length preamble means none was found. The MAC index is stored as -1 so that a
            // found index 0 can be told apart from "not found".
            if (preambleLength == 0)
            {
                preambleIndex = -1;
            }

            // Both traces are indexed relative to the start of the measurement interval, so they
            // run from 0 to MeasInterval - 1.
            macIndexTrace[slotIndex - measoffset] = preambleIndex;
            preambleLengthTrace[slotIndex - measoffset] = preambleLength;
        }

        /// <summary>
        /// private function to calculate the channel type
        /// </summary>
        /// <param name="slotIndex">slotIndex of the slot that we're currently executing; used to determine if we need to recalculate</param>
        /// <param name="calcData">IVariables (pointer) object containing the input quantities required for this calculation</param>
        private static void GetChanType(int slotIndex, IVariables calcData, System.Collections.Hashtable calcEnvironment)
        {
            int totalmeas = (int)calcData["MeasInterval"].Value;
            int measoffset = (int)calcData["MeasOffset"].Value;
            int i = (int)calcData["WalshCodeNum"].Value;
            string burstType = (string)calcData["burstSelection"].Value;
            ArraySegmentEx<float> preambleLengthTrace = (ArraySegmentEx<float>)(calcData["PreambleLengthTrace"].Value);
            int subType = (int)calcData["EVDODownSubtype"].Value;

            // Initialize varibale
            calcData["FrameOffset"].Value = -999;

            // calculate data channel type
            if (burstType == "MAC")
            {
                ArraySegmentEx<float> chandemodbitlist = (ArraySegmentEx<float>)(calcData["ChanDemodBitList"].Value);
                bool phaseIsI = false; // if not set, we set MAC Phase to Q
                IQBranch demodPhase = (IQBranch)(calcData["IQBranch"].Value);

                // Set demod phase first
                if (demodPhase == IQBranch.IPH)
                {
                    phaseIsI = true;
                }

                // Initialize variable and considering array segement reset.
                calcData["FrameOffset"].Value = -999;
                int firstslotnum;
                ArraySegmentEx<float> activeflagI = (ArraySegmentEx<float>)calcEnvironment[NameInternal.ActiveFlagI];
                ArraySegmentEx<float> activeflagQ = (ArraySegmentEx<float>)calcEnvironment[NameInternal.ActiveFlagQ];

                // the first slot of the capture interval gives the first mac slotnum
                if (slotIndex == measoffset)
                {
                    int tempInt1 = (int)calcData["firstPcgIndex"].Value;
                    firstslotnum = tempInt1 + measoffset;

                    calcEnvironment[NameInternal.FirstSlot] = firstslotnum;
                }

                ArraySegmentEx<float> activechannellist = (ArraySegmentEx<float>)
                    (calcData["activeChannelListV"].Value);

                // The active channel list holds triples: type, walsh code, phase state. Phase
                // state 0 means I, 1 means Q and 2 means both, so 2 sets both flags.
                for (int n = 0; n < activechannellist.Length / 3; n++)
                {
                    if (i == activechannellist[3 * n + 1])
                    {
                        if (activechannellist[3 * n + 2] == 0 || activechannellist[3 * n + 2] == 2)
                        {
                            activeflagI[slotIndex - measoffset] = 1;
                        }
                        else
                        {
                            activeflagI[slotIndex - measoffset] = 0;
                        }
                        if (activechannellist[3 * n + 2] == 1 || activechannellist[3 * n + 2] == 2)
                        {
                            activeflagQ[slotIndex - measoffset] = 1;
                        }
                        else
                        {
                            activeflagQ[slotIndex - measoffset] = 0;
                        }
                    }
                }

                // The frame offset and MAC channel types need the flags of every slot in the
                // interval, so they are computed once at the end.
                if (slotIndex == totalmeas + measoffset - 1)
                {
                    firstslotnum = (int)calcEnvironment[NameInternal.FirstSlot];
                    int frameoffset = IdentifyFrameOffsetFromMacActFlags(activeflagI, activeflagQ, firstslotnum);
                    calcData["FrameOffset"].Value = frameoffset;
                    if (phaseIsI)
                    {
                        CreateMacChanTypeV(subType, i, true, firstslotnum, frameoffset, totalmeas,
                            activeflagI, chandemodbitlist, calcData, calcEnvironment);
                    }
                    else
                    {
                        CreateMacChanTypeV(subType, i, false, firstslotnum, frameoffset, totalmeas,
                            activeflagQ, chandemodbitlist, calcData, calcEnvironment);
                    }
                }
            }
            else if (burstType == "Data")
            {
                ArraySegmentEx<float> datachanType = (ArraySegmentEx<float>)calcEnvironment[NameInternal.DataChanType];
                int preambleMacIndex = (int)calcData["EVDOPreambleIndexFound"].Value;

                // The data channel type depends on the preamble MAC index and length that
                // GetPreamblePara wrote earlier for this same slot. That is why GetPreamblePara
                // must run first.
                datachanType[slotIndex - measoffset] = CalcDataChanType(subType, preambleMacIndex, preambleLengthTrace[slotIndex - measoffset]);

                if (slotIndex == measoffset + totalmeas - 1)
                {
                    calcData["ChannelType"].Value = datachanType;
                }
            }
            else
            {
                ArraySegmentEx<float> datachanType = (ArraySegmentEx<float>)calcEnvironment[NameInternal.DataChanType];
                // Pilot and Preamble bursts have no data channel type, so 0 (unknown) is stored.
                datachanType[slotIndex - measoffset] = 0;
                if (slotIndex == measoffset + totalmeas - 1)
                {
                    calcData["ChannelType"].Value = datachanType;
                }
            }
        }

        /// <summary>
        /// private function to get all demodbits for chan data and mac channels. 
        /// chan data demodbits is A list of bit streams for deal with "triple state issue", local only
        /// and packed demodbits for output processed by scpi
        /// </summary>
        /// <param name="slotIndex">slotIndex of the slot that we're currently executing; used to determine if we need to recalculate</param>
        /// <param name="calcData">IVariables (pointer) object containing the input quantities required for this calculation</param>
        /// <param name="errorId">Array of int error ids every slot</param>
        private static void GetChanDataDemodBits(int slotIndex, IVariables calcData, int[] errorId,System.Collections.Hashtable calcEnvironment)
        {
            int measoffset = (int)calcData["MeasOffset"].Value;
            int totalmeas = (int)calcData["MeasInterval"].Value;
            int i = (int)calcData["WalshCodeNum"].Value;
            // 0 for I phase, 1 for Q phase
            int q = 0;
            int k = 0;
            int index = i;
            int wordCodeLength;
            int symbolInSlot;
            int packedIndex = 0;
            string burstType = (string)calcData["burstSelection"].Value;
            int j = 0;
            int evdoDownSubtype = (int)calcData["EVDODownSubtype"].Value;
            
            // start from second half symbols when it is evdo downlink preamble type subtype 3
            int symbolIncrement = 0;
            ArraySegmentEx<float> wordCodeLengthList =
                (ArraySegmentEx<float>)calcEnvironment[NameInternal.WordCodeLengthList]; 
            ArraySegmentEx<float> symbolLengthList =
                (ArraySegmentEx<float>)calcEnvironment[NameInternal.SymbolLengthList]; 

            // The subtype-3 preamble has a second run of symbols on a different walsh code. Those
            // symbols start 256 floats into the vector.
            if ((burstType == "Preamble") && (evdoDownSubtype == 3))
            {
                symbolIncrement = 256;
            }

            // Data bits are not interleaved by I/Q, so the phase selector q is used only for the
            // other burst types.
            if (burstType != "Data")
            {
                if (IsIPhase(calcData))
                {
                    q = 0;
                }
                else
                {
                    q = 1;
                }
            }

            System.Collections.ArrayList demodbitv = (System.Collections.ArrayList)(calcEnvironment[NameInternal.DemodBitsVectorList]);
            if (demodbitv==null)
            {
                demodbitv = new System.Collections.ArrayList();
                calcEnvironment[NameInternal.DemodBitsVectorList] = demodbitv; 
            }

            // calculate demodbits per slot, but save all calculation result for output processing
            if (IsValidResult(slotIndex, errorId))
            {
                ArraySegmentEx<float> demodbitV =
                     (ArraySegmentEx<float>)(calcData["demodBitV"].Value);
                demodbitv.Add(demodbitV);
            }
            // use to calculate Chan data demodbits sequent data
            bool activeflag = IsChannelActive(i, calcData);
            ArraySegmentEx<float> activeflagForDemodBits = (ArraySegmentEx<float>)calcEnvironment[NameInternal.ActiveFlagForDemodBits];
            activeflagForDemodBits[slotIndex - measoffset] = activeflag ? 1 : 0;

            if (slotIndex == measoffset + totalmeas - 1)
            {
                // k is the total number of unpacked bits (words times bits per word). j is the
                // number of packed words, one per symbol. Example: lengths {4,4} with word lengths
                // {2,2} give k = 16 and j = 8.
                for (int n = 0; n < symbolLengthList.Length; n++)
                {
                    j = j + (int)symbolLengthList[n];
                    k = k + (int)wordCodeLengthList[n] * (int)symbolLengthList[n];
                }
                double[] startp = new double[totalmeas];
                double[] length = new double[totalmeas];
                double[] packedstartp = new double[totalmeas];
                double[] packedLength = new double[totalmeas];

                ArraySegmentEx<float> demodbits = (ArraySegmentEx<float>)(calcData["ChanDemodBitList"].Value);
                demodbits.Resize(k);

                ArraySegmentEx<float> demodbitsTrace = (ArraySegmentEx<float>)(calcData["PackedChanDemodBitList"].Value);
                demodbitsTrace.Resize(j);

                int iindex = 0;
                int indexSlot = -1;
                for (int l = 0; l < totalmeas; l++)
                {
                    if (IsValidResult(l + measoffset, errorId))
                    {
                        indexSlot = indexSlot + 1;

                        /* Get demod bits */
                        wordCodeLength = (int)wordCodeLengthList[indexSlot];
                        bool triState = IsBitTriState(calcData);
                        bool currentInactive = false; // inactive slot in tri-state mode is marked in the packed demod bits

                        // In tri-state mode the packed word of an inactive slot carries an extra
                        // leading 1, which marks the word as unknown.
                        if (activeflagForDemodBits[l] == 0 && triState)
                        {
                            currentInactive = true;
                        }

                        symbolInSlot = (int)symbolLengthList[indexSlot];  //how many symbled in this capture
                        // A slot with no symbols gets zero length. A slot with symbols but no word
                        // length cannot be unpacked, so the walk stops and any remaining slots are
                        // left with zero length.
                        if ((wordCodeLength == 0) && (symbolInSlot != 0))
                        {
                            break;
                        }

                        ArraySegmentEx<float> slotDemodBits = (ArraySegmentEx<float>)demodbitv[indexSlot];
                        // due to arryarray size limitation, we need to record and check it's validility per slot
                        if (slotDemodBits.Length < (symbolInSlot * wordCodeLength))
                        {
                            if (burstType != "Preamble")
                            {
                                break;
                            }
                        }

                        for (int n = 0; n < symbolInSlot; n++)
                        {
                            int startpointsymble = n * wordCodeLength;
                            int startpoint = n * wordCodeLength;
                            for (int m = 0; m < wordCodeLength; m++)
                            {
                                if (burstType == "Data")
                                {
                                    demodbits[iindex + startpoint + m] = slotDemodBits[index * wordCodeLength * symbolInSlot + startpointsymble + m];
                                }
                                else
                                {
                                    demodbits[iindex + startpoint + m] = slotDemodBits[2 * index * wordCodeLength * symbolInSlot + 2 * startpointsymble + 2 * m + q + symbolIncrement];
                                }
                            }
                        }
                        iindex = iindex + symbolInSlot * wordCodeLength;

                        length[l] = symbolInSlot * wordCodeLength;
                        if (l != 0)
                        {
                            startp[l] = startp[l - 1] + length[l - 1];
                        }
                        else
                        {
                            startp[l] = 0;
                        }

                        /* Get packed demodbits*/
                        int demodbitsSum = 0;
                        for (int idx = 0; idx < length[l]; idx++)
                        {
                            int n = 0;
                            if (demodbits[(int)startp[l] + idx] == 1.0)
                            {
                                n = 1; //for the readability
                            }
                            else
                            {
                                n = 0;
                            }

                            // A new word starts every wordCodeLength bits. The accumulator is
                            // reset, and in tri-state mode it is seeded with the inactive marker.
                            if ((idx % wordCodeLength) == 0)
                            {
                                if (triState)
                                {
                                    demodbitsSum = currentInactive ? 1 : 0;
                                }
                                else
                                {
                                    demodbitsSum = 0;
                                }
                            }

                            // Bits are packed MSB-first. Example: word length 2 with bits 1,0
                            // gives 2. The same word in an inactive tri-state slot gives binary
                            // 110, which is 6.
                            demodbitsSum = demodbitsSum << 1 | n;

                            if ((idx % wordCodeLength) == wordCodeLength - 1)
                            {
                                demodbitsTrace[packedIndex] = demodbitsSum;

                                packedIndex = packedIndex + 1;
                            }
                        }
                        // This adds to j after it was used for sizing. Packing uses packedIndex
                        // instead.
                        j = j + symbolInSlot * wordCodeLength;
                        packedLength[l] = symbolInSlot;
                        if (l != 0)
                        {
                            packedstartp[l] = packedstartp[l - 1] + packedLength[l - 1];
                        }
                        else
                        {
                            packedstartp[l] = 0;
                        }

                        // Inactive slots are overwritten with -1 only after packing, so the packed
                        // words have already read the real bits.
                        if (activeflagForDemodBits[l] != 1 && IsBitTriState(calcData))
                        {
                            for (int idx = 0; idx < length[l]; idx++)
                            {
                                demodbits[(int)startp[l] + idx] = -1;
                            }
                        }
                    }
                    else
                    {
                        // Invalid slots keep zero length so that the start positions of later
                        // slots stay contiguous.
                        length[l] = 0;
                        if (l != 0)
                        {
                            startp[l] = startp[l - 1] + length[l - 1];
                        }
                        else
                        {
                            startp[l] = 0;
                        }

                        packedLength[l] = 0;
                        if (l != 0)
                        {
                            packedstartp[l] = packedstartp[l - 1] + packedLength[l - 1];
                        }
                        else
                        {
                            packedstartp[l] = 0;
                        }
                    }
                }
                calcData["ChanDemodBitList"].Value = demodbits;
                calcData["ChanDemodBitLength"].Value = length;
                calcData["ChanDemodBitStartp"].Value = startp;

                calcData["PackedChanDemodBitList"].Value = demodbitsTrace;
                calcData["PackedChanDemodBitLength"].Value = packedLength;
                calcData["PackedChanDemodBitStartp"].Value = packedstartp;
            }
        }

        /// <summary>
        /// private function to calculate and revise (not recalculate demod bits) by moving the 
        /// word code length and modulation type to the list sequently
        /// </summary>
        /// <param name="slotIndex">slotIndex of the slot that we're currently executing; used to determine if we need to recalculate</param>
        /// <param name="calcData">IVariables (pointer) object containing the input quantities required for this calculation</param>
        private static void GetModuType(int slotIndex, IVariables calcData, System.Collections.Hashtable calcEnvironment)
        {
            int measOffset = (int)calcData["MeasOffset"].Value;
            // Modulation format always valid, use the same source data from data slot decode
            ArraySegmentEx<float> moduTypes = (ArraySegmentEx<float>)calcEnvironment[NameInternal.ModuTypes];
            
            ArraySegmentEx<float> modFormatListV;

            if ((string)calcData["burstSelection"].Value != "Data")
            {
                modFormatListV = (ArraySegmentEx<float>)(calcData["modFormatListVData"].Value);
            }
            else
            {
                modFormatListV = (ArraySegmentEx<float>)(calcData["modFormatListV"].Value);
            }

            // Only the first modulation entry is used. The codes match the ones in
            // GetWordCodeLength. An unlisted code leaves this slot's entry unchanged.
            switch ((int)modFormatListV[0])
            {
                case 11: //MOD_QPSK:
                case 12: //MOD_FOUR_QAM
                    moduTypes[slotIndex - measOffset] = (float)0;
                    break;
                case 20: //MOD_EIGHT_PSK:
                    moduTypes[slotIndex - measOffset] = (float)1;
                    break;
                case 22: //MOD_SIXTEEN_QAM:
                    moduTypes[slotIndex - measOffset] = (float)2;
                    break;
                case 32: //MOD_SIXTY_FOUR_QAM:
                    moduTypes[slotIndex - measOffset] = (float)3;
                    break;
                case 34: //MOD_TWO_FIFTY_SIX_QAM:
                    moduTypes[slotIndex - measOffset] = (float)4;
                    break;
            }
            calcData["ModFormatResultList"].Value = moduTypes;
        }

        /// <summary>
        /// private function to calculate and revise Mux Data demodBits.
        /// first time append whole data's "rawdata" (demodbitV) and "firstWordCodeLength" (clean up when demodbit change)
        /// and "Symble length" (clean up when demodbit change) into output value Environment for calculation.
        /// and clean the list ready for next sweeping. sweeps can't be larger than a captured interval
        /// </summary>
        /// <param name="slotIndex">slotIndex of the slot that we're currently executing; used to determine if we need to recalculate</param>
        /// <param name="calcData">IVariables (pointer) object containing the input quantities required for this calculation</param>
        /// <param name="errorId">Array of int error ids every slot</param>
        /// <param name="dataErrorId">Array of int error ids for Mux data every slot</param>
        private static void GetMuxDataDemodBits(int slotIndex, IVariables calcData, System.Collections.Hashtable calcEnvironment, int[] errorId, int[] dataErrorId)
        {
            bool isCurrentDataSlotResultValid = IsValidResult(slotIndex, dataErrorId);
            bool isCurrentSlotResultValid = IsValidResult(slotIndex, errorId);
            int totalmeas = (int)calcData["MeasInterval"].Value;
            int measoffset = (int)calcData["MeasOffset"].Value;

            int wordCodeLength;
            int symbolInSlot;
            int symbolLength = 0;
            int symbolLengthBits = 0;
            string burstType = (string)calcData["burstSelection"].Value;
            ArraySegmentEx<float> demodbitV;
            int beginEnd = 0;
            bool useDataCaptures = false;
            int sweeps = 0;
            ArraySegmentEx<float> wordCodeLengthList = (ArraySegmentEx<float>)calcEnvironment[NameInternal.WordCodeLengthListData]; 
            ArraySegmentEx<float> symbolLengthList = (ArraySegmentEx<float>)calcEnvironment[NameInternal.SymbolLengthListData]; 
            System.Collections.ArrayList demodbitvmux = (System.Collections.ArrayList)calcEnvironment[NameInternal.DemodBitsVectorMuxList];
            if (demodbitvmux==null)
            {
                demodbitvmux = new System.Collections.ArrayList();
                calcEnvironment[NameInternal.DemodBitsVectorMuxList] = demodbitvmux; 
            }

            // When the burst is not Data, the data-slot decode and its error ids are used, because
            // the Mux bits always come from the data portion.
            if ((string)calcData["burstSelection"].Value != "Data")
            {
                useDataCaptures = isCurrentDataSlotResultValid;
            }
            else
            {
                useDataCaptures = isCurrentSlotResultValid;
            }

            if (useDataCaptures)
            {
                // For data rate detection
                int preambleLength;
                ArraySegmentEx<float> modFormatListV;
                ArraySegmentEx<float> demodbitV1;

                if ((string)calcData["burstSelection"].Value != "Data")
                {
                    preambleLength = (int)(calcData["EVDOPreambleLengthFoundData"].Value);
                    modFormatListV = (ArraySegmentEx<float>)(calcData["modFormatListVData"].Value);
                    demodbitV1 = (ArraySegmentEx<float>)(calcData["demodBitVData"].Value);
                }
                else
                {
                    demodbitV1 = (ArraySegmentEx<float>)(calcData["demodBitV"].Value);
                    preambleLength = (int)(calcData["EVDOPreambleLengthFound"].Value);
                    modFormatListV = (ArraySegmentEx<float>)(calcData["modFormatListV"].Value);
                }

                demodbitvmux.Add(demodbitV1);
                // The word code length must be appended in the same order as the bit vector, so
                // each entry pairs with the matching entry in demodbitvmux.
                wordCodeLength = GetWordCodeLength((int)modFormatListV[0]);
                // find right index for wordcodelength
                for (int m = 0; m < wordCodeLengthList.Length; m++)
                {
                    if (wordCodeLengthList[m] == 0)
                    {
                        wordCodeLengthList[m] = wordCodeLength;
                        break;
                    }
                }

                // temperarily set "burstSelection"  we modify this variable and retore it back later
                burstType = (string)calcData["burstSelection"].Value;
                // GetSoltSymbolLength takes its branch from burstSelection, so Data is set for
                // this call only and the original value is restored right after. Any exception in
                // between would leave it changed.
                calcData["burstSelection"].Value = "Data";
                symbolInSlot = GetSoltSymbolLength(preambleLength, calcData);
                calcData["burstSelection"].Value = burstType;

                // find right index for symbols
                for (int m = 0; m < symbolLengthList.Length; m++)
                {
                    if (symbolLengthList[m] == 0)
                    {
                        symbolLengthList[m] = symbolInSlot;
                        break;
                    }
                }
            }

            // Temperarily change burstsel to data for Data Activity flag(ActiveFlagForMux)
            bool skipPreambleActiveCheck = false;
            burstType = (string)calcData["burstSelection"].Value; //burstType contains preamble type

            if (burstType != "Data")
            {
                skipPreambleActiveCheck = true;
            }
            // IsDataActive does not read burstSelection itself. For non-Data bursts it is told to
            // use the data-slot channel list.
            calcData["burstSelection"].Value = "Data";

            bool dataActive = IsDataActive(calcData, skipPreambleActiveCheck);

            ArraySegmentEx<float> activeflagForMux = (ArraySegmentEx<float>)calcEnvironment[NameInternal.ActiveFlagForMux];
            activeflagForMux[slotIndex - measoffset] = dataActive ? 1 : 0;

            // Restore burst selection
            calcData["burstSelection"].Value = burstType;

            if (slotIndex == (totalmeas + measoffset - 1))
            {
                for (int n = 0; n < symbolLengthList.Length; n++)
                {
                    // Each word length needs a matching symbol length. If only one of the pair is
                    // set, the two lists were filled out of step.
                    if ((wordCodeLengthList[n]!=0 && symbolLengthList[n]==0) ||
                        (wordCodeLengthList[n]==0 && symbolLengthList[n]!=0))
                    {
                        throw new System.ArgumentException("Symbol length list should be the "
                            + "same with measoffset and symbol slot list count");
                    }
                    // Mux data has 16 symbols per block. Example: 6 symbols with word length 4
                    // give 6*4*16 = 384 bits and 6*16 = 96 packed words.
                    symbolLength = symbolLength + (int)wordCodeLengthList[n] * (int)symbolLengthList[n] * 16; //16 symbles per word
                    symbolLengthBits = symbolLengthBits + (int)symbolLengthList[n] * 16; //16 symbles per word
                }

                ArraySegmentEx<float> demodbitsV = (ArraySegmentEx<float>)(calcData["MuxDataDemodBitList"].Value);
                demodbitsV.Resize(symbolLength);

                ArraySegmentEx<float> demodbitsVTrace = (ArraySegmentEx<float>)(calcData["PackedMuxDataDemodBitList"].Value);
                demodbitsVTrace.Resize(symbolLengthBits);

                double[] startp = new double[totalmeas];
                double[] length = new double[totalmeas];
                double[] packedstartp = new double[totalmeas];
                double[] packedLength = new double[totalmeas];

                int indexSlot = -1;
                for (int l = 0; l < totalmeas; l++)
                {
                    // Index l here is relative to the interval, while Excute indexes errorId by
                    // absolute slot, so the offset is added.
                    if ((string)calcData["burstSelection"].Value != "Data")
                    {
                        useDataCaptures = IsValidResult(l + measoffset, dataErrorId);
                    }
                    else
                    {
                        useDataCaptures = IsValidResult(l + measoffset, errorId);
                    }

                    if (useDataCaptures)
                    {
                        if (activeflagForMux[l] == 0 && burstType == "Data")
                        {
                            // Code 2000 marks an inactive data slot. IsValidResult still treats
                            // 2000 as valid, so the slot keeps producing results.
                            errorId[l + measoffset] = 2000;
                        }
                        // restore burst selection, commit current calculation
                        calcData["burstSelection"].Value = burstType;

                        indexSlot = indexSlot + 1;
                        demodbitV = (ArraySegmentEx<float>)demodbitvmux[indexSlot];
                        wordCodeLength = (int)wordCodeLengthList[indexSlot];
                        symbolInSlot = (int)symbolLengthList[indexSlot];

                        // due to arryarray size limitation, we need to record and check it's validility per slot
                        if (demodbitV.Length < (symbolInSlot * 16 * wordCodeLength))
                        {
                            if (burstType != "Preamble")
                            {
                                return;
                            }
                        }

                        for (int x = 0; x < symbolInSlot; x++)
                        {
                            int begin = x * wordCodeLength;
                            for (int y = 0; y < 16; y++)//16 symbles per block
                            {
                                int startdleyy = x * wordCodeLength * 16 + y * wordCodeLength;
                                for (int z = 0; z < wordCodeLength; z++)
                                {
                                    if (IsBitTriState(calcData))
                                    {
                                        // The source holds the bits of each of the 16 blocks in a
                                        // row, symbolInSlot words per row. They are rearranged
                                        // here so that each symbol's 16 words are contiguous.
                                        demodbitsV[beginEnd + startdleyy + z] = demodbitV[symbolInSlot * y * wordCodeLength + begin + z];
                                    }
                                    else
                                    {
                                        demodbitsV[beginEnd + startdleyy + z] = demodbitV[symbolInSlot * y * wordCodeLength + begin + z];
                                    }
                                }
                            }
                        }
                        beginEnd = beginEnd + symbolInSlot * 16 * wordCodeLength;

                        length[l] = symbolInSlot * 16 * wordCodeLength;
                        if (l != 0)
                        {
                            startp[l] = startp[l - 1] + length[l - 1];
                        }
                        else
                        {
                            startp[l] = 0;
                        }

                        int demodbitSum = 0;

                        for (int idx = 0; idx < length[l]; idx++)
                        {
                            int n;
                            if (demodbitsV[(int)startp[l] + idx] == 0)
                            {
                                n = 0;
                            }
                            else
                            {
                                n = 1;
                            }

                            if ((idx % wordCodeLength) == 0)
                            {
                                if (IsBitTriState(calcData))
                                {
                                    // In tri-state mode a leading 1 marks the words of an inactive
                                    // slot, the same way as in the chan-data packing.
                                    if (activeflagForMux[l] == 1)
                                    {
                                        demodbitSum = 0;
                                    }
                                    else
                                    {
                                        demodbitSum = 1;
                                    }
                                }
                                else
                                {
                                    demodbitSum = 0;
                                }
                            }

                            demodbitSum = demodbitSum << 1 | n;

                            if ((idx % wordCodeLength) == wordCodeLength - 1)
                            {
                                demodbitsVTrace[sweeps] = demodbitSum;

                                sweeps = sweeps + 1;
                            }
                        }

                        packedLength[l] = symbolInSlot * 16;
                        if (l != 0)
                        {
                            packedstartp[l] = packedstartp[l - 1] + packedLength[l - 1];
                        }
                        else
                        {
                            packedstartp[l] = 0;
                        }

                        if (activeflagForMux[l] != 1 && IsBitTriState(calcData))
                        {
                            for (int idx = 0; idx < length[l]; idx++)
                            {
                                demodbitsV[(int)startp[l] + idx] = -1;
                            }
                        }
                    }
                    else
                    {
                        length[l] = 0;
                        if (l != 0)
                        {
                            startp[l] = startp[l - 1] + length[l - 1];
                        }
                        else
                        {
                            startp[l] = 0;
                        }
                        packedLength[l] = 0;
                        if (l != 0)
                        {
                            packedstartp[l] = packedstartp[l - 1] + packedLength[l - 1];
                        }
                        else
                        {
                            packedstartp[l] = 0;
                        }
                    }
                }
                calcData["MuxDataDemodBitList"].Value = demodbitsV;
                calcData["MuxDataDemodBitLength"].Value = length;
                calcData["MuxDataDemodBitStartp"].Value = startp;

                calcData["PackedMuxDataDemodBitList"].Value = demodbitsVTrace;
                calcData["PackedMuxDataDemodBitLength"].Value = packedLength;
                calcData["PackedMuxDataDemodBitStartp"].Value = packedstartp;
            }
        }

        /// <summary>
        /// Copy environment data of "symble length", "word code", "demodbits" and "symble" for every slot if nessary, 
        /// and use them to create outputs if nessary. caculate once per slot
        /// </summary>
        /// <param name="slotIndex">slotIndex of the slot that we're currently executing; used to determine if we need to recalculate</param>
        /// <param name="isCurrentResultValid">boolean to indicate whether the symbol, length, demodbits are valid </param>
        /// <param name="calcData">IVariables (pointer) object containing the input quantities required for this calculation</param>
        /// <param name="calcEnvironmentParameters">Current calculation</param>
        private static void RecordCalcEnvironmentParameters(int slotIndex, bool isCurrentResultValid, IVariables calcData, System.Collections.Hashtable calcEnvironmentParameters)
        {
            if (!isCurrentResultValid)
            {
                return;
            }

            // for data length
            ArraySegmentEx<float> symleList = (ArraySegmentEx<float>)calcEnvironmentParameters[CalcResultsCdpCdma1xev.NameInternal.SymbolLengthList]; //Chs decoded symbols
            ArraySegmentEx<float> wfLengthList = (ArraySegmentEx<float>)calcEnvironmentParameters[CalcResultsCdpCdma1xev.NameInternal.WordCodeLengthList]; //Chs dec'd words
            
            //calculate data symble length depends on different preamble length
            int preambleLength = (int)calcData["EVDOPreambleLengthFound"].Value;
            // This must run before the IQ symbol and demod-bit steps, which read the entry it
            // appends for the current valid slot.
            int theSlotSymbleLength = GetSoltSymbolLength(preambleLength, calcData);

            // One demod bit vector is stored per valid slot, so their count gives this slot's entry.
            System.Collections.ArrayList recordedDemodBits = (System.Collections.ArrayList)calcEnvironmentParameters[CalcResultsCdpCdma1xev.NameInternal.DemodBitsVectorList];
            int recordIndex = (recordedDemodBits == null) ? 0 : recordedDemodBits.Count;

            // Fill in valid symbol length first
            // Loop until find the spot for this slot's results
            for (int i = 0; i < symleList.Length; i++)
            {
                // The lists are cleared on slot 0 and filled in order, one entry per valid slot,
                // so a recorded length of 0 keeps its place.
                if (i == recordIndex)
                {
                    symleList[i] = theSlotSymbleLength;
                    break; 
                }
            }

            //calculate demod bits length
            ArraySegmentEx<float> modFormatListV =
                (ArraySegmentEx<float>)(calcData["modFormatListV"].Value);
            int wordCodeLength = GetWordCodeLength( (int)modFormatListV[0]);

            // Fill in valid word code length
            // Loop until find the spot for this slot's results
            for (int i = 0; i < wfLengthList.Length; i++)
            {
                if (i == recordIndex)
                {
                    wfLengthList[i] = wordCodeLength;
                    break;
                }
            }
        }

        /// <summary>
        /// private function to calculate symboles depends on different channel type and preamble length
        /// </summary>
        /// <param name="preamblelength">length of preamble</param>
        /// <param name="calcData">IVariables (pointer) object containing the input quantities required for this calculation</param>
        private static int GetSoltSymbolLength(int preamblelength, IVariables calcData)
        {
            int subType = (int)calcData["EVDODownSubtype"].Value;
            int macPos = (int)calcData["MacPosition"].Value;
            string burstType = (string)calcData["burstSelection"].Value;
            int symbles = 0;
            /*Calculate Symbole for Nominal Power*/

            if (subType < 2)
            {
                if (burstType == "Pilot")
                {
                    symbles = 6;
                }
                else if (burstType == "MAC")
                {
                    if (macPos > 0)
                    {
                        symbles = 2;
                    }
                    else
                    {
                        symbles = 4;
                    }
                }
                else if (burstType == "Data")
                {
                    // A slot has 1600 data chips after the pilot and MAC chips, and the preamble
                    // takes some of them. Example: preamble 64 gives (1600-64)/16 = 96 symbols.
                    symbles = (1600 - preamblelength) / 16;
                }
                else if (burstType == "Preamble")
                {
                    // Example: preamble 128 gives 4 symbols here, 2 for subtype 2 (/64), and 1 for
                    // subtype 3 ((128+127)/128).
                    symbles = preamblelength / 32;
                }
            }
            else if (subType == 2)
            {
                if (burstType == "Pilot")
                {
                    symbles = 6;
                }
                else if (burstType == "MAC")
                {
                    if (macPos > 0)
                    {
                        symbles = 1;
                    }
                    else
                    {
                        symbles = 2;
                    }
                }
                else if (burstType == "Data")
                {
                    symbles = (1600 - preamblelength) / 16;
                }
                else if (burstType == "Preamble")
                {
                    symbles = preamblelength / 64;
                }
            }
            else
            {
                if (burstType == "Pilot")
                {
                    symbles = 6;
                }
                else if (burstType == "MAC")
                {
                    if (macPos > 0)
                    {
                        symbles = 1;
                    }
                    else
                    {
                        symbles = 2;
                    }
                }
                else if (burstType == "Data")
                {
                    symbles = (1600 - preamblelength) / 16;
                }
                else if (burstType == "Preamble")
                {
                /*The Preamble has a spreader of 16 in the first half of the slot*/
                /*and 32 in the second half. We will assume that symbolInSlot for*/
                /*the first half of the slot and the second half of the slot are*/
                /*the same, to ease the following calculations.                */
                    symbles = (preamblelength + 127) / 128;
                }
            }
            return symbles;
        }

        /// <summary>
        /// private function to Identify Frame Offset with cdma traffic chan (structure in 01-21 memo, using I or Q plus four shift regulation)
        /// I or Q mapping will be assigned by TM. Refere to memo 01-21 both i and q will be use in this function. Refere
        /// to memo 2001-11-14, we can tell 1:1 map between preamble walshcode and chan data
        /// </summary>
        /// <param name="chActiveFlagVsSlotI">local environment value for I flag per slot</param>
        /// <param name="chActiveFlagVsSlotQ">local environment value for Q flag per slot</param>
        /// <param name="fistSlotNumber">local environment value for fist slot number in a capture interval</param>
        private static int IdentifyFrameOffsetFromMacActFlags(
            ArraySegmentEx<float> chActiveFlagVsSlotI, ArraySegmentEx<float> chActiveFlagVsSlotQ, int fistSlotNumber)
        {
            // not found, default value
            int frameOffset = -1;

            int captureIntervalSlots = chActiveFlagVsSlotI.Length;

            const int c_SearchPatternSize = 5;

            // The search needs at least 5 slots. Shorter intervals return -1.
            if (captureIntervalSlots >= c_SearchPatternSize)
            {
                /*Pattern of On & Off activity; correlation per frame offset (size: 4)*/
                bool[] activeslotPattern = new bool[c_SearchPatternSize];
                float[] corelation = new float[4];

                // Initilize variable
                activeslotPattern[0] = true;
                // The on-off-off-off-on pattern repeats every 4 slots, so a match fixes the frame
                // phase modulo 4.
                activeslotPattern[1] = false;
                activeslotPattern[2] = false;
                activeslotPattern[3] = false;
                activeslotPattern[4] = true;

                for (int i = 0; i < 4; i++)
                {
                    corelation[i] = 0;
                }

                /*Search with I and Q flags */
                int k;
                for (k = 0; k <= captureIntervalSlots - c_SearchPatternSize; k++)
                {
                    bool satisfyI = true;
                    bool satisfyQ = true;

                    for (int l = 0; l < c_SearchPatternSize; l++)
                    {
                        bool onSlot = activeslotPattern[l];
                        bool activeI = chActiveFlagVsSlotI[k + l] == 1;

                        if (satisfyI && (onSlot != activeI))
                        {
                            satisfyI = false;
                        }

                        bool activeQ = chActiveFlagVsSlotQ[k + l] == 1;

                        if (satisfyQ && (onSlot != activeQ))
                        {
                            satisfyQ = false;
                        }

                        if (!satisfyI && !satisfyQ)
                        {
                            break;
                        }
                    }
                    // A match at position k maps to frame offset (first slot + k + 1) mod 4.
                    // Example: first slot 10, k = 2 gives 13 % 4 = 1.
                    int indexint = (fistSlotNumber + k + 1) % 4;
                    if (satisfyI)
                    {
                        corelation[indexint] = corelation[indexint] + 1;
                    }
                    if (satisfyQ)
                    {
                        corelation[indexint] = corelation[indexint] + 1;
                    }
                }

                /*Check for unique result, in other case return not found*/
                int number = 0;

                for (int j = 0; j < 4; j++)
                {
                    if (corelation[j] > 0)
                    {
                        number = number + 1;
                        frameOffset = j;
                    }
                }

                // The offset is returned only if a single phase matched. A tie or no match gives
                // -1.
                if (number != 1)
                {
                    frameOffset = -1;
                }
            }
            return frameOffset;
        }

        /// <summary>
        /// privat function to create mac channel type
        /// applicable for both lndoor and soft
        /// </summary>
        /// <param name="subType">sub type of EVDO received</param>
        /// <param name="codeIndex">code index of mac channel</param>
        /// <param name="phaseIsI">mac channel phase</param>
        /// <param name="firstSlotNum">first slot number in a captured interval</param>
        /// <param name="frameOffset">frame offset to 67r frame defined in M01-21</param>
        /// <param name="captureIntervalInSlot">capture interval calculated in GetNumSlots()</param>
        /// <param name="activeFlagVsSlotV">Active flags per slot</param>
        /// <param name="demodBitsV">Array of demod bits</param>
        /// <param name="calcData">Pointer to an IVariables object that has been populated with the required inputs by the Observer.</param>
        /// <param name="calcEnvironment">HashTable containing entries created by CreateEnvironment.</param>
        private static void CreateMacChanTypeV(int subType, int codeIndex,
            bool phaseIsI, int firstSlotNum, int frameOffset, int captureIntervalInSlot,
            ArraySegmentEx<float> activeFlagVsSlotV, ArraySegmentEx<float> demodBitsV,
            IVariables calcData, System.Collections.Hashtable calcEnvironment)
        {
            ArraySegmentEx<float> macChanTypeV = (ArraySegmentEx<float>)calcEnvironment[NameInternal.MacChanType];
            int macPos = (int)calcData["MacPosition"].Value;
            int macIndexSubType = CalcMacIndex(subType, codeIndex, phaseIsI, macPos);

            for (int j = 0; j < captureIntervalInSlot; j++)
            {
                macChanTypeV[j] = Convert.ToSingle(MacChanType.MAC_UNKNOWN);
            }
            // This runs after the reset to unknown. Code 4 gets type 1 for subtypes up to 2, but
            // the subtype-2 branch below can overwrite it.
            if ((subType <= 2) && (macIndexSubType == 4))
            {
                for (int j = 0; j < captureIntervalInSlot; j++)
                {
                    macChanTypeV[j] = 1;
                }
            }
            if (subType < 2)
            {
                if ((5 <= macIndexSubType) && (macIndexSubType <= 63))
                {
                    for (int j = 0; j < captureIntervalInSlot; j++)
                    {
                        macChanTypeV[j] = 2;
                    }
                }
            }
            else if (subType == 2)
            {
                if (frameOffset >= 0)
                {
                    if ((6 <= macIndexSubType && macIndexSubType <= 63)
                        || (72 <= macIndexSubType && macIndexSubType <= 127))
                    {
                        bool evenWalsh = (macIndexSubType % 2) == 0;
                        // add calc frameshift
                        for (int j = 0; j < captureIntervalInSlot; j++)
                        {
                            int slot = firstSlotNum + j;
                            bool frameSwitch;

                            // Adding 4 keeps the value from going negative when slot is smaller
                            // than frameOffset. Slots at phase 3 of the frame are treated as the
                            // switch slot.
                            if ((((slot - frameOffset + 4) % 4) == 3))
                            {
                                frameSwitch = true;
                            }
                            else
                            {
                                frameSwitch = false;
                            }

                            int type;

                            if (frameSwitch)
                            {
                                if (evenWalsh)
                                {
                                    if (phaseIsI)
                                    {
                                        type = 3;
                                    }
                                    else
                                    {
                                        type = 4;
                                    }
                                }
                                else
                                {
                                    if (phaseIsI)
                                    {
                                        type = 4;
                                    }
                                    else
                                    {
                                        type = 3;
                                    }
                                }
                            }
                            else
                            {
                                if (evenWalsh)
                                {
                                    if (phaseIsI)
                                    {
                                        type = 8;
                                    }
                                    else
                                    {
                                        type = 5;
                                    }
                                }
                                else
                                {
                                    if (phaseIsI)
                                    {
                                        type = 5;
                                    }
                                    else
                                    {
                                        type = 8;
                                    }
                                }
                            }

                            // Further refine the detection for active slots with null demod bits
                            if (type == 8)
                            {
                                bool actSlot = false;
                                bool nullemod = false;

                                if (activeFlagVsSlotV[j] == 1)
                                {
                                    actSlot = true;
                                }

                                if (demodBitsV.Length > 0)
                                {
                                    // Demod bits are read two per slot. An active slot whose two
                                    // bits are both zero is reclassified from type 8 to type 6.
                                    nullemod = demodBitsV[j * 2] == 0 && demodBitsV[j * 2 + 1] == 0;
                                }

                                if (actSlot & nullemod)
                                {
                                    type = 6;
                                }
                            }

                            macChanTypeV[j] = type;
                        }
                    }
                }
            }
            else if (subType == 3)
            {
                if (frameOffset >= 0)
                {
                    bool evenWalsh = (macIndexSubType % 2) == 0;
                    // add calc frameshift
                    for (int j = 0; j < captureIntervalInSlot; j++)
                    {
                        int slot = firstSlotNum + j;
                        bool frameSwitch;

                        if ((((slot - frameOffset + 4) % 4) == 3))
                        {
                            frameSwitch = true;
                        }
                        else
                        {
                            frameSwitch = false;
                        }
                        int type;

                        if (frameSwitch)
                        {
                            // MAC indexes above 127 only come from MacPosition 1 or 2 in
                            // CalcMacIndex. For those, I-phase switch slots get types 3 and 4
                            // instead of 9 and 10.
                            if (macIndexSubType > 127)
                            {
                                if (evenWalsh)
                                {
                                    if (phaseIsI)
                                    {
                                        type = 3;
                                    }
                                    else
                                    {
                                        type = 4;
                                    }
                                }
                                else
                                {
                                    if (phaseIsI)
                                    {
                                        type = 4;
                                    }
                                    else
                                    {
                                        type = 3;
                                    }
                                }
                            }
                            else
                            {
                                if (evenWalsh)
                                {
                                    if (phaseIsI)
                                    {
                                        type = 9;
                                    }
                                    else
                                    {
                                        type = 4;
                                    }
                                }
                                else
                                {
                                    if (phaseIsI)
                                    {
                                        type = 10;
                                    }
                                    else
                                    {
                                        type = 3;
                                    }
                                }
                            }
                        }
                        else
                        {
                            if (evenWalsh)
                            {
                                if (phaseIsI)
                                {
                                    type = 8;
                                }
                                else
                                {
                                    type = 5;
                                }
                            }
                            else
                            {
                                if (phaseIsI)
                                {
                                    type = 5;
                                }
                                else
                                {
                                    type = 8;
                                }
                            }
                        }

                        // Further refine the detection for active slots with null demod bits
                        if (type == 8)
                        {
                            bool actSlot = false;
                            bool nullemod = false;

                            if (activeFlagVsSlotV[j] == 1)
                            {
                                actSlot = true;
                            }

                            if (demodBitsV.Length > 0)
                            {
                                nullemod = demodBitsV[j * 2] == 0 && demodBitsV[j * 2 + 1] == 0;
                            }

                            if (actSlot & nullemod)
                            {
                                type = 6;
                            }
                        }
                        macChanTypeV[j] = type;
                    }
                }
            }
            calcData["ChannelType"].Value = macChanTypeV;
        }

        /// <summary>
        /// Indentify Data Channel Type
        /// applicable or both lndoor and soft
        /// </summary>
        /// <param name="subType">EVDO subtype (from SCPI parameter)</param>
        /// <param name="preambleMacIndex">MAC index (from preamble channel)</param>
        /// <param name="preambleLength">Preamble length (from preamble channel)</param>
        /// <returns></returns>
        private static int CalcDataChanType(int subType, double preambleMacIndex, double preambleLength)
        {
            int subDataChanType = Convert.ToInt32(DataChanType.DATA_CH_TYPE_UNKNOWN);

            if (subType < 2)
            {
                // Indexes 0 and 1 have no data channel type and stay unknown. For subtype below 2,
                // index 4 also stays unknown, because no branch matches it.
                if (preambleMacIndex <= 1)
                {
                    // leave as unknown
                }
                else if (preambleMacIndex == 2)
                {
                    subDataChanType = 3;
                }
                else if (preambleMacIndex == 3)
                {
                    subDataChanType = 2;
                }
                else if (preambleMacIndex == 3)
                {
                    subDataChanType = Convert.ToInt32(DataChanType.DATA_CH_TYPE_UNKNOWN);
                }
                else if ((5 <= preambleMacIndex) && (preambleMacIndex <= 63))
                {
                    subDataChanType = Convert.ToInt32(DataChanType.DATA_CH_FWD_TRAFFIC);
                }
            }
            else if (subType == 2)
            {
                if (preambleMacIndex <= 1)
                {
                    // leave as unknown
                }
                else if (preambleMacIndex == 2 && preambleLength == 512)
                {
                    subDataChanType = 3;
                }
                else if (preambleMacIndex == 3 && preambleLength == 1024)
                {
                    subDataChanType = 2;
                }
                else if (preambleMacIndex == 5)
                {
                    subDataChanType = 5;
                }
                else if ((preambleMacIndex == 66 && preambleLength == 256) || (preambleMacIndex == 67 && preambleLength == 128) || (preambleMacIndex == 68 && preambleLength == 64) || (preambleMacIndex == 69 && preambleLength == 64) || (preambleMacIndex == 70 && preambleLength == 64))
                {
                    subDataChanType = 4;
                }
                else if (preambleMacIndex == 71)
                {
                    subDataChanType = Convert.ToInt32(DataChanType.DATA_CH_TYPE_UNKNOWN);
                }
                else if ((6 <= preambleMacIndex && preambleMacIndex <= 63) || (72 <= preambleMacIndex && preambleMacIndex <= 127))
                {
                    subDataChanType = Convert.ToInt32(DataChanType.DATA_CH_FWD_TRAFFIC);
                }
            }
            else
            {
                if (preambleMacIndex <= 1)
                {
                    // leave as unknown
                }
                else if (preambleMacIndex == 2 && preambleLength == 512)
                {
                    subDataChanType = 3;
                }
                else if (preambleMacIndex == 3 && preambleLength == 1024)
                {
                    subDataChanType = 2;
                }
                else if (preambleMacIndex == 5)
                {
                    subDataChanType = 5;
                }
                else if ((preambleMacIndex == 66 && preambleLength == 256) || (preambleMacIndex == 67 && preambleLength == 128) || (preambleMacIndex == 68 && preambleLength == 64) || (preambleMacIndex == 69 && preambleLength == 64) || (preambleMacIndex == 70 && preambleLength == 64))
                {
                    subDataChanType = 4;
                }
                else if (preambleMacIndex == 71)
                {
                    subDataChanType = Convert.ToInt32(DataChanType.DATA_CH_TYPE_UNKNOWN);
                }
                else if ((6 <= preambleMacIndex && preambleMacIndex <= 63)
                    || (72 <= preambleMacIndex && preambleMacIndex <= 127)
                    || (130 <= preambleMacIndex && preambleMacIndex <= 191)
                    || (194 <= preambleMacIndex && preambleMacIndex <= 255))
                {
                    subDataChanType = Convert.ToInt32(DataChanType.DATA_CH_FWD_TRAFFIC);
                }
            }
            return subDataChanType;
        }

        /// <summary>
        /// private function tell I or Q branch, true for I branch mode
        /// applicable for both lndoor and soft
        /// </summary>
        /// <param name="calcData">IVariables (pointer) object containing the input quantities required for this calculation</param>
        /// <returns>true for I phase, false otherwise</returns>
        private static bool IsIPhase(IVariables calcData)
        {
            IQBranch iqBranch = (IQBranch)(calcData["IQBranch"].Value);
            if (iqBranch == IQBranch.IPH)
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// function to translate modscheme data to number of symbols per walshcode
        /// applicable for both lndoor and soft
        /// </summary>
        /// <param name="moduTypeData">SCPI response</param>
        /// <returns>return number of symbols per walshcode </returns>
        private static int GetWordCodeLength(int moduTypeData)
        {
            // convert modulation scheme to number of bits per symbol
            int wordCodeLength = 0;
            switch (moduTypeData)
            {
                case 0x0b:
                case 0x0c:
                    wordCodeLength = 1; // 1bit per symbol
                    break;
                case 0x14:
                    wordCodeLength = 2;
                    break;
                case 0x16:
                    wordCodeLength = 3;
                    break;
                case 0x20:
                    wordCodeLength = 4;
                    break;
                case 0x22:
                    wordCodeLength = 6;
                    break;
            }
            return wordCodeLength;
        }

        /// <summary>
        /// privat function to tell if the I_phase or Q_phase is acitve
        /// for mac channel, data channel data only.
        /// </summary>
        /// <param name="codeindex">walshcode</param>
        /// <param name="calcData">IVariables (pointer) object containing the input quantities required for this calculation</param>
        private static bool IsChannelActive(int codeindex, IVariables calcData)
        {
            string channelType = (string)calcData["burstSelection"].Value;

            // called by demodbits calculation
            if ((channelType == "Pilot") && (IsPilotActive(codeindex, calcData)))
            {
                return true;
            }
            else if ((channelType == "MAC") && (IsMacActive(codeindex, calcData)))
            {
                return true;
            }
            else if ((channelType == "Preamble") && (IsPreambleActive(codeindex, calcData)))
            {
                return true;
            }
            else if ((channelType == "Data") && (IsDataActive(calcData, false)))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// private function to tell if the I_phase or Q_phase is acitve for data only
        /// for Mux demodbits use
        /// </summary>
        /// <param name="calcData">IVariables (pointer) object containing the input quantities required for this calculation</param>
        private static bool IsDataActive(IVariables calcData, bool useDataSlotResults)
        {
            ArraySegmentEx<float> chActiveListV;
            if (useDataSlotResults)
            {
                chActiveListV = (ArraySegmentEx<float>)(calcData["activeChannelListVData"].Value);
            }
            else
            {
                chActiveListV = (ArraySegmentEx<float>)(calcData["activeChannelListV"].Value);
            }

            bool[] dataon = new bool[(chActiveListV.Length / 3)];
            if (chActiveListV.Length / 3 != 0)
            {
                for (int i = 0; i < chActiveListV.Length / 3; i++)
                {
                    // The element is compared with the loop counter, not with a given code, so
                    // every triple i must have type 4 and walsh code i. A list of triples with any
                    // other codes reads as inactive.
                    if (chActiveListV[3 * i] == 4 && chActiveListV[3 * i + 1] == i)
                    {
                        dataon[i] = true;
                    }
                }
                for (int ii = 0; ii < dataon.Length; ii++)
                {
                    if (!dataon[ii])
                    {
                        return false; //not all data actived
                    }
                }
                return true;
            }
            // An empty channel list means no active data.
            return false;
        }

        /// <summary>
        /// privat function to tell if the I_phase or Q_phase is acitve
        /// for preamble channel data only.
        /// </summary>
        /// <param name="codeindex">walshcode</param>
        /// <param name="calcData">IVariables (pointer) object containing the input quantities required for this calculation</param>
        private static bool IsPreambleActive(int codeindex, IVariables calcData)
        {
            int subType = (int)calcData["EVDODownSubtype"].Value;
            ArraySegmentEx<float> chActiveList;

            chActiveList = (ArraySegmentEx<float>)(calcData["activeChannelListV"].Value);

            for (int i = 0; i < chActiveList.Length / 3; i++)// 3 bytes:chan_any_type, walsh code.phase_state
            {
                if ((subType == 1) && (chActiveList[3 * i] == 5) && (chActiveList[3 * i + 1] == codeindex))
                {
                    if (IsIPhase(calcData))
                    {
                        if ((chActiveList[3 * i + 2] == 0) || (chActiveList[3 * i + 2] == 2))
                        {
                            return true;
                        }
                    }
                    else
                    {
                        if ((chActiveList[3 * i + 2] == 1) || (chActiveList[3 * i + 2] == 2))
                        {
                            return true;
                        }
                    }
                }

                if ((subType == 2) && (chActiveList[3 * i] == 6) && (chActiveList[3 * i + 1] == codeindex))
                {
                    if (IsIPhase(calcData))
                    {
                        if ((chActiveList[3 * i + 2] == 0) || (chActiveList[3 * i + 2] == 2))
                        {
                            return true;
                        }
                    }
                    else
                    {
                        if ((chActiveList[3 * i + 2] == 1) || (chActiveList[3 * i + 2] == 2))
                        {
                            return true;
                        }
                    }
                }

                if ((subType == 3) && (chActiveList[3 * i] == 7) && (chActiveList[3 * i + 1] == codeindex))
                {
                    if (IsIPhase(calcData))
                    {
                        if ((chActiveList[3 * i + 2] == 0) || (chActiveList[3 * i + 2] == 2))
                        {
                            return true;
                        }
                    }
                    else
                    {
                        if ((chActiveList[3 * i + 2] == 1) || (chActiveList[3 * i + 2] == 2))
                        {
                            return true;
                        }
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// private function to tell if the I_phase or Q_phase is acitve
        /// for Mac channel data only.
        /// </summary>
        /// <param name="codeindex">walshcode</param>
        /// <param name="calcData">IVariables (pointer) object containing the input quantities required for this calculation</param>
        private static bool IsMacActive(int codeindex, IVariables calcData)
        {
            int subType = (int)calcData["EVDODownSubtype"].Value;
            ArraySegmentEx<float> chActiveList;

            chActiveList = (ArraySegmentEx<float>)(calcData["activeChannelListV"].Value);

            for (int i = 0; i < chActiveList.Length / 3; i++)// 3 bytes:chan_any_type, walsh code.phase_state
            {
                if ((subType == 1) && (chActiveList[3 * i] == 6) && (chActiveList[3 * i + 1] == codeindex))
                {
                    if (IsIPhase(calcData))
                    {
                        if ((chActiveList[3 * i + 2] == 0) || (chActiveList[3 * i + 2] == 2))
                        {
                            return true;
                        }
                    }
                    else
                    {
                        if ((chActiveList[3 * i + 2] == 1) || (chActiveList[3 * i + 2] == 2))
                        {
                            return true;
                        }
                    }
                }

                if ((subType == 2) || (subType == 3))
                {
                    if ((chActiveList[3 * i] == 7) && (chActiveList[3 * i + 1] == codeindex))
                    {
                        if (IsIPhase(calcData))
                        {
                            if ((chActiveList[3 * i + 2] == 0) || (chActiveList[3 * i + 2] == 2))
                            {
                                return true;
                            }
                        }
                        else
                        {
                            if ((chActiveList[3 * i + 2] == 1) || (chActiveList[3 * i + 2] == 2))
                            {
                                return true;
                            }
                        }
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// private function to tell if the I_phase or Q_phase is acitve
        /// for Pilot channel data only.
        /// </summary>
        /// <param name="codeIndex">walshcode</param>
        /// <param name="calcData">IVariables (pointer) object containing the input quantities required for this calculation</param>
        private static bool IsPilotActive(int codeIndex, IVariables calcData)
        {
            ArraySegmentEx<float> chActiveList;

            chActiveList = (ArraySegmentEx<float>)(calcData["activeChannelListV"].Value);
            for (int i = 0; i < chActiveList.Length / 3; i++)// 3 bytes:chan_any_type, walsh code.phase_state
            {
                if ((chActiveList[3 * i] == 5) && (chActiveList[3 * i + 1] == codeIndex))
                {
                    if (IsIPhase(calcData))
                    {
                        if ((chActiveList[3 * i + 2] == 0) || (chActiveList[3 * i + 2] == 2))
                        {
                            return true;
                        }
                    }
                    else
                    {
                        if ((chActiveList[3 * i + 2] == 1) || (chActiveList[3 * i + 2] == 2))
                        {
                            return true;
                        }
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// function to tell if we need to display tri-state status
        /// that is "X" indicate the state unkown
        /// applicable for both lndoor and soft
        /// </summary>
        /// <param name="calcData">IVariables (pointer) object containing the input quantities required for this calculation</param>
        private static bool IsBitTriState(IVariables calcData)
        {
            return (bool)(calcData["DemodBitsTriState"].Value);
        }

        /// <summary>
        /// private function to check if there is error in a captured slot.
        /// applicable for both lndoor and soft
        /// </summary>
        /// <param name="slotIndex">slotIndex of the slot that we're currently executing; used to determine if we need to recalculate</param>
        /// <param name="errorId">Array of int error ids every slot</param>
        private static bool IsValidResult(int slotIndex, int[] errorId)
        {
            // Error ids 0, 11, 12 and 2000 still count as usable results. Any other id makes the
            // slot invalid.
            if ((errorId[slotIndex] != 0)
                && (errorId[slotIndex] != 11)
                && (errorId[slotIndex] != 12)
                && (errorId[slotIndex] != 2000))
            {
                return false;
            }
            return true;
        }

        #endregion //Calculate



        #region Generate Result
        /// <summary>
        /// Calcutes the final results.  This method should be call just once - after the measurement is complete
        /// and all results have been recorded.
        /// </summary>
        /// <param name="calcData">Pointer to an IVariables object that has been populated with the required inputs by the Observer.</param>
        public static void GenerateFinalResult(IVariables calcData)
        {

            // Generating final CDP data from Captured data
            string burstType = (string)calcData["burstSelection"].Value;
            int evdoDownSubtype = (int)calcData["EVDODownSubtype"].Value;
            bool combinedIq = (bool)calcData["IQCombined"].Value;
            CodeOrder codeOrder = (CodeOrder)calcData["CodeOrder"].Value;
            int calcparamV2 = (int)calcData["EVDOPreambleLengthFound"].Value;

            int baseCodeLevel = 7;
            int maxCodeLevel = 7;
            int minCodeLevel = 7;

            MeasResultsType measType = (MeasResultsType)calcData["MeasType"].Value;

            if (burstType == "MAC")
            {
                if (evdoDownSubtype == 2 || evdoDownSubtype == 3)
                {
                    minCodeLevel = 7;
                    maxCodeLevel = 7;
                }
                else
                {
                    minCodeLevel = 6;
                    maxCodeLevel = 6;
                }
            }
            else if (burstType == "Data")
            {
                if (evdoDownSubtype == 2)
                {
                    minCodeLevel = 4;
                    maxCodeLevel = 4;
                }
                else if (evdoDownSubtype == 3)
                {
                    minCodeLevel = 4;
                    maxCodeLevel = 4;
                }
                else
                {
                    minCodeLevel = 4;
                    maxCodeLevel = 4;
                }
            }
            else if (burstType == "Preamble")
            {
                if (evdoDownSubtype == 2)
                {
                    minCodeLevel = 6;
                    maxCodeLevel = 6;
                }
                else if (evdoDownSubtype == 3)
                {
                    minCodeLevel = 6;
                    maxCodeLevel = 7;
                }
                else
                {
                    minCodeLevel = 5;
                    maxCodeLevel = 5;
                }
            }
            else
            {
                minCodeLevel = 5;
                maxCodeLevel = 5;
            }

            // Get channel list
            ArraySegmentEx<float> activeChannelsList = calcData["activeChannelListV"].Value as ArraySegmentEx<float>;
            calcData["activeChannelListV"].Value = activeChannelsList;
            int numActiveChannels;

            if (activeChannelsList.Length == 0)
            {
                numActiveChannels = 0;
            }
            else
            {
                numActiveChannels = activeChannelsList.Length / 3;
            }

            // Get IQ parameters
            ArraySegmentEx<float> unnormalizedCDPV = calcData["unnormalizedCDPV"].Value as ArraySegmentEx<float>;
            ArraySegmentEx<float> unnormalizedCDEV = calcData["unnormalizedCDEV"].Value as ArraySegmentEx<float>;
            ArraySegmentEx<float> cdeDenominatorV = calcData["cdeDenominatorV"].Value as ArraySegmentEx<float>;

            double totalCodePower = 0;
            int numAllocatedCodingLevel = maxCodeLevel;
            int numAllocatedCodes = (int)System.Math.Pow(2, numAllocatedCodingLevel);

            // The unnormalized vectors hold several code levels one after another. This offset,
            // doubled for I/Q interleave, selects the block of the level in use.
            int measOffsetInList = 2 * EVDOMacUitilities.GetLevelOffset(minCodeLevel, maxCodeLevel);

            // Calculate total power
            if (unnormalizedCDPV.Length < numAllocatedCodes * 2)
            {
                if (burstType != "Preamble")
                {
                    return;
                }
            }
            for (int i = 0; i < numAllocatedCodes * 2; i++)
            {
                totalCodePower = totalCodePower + unnormalizedCDPV[measOffsetInList + i];
            }

            // A copy of the CDP vector is made so that the original can be put back after relative
            // normalization.
            double[] cdpData = new double[unnormalizedCDPV.Length];
            for (int i = 0; i < unnormalizedCDPV.Length; ++i)
            {
                cdpData[i] = unnormalizedCDPV[i];
            }
            double[] cdeData = new double[unnormalizedCDPV.Length];
            if (numActiveChannels != 0)
            {
                for (int i = 0; i < unnormalizedCDEV.Length; ++i)
                {
                    cdeData[i] = unnormalizedCDEV[i];
                }
            }

            unnormalizedCDPV = calcData["unnormalizedCDPV"].Value as ArraySegmentEx<float>;

            calcData["numActiveChannels"].Value = numActiveChannels;

            // Generate Hadamard data with IQ results composited
            codeOrder = (CodeOrder)calcData["CodeOrder"].Value;

            // we don't know Preamble in post processing, refer to it's parameters
            if ((burstType == "Preamble") && (calcparamV2 == 0))
            {
                int maxSymbolrate = 0;
                maxSymbolrate = 1 << maxCodeLevel;
                double[] codeDomainIQPowerVr = (double[])calcData["CodeDomainIQPowerVr"].Value;
                double[] codeDomainErrorVr = (double[])calcData["CodeDomainErrorVr"].Value;
                double[] symbolRateVr = (double[])calcData["SymbolRateVr"].Value;
                double[] symbolWidthVr = (double[])calcData["SymbolWidthVr"].Value;
                double[] activeStateData = (double[])calcData["ActiveStateData"].Value;

                if (combinedIq)
                {
                    Utilities.AllocateArray(ref codeDomainIQPowerVr, maxSymbolrate);
                    Utilities.AllocateArray(ref codeDomainErrorVr, maxSymbolrate);
                    Utilities.AllocateArray(ref symbolRateVr, maxSymbolrate);
                    Utilities.AllocateArray(ref symbolWidthVr, maxSymbolrate);
                    Utilities.AllocateArray(ref activeStateData, maxSymbolrate);

                    for (int i = 0; i < maxSymbolrate; ++i)
                    {
                        codeDomainIQPowerVr[i] = Double.NegativeInfinity;
                        codeDomainErrorVr[i] = Double.NegativeInfinity;
                        symbolRateVr[i] = Double.NegativeInfinity;
                        symbolWidthVr[i] = 1;
                        activeStateData[i] = 0;
                    }
                }
                else
                {
                    Utilities.AllocateArray(ref codeDomainIQPowerVr, maxSymbolrate * 2);
                    Utilities.AllocateArray(ref codeDomainErrorVr, maxSymbolrate * 2);
                    Utilities.AllocateArray(ref symbolRateVr, maxSymbolrate * 2);
                    Utilities.AllocateArray(ref symbolWidthVr, maxSymbolrate * 2);
                    Utilities.AllocateArray(ref activeStateData, maxSymbolrate * 2);

                    for (int i = 0; i < maxSymbolrate * 2; ++i)
                    {
                        codeDomainIQPowerVr[i] = Double.NegativeInfinity;
                        codeDomainErrorVr[i] = Double.NegativeInfinity;
                        symbolRateVr[i] = Double.NegativeInfinity;
                        symbolWidthVr[i] = 1;
                        activeStateData[i] = 0;
                    }
                }

                calcData["TotalPower"].Value = Double.NegativeInfinity;
                calcData["TotalActivePow"].Value = Double.NegativeInfinity;
                calcData["IAvgActivePow"].Value = Double.NegativeInfinity;
                calcData["QAvgActivePow"].Value = Double.NegativeInfinity;
                calcData["AvgactivePow"].Value = Double.NegativeInfinity;
                calcData["IMaxInActivePow"].Value = Double.NegativeInfinity;
                calcData["QMaxInActivePow"].Value = Double.NegativeInfinity;
                calcData["AvgInactivePow"].Value = Double.NegativeInfinity;
                calcData["MaxInactivePow"].Value = Double.NegativeInfinity;
                calcData["MaxactivePow"].Value = Double.NegativeInfinity;

                // reinit data body Scpi command, but availaible
                ArraySegmentEx<float> macIndexTrace = (ArraySegmentEx<float>)(calcData["MacIndexTrace"].Value);
                ArraySegmentEx<float> preambleLengthTrace = (ArraySegmentEx<float>)(calcData["PreambleLengthTrace"].Value);
                ArraySegmentEx<float> modFormatResultList = (ArraySegmentEx<float>)(calcData["ModFormatResultList"].Value);

                // Only the first slot's preamble and MAC values are reported, so the traces must
                // hold at least one entry.
                calcData["PreambleLength"].Value = (int)preambleLengthTrace[0];//so far we should get first one, just let composite tell UI.
                calcData["MacIndex"].Value = (int)macIndexTrace[0];
                calcData["NofActiveChannel"].Value = 0;
                calcData["DataModScheme"].Value = (int)modFormatResultList[0];

                return;
            }

            // Generate Hadamard data with measure parameters
            GenHadamardData(
                measType, codeOrder, combinedIq, baseCodeLevel, maxCodeLevel, minCodeLevel, numActiveChannels,
                activeChannelsList, cdpData, cdeData, cdeDenominatorV, calcData, 0.0f, totalCodePower);

            // for relative measurements, restore unnormalizedCDPV from the captured data
            if ((measType == MeasResultsType.RelativeLinear) || (measType == MeasResultsType.RelativeLog))
            {
                for (int i = 0; i < unnormalizedCDPV.Length; ++i)
                {
                    unnormalizedCDPV[i] = (float)cdpData[i];
                }
            }

            // Get metrics into scpi result format
            GetCodeDomainMetrics(
                measType, baseCodeLevel, maxCodeLevel, minCodeLevel, numActiveChannels,
                activeChannelsList, unnormalizedCDPV, calcData, 0f, combinedIq);
        }

        /// <summary>
        /// Generate Hadamard data (virtual signal) from the code domain data
        /// </summary>
        /// <param name="measType">EVDO measurement type</param>
        /// <param name="codeOrder">The CodeOrder:  ranked or bit reversed</param>
        /// <param name="iqCombined">Whether or not the I & Q data are to be combined</param>
        /// <param name="baseCodeLevel"> The code level of the base channel</param>
        /// <param name="maxCodeLevel">The maximum code level to use for displaying results</param>
        /// <param name="minCodeLevel">The minimum code level to use for displaying results</param>
        /// <param name="numActiveChannels">The number of active channels being displayed</param> 
        /// <param name="activeChannelsList">The array, containing the information about the currently active channels</param>
        /// <param name="cdpVectorData">Unnormalized Code Domain Power; array sized to accomodate the maximum number of codes at the maximum code level</param>
        /// <param name="cdeVectorData">Unnormalized Code Domain Error; array sized to accomodate the maximum number of codes at the maximum code level</param>
        /// <param name="cdeDenominatorV">Normalization values for code domain error (FOR RELATIVE MEASUREMENTS ONLY)</param>
        /// <param name="calcData">Pointer to an IVariables object that has been populated with the required inputs by the Observer.</param>
        /// <param name="dbOffset">Offset from wide-band linear avg power to narrow-band log avg power measurement units</param>
        /// <param name="totalPower">Total signal power (used for converting to relative measurements)</param>
        public static void GenHadamardData(
            MeasResultsType measType, CodeOrder codeOrder, bool iqCombined,  int baseCodeLevel, int maxCodeLevel, int minCodeLevel, 
            int numActiveChannels, ArraySegmentEx<float> activeChannelsList, double[] cdpVectorData, double[] cdeVectorData, 
            ArraySegmentEx<float> cdeDenominatorV, IVariables calcData, double dbOffset, double totalPower)
        {
            System.Diagnostics.Trace.WriteLineIf(Diagnostics.TraceSwitch.TraceInfo, "GenOvsfDataCompositeOn", "ProcDownlink");

            int maxSymbolLevel = maxCodeLevel;
            int maxSymbolrate = (int) System.Math.Pow(2, maxSymbolLevel);
            double iSymbolRate = EVDOMacUitilities.SpreadingCodeLevelToSymbolRate(maxSymbolLevel);
            double qSymbolRate = iSymbolRate;
            double iqSymbolRate = iSymbolRate;

            int symbolWidth = EVDOMacUitilities.GetSymbolWidth(baseCodeLevel, maxSymbolLevel);
            int measOffsetInList = 2 * EVDOMacUitilities.GetLevelOffset(minCodeLevel, maxCodeLevel);

            // Temporarily store the incoming pointers because creating a new array will free these up.
            double[] codeDomainIQPowerVr =
                (double[])(calcData["CodeDomainIQPowerVr"].Value);
            double[] codeDomainErrorVr =
                (double[])(calcData["CodeDomainErrorVr"].Value);
            double[] symbolRateVr =
                (double[])(calcData["SymbolRateVr"].Value);
            double[] symbolWidthVr =
                (double[])(calcData["SymbolWidthVr"].Value);
            double[] activeStateData =
                (double[])(calcData["ActiveStateData"].Value);

            // Allocate and re-initialize all returned arrays
            if (!iqCombined)
            {
                Utilities.AllocateArray(ref codeDomainIQPowerVr, maxSymbolrate * 2);
                Utilities.AllocateArray(ref codeDomainErrorVr, maxSymbolrate * 2);
                Utilities.AllocateArray(ref symbolRateVr, maxSymbolrate * 2);
                Utilities.AllocateArray(ref symbolWidthVr, maxSymbolrate * 2);
                Utilities.AllocateArray(ref activeStateData, maxSymbolrate * 2);
            }
            else
            {
                Utilities.AllocateArray(ref codeDomainIQPowerVr, maxSymbolrate);
                Utilities.AllocateArray(ref codeDomainErrorVr, maxSymbolrate);
                Utilities.AllocateArray(ref symbolRateVr, maxSymbolrate);
                Utilities.AllocateArray(ref symbolWidthVr, maxSymbolrate);
                Utilities.AllocateArray(ref activeStateData, maxSymbolrate);
            }

            // First generate the base layer
            for (int i = 0; i < maxSymbolrate; ++i)
            {
                double iVolt = 0;
                double qVolt = 0;
                double iqVolt = 0;
                double iCde = 0;
                double qCde = 0;
                double iqCde = 0;

                if (cdpVectorData.Length != 0)
                {
                    if (measType == MeasResultsType.AbsoluteLinear)
                    {
                        iVolt = Utilities.TranslateVoltSqrToDb(
                            cdpVectorData[measOffsetInList + (2 * i)],
                            false,
                            dbOffset);
                        // The dB value is converted back to linear, so the dbOffset is applied in
                        // the linear outputs as well.
                        iVolt = System.Math.Pow(10, iVolt / 10);

                        qVolt = Utilities.TranslateVoltSqrToDb(
                            cdpVectorData[measOffsetInList + (2 * i) + 1],
                            false,
                            dbOffset);
                        qVolt = System.Math.Pow(10, qVolt / 10);

                        iqVolt = Utilities.TranslateVoltSqrToDb(
                            cdpVectorData[measOffsetInList + (2 * i)] + cdpVectorData[measOffsetInList + (2 * i) + 1],
                            false,
                            dbOffset);
                        iqVolt = System.Math.Pow(10, iqVolt / 10);
                    }
                    else if (measType == MeasResultsType.AbsoluteLog)
                    {
                        iVolt = Utilities.TranslateVoltSqrToDb(
                            cdpVectorData[measOffsetInList + (2 * i)],
                            false,
                            dbOffset);

                        qVolt = Utilities.TranslateVoltSqrToDb(
                            cdpVectorData[measOffsetInList + (2 * i) + 1],
                            false,
                            dbOffset);

                        iqVolt = Utilities.TranslateVoltSqrToDb(
                            cdpVectorData[measOffsetInList + (2 * i)] + cdpVectorData[measOffsetInList + (2 * i) + 1],
                            false,
                            dbOffset);
                    }
                    else if (measType == MeasResultsType.RelativeLinear)
                    {
                        // Relative linear values are fractions of the total code power summed by
                        // the caller.
                        iVolt = cdpVectorData[measOffsetInList + (2 * i)] / totalPower;
                        qVolt = cdpVectorData[measOffsetInList + (2 * i) + 1] / totalPower;
                        iqVolt = iVolt + qVolt;
                    }
                    else if (measType == MeasResultsType.RelativeLog)
                    {
                        iVolt = Utilities.TranslateVoltSqrToDb(cdpVectorData[measOffsetInList + (2 * i)], false, dbOffset) - Utilities.TranslateVoltSqrToDb(totalPower, false, dbOffset);
                        qVolt = Utilities.TranslateVoltSqrToDb(cdpVectorData[measOffsetInList + (2 * i) + 1], false, dbOffset) - Utilities.TranslateVoltSqrToDb(totalPower, false, dbOffset);
                        iqVolt = Utilities.TranslateVoltSqrToDb(cdpVectorData[measOffsetInList + (2 * i)] + cdpVectorData[measOffsetInList + (2 * i) + 1], false, dbOffset) - Utilities.TranslateVoltSqrToDb(totalPower, false, dbOffset);
                    }
                }
                else
                {
                    iVolt = Single.NegativeInfinity;
                    qVolt = Single.NegativeInfinity;
                    iqVolt = Single.NegativeInfinity;
                }

                if (numActiveChannels != 0)
                {
                    if (cdeVectorData.Length != 0)
                    {
                        if (measType == MeasResultsType.AbsoluteLinear)
                        {
                            iCde = Utilities.TranslateVoltSqrToDb(
                                cdeVectorData[measOffsetInList + (2 * i)],
                                false,
                                dbOffset);
                            iCde = System.Math.Pow(10, iCde / 10);

                            qCde = Utilities.TranslateVoltSqrToDb(
                                cdeVectorData[measOffsetInList + (2 * i) + 1],
                                false,
                                dbOffset);
                            qCde = System.Math.Pow(10, qCde / 10);

                            iqCde = Utilities.TranslateVoltSqrToDb(
                                cdeVectorData[measOffsetInList + (2 * i)] + cdeVectorData[measOffsetInList + (2 * i) + 1],
                                false,
                                dbOffset);
                            iqCde = System.Math.Pow(10, iqCde / 10);
                        }
                        else if (measType == MeasResultsType.RelativeLinear)
                        {
                            // The CDE normalization value is chosen by the difference between the
                            // highest and lowest code level in use.
                            float denominator = cdeDenominatorV[maxCodeLevel - minCodeLevel];

                            iCde = cdeVectorData[measOffsetInList + (2 * i)] / denominator;
                            qCde = cdeVectorData[measOffsetInList + (2 * i) + 1] / denominator;
                            iqCde = iCde + qCde;
                        }
                        else if (measType == MeasResultsType.AbsoluteLog)
                        {
                            iCde = Utilities.TranslateVoltSqrToDb(
                                cdeVectorData[measOffsetInList + (2 * i)],
                                false,
                                dbOffset);

                            qCde = Utilities.TranslateVoltSqrToDb(
                                cdeVectorData[measOffsetInList + (2 * i) + 1],
                                false,
                                dbOffset);

                            iqCde = Utilities.TranslateVoltSqrToDb(
                                cdeVectorData[measOffsetInList + (2 * i)] + cdeVectorData[measOffsetInList + (2 * i) + 1],
                                false,
                                dbOffset);
                        }
                        else if (measType == MeasResultsType.RelativeLog)
                        {
                            float denominator = cdeDenominatorV[maxCodeLevel - minCodeLevel];

                            iCde = Utilities.TranslateVoltSqrToDb(cdeVectorData[measOffsetInList + (2 * i)], false, dbOffset) - Utilities.TranslateVoltSqrToDb(denominator, false, dbOffset);
                            qCde = Utilities.TranslateVoltSqrToDb(cdeVectorData[measOffsetInList + (2 * i) + 1], false, dbOffset) - Utilities.TranslateVoltSqrToDb(denominator, false, dbOffset);
                            iqCde = Utilities.TranslateVoltSqrToDb(cdeVectorData[measOffsetInList + (2 * i)] + cdeVectorData[measOffsetInList + (2 * i) + 1], false, dbOffset) - Utilities.TranslateVoltSqrToDb(denominator, false, dbOffset);
                        }
                    }
                }
                else
                {
                    iCde = Single.NegativeInfinity;
                    qCde = Single.NegativeInfinity;
                    iqCde = Single.NegativeInfinity;
                }

                double cdpReserved = 0;

                if (!iqCombined)
                {
                    codeDomainIQPowerVr[2 * i] = iVolt;
                    codeDomainIQPowerVr[2 * i + 1] = qVolt;

                    codeDomainErrorVr[2 * i] = iCde;
                    codeDomainErrorVr[2 * i + 1] = qCde;

                    symbolRateVr[2 * i] = iSymbolRate;
                    symbolRateVr[2 * i + 1] = qSymbolRate;

                    activeStateData[2 * i] = cdpReserved;
                    activeStateData[2 * i + 1] = cdpReserved;

                    symbolWidthVr[2 * i] = symbolWidth;
                    symbolWidthVr[2 * i + 1] = symbolWidth;
                }
                else
                {
                    codeDomainIQPowerVr[i] = iqVolt;
                    codeDomainErrorVr[i] = iqCde;

                    symbolRateVr[i] = iqSymbolRate;
                    activeStateData[i] = cdpReserved;

                    symbolWidthVr[i] = symbolWidth;
                }

            }



            // Now overlay the active channels
            for (int i = 0; i < numActiveChannels; ++i)
            {
                int code = (int)activeChannelsList[i * 3];
                int codeIndex = (int)activeChannelsList[i * 3 + 1];
                int phase = (int)activeChannelsList[i * 3 + 2];

                double iChannelSymbolRate = EVDOMacUitilities.SpreadingCodeLevelToSymbolRate(code);
                double qChannelSymbolRate = EVDOMacUitilities.SpreadingCodeLevelToSymbolRate(code);
                double iqChannelSymbolRate = EVDOMacUitilities.SpreadingCodeLevelToSymbolRate(code);

                int symbolWidthP = EVDOMacUitilities.GetSymbolWidth(baseCodeLevel, code);

                const double c_activeFlag = 1;

                double iActiveFlag = 0;
                double qActiveFlag = 0;
                double iqActiveFlag = 0;

                // A channel at a lower spreading level covers several base codes. Every covered
                // slot gets marked with the channel's symbol rate, width and active flag.
                int numAllocatedCodes = symbolWidthP / symbolWidth; // the symbol width is in the base code level of the base channel

                if (phase == (int)Phase.I)
                {
                    iActiveFlag = c_activeFlag;
                    iqActiveFlag = c_activeFlag;
                }
                else if (phase == (int)Phase.Q)
                {
                    qActiveFlag = c_activeFlag;
                    iqActiveFlag = c_activeFlag;
                }
                else if (phase == (int)Phase.IQ)
                {
                    iqActiveFlag = c_activeFlag;
                    qActiveFlag = c_activeFlag;
                    iActiveFlag = c_activeFlag;
                }

                // Fill in the top layer symbol rates
                for (int j = 0; j < numAllocatedCodes; ++j)
                {
                    // Covered codes repeat every `code` positions, starting at codeIndex.
                    int codingIndex = j * code + codeIndex;

                    if (!iqCombined)
                    {
                        if (phase == (int)Phase.I)
                        {
                            symbolRateVr[2 * codingIndex] = iChannelSymbolRate;
                            activeStateData[2 * codingIndex] = iActiveFlag;
                            symbolWidthVr[2 * codingIndex] = symbolWidthP;
                        }
                        else if (phase == (int)Phase.Q)
                        {
                            symbolRateVr[(2 * codingIndex) + 1] = qChannelSymbolRate;
                            activeStateData[(2 * codingIndex) + 1] = qActiveFlag;
                            symbolWidthVr[(2 * codingIndex) + 1] = symbolWidthP;
                        }
                        else if (phase == (int)Phase.IQ)
                        {
                            symbolRateVr[2 * codingIndex] = iChannelSymbolRate;
                            activeStateData[2 * codingIndex] = iActiveFlag;
                            symbolWidthVr[2 * codingIndex] = symbolWidthP;

                            symbolRateVr[(2 * codingIndex) + 1] = qChannelSymbolRate;
                            activeStateData[(2 * codingIndex) + 1] = qActiveFlag;
                            symbolWidthVr[(2 * codingIndex) + 1] = symbolWidthP;
                        }
                    }
                    else
                    {
                        symbolRateVr[codingIndex] = iqChannelSymbolRate;
                        activeStateData[codingIndex] = iqActiveFlag;
                        symbolWidthVr[codingIndex] = symbolWidthP;
                    }

                }
            }

            // Every output array is reordered the same way, so entries for the same code stay
            // aligned.
            if (codeOrder == CodeOrder.BitReverse)
            {
                codeDomainIQPowerVr =
                    EVDOMacUitilities.BitReversedouble(codeDomainIQPowerVr, 1, iqCombined);
                codeDomainErrorVr =
                    EVDOMacUitilities.BitReversedouble(codeDomainErrorVr, 1, iqCombined);
                activeStateData = EVDOMacUitilities.BitReversedouble(
                     activeStateData, 1, iqCombined);
                symbolWidthVr =
                    EVDOMacUitilities.BitReversedouble(symbolWidthVr, 1, iqCombined);
                symbolRateVr = EVDOMacUitilities.BitReversedouble(
                    symbolRateVr, 1, iqCombined);

            }

            calcData["CodeDomainIQPowerVr"].Value = codeDomainIQPowerVr;
            calcData["CodeDomainErrorVr"].Value = codeDomainErrorVr;
            calcData["SymbolRateVr"].Value = symbolRateVr;
            calcData["SymbolWidthVr"].Value = symbolWidthVr;
            calcData["ActiveStateData"].Value = activeStateData;
        }

        /// <summary>
        ///		Generate code domain power measurement metrics from Hadamard data.
        /// </summary>
        /// <param name="measType">EVDO measurement type</param>
        /// <param name="baseCodeLevel">Base code layer being used</param>
        /// <param name="maxCodeLevel">Maximum code layer being used</param>
        /// <param name="minCodeLevel">Minimum code layer active</param>
        /// <param name="numActiveChannels">Number of active channels</param>
        /// <param name="activeChannelsList">List of active channels (code, code index, and phase state)</param>
        /// <param name="cdpVectorData">Code-Domain data</param>
        /// <param name="calcData">Pointer to an IVariables object that has been populated with the required inputs by the Observer.</param>
        /// <param name="dbOffset">Number of dB required to convert the mean wide-band power to narrow-band sync log mean</param>
        /// <param name="isCombined">Whether the I & Q are combined or not</param>
        public static void GetCodeDomainMetrics(MeasResultsType measType, int baseCodeLevel, int maxCodeLevel,
           int minCodeLevel, int numActiveChannels, ArraySegmentEx<float> activeChannelsList, ArraySegmentEx<float> cdpVectorData,
           IVariables calcData, double dbOffset, bool isCombined)
        {
            System.Diagnostics.Trace.WriteLineIf(Diagnostics.TraceSwitch.TraceInfo, "GenCodeDomainMetrics", "ProcDownlink");

            // The same condition is tested twice. The body runs only when maxCodeLevel is 0.
            if ((maxCodeLevel == 0) && (maxCodeLevel == 0)) // this will occur on Preamble slots, we need to clear off previous data
            {
                calcData["TotalPower"].Value = Double.NegativeInfinity;
                calcData["TotalActivePow"].Value = Double.NegativeInfinity;
                calcData["IAvgActivePow"].Value = Double.NegativeInfinity;
                calcData["QAvgActivePow"].Value = Double.NegativeInfinity;
                calcData["AvgactivePow"].Value = Double.NegativeInfinity;
                calcData["IMaxInActivePow"].Value = Double.NegativeInfinity;
                calcData["QMaxInActivePow"].Value = Double.NegativeInfinity;
                calcData["AvgInactivePow"].Value = Double.NegativeInfinity;
                calcData["MaxInactivePow"].Value = Double.NegativeInfinity;
                calcData["MaxactivePow"].Value = Double.NegativeInfinity;
                calcData["IMaxActivePow"].Value = Double.NegativeInfinity;
                calcData["IMinActivePow"].Value = Double.NegativeInfinity;
                calcData["QMaxActivePow"].Value = Double.NegativeInfinity;
                calcData["QMinActivePow"].Value = Double.NegativeInfinity;
                calcData["MinActivePow"].Value = Double.PositiveInfinity;

                // reinit data body Scpi command, but availaible
                ArraySegmentEx<float> macIndexTraceCleared = (ArraySegmentEx<float>)(calcData["MacIndexTrace"].Value);
                ArraySegmentEx<float> preambleLengthTraceCleared = (ArraySegmentEx<float>)(calcData["PreambleLengthTrace"].Value);
                ArraySegmentEx<float> modFormatResultListCleared = (ArraySegmentEx<float>)(calcData["ModFormatResultList"].Value);

                calcData["PreambleLength"].Value = (int)preambleLengthTraceCleared[0];//so far we should get first one, just let composite tell UI.
                calcData["MacIndex"].Value = (int)macIndexTraceCleared[0];
                calcData["NofActiveChannel"].Value = 0;
                calcData["DataModScheme"].Value = (int)modFormatResultListCleared[0];

                return;
            }

            double totalPower = 0;
            double powerDb;
            double powerLinear;
            int nIndex;
            int numAllocatedCodes;

            // Calculate total power
            int maxSymbolLevel = maxCodeLevel;
            numAllocatedCodes = (int)System.Math.Pow(2, maxSymbolLevel);
            int measOffsetInList = 2 * EVDOMacUitilities.GetLevelOffset(minCodeLevel, maxCodeLevel);

            for (nIndex = 0; nIndex < numAllocatedCodes * 2; nIndex++)
            {
                totalPower = totalPower + cdpVectorData[measOffsetInList + nIndex];
            }

            if ((measType == MeasResultsType.AbsoluteLinear) || (measType == MeasResultsType.RelativeLinear))
            {
                powerDb = Utilities.TranslateVoltSqrToDb(totalPower, false, dbOffset);
                powerLinear = Math.Pow(10, powerDb / 10);
                calcData["TotalPower"].Value = powerLinear;
            }
            else if ((measType == MeasResultsType.AbsoluteLog) ||
                (measType == MeasResultsType.RelativeLog))
            {
                calcData["TotalPower"].Value = Utilities.TranslateVoltSqrToDb(totalPower, false, dbOffset);
            }

            // Generate active channel data.			
            double totalCodeActive = Double.NegativeInfinity;

            // TotalActivePow is rewritten on every pass with the running sum, so only the value
            // after the last channel stays.
            if (numActiveChannels > 0) // this will get set to zero for Preamble slots
            {
                totalCodeActive = 0;
                for (int i = 0; i < numActiveChannels; i++)
                {
                    int code = (int)activeChannelsList[3 * i];
                    int codeIndex = (int)activeChannelsList[3 * i + 1];
                    int phase = (int)activeChannelsList[3 * i + 2];

                    measOffsetInList = 2 * EVDOMacUitilities.GetLevelOffset(minCodeLevel, maxCodeLevel);

                    if (phase == (int)Phase.I)
                    {
                        totalCodeActive += cdpVectorData[measOffsetInList + (codeIndex * 2)];
                    }
                    if (phase == (int)Phase.Q)
                    {
                        totalCodeActive += cdpVectorData[measOffsetInList + (codeIndex * 2) + 1];
                    }
                    if (phase == (int)Phase.IQ)
                    {
                        totalCodeActive = totalCodeActive + cdpVectorData[measOffsetInList + (codeIndex * 2)];
                        totalCodeActive = totalCodeActive + cdpVectorData[measOffsetInList + (codeIndex * 2) + 1];
                    }

                    if (measType == MeasResultsType.AbsoluteLinear)
                    {
                        powerDb = Utilities.TranslateVoltSqrToDb(
                            totalCodeActive,
                            false,
                            dbOffset);
                        powerLinear = Math.Pow(10, powerDb / 10);
                        calcData["TotalActivePow"].Value = powerLinear;
                    }
                    else if (measType == MeasResultsType.AbsoluteLog)
                    {
                        calcData["TotalActivePow"].Value =
                            Utilities.TranslateVoltSqrToDb(
                            totalCodeActive,
                            false,
                            dbOffset);
                    }
                    else if (measType == MeasResultsType.RelativeLinear)
                    {
                        calcData["TotalActivePow"].Value =
                            totalCodeActive / totalPower;
                    }
                    else if (measType == MeasResultsType.RelativeLog)
                    {
                        calcData["TotalActivePow"].Value =
                            Utilities.TranslateVoltSqrToDb(
                            totalCodeActive,
                            false,
                            dbOffset)
                            - Utilities.TranslateVoltSqrToDb(
                            totalPower,
                            false,
                            dbOffset);
                    }
                }
            }
            else
            {
                // there are no active channels, so set this to -infinity
                calcData["TotalActivePow"].Value = totalCodeActive;  // this is -infinity
            }

            ArraySegmentEx<float> macIndexTrace = (ArraySegmentEx<float>)(calcData["MacIndexTrace"].Value);
            ArraySegmentEx<float> preambleLengthTrace = (ArraySegmentEx<float>)(calcData["PreambleLengthTrace"].Value);
            ArraySegmentEx<float> modFormatResultList = (ArraySegmentEx<float>)(calcData["ModFormatResultList"].Value);

            calcData["PreambleLength"].Value = (int)preambleLengthTrace[0];//so far we should get first one, just let composite tell UI.
            calcData["MacIndex"].Value = (int)macIndexTrace[0];
            calcData["NofActiveChannel"].Value = numActiveChannels;
            calcData["DataModScheme"].Value = (int)modFormatResultList[0];

            // Calculate IQ code metrics
            double iCdPower = 0;
            double qCdPower = 0;
            int iNumAlloc = 0;
            int qNumAlloc = 0;
            bool[] isCodeUnigueI = new bool[numActiveChannels];
            bool[] isCodeUnigueQ = new bool[numActiveChannels];

            for (int i = 0; i < numActiveChannels; i++)
            {
                int code = (int)activeChannelsList[3 * i];
                int codeIndex = (int)activeChannelsList[3 * i + 1];
                int phase = (int)activeChannelsList[3 * i + 2];

                measOffsetInList = 2 * EVDOMacUitilities.GetLevelOffset(minCodeLevel, maxCodeLevel);

                if (phase == (int)Phase.I || phase == (int)Phase.IQ)
                {
                    iCdPower += cdpVectorData[measOffsetInList + (codeIndex * 2)];
                    iNumAlloc++;
                    isCodeUnigueI[i] = true;
                    for (int j = 0; j < numActiveChannels; j++)
                    {
                        if (code == (int)activeChannelsList[3 * j] &&
                            codeIndex == (int)activeChannelsList[3 * j + 1])
                        {
                            if ((int)activeChannelsList[3 * j + 2] == (int)Phase.Q ||
                                (int)activeChannelsList[3 * j + 2] == (int)Phase.IQ)
                            {
                                isCodeUnigueQ[i] = true;
                            }
                        }

                    }
                }
                if (phase == (int)Phase.Q || phase == (int)Phase.IQ)
                {
                    qCdPower += cdpVectorData[measOffsetInList + (codeIndex * 2 + 1)];
                    qNumAlloc++;
                }
            }

            int numActiveChannelsActiveInact = iNumAlloc + qNumAlloc;
            for (int i = 0; i < numActiveChannels; i++)
            {
                if (isCodeUnigueI[i] && isCodeUnigueQ[i])
                {
                    numActiveChannelsActiveInact--;
                }
            }

            if ((measType == MeasResultsType.AbsoluteLinear))
            {
                if (iNumAlloc == 0)
                {
                    calcData["IAvgActivePow"].Value = Double.NegativeInfinity;
                }
                else
                {
                    powerDb = Utilities.TranslateVoltSqrToDb(iCdPower / iNumAlloc, false, dbOffset);
                    powerLinear = System.Math.Pow(10, powerDb / 10);
                    calcData["IAvgActivePow"].Value = powerLinear;
                }
                if (qNumAlloc == 0)
                {
                    calcData["QAvgActivePow"].Value = Double.NegativeInfinity;
                }
                else
                {
                    powerDb = Utilities.TranslateVoltSqrToDb(qCdPower / qNumAlloc, false, dbOffset);
                    powerLinear = System.Math.Pow(10, powerDb / 10);
                    calcData["QAvgActivePow"].Value = powerLinear;
                }
                if (numActiveChannelsActiveInact == 0)
                {
                    calcData["AvgactivePow"].Value = Double.NegativeInfinity;
                }
                else
                {
                    powerDb = Utilities.TranslateVoltSqrToDb(
                        totalCodeActive / numActiveChannelsActiveInact, false, dbOffset);
                    powerLinear = Math.Pow(10, powerDb / 10);
                    calcData["AvgactivePow"].Value = powerLinear;
                }
            }
            else if ((measType == MeasResultsType.AbsoluteLog))
            {
                if (iNumAlloc == 0)
                {
                    calcData["IAvgActivePow"].Value = Double.NegativeInfinity;
                }
                else
                {
                    calcData["IAvgActivePow"].Value =
                        Utilities.TranslateVoltSqrToDb(
                        iCdPower / iNumAlloc,
                        false,
                        dbOffset);
                }
                if (qNumAlloc == 0)
                {
                    calcData["QAvgActivePow"].Value = Double.NegativeInfinity;
                }
                else
                {
                    calcData["QAvgActivePow"].Value =
                        Utilities.TranslateVoltSqrToDb(
                        qCdPower / qNumAlloc,
                        false,
                        dbOffset);
                }
                if (numActiveChannelsActiveInact == 0)
                {
                    calcData["AvgactivePow"].Value = Double.NegativeInfinity;
                }
                else
                {
                    calcData["AvgactivePow"].Value =
                        Utilities.TranslateVoltSqrToDb(
                        totalCodeActive / numActiveChannelsActiveInact,
                        false,
                        dbOffset);
                }
            }
            else if (measType == MeasResultsType.RelativeLinear)
            {
                if (iNumAlloc == 0)
                {
                    calcData["IAvgActivePow"].Value = Double.NegativeInfinity;
                }
                else
                {
                    calcData["IAvgActivePow"].Value = iCdPower / iNumAlloc / totalPower;
                }
                if (qNumAlloc == 0)
                {
                    calcData["QAvgActivePow"].Value = Double.NegativeInfinity;
                }
                else
                {
                    calcData["QAvgActivePow"].Value = qCdPower / qNumAlloc / totalPower;
                }
                if (numActiveChannelsActiveInact == 0)
                {
                    calcData["AvgactivePow"].Value = Double.NegativeInfinity;
                }
                else
                {
                    calcData["AvgactivePow"].Value = totalCodeActive / numActiveChannelsActiveInact / totalPower;
                }
            }
            else if ((measType == MeasResultsType.RelativeLog))
            {
                if (iNumAlloc == 0)
                {
                    calcData["IAvgActivePow"].Value = Double.NegativeInfinity;
                }
                else
                {
                    calcData["IAvgActivePow"].Value
                        = Utilities.TranslateVoltSqrToDb(
                        iCdPower / iNumAlloc, false, dbOffset)
                        - Utilities.TranslateVoltSqrToDb(totalPower, false, dbOffset);
                }
                if (qNumAlloc == 0)
                {
                    calcData["QAvgActivePow"].Value = Double.NegativeInfinity;
                }
                else
                {
                    calcData["QAvgActivePow"].Value = Utilities.TranslateVoltSqrToDb(qCdPower / qNumAlloc, false, dbOffset)
                        - Utilities.TranslateVoltSqrToDb(totalPower, false, dbOffset);
                }
                if (numActiveChannelsActiveInact == 0)
                {
                    calcData["AvgactivePow"].Value = Double.NegativeInfinity;
                }
                else
                {
                    calcData["AvgactivePow"].Value = Utilities.TranslateVoltSqrToDb(
                        totalCodeActive / numActiveChannelsActiveInact, false, dbOffset)
                        - Utilities.TranslateVoltSqrToDb(totalPower, false, dbOffset);
                }
            }

            // Calculate Idle metrics
            double[] activeStateData =
                (double[])(calcData["ActiveStateData"].Value);
            double[] cdpVectorV =
                (double[])(calcData["CodeDomainIQPowerVr"].Value);

            int numAllocCodesInact = 0;

            if (!isCombined)
            {
                double qMaxInActivePow = Double.NegativeInfinity;
                double iMaxInActivePow = Double.NegativeInfinity;
                double qMaxActivePow = Double.NegativeInfinity;
                double iMaxActivePow = Double.NegativeInfinity;
                double qMinActivePow = Double.PositiveInfinity;
                double iMinActivePow = Double.PositiveInfinity;

                for (int general = 0; general < numAllocatedCodes; general++)
                {

                    // An active-state value of 0 means inactive, as written by GenHadamardData.
                    // The min and max values are found in the reported CDP units, before any dB
                    // conversion.
                    if (activeStateData[2 * general] == 0)
                    {
                        if (cdpVectorV[2 * general] > iMaxInActivePow)
                        {
                            iMaxInActivePow = cdpVectorV[2 * general];
                        }
                    }
                    else
                    {
                        if (cdpVectorV[2 * general] > iMaxActivePow)
                        {
                            iMaxActivePow = cdpVectorV[2 * general];
                        }
                        if (cdpVectorV[2 * general] < iMinActivePow)
                        {
                            iMinActivePow = cdpVectorV[2 * general];
                        }
                    }

                    if (activeStateData[2 * general + 1] == 0)
                    {
                        if (cdpVectorV[2 * general + 1] > qMaxInActivePow)
                        {
                            qMaxInActivePow = cdpVectorV[2 * general + 1];
                        }
                    }
                    else
                    {
                        if (cdpVectorV[2 * general + 1] > qMaxActivePow)
                        {
                            qMaxActivePow = cdpVectorV[2 * general + 1];
                        }
                        if (cdpVectorV[2 * general + 1] < qMinActivePow)
                        {
                            qMinActivePow = cdpVectorV[2 * general + 1];
                        }
                    }

                } // end for general

                calcData["IMaxInActivePow"].Value = iMaxInActivePow;
                calcData["QMaxInActivePow"].Value = qMaxInActivePow;
                calcData["IMaxActivePow"].Value = iMaxActivePow;
                calcData["QMaxActivePow"].Value = qMaxActivePow;
                calcData["IMinActivePow"].Value = iMinActivePow;
                calcData["QMinActivePow"].Value = qMinActivePow;
            }
            else
            {

                double maxInactivePow = Double.NegativeInfinity;
                double maxactivePow = Double.NegativeInfinity;
                double minActivePow = Double.PositiveInfinity;

                for (int general = 0; general < numAllocatedCodes; general++)
                {

                    if (activeStateData[general] == 0)
                    {
                        if (cdpVectorV[general] > maxInactivePow)
                        {
                            maxInactivePow = cdpVectorV[general];
                        }
                        // The average inactive power spreads the non-active share of total power
                        // evenly over the inactive codes. Example: total 10 with active 8 over 4
                        // inactive codes gives 0.5 each.
                        numAllocCodesInact += 1;
                    }

                    if (activeStateData[general] == 1)
                    {
                        if (cdpVectorV[general] > maxactivePow)
                        {
                            maxactivePow = cdpVectorV[general];
                        }
                        if (cdpVectorV[general] < minActivePow)
                        {
                            minActivePow = cdpVectorV[general];
                        }
                    }

                } // end for general

                calcData["MaxInactivePow"].Value = maxInactivePow;
                calcData["MaxactivePow"].Value = maxactivePow;

                calcData["MinActivePow"].Value = minActivePow;

                if ((measType == MeasResultsType.AbsoluteLinear))
                {
                    if (numAllocCodesInact == 0)
                    {
                        calcData["AvgInactivePow"].Value = Double.NegativeInfinity;
                    }
                    else
                    {
                        powerDb = Utilities.TranslateVoltSqrToDb(
                            (totalPower - totalCodeActive) / numAllocCodesInact, false, dbOffset);
                        powerLinear = Math.Pow(10, powerDb / 10);
                        calcData["AvgInactivePow"].Value = powerLinear;
                    }
                }
                else if ((measType == MeasResultsType.AbsoluteLog))
                {
                    if (numAllocCodesInact == 0)
                    {
                        calcData["AvgInactivePow"].Value = Double.NegativeInfinity;
                    }
                    else
                    {
                        calcData["AvgInactivePow"].Value =
                            Utilities.TranslateVoltSqrToDb(
                            (totalPower - totalCodeActive) / numAllocCodesInact,
                            false,
                            dbOffset);
                    }
                }
                else if ((measType == MeasResultsType.RelativeLinear))
                {
                    if (numAllocCodesInact == 0)
                    {
                        calcData["AvgInactivePow"].Value = Double.NegativeInfinity;
                    }
                    else
                    {
                        calcData["AvgInactivePow"].Value =
                            (totalPower - totalCodeActive) / numAllocCodesInact / totalPower;
                    }
                }
                else if ((measType == MeasResultsType.RelativeLog))
                {
                    if (numAllocCodesInact == 0)
                    {
                        calcData["AvgInactivePow"].Value = Double.NegativeInfinity;
                    }
                    else
                    {
                        calcData["AvgInactivePow"].Value =
                            Utilities.TranslateVoltSqrToDb(
                            (totalPower - totalCodeActive) / numAllocCodesInact,
                            false,
                            dbOffset)
                            - Utilities.TranslateVoltSqrToDb(
                            totalPower,
                            false,
                            dbOffset);
                    }
                }
            }
        }

        /// <summary>
        /// Calculate Mac Index. refer to memo 01-21
        /// applicable for both lndoor and soft
        /// </summary>
        /// <param name="subType">EVDO subtype of the received burst</param>
        /// <param name="codeIndex">some times we need this to identify phase_state</param>
        /// <param name="phaseIsI">mac channel phase</param>
        /// <param name="macPos">mac position in a slot</param>
        private static int CalcMacIndex(int subType, int codeIndex, bool phaseIsI, int macPos)
        {
            int macIndexSubtype = -1;

            // change and find according to different subtype
            if (subType < 2)
            {
                if (codeIndex < 32)
                {
                    if (phaseIsI)
                    {
                        macIndexSubtype = codeIndex * 2;
                    }
                    else
                    {
                        macIndexSubtype = -1;
                    }
                }
                else
                {
                    if (phaseIsI)
                    {
                        macIndexSubtype = -1;
                    }
                    else
                    {
                        macIndexSubtype = codeIndex * 2 - 64 + 1;
                    }
                }
            }
            else if (subType == 2)
            {
                if (codeIndex < 32)
                {
                    macIndexSubtype = codeIndex * 2;
                }
                else if (codeIndex < 64)
                {
                    macIndexSubtype = codeIndex * 2 - 64 + 1;
                }
                else if (codeIndex < 96)
                {
                    macIndexSubtype = codeIndex * 2 - 64;
                }
                else
                {
                    macIndexSubtype = codeIndex * 2 - 128 + 1;
                }

            }
            else// subType == 3
            {
                if (macPos == 0)
                {
                    if (codeIndex < 32)
                    {
                        macIndexSubtype = codeIndex * 2;
                    }
                    else if (codeIndex < 64)
                    {
                        macIndexSubtype = codeIndex * 2 - 64 + 1;
                    }
                    else if (codeIndex < 96)
                    {
                        macIndexSubtype = codeIndex * 2 - 64;
                    }
                    else if (codeIndex < 128)
                    {
                        macIndexSubtype = codeIndex * 2 - 128 + 1;
                    }
                }
                else if (macPos == 1)
                {
                    if (codeIndex < 32)
                    {
                        // For MacPosition 1 the subtype-3 mapping is shifted up by 128, and for
                        // later positions by 256. Example: code 5 at position 1 gives 138.
                        macIndexSubtype = codeIndex * 2 + 128;
                    }
                    else if (codeIndex < 64)
                    {
                        macIndexSubtype = codeIndex * 2 - 64 + 1 + 128;
                    }
                    else if (codeIndex < 96)
                    {
                        macIndexSubtype = codeIndex * 2 - 64 + 128;
                    }
                    else if (codeIndex < 128)
                    {
                        macIndexSubtype = codeIndex * 2 - 128 + 1 + 128;
                    }
                }
                else
                {
                    if (codeIndex < 32)
                    {
                        macIndexSubtype = codeIndex * 2 + 256;
                    }
                    else if (codeIndex < 64)
                    {
                        macIndexSubtype = codeIndex * 2 - 64 + 1 + 256;
                    }
                    else if (codeIndex < 96)
                    {
                        macIndexSubtype = codeIndex * 2 - 64 + 256;
                    }
                    else if (codeIndex < 128)
                    {
                        macIndexSubtype = codeIndex * 2 - 128 + 1 + 256;
                    }
                    else
                    {
                        macIndexSubtype = -1;
                    }
                }
            }
            return macIndexSubtype;
        }
        #endregion

    }
}
