/*
 * Finds peaks in a trace and tests each one against a straight-line limit. Callers set the inputs
 * through typed properties that read and write entries in the base class's m_Variables table, then
 * call Execute. Execute runs PeakSearch over the trace, sorts the peaks with XYPair.SortByY, and
 * keeps the first MaxSpuriousNumber of them. It then computes an interpolated limit for each kept
 * peak and stores a ResultRecord per peak in an ArrayList under ResultsRecords, which
 * ResultRecords reads back. Initialize and Setup only write trace messages.
 */
using System;
using System.Collections;

using Agilent.Common.MemoryManager;

using Agilent.SA.InstInterfaces;
using Agilent.SA.Types;

namespace Agilent.SA.MAC
{

	/// <summary>
	/// The Spurious Emission Engine.
	/// Detects spurious emissions peaks and compares peaks with limit value.
	/// </summary>
	public class SpuriousEmissionEngine : MacEngineBase
	{
        /// <summary>
        /// Keys for the m_Variables entries; the ResolutionBW entry uses a literal key instead of a
        /// constant here.
        /// </summary>
        public class NameStrings
        {
            public const string TraceData = "TraceData";
            public const string MaxSpuriousNumber = "MaxSpuriousNumber";
            public const string StartFrequency = "StartFrequency";
            public const string StopFrequency = "StopFrequency";
            public const string AbsStartLimit = "AbsStartLimit";
            public const string AbsStopLimit = "AbsStopLimit";
            public const string LimitOffset = "LimitOffset";
            public const string PeakExcursion = "PeakExcursion";
            public const string PeakThreshold = "PeakThreshold";
            public const string LimitTest = "LimitTest";
            public const string ResultsRecords = "ResultsRecords";
        }
        /// <summary>
        /// One entry per kept peak in the list that Execute publishes; Execute fills Frequency,
        /// Amplitude, LimitValue and TestResult.
        /// </summary>
        public struct ResultRecord
        {
            public int RangeNumber { get; set; }
            public double Frequency { get; set; }
            public double Amplitude { get; set; }
            public double LimitValue { get; set; }
            public bool TestResult { get; set; }
        };

		public SpuriousEmissionEngine()
		{
		}

		/// <summary>
		/// Each boxed default must have the type that the matching property casts to. For example,
		/// MaxSpuriousNumber is registered as int 0, so its (int) getter works, whereas registering
		/// 0.0 would make that cast throw InvalidCastException. TraceData and ResultsRecords start
		/// as null.
		/// </summary>
		protected override void ConstructVariables()
		{
            m_Variables.Add(NameStrings.TraceData, null);
            m_Variables.Add(NameStrings.MaxSpuriousNumber, 0);
            m_Variables.Add(NameStrings.StartFrequency, 0.0);
            m_Variables.Add(NameStrings.StopFrequency, 0.0);
            m_Variables.Add("ResolutionBW", 0.0);
            m_Variables.Add(NameStrings.AbsStartLimit, 0.0);
            m_Variables.Add(NameStrings.AbsStopLimit, 0.0);
            m_Variables.Add(NameStrings.LimitOffset, 0.0); 
            m_Variables.Add(NameStrings.PeakExcursion, 0.0);
            m_Variables.Add(NameStrings.PeakThreshold, 0.0);
            m_Variables.Add(NameStrings.LimitTest, false);
            m_Variables.Add(NameStrings.ResultsRecords, null);
        } // ConstructVariables

		public override void Initialize(IMac handler)
		{
            System.Diagnostics.Trace.WriteLineIf(Diagnostics.TraceSwitch.TraceInfo, "Entering Initialize()", "Spurious Emission Engine");
            System.Diagnostics.Trace.WriteLineIf(Diagnostics.TraceSwitch.TraceInfo, "Exiting Initialize()", "Spurious Emission Engine");
        } // Initialize

        public ArraySegmentEx<float> TraceData
        {
            get { return (ArraySegmentEx<float>)m_Variables[NameStrings.TraceData].Value; }
            set { m_Variables[NameStrings.TraceData].Value = value; }
        }

        public int MaxSpuriousNumber
        {
            get { return (int)m_Variables[NameStrings.MaxSpuriousNumber].Value; }
            set { m_Variables[NameStrings.MaxSpuriousNumber].Value = value; }
        }

        public double StartFrequency
        {
            get { return (double)m_Variables[NameStrings.StartFrequency].Value; }
            set { m_Variables[NameStrings.StartFrequency].Value = value; }
        }

        public double StopFrequency
        {
            get { return (double)m_Variables[NameStrings.StopFrequency].Value; }
            set { m_Variables[NameStrings.StopFrequency].Value = value; }
        }

        public double ResolutionBW
        {
            get { return (double)m_Variables["ResolutionBW"].Value; }
            set { m_Variables["ResolutionBW"].Value = value; }
        }

        public double AbsStartLimit
        {
            get { return (double)m_Variables[NameStrings.AbsStartLimit].Value; }
            set { m_Variables[NameStrings.AbsStartLimit].Value = value; }
        }

        public double AbsStopLimit
        {
            get { return (double)m_Variables[NameStrings.AbsStopLimit].Value; }
            set { m_Variables[NameStrings.AbsStopLimit].Value = value; }
        }

        public double LimitOffset
        {
            get { return (double)m_Variables[NameStrings.LimitOffset].Value; }
            set { m_Variables[NameStrings.LimitOffset].Value = value; }
        }

        public double PeakExcursion
        {
            get { return (double)m_Variables[NameStrings.PeakExcursion].Value; }
            set { m_Variables[NameStrings.PeakExcursion].Value = value; }
        }

        public double PeakThreshold
        {
            get { return (double)m_Variables[NameStrings.PeakThreshold].Value; }
            set { m_Variables[NameStrings.PeakThreshold].Value = value; }
        }

        public bool LimitTest
        {
            get { return (bool)m_Variables[NameStrings.LimitTest].Value; }
            set { m_Variables[NameStrings.LimitTest].Value = value; }
        }

        /// <summary>
        /// Returns null until Execute has run at least once; there is no setter because only
        /// Execute assigns this entry.
        /// </summary>
        public ArrayList ResultRecords
        {
            get { return (ArrayList)m_Variables[NameStrings.ResultsRecords].Value; }
        }
        /// <summary>
        /// Setup the mac.
        /// </summary>
        public override void Setup()
        {
            System.Diagnostics.Trace.WriteLineIf(Diagnostics.TraceSwitch.TraceInfo, "Entering Setup()", "Spurious Emission Engine");
            System.Diagnostics.Trace.WriteLineIf(Diagnostics.TraceSwitch.TraceInfo, "Exiting Setup()", "Spurious Emission Engine");
        } // Setup

        private ArrayList m_resultRecords;
        /// <summary>
        /// Run the mac.
        /// </summary>
        public override void Execute()
        {
            System.Diagnostics.Trace.WriteLineIf(Diagnostics.TraceSwitch.TraceInfo, "Entering Execute()", "Spurious Emission Engine");

            // A new list on each run keeps results from earlier runs from piling up; a list handed
            // out by an earlier call is left as it was.
            m_resultRecords = new ArrayList();

            // When the start and stop frequencies are equal, the search is skipped and an empty
            // list, not null, is published.
            if (StartFrequency != StopFrequency)
            {
                var peakSearchXYList = new System.Collections.Generic.List<XYPair>();
                // The using block disposes the PeakSearch once its peak list has been taken.
                using (PeakSearch peakSearch = new PeakSearch(TraceData, StartFrequency, StopFrequency, ResolutionBW, PeakExcursion, PeakThreshold))
                {
                    peakSearchXYList = peakSearch.GetPeaksXYList();
                }
                // Sorting first means the truncation below keeps the peaks that come first in
                // SortByY's order.
                peakSearchXYList.Sort(new XYPair.SortByY());
                int peakNumber = peakSearchXYList.Count;
                // Example: with 10 peaks and MaxSpuriousNumber 4, RemoveRange(4, 6) leaves 4
                // peaks. A negative MaxSpuriousNumber combined with any peaks makes RemoveRange
                // throw ArgumentOutOfRangeException.
                if (peakNumber > MaxSpuriousNumber)
                {
                    peakSearchXYList.RemoveRange(MaxSpuriousNumber, peakNumber - MaxSpuriousNumber);
                }

                foreach (XYPair peak in peakSearchXYList)
                {
                    // The limit rises or falls linearly with the peak's index in the trace, and
                    // LimitOffset is added on top. Example: with AbsStartLimit -30, AbsStopLimit
                    // -20, TraceData.Length 100, index 50 and offset 0, the limit is -30 + (10 /
                    // 100) × 50 = -25. The division is done in double because the numerator is
                    // double.
                    var limitValue = LimitOffset + AbsStartLimit + ((AbsStopLimit - AbsStartLimit) / TraceData.Length) * peak.Index;
                    // A peak passes when its amplitude is at or below the limit, so an amplitude
                    // exactly equal to the limit counts as a pass.
                    var testResult = ((peak.Y <= limitValue) ? 1 : 0) == 1;
                    ResultRecord result = new ResultRecord();
                    result.Frequency = peak.X;
                    result.Amplitude = peak.Y;
                    result.LimitValue = limitValue;
                    result.TestResult = testResult;
                    m_resultRecords.Add(result);
                }
            }
            // This runs on both branches, so ResultRecords returns a list after every Execute
            // call.
            m_Variables[NameStrings.ResultsRecords].Value = m_resultRecords;

            System.Diagnostics.Trace.WriteLineIf(Diagnostics.TraceSwitch.TraceInfo, "Exiting Execute()", "Spurious Emission Engine");
        } // Execute

	}
}
