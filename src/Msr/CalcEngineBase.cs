/*
 * Abstract base for pipeline calc engines, which are driven through Reset, Setup with the
 * acquisition handler, Execute, and Abort. It holds the input Data segment, optional float
 * segments, shared thread data and run flags. The constructor sets RunNumber to 1, ReuseData to
 * false and PipelineID to -1. The copy constructor copies run settings and the optional segments.
 * It does not copy CalcEngineID, Data, BebopHandler, ThreadData, InitOnly or RunCount, so those
 * must be set on a clone.
 */
using Agilent.SA.Types;
using Agilent.SA.MAC;

using System.Collections;
using Agilent.SA.InstInterfaces;

namespace Agilent.SA.MAC.Msr
{
    /// <summary>
    /// Base Calc Engine class
    /// </summary>
    public abstract class CalcEngineBase
    {
        /// <summary>
        /// BebopCalcEngine clears its averaging counter and error status here before each run.
        /// </summary>
        internal abstract void Reset();
        internal abstract void Setup(IMacEngine handler);
        internal abstract void Execute();
        /// <summary>
        /// Abort may be called while Execute is running; BebopCalcEngine sets a volatile flag that
        /// Execute checks between steps.
        /// </summary>
        internal abstract void Abort();
        

        #region Properties
        public int CalcEngineID { get; set; }
        /// <summary>
        /// BebopCalcEngine.Setup fills this with up to MaxLength floats, trimmed to an even count.
        /// </summary>
        internal Agilent.Common.MemoryManager.ArraySegmentEx<float> Data { get; set; }		

        public Agilent.Common.MemoryManager.ArraySegmentEx<float> RawMainTimeV { get; set; }  // temporary WA

        public Agilent.Common.MemoryManager.ArraySegmentEx<float> LteEqFreqPerSlotV2D { get; set; }  // temporary WA

        public Agilent.Common.MemoryManager.ArraySegmentEx<float> LtePwrPerRbAvg { get; set; }  // temporary WA
        public Agilent.Common.MemoryManager.ArraySegmentEx<float> LtePwrMarginPerRbAvg { get; set; }  // temporary WA

        public Agilent.Common.MemoryManager.ArraySegmentEx<float> LteSpecFlatRippleResults { get; set; }  // temporary WA
        public Agilent.Common.MemoryManager.ArraySegmentEx<float> LteSpecFlatEqFreqResults { get; set; }  // temporary WA

        public Agilent.Common.MemoryManager.ArraySegmentEx<float> LteEqFreqPerSlotAvg { get; set; }   // temporary WA

        /// <summary>
        /// Virtual so BebopCalcEngine can move its configuration-applied event handler when the
        /// handler is reassigned.
        /// </summary>
        virtual internal MsrBebopHandler BebopHandler { get; set; }
        /// <summary>
        /// BebopCalcEngine looks up its output Hashtable here by ThreadOutputDataKey.
        /// </summary>
        internal Hashtable ThreadData { get; set; }
        /// <summary>
        /// When true, BebopCalcEngine.Execute stops after handler Setup and runs no calculation.
        /// </summary>
        internal bool InitOnly { get; set; }
        public int RunNumber { get; set; }
        internal int RunCount { get; set; }
		public bool ReuseData { get; set; }
		public int PipelineID { get; set; }
        public bool IsRawMainTimeActive { get; set; }         
        public bool IsLteEqFreqPerSlotActive { get; set; }
		#endregion

		#region Constructors
        /// <summary>
        /// Default constructor for initialization.
        /// </summary>
		protected CalcEngineBase()
		{
            this.RunNumber = 1;
            this.ReuseData = false;
			this.PipelineID = -1;
            this.IsRawMainTimeActive = false;
            this.IsLteEqFreqPerSlotActive = false;
		}

        /// <summary>
        /// Copy Constructor
        /// </summary>
        /// <param name="original">The calc engine to copy from.</param>
        protected CalcEngineBase(CalcEngineBase original)
        {
            this.RunNumber = original.RunNumber;
            this.ReuseData = original.ReuseData;
            this.PipelineID = original.PipelineID;

            // LTE temporary WAs
            this.RawMainTimeV = original.RawMainTimeV;
            this.IsRawMainTimeActive = original.IsRawMainTimeActive;
            this.LteEqFreqPerSlotV2D = original.LteEqFreqPerSlotV2D;
            this.IsLteEqFreqPerSlotActive = original.IsLteEqFreqPerSlotActive;
            this.LtePwrPerRbAvg = original.LtePwrPerRbAvg;
            this.LtePwrMarginPerRbAvg = original.LtePwrMarginPerRbAvg;
            this.LteSpecFlatRippleResults = original.LteSpecFlatRippleResults;
            this.LteSpecFlatEqFreqResults = original.LteSpecFlatEqFreqResults;
            this.LteEqFreqPerSlotAvg = original.LteEqFreqPerSlotAvg;
        }

		#endregion
	}
}
