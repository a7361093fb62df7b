/*
 * Runs one IF span analysis stage through the Bebop interface for derived handlers.
 * ExecuteTaskIFSpan selects the measurement, ApplyIFSpanAnalysis writes parameters and input, and
 * IFSpanAnalysis runs the stage and reads results back. Sampling frequency, data and acquisition
 * points live in the shared m_Variables table. The stage reads its input from there, and its
 * output replaces those same entries. Each Bebop call's success flag overwrites m_noError.
 */
using Agilent.Common.MemoryManager;
using Agilent.SA.InstInterfaces;
using System;
using System.Collections;
using System.Diagnostics;
using System.ComponentModel;

namespace Agilent.SA.MAC
{
	/// <summary>
	/// Base BebopHandler for the LSEQ personality 
	/// </summary>
    public abstract class LseqBebopHandlerBase : BebopHandlerBase, IDisposable
	{
		/// <summary>
		/// Serializes the enabling branch of the Enabled setter.
		/// </summary>
		protected object m_lock = new object();
		/// <summary>
		/// Code returned by reportError right after go, kept even when the run was aborted.
		/// </summary>
		protected int m_errorIFSpanAnalysis;
		protected  string m_radioLink; 
		/// <summary>
		/// Reflects only the most recent Bebop call, since every call overwrites it.
		/// </summary>
		protected bool m_noError;

		/// <summary>
		/// Reused for every run and refilled by SetInputData before each stage.
		/// </summary>
		protected Bebop.ManagedVector m_inputDataVector = new Bebop.ManagedVector();
		protected Hashtable m_parameterDataIFS = new Hashtable();
		protected Hashtable m_outputDataIFS = new Hashtable();

		public string RadioLink
		{
			get { return m_radioLink; }
			set { m_radioLink = value; }
		}
		[Category("Demod Handler Parameters")]
		public double SamplingFrequency
		{
			get
			{
				return (double)m_Variables[CommonNameStrings.SamplingFrequency].Value;
			}
			set
			{
				m_Variables[CommonNameStrings.SamplingFrequency].Value = value;
			}
		}
		[Category("Demod Handler Parameters")]
		public ArraySegmentEx<float> Data
		{
			get
			{
				return (ArraySegmentEx<float>)m_Variables[CommonNameStrings.Data].Value;
			}
			set
			{				
				m_Variables[CommonNameStrings.Data].Value = value;
			}
		}

		[Category("Demod Handler Parameters")]
		public int AcquisitionPoints
		{
			get
			{
				return (int)m_Variables[CommonNameStrings.AcquisitionPoints].Value;
			}
			set
			{
				m_Variables[CommonNameStrings.AcquisitionPoints].Value = value;
			}
		}

		[Category("Demod Handler Results")]
		public int ErrorIFSpanAnalysis
		{
			get
			{
				return m_errorIFSpanAnalysis;
			}
		}

		private double m_IFSpanTimeOffsetUs;
		public double IFSpanTimeOffsetUs
		{
			get
			{
				return m_IFSpanTimeOffsetUs;
			}
			set
			{
				m_IFSpanTimeOffsetUs = value;
			}
		}

		/// <summary>
		/// Construct an LseqBebopHandlerBase instance
		/// </summary>
        public LseqBebopHandlerBase(IBebopServer bebopServer)
           : base(bebopServer)
		{
        }

        public override bool Enabled
        {
            get
            {
                return m_Enabled;
            }

            set
            {
                // Only enabling reaches base.Enabled; disabling just clears m_Enabled, after the
                // lock is released.
                lock(m_lock)
                {
                    if ( value)
					    base.Enabled = value;					
                }
                m_Enabled = value;
            }
        }

        #region doing the actual signal processing, in a collection of functions that can be called
        // from the subclasses of BebopHandlerBase
        private void ApplyIFSpanAnalysis(double outputIFBW)
		{
			// The mediator for RadioLink must be set before parameters are fetched, so that they
			// come from that link.
			BebopInterface.setMediator(RadioLink);
			Trace.WriteLineIf(Diagnostics.TraceSwitch.TraceInfo, "ApplyIFSpanAnalysis", "LseqBebopHandlerBase");

			// Reads the current parameters first, so that writing the table back changes only the
			// two entries set below.
			m_noError = BebopInterface.getParameterData(m_parameterDataIFS, true);

            m_parameterDataIFS["IFSpanInputSamplingFreq"] = SamplingFrequency;
            m_parameterDataIFS["IFSpanBW"] = outputIFBW;

            // Input is registered before setParameterData and init run.
            SetInputData();

            m_noError = BebopInterface.setParameterData(m_parameterDataIFS);

            m_noError = BebopInterface.init();
		}

		private void IFSpanAnalysis()
		{
			// Run the IF Rerouter IfspanInterface
			BebopInterface.initFPU();
			BebopInterface.go();

			m_errorIFSpanAnalysis = BebopInterface.reportError();

			// After an abort, outputs are not read, so Data, AcquisitionPoints and
			// SamplingFrequency keep their input values.
			if (m_aborted)
				return;

			m_noError = BebopInterface.getOutputData(m_outputDataIFS, true);

            // The new rate is 1.28 times the output bandwidth, e.g. an IFSpanBW of 1e6 gives
            // 1.28e6.
            SamplingFrequency = (double)m_outputDataIFS["IFSpanBW"] * 1.28;
			Bebop.ManagedVector dataSampledVector = new Bebop.ManagedVector();
			dataSampledVector = (Bebop.ManagedVector)m_outputDataIFS["variableSampledV"];
			m_Variables[CommonNameStrings.Data].Value = dataSampledVector.Data;
			// Length counts floats, with two per complex sample, so 2048 floats give 1024 points.
			m_Variables[CommonNameStrings.AcquisitionPoints].Value = dataSampledVector.Length/2;
			m_IFSpanTimeOffsetUs = (double)m_outputDataIFS["IfspanTimeOffset"];
		}

		// convenience functions to execute the 2 stages
		public void ExecuteTaskIFSpan(double outputIFBW)
		{
            // setMeasurement needs to be called here, because the framework doesn't know the proper block until
            // Apply occurs. If no Apply occurs, then we still should set it.
			BebopInterface.setMeasurement("IFSPAN");
            // Apply must come before analysis, because init and input setup happen there.
            ApplyIFSpanAnalysis(outputIFBW);
			IFSpanAnalysis();
		}
		#endregion

        #region utility functions
        protected void SetInputData()
        {
            m_inputDataVector.Data = m_Variables[CommonNameStrings.Data].Value;
            m_inputDataVector.Type = "Complex";
            // Two floats per complex point, e.g. 1024 acquisition points give a length of 2048.
            m_inputDataVector.Length = (int)m_Variables[CommonNameStrings.AcquisitionPoints].Value * 2;
            m_noError = BebopInterface.setInputData("variableSampledV", m_inputDataVector);
        }
        #endregion 
        /// <summary>
        /// A convenience class of the names of variables used by this class
        /// </summary>
        public class CommonNameStrings
        {
            /// <summary>
            /// Keys into m_Variables shared by the properties and the processing steps.
            /// </summary>
            public const string SamplingFrequency = "samplingFrequency";
            public const string Data = "Data";
            public const string AcquisitionPoints = "AcquisitionPoints";
        }
	}
}
