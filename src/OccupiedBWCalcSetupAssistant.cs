using System;
using Agilent.SA.Utils;
using System.Diagnostics;
//------------------------------------------------------------------------
//
//    Implements the BW OccupiedBWCalc Setup Assistant.
//
//-------------------------------------------------------------------------

namespace Agilent.SA.MAC
{
	/// <summary>
	/// Provides framework for users of OccupiedBw measurement
	/// </summary>
	public class OccupiedBWCalcSetupAssistant
	{
		#region Private and protected data members

		/// <summary>
		/// OccupiedBw measurement user - instrument or measurement
		/// </summary>
		protected IOccupiedBWCalcUser m_obwUser;

		/// <summary>
		/// Reference to the occupied bandwidth measurement calculation engine
		/// </summary>
		protected OccupiedBWCalcEngine m_calcEngine;
		#endregion

		#region Public Properties
		/// <summary>
		/// Returns the Occupied BW measurement User
		/// </summary>
		public IOccupiedBWCalcUser User
		{
			get { return m_obwUser; }
			set { m_obwUser = value; }
		}

		/// <summary>
		/// Returns the Occupied BW measurement calculation engine
		/// </summary>
		public OccupiedBWCalcEngine ObwCalcEngine
		{
			get { return m_calcEngine; }
			set { m_calcEngine = value; }
		}
		#endregion

		#region Construction / Destruction

		/// <summary>
		/// Constructor
		/// </summary>
		/// <param name="user">OccupiedBw measurement user - instrument or measurement</param>
		/// <param name="engine">Occupied Bandwidth Calc engine</param>
		public OccupiedBWCalcSetupAssistant(IOccupiedBWCalcUser user, OccupiedBWCalcEngine engine)
		{
			m_obwUser = user;
			m_calcEngine = engine;
		}
		#endregion

		#region Public Methods

		/// <summary>
		/// Take the existing measurement settings and create the setup needed for the calculation
		/// </summary>
		public virtual void OnSetup()
		{
			// The trace window is centered on the user's center frequency and covers the full
			// span, so half the span goes each side; a 1 GHz center with a 20 MHz span gives 990
			// MHz to 1010 MHz.
			Trace.WriteLineIf(Diagnostics.TraceSwitch.TraceInfo, "SetupCalcEngine for " + User.Name, "ObwMac");
            double center = User.CenterFrequency;
            double span = User.Span / 2.0;
            m_calcEngine.TraceStartFrequency = center - span;
            m_calcEngine.TraceStopFrequency = center + span;
			m_calcEngine.OBWPercentagePwr = m_obwUser.OBWPercentagePwr;
			m_calcEngine.Xdb = m_obwUser.Xdb;
			// Noise bandwidth is derived, not copied: a ratio of 1.5 with a 100 kHz resolution
			// bandwidth gives 150 kHz.
			m_calcEngine.NoiseBW = m_obwUser.NoiseBwRatio * m_obwUser.ResolutionBW;
			m_calcEngine.AverageStateOn = m_obwUser.AverageState;
			m_calcEngine.AverageCount = m_obwUser.AverageCounter;
		}

		/// <summary>
		/// Take the existing measurement settings and create the setup needed for the calculation
		/// </summary>
		public virtual void OnSetupForExecute()
		{
			// Only the average type is pushed here; every other engine setting comes from OnSetup,
			// so that must have run first.
			ObwCalcEngine.AverageType =  User.AverageType;
		}
		#endregion
	}
}
