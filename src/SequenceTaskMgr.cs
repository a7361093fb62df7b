using System.Collections.Generic;
using Agilent.SA.Instrument.Shared;
using Agilent.SA.Utils;
using System.Threading;
using System.Threading.Tasks;

namespace Agilent.SA.MAC
{
    /// <summary>
    /// SequenceMeasAction is threading container.
    /// It consists of 'RunMeasurementWorkingItemDelegate'
    /// </summary>
    public class SequenceMeasAction : DisposableBase
    {
        private List<RunMeasurementWorkingItemDelegate> m_WorkingList;
        private string m_Name;
        public int WorkingItemCount { get { return m_WorkingList.Count; } }
        /// <summary>
        /// The action name is used as the thread name while its items run.
        /// </summary>
        public SequenceMeasAction(string actionName)
        {
            m_WorkingList = new List<RunMeasurementWorkingItemDelegate>();
            m_Name = actionName;
        }
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (m_WorkingList != null)
                {
                    m_WorkingList.Clear();
                }
            }
            m_WorkingList = null;
            base.Dispose(disposing);
        }
        /// <summary>
        /// Add 'RunMeasurementWorkingItemDelegate' to working list.
        /// Multiple meas are executed sequentially.
        /// e.g. working1() --> working2() --> working3()
        /// </summary>
        /// <param name="workingItem"></param>
        public void AddWorkingItem(RunMeasurementWorkingItemDelegate workingItem)
        {
            m_WorkingList.Add(workingItem);
        }
        /// <summary>
        /// Process working items registered in this SequenceMeasAction.
        /// </summary>
        public void ProcessWorkingList()
        {
            // The items run one after another on the calling task's thread, in the order they were
            // added.
            // A pool thread keeps the name of the first action it ran, and a name can be set only once.
            if (Thread.CurrentThread.Name == null)
                Thread.CurrentThread.Name = m_Name;
            foreach (var item in m_WorkingList)
            {
                AssertUtil.DebugAssert("SequenceMeasEngineThread", item != null);
                item();
            }
        }
    }

    /// <summary>
    /// SequenceTaskMgr is a singleton that caches multiple 'SequenceMeasAction'.
    /// Each 'SequenceMeasAction' is a threading container. 
    /// e.g. 'SequenceMeasAction-name-01' of instance 01 of different 'RunMeasurementWorkingItemDelegate'
    /// 
    /// Note that 'SequenceMeasAction-name-01' can consists of multiple 'RunMeasurementWorkingItemDelegate'.
    /// Those operations will be working in sequence order.
    /// e.g. working01() --> working02() --> working03()
    /// 
    /// 'GoAndWaitForComplete' execution will be perfromed on multiple threaded environment.
    /// And it's waiting meas complete.  
    /// 
    /// Caution: Using SequenceTaskMgr in different product area is disabled.
    /// </summary>
    public class SequenceTaskMgr
    {
        // For certain conditions, only two measurements are safe for parallelism.
        private const int NUM_OF_MEAS_SAFE_THREAD = 2;

        /// <summary>
        /// Prepended to every measurement name to form the dictionary key and the thread name.
        /// </summary>
        private const string MEAS_THREAD_NAME_HEADER = "Sequencer Analyzer.";
        private const string SAFE_MEAS_NAME = "Basic Meas ";  // white-space matters here

        private static SequenceTaskMgr m_SequenceTaskMgr;
        private Dictionary<string, SequenceMeasAction> m_dict;
        private static bool m_disposed;
        public static SequenceTaskMgr TaskMgr { get { return m_SequenceTaskMgr; } }
        private int m_SafeMeasCount;
        public enum SequenceThreadType
        {
            /// <summary>
            /// THREAD_SAFE will utilize 2 reusable 'SequenceMeasAction's.
            /// </summary>
            THREAD_SAFE = 0,
            /// <summary>
            /// NOT_THREAD_SAFE is mainly for "multiple AMD trace threaded detector type meas" and "LTE".
            /// </summary>
            NOT_THREAD_SAFE = 1,
        }
        static SequenceTaskMgr()
        {
            m_SequenceTaskMgr = new SequenceTaskMgr();
        }
        private SequenceTaskMgr()
        {
            m_dict = new Dictionary<string, SequenceMeasAction>();
        }
        public static void Dispose()
        {
            m_disposed = true;
            if (m_SequenceTaskMgr != null)
            {
                m_SequenceTaskMgr.Reset();
                m_SequenceTaskMgr.m_dict = null;
            }
            m_SequenceTaskMgr = null;
        }
        /// <summary>
        /// AddWorkingItem can be called by any thread.
        /// </summary>
        public void AddWorkingItem(
                string measName,
                SequenceThreadType threadType,
                RunMeasurementWorkingItemDelegate workingItem
            )
        {
            if (m_disposed) return;

            SequenceMeasAction measActionRef = null;
            if (threadType == SequenceThreadType.THREAD_SAFE)
            {
                // The counter is not synchronized, so two callers at once can receive the same
                // slot.
                measName = SAFE_MEAS_NAME + m_SafeMeasCount.ToString();
                ++m_SafeMeasCount;
                if (m_SafeMeasCount == NUM_OF_MEAS_SAFE_THREAD)
                {
                    // Reuse 'SequenceMeasActions' 
                    m_SafeMeasCount = 0;
                }
            }
            // The result is null after Dispose, but the disposed check at the top of this method
            // returns first.
            measActionRef = GetMeasAction(measName);
            /// Not thread-safe. 
            /// Although 'SequenceMeasAction' is based on 'Dictionary', and Dictionary is known to be not thread-safe.
            /// there is no manipulation of 'SequenceMeasAction' on multiple thread.
            measActionRef.AddWorkingItem(workingItem);
        }
        /// <summary>
        /// GoAndWaitForComplete is called by a single thread.
        /// </summary>
        public void GoAndWaitForCompelte()
        {
            if (m_disposed) return;

            // An empty dictionary gives an empty array, and WaitAll then returns at once.
            Task[] tasks = new Task[m_dict.Count];

            int runTaskCount = 0;
            foreach (var item in m_dict)
            {
                tasks[runTaskCount] = Task.Factory.StartNew(item.Value.ProcessWorkingList);
                ++runTaskCount;
            }
            // Exceptions from the work items come out of this call wrapped in an
            // AggregateException.
            Task.WaitAll(tasks);
            tasks = null;
        }
        /// <summary>
        /// Reset current all 'SequenceMeasActions'
        /// </summary>
        public void Reset()
        {
            foreach (var item in m_dict)
            {
                item.Value.Dispose();
            }
            m_dict.Clear();
            m_SafeMeasCount = 0;
        }
        /// <summary>
        /// Get 'SequenceMeasAction' of 'MEAS_THREAD_NAME_HEADER+measName'
        /// If the named 'SequenceMeasAction' is not found, new 'SequenceMeasAction' will be created and returned.
        /// 'GetMeasAction' can be called by any thread.
        /// </summary>
        private SequenceMeasAction GetMeasAction(string measName)
        {
            if (m_disposed) return null;

            SequenceMeasAction measActionRef = null;
            string newKey = MEAS_THREAD_NAME_HEADER + measName;
            if (m_dict.ContainsKey(newKey))
            {
                measActionRef = m_dict[newKey];
            }
            else
            {
                measActionRef = new SequenceMeasAction(newKey);
                m_dict.Add(newKey, measActionRef);
            }
            return measActionRef;
        }
    }
}
