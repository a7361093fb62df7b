using System;
using System.Collections;
using System.Diagnostics;

namespace Agilent.SA.MAC
{
    /// <summary>
    /// Summary description for MacMeasServer.
    /// </summary>
    public class MeasServer : ExtendedMBRObject, IMac
    {
        /// <summary>
        /// Keyed by the id from CreateNewId. Holds every added item, whether or not it is an
        /// engine.
        /// </summary>
        private Hashtable m_Measurements = new Hashtable();
        /// <summary>
        /// Filled by Initialize or Setup with the IMacEngine entries only. MeasureAll executes this
        /// table, not m_Measurements.
        /// </summary>
        private Hashtable m_Acquisitions = new Hashtable();
        private bool m_Optimized;
        private string m_Name;
        private bool m_Enabled;
        #region Constructors
        /// <summary>
        /// Constructor fpr MacMeasurementServer.
        /// </summary>
        public MeasServer()
        {
            Trace.WriteLineIf(Diagnostics.TraceSwitch.TraceInfo, "MeasServer", "MeasServer");
            // With Optimized true, Initialize fills m_Acquisitions only through
            // OptimizeAcquisition, whereas Setup always fills it from m_Measurements.
            m_Optimized = true;
        }
        #endregion
        #region Properties
        /// <summary>
        /// Indexer to access the measurements. The key (an int) is the measurement ID, which is unique for
        /// each measurement.
        /// </summary>
        public IMac this[int key]
        {
            get
            {
                return m_Measurements[key] as IMac;
            }
            set
            {
                // Assigning through the indexer does not stamp the id onto the engine the way Add
                // does.
                m_Measurements[key] = value;
            }
        }
        /// <summary>
        /// This flags whether to optimize the measurements.
        /// </summary>
        public bool Optimized
        {
            get { return m_Optimized; }
            set { m_Optimized = value; }
        }
        /// <summary>
        /// Measurement server name. Defaulted, not used.
        /// </summary>
        public string Name
        {
            get
            {
                return m_Name;
            }
            set
            {
                m_Name = value;
            }
        }
        #endregion
        #region Public Methods
        /// <summary>
        /// Methed to add an item (measurement) to the MeasServer.
        /// </summary>
        /// <param name="item">Measurements to add</param>
        /// <returns>ID of the added measurement.</returns>
        public int Add(object item)
        {
            Trace.WriteLineIf(Diagnostics.TraceSwitch.TraceInfo, "Add", "MeasServer");
            // Always the smallest unused positive id, so ids of removed measurements are reused.
            // For example, existing ids 1, 2 and 4 give 3.
            int id = CreateNewId();
            if (item is IMacEngine)
            {
                IMacEngine meas = (IMacEngine)item;
                // Overwrites the engine's Diagnostics-assigned ID, so the engine and the server
                // agree on the key.
                meas.ID = id;
            }
            // Hashtable.Add throws on a duplicate key, which cannot happen because CreateNewId
            // returns an unused id.
            m_Measurements.Add(id, item);
            return id;
        }
        /// <summary>
        /// Remove a measurement from the server, use the id returned when added to the server.
        /// </summary>
        /// <param name="id">id of the measurement</param>
        public void Remove(int id)
        {
            Trace.WriteLineIf(Diagnostics.TraceSwitch.TraceInfo, "Remove", "MeasServer");
            m_Measurements.Remove(id);
        }
        /// <summary>
        /// Executes all of the measurements.
        /// </summary>
        public void MeasureAll()
        {
            Trace.WriteLineIf(Diagnostics.TraceSwitch.TraceInfo, "MeasureAll", "MeasServer");
            // If another thread modifies m_Acquisitions during this loop, for example through
            // Setup, the enumerator throws InvalidOperationException.
            foreach (int key in m_Acquisitions.Keys)
            {
                if (m_Acquisitions[key] is IMac)
                {
                    IMac acq = (IMac)m_Acquisitions[key];
                    acq.Execute();
                }
            }
            Trace.WriteLineIf(Diagnostics.TraceSwitch.TraceVerbose, "MeasureAll Exiting", "MeasServer");
        }

        /// <summary>
        /// Executes one of the measurements, while allowing all measurements to be updated.
        /// </summary>
        /// <param name="id">id of the measurement.</param>
        public void Measure(int id)
        {
            Trace.WriteLineIf(Diagnostics.TraceSwitch.TraceInfo, "Measure", "MeasServer");
            // An unknown id makes the indexer return null, and calling Execute on it throws
            // NullReferenceException.
            this[id].Execute();
            // Raised as soon as this engine's Execute returns. An engine that runs on its own
            // thread may still be working at that point.
            if (Completed != null)
                EventHelper.SafeInvokeEvent(Completed, this, EventArgs.Empty);
            Trace.WriteLineIf(Diagnostics.TraceSwitch.TraceVerbose, "Measure Exiting", "MeasServer");
        }
        /// <summary>
        /// Returns a collection of the ids of all managed measurements.
        /// </summary>
        /// <returns></returns>
        public ICollection Keys()
        {
            return m_Measurements.Keys;
        }
        #endregion
        #region Private methods

        private int CreateNewId()
        {
            if (m_Measurements.Count == 0)
                return 1;

            int nextSmallestId = 1;
            while (m_Measurements.Contains(nextSmallestId))
                nextSmallestId += 1;

            return nextSmallestId;
        }

        private void OptimizeAcquisition()
        {
        }

        #endregion

        #region IMac Members

        /// <summary>
        /// Event indicates a MAC Engine has completed execution
        /// </summary>
        public event EventHandler Completed;
        /// <summary>
        /// Event indicates that a MAC Engine has been aborted
        /// </summary>
        public event EventHandler Aborted;

        /// <summary>
        /// IMac.Execute.  No-op.
        /// </summary>
        public void Execute()
        {
        }

        /// <summary>
        /// abort
        /// </summary>
        public void Abort()
        {
        }

        /// <summary>
        /// Enabled
        /// </summary>
        public bool Enabled
        {
            get
            {
                return m_Enabled;
            }
            set
            {
                m_Enabled = value;
            }
        }

        #endregion

        #region IMacEngine Members

        /// <summary>
        /// IMacEngine.Initialize
        /// </summary>
        public void Initialize()
        {
            Trace.WriteLineIf(Diagnostics.TraceSwitch.TraceInfo, "Initialize", "MeasServer");
            // Cleared first so that repeated initialization does not hit duplicate keys in Add.
            m_Acquisitions.Clear();
            if (m_Optimized)
            {
                this.OptimizeAcquisition();
            }
            else
            {
                foreach (int key in m_Measurements.Keys)
                {
                    if (m_Measurements[key] is IMacEngine)
                    {
                        IMacEngine engine = (IMacEngine)m_Measurements[key];
                        engine.Initialize(null);
                        m_Acquisitions.Add(key, engine);
                    }
                }
            }
        }
        /// <summary>
        /// IMacEngine.Setup
        /// </summary>
        public void Setup()
        {
            Trace.WriteLineIf(Diagnostics.TraceSwitch.TraceInfo, "Setup", "MeasServer");
            // Cleared first for the same reason as in Initialize.
            m_Acquisitions.Clear();
            foreach (int key in m_Measurements.Keys)
            {
                if (m_Measurements[key] is IMacEngine)
                {
                    IMacEngine engine = (IMacEngine)m_Measurements[key];
                    engine.Initialize(null);
                    m_Acquisitions.Add(key, engine);
                }
            }
        }

        private void OnAborted(object source, EventArgs args)
        {
            if (Aborted != null)
                Aborted(this, null);
        }

        #endregion
    }
}
