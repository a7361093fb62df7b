/*
 * Exposes the settings and results of a combined RF and baseband IQ acquisition handler as
 * properties, mostly thin views onto one keyed Variables store. Nearly every getter reads
 * m_Variables[key].Value and casts it to the property's type, and every such setter writes the
 * value back under the same key. The exceptions forward to sub-handler objects instead:
 * HwDataHandler and HardbopControl go to m_RfAcqHandler, the Offset through SetupOnly group goes
 * to m_ApdAcqHandler with fixed fallbacks when it is null, and DataFloatEx2 picks the RF or BB
 * source by m_wasBbLastExecuted. The constructor binds the input/output settings to the same
 * store, then calls GetPhysicsInterface, AddParameters and ConstructRelations in that order.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.ComponentModel;
using Agilent.Physics;
using Agilent.SA.Physics.StabilizedIF;
using Agilent.Common.MemoryManager;
using Agilent.SA.MAC.PhysicsEnums;
using Agilent.SA.MAC.ListInfo;
using Agilent.SA.MAC.MiscEnums;
using Agilent.SA.PlatformDatabase;
using Agilent.SA.Types;
using Agilent.SA.RathMath;
using Agilent.SA.Utils;
using Agilent.SAPhysics.IQPairs;
using Agilent.Physics.GCP;
using System.Xml.Serialization;
using Agilent.SAPhysics.Interfaces12;
using Keysight.SA.InstConfInterfaces;
using Keysight.NativeMemory.Arrays;
using Keysight.SAPhysics.Interfaces30;
using Keysight.SA.Data;
using AutoManual = Agilent.SA.MAC.PhysicsEnums.AutoManual;
using IFTypes = Agilent.SA.MAC.PhysicsEnums.IFTypes;
using LOMode = Agilent.SA.MAC.PhysicsEnums.LOMode;
using PreAmpMode = Agilent.SA.MAC.PhysicsEnums.PreAmpMode;
using PreFilterEnable = Agilent.SA.MAC.PhysicsEnums.PreFilterEnable;
using SignalPathOptimizationMode = Agilent.SA.MAC.PhysicsEnums.SignalPathOptimizationMode;
using OnOff = Agilent.SA.MAC.PhysicsEnums.OnOff;

namespace Agilent.SA.MAC
{
	/// <summary>
	/// Coordinates data acquisition between the RF and BB IQ acquisition objects
	/// </summary>
	public partial class RfAndBbIQAcqHandler : ExtendedMBRObject, IMacEngine, INamedComponent, IMac, IDisposable, ISAInputOutput
	{
		/// <summary>
		/// The one keyed store behind most properties below. The constructor also passes it to
		/// SAInputOutputProperties, so both objects read and write the same entries.
		/// </summary>
		private Variables m_Variables = new Variables();
		/// <summary>
		/// Taken from Diagnostics.NextID once, when the field initializers run at construction.
		/// </summary>
		private int m_ID = Diagnostics.NextID;

		#region Acq Handler Member

		public HwDataHandler HwDataHandler
		{
			// The null-conditional operator returns null instead of throwing while m_RfAcqHandler
			// is null.
			get { return m_RfAcqHandler?.HwDataHandler; }
		}

		public event EventHandler Triggered;
		public event EventHandler WaitForTrigger;
		public event EventHandler Completed;
		public event EventHandler Aborted;
		public event EventHandler NewData;
		public event EventHandler ADCOverload;
		public event EventHandler RFPreselOverload;

		protected ArrayManagerObserver _arrayMgrObserver = new ArrayManagerObserver();
		/// <summary>
		/// There are two separate lock objects, so a section locked on m_AbortLockValue does not
		/// wait on one holding m_LockValue, and the reverse.
		/// </summary>
		protected object m_LockValue = new object();
		protected object m_AbortLockValue = new object();
		#endregion


		#region Local Members

		/// <summary>
		/// These plain fields live outside m_Variables, so they cannot be reached through the
		/// shared store by key.
		/// </summary>
		bool m_DoAutoInputOutputIQSettings = true;
		/// <summary>
		/// This is the backing field for BBUsePrecalculatedPointsToSampleRate.
		/// </summary>
		bool m_BbUsePrecalculatedPointsToSampleRate = true;
		double m_BbIFBW = 1000000;
		/// <summary>
		/// The reciprocal of this default is 5e6 (1 / 2.0e-7).
		/// </summary>
		double m_BbSampleTime = 2.0e-7;
		double m_BbIfbwToSampleRateFactor = 2.0;
		double m_BbAuxIFBW = 1000000;

		#endregion Local Members


		#region IqMac Properties
		/// <summary>
		/// In this pattern the key usually matches the property name. Unboxing a null or
		/// differently typed Value into an enum, double, int or bool throws, so each entry must
		/// already hold a value of the property's type before its getter is called.
		/// </summary>
		[Category("RfAndBbIQAcqHandler Parameters")]
		public TriggerTimeQualificationCriteria TriggerTimeQualificationCriterion
		{
			get { return (TriggerTimeQualificationCriteria)m_Variables["TriggerTimeQualificationCriterion"].Value; }
			set { m_Variables["TriggerTimeQualificationCriterion"].Value = value; }
		}
		[Category("RfAndBbIQAcqHandler Parameters")]
		public double TriggerTimeQualifyDuration1
		{
			get { return (double)m_Variables["TriggerTimeQualifyDuration1"].Value; }
			set { m_Variables["TriggerTimeQualifyDuration1"].Value = value; }
		}

		[Category("RfAndBbIQAcqHandler Parameters")]
		public double TriggerTimeQualifyDuration2
		{
			get { return (double)m_Variables["TriggerTimeQualifyDuration2"].Value; }
			set { m_Variables["TriggerTimeQualifyDuration2"].Value = value; }
		}
		[Category("RfAndBbIQAcqHandler Parameters")]
		public ListIqInfo[] HWAccListIqConfig
		{
			// The stored array is cast back from object. A null entry gives a null array rather
			// than an exception, because this is a reference-type cast.
			get { return (ListIqInfo[])m_Variables["HWAccListIqConfig"].Value; }
			set { m_Variables["HWAccListIqConfig"].Value = value; }
		}

		[Category("RfAndBbIQAcqHandler Parameters")]
		public double IFGain
		{
			get { return (double)m_Variables["IFGain"].Value; }
			set { m_Variables["IFGain"].Value = value; }
		}

		[Category("RfAndBbIQAcqHandler Parameters")]
		public IFTypes IFType
		{
			get { return (IFTypes)m_Variables["IFType"].Value; }
			set { m_Variables["IFType"].Value = value; }
		}

		/// <summary>
		/// There is no Category attribute here, unlike its neighbours, so it falls outside the
		/// category groupings the attributed properties use.
		/// </summary>
		public IFAutomationType IFTypeAuto
		{
			get { return (IFAutomationType)m_Variables["IFTypeAuto"].Value; }
			set { m_Variables["IFTypeAuto"].Value = value; }
		}

		public IFPathSelectionScheme IFPathSelectionScheme
		{
			get { return (IFPathSelectionScheme)m_Variables["IFPathSelectionScheme"].Value; }
			set { m_Variables["IFPathSelectionScheme"].Value = value; }
		}

		[Category("RfAndBbIQAcqHandler Parameters")]
		public LOMode LOMode
		{
			get { return (LOMode)m_Variables["LOMode"].Value; }
			set { m_Variables["LOMode"].Value = value; }
		}

		[Category("RfAndBbIQAcqHandler Parameters")]
		public bool LowBandSwitchBypass
		{
			get { return (bool)m_Variables["LowBandSwitchBypass"].Value; }
			set { m_Variables["LowBandSwitchBypass"].Value = value; }
		}
		
		[Category("RfAndBbIQAcqHandler Parameters")]
		public double MechAttenuation
		{
			get { return (double)m_Variables["MechAttenuation"].Value; }
			set { m_Variables["MechAttenuation"].Value = value; }
		}

		[Category("RfAndBbIQAcqHandler Parameters")]
		public bool MechanicalAttenuationBypass
		{
			// The key "MechAttenBypass" differs from the property name. Renaming the property must
			// leave this string unchanged, or it will address a different entry.
			get { return (bool)m_Variables["MechAttenBypass"].Value; }
			set { m_Variables["MechAttenBypass"].Value = value; }
		}

		[Category("RfAndBbIQAcqHandler Parameters")]
		public double SecondInputAttenuation
		{
			get { return (double)m_Variables["SecondInputAttenuation"].Value; }
			set { m_Variables["SecondInputAttenuation"].Value = value; }
		}

		[Category("RfAndBbIQAcqHandler Parameters")]
		public double FeGain
		{
			// This property is stored under "FrontEndGain", not "FeGain". The setter below uses
			// the same string, so both must change together.
			get { return (double)m_Variables["FrontEndGain"].Value; }
			set { m_Variables["FrontEndGain"].Value = value; }
		}

		[Category("RfAndBbIQAcqHandler Parameters")]
		public ManualAutoOff FeGainMode
		{
			// This uses the key "FrontEndGainMode", which pairs with FeGain's "FrontEndGain".
			get { return (ManualAutoOff)m_Variables["FrontEndGainMode"].Value; }
			set { m_Variables["FrontEndGainMode"].Value = value; }
		}
		[Category("RfAndBbIQAcqHandler Parameters")]
		public IRFInputPowerRange RFInputPowerRange
		{
			get { return (IRFInputPowerRange)m_Variables["RFInputPowerRange"].Value; }
			set { m_Variables["RFInputPowerRange"].Value = value; }
		}

		[Category("RfAndBbIQAcqHandler Parameters")]
		public SignalPathOptimizationMode SignalPathOptimizationMode
		{
			// This is the only getter here that reads through SafeGetValue instead of a direct
			// cast. Its setter still writes through the indexer under the same key.
			get { return m_Variables.SafeGetValue<SignalPathOptimizationMode>("SignalPathOptimizationMode"); }
			set { m_Variables["SignalPathOptimizationMode"].Value = value; }
		}

		[Category("RfAndBbIQAcqHandler Parameters")]
		public PreAmpMode PreAmpMode
		{
			get { return (PreAmpMode)m_Variables["PreAmpMode"].Value; }
			set { m_Variables["PreAmpMode"].Value = value; }
		}

		[Category("RfAndBbIQAcqHandler Parameters")]
		public double PreFilterBW
		{
			get { return (double)m_Variables["PreFilterBW"].Value; }
			set { m_Variables["PreFilterBW"].Value = value; }
		}

		[Category("RfAndBbIQAcqHandler Parameters")]
		public PreFilterEnable PreFilterEnable
		{
			get { return (PreFilterEnable)m_Variables["PreFilterEnable"].Value; }
			set { m_Variables["PreFilterEnable"].Value = value; }
		}

		[Category("RfAndBbIQAcqHandler Parameters")]
		public double PreSelectorOffset
		{
			get { return (double)m_Variables["PreSelectorOffset"].Value; }
			set { m_Variables["PreSelectorOffset"].Value = value; }
		}

		[Category("RfAndBbIQAcqHandler Parameters")]
		public double RFCenterFrequency
		{
			get { return (double)m_Variables["RFCenterFrequency"].Value; }
			set { m_Variables["RFCenterFrequency"].Value = value; }
		}

		[Category("RfAndBbIQAcqHandler Parameters")]
		public double Segment2Frequency
		{
			get { return (double)m_Variables["Segment2Frequency"].Value; }
			set { m_Variables["Segment2Frequency"].Value = value; }
		}

		[Category("RfAndBbIQAcqHandler Parameters")]
		public double RFGain
		{
			get { return (double)m_Variables["RFGain"].Value; }
			set { m_Variables["RFGain"].Value = value; }
		}

		[Category("RfAndBbIQAcqHandler Parameters")]
		public OnOff TimeCorrections
		{
			get { return (OnOff)m_Variables["TimeCorrections"].Value; }
			set { m_Variables["TimeCorrections"].Value = value; }
		}

		[Category("RfAndBbIQAcqHandler Parameters")]
		public bool UsePreSelector
		{
			get { return (bool)m_Variables["UsePreSelector"].Value; }
			set { m_Variables["UsePreSelector"].Value = value; }
		}

		[Category("RfAndBbIQAcqHandler Parameters")]
		public int VideoDecimation
		{
			get { return (int)m_Variables["VideoDecimation"].Value; }
			set { m_Variables["VideoDecimation"].Value = value; }
		}

		[Category("RfAndBbIQAcqHandler Parameters")]
		public AutoManual VideoDecimationMode
		{
			get { return (AutoManual)m_Variables["VideoDecimationMode"].Value; }
			set { m_Variables["VideoDecimationMode"].Value = value; }
		}

		[Category("RfAndBbIQAcqHandler Parameters")]
		public FeldsparHardbopControl HardbopControl
		{
			// This forwards directly to m_RfAcqHandler with no null guard, unlike HwDataHandler.
			// It therefore requires the RF handler to exist before the property is read or
			// written.
			get { return m_RfAcqHandler.HardbopControl; }
			set { m_RfAcqHandler.HardbopControl = value; }
		}




		[Category("RfAndBbIQAcqHandler Parameters")]
		public double BBAuxChannelBandwidth
		{
			get { return (double)m_Variables["BBAuxChannelBandwidth"].Value; }
			set { m_Variables["BBAuxChannelBandwidth"].Value = value; }
		}

		[Category("RfAndBbIQAcqHandler Parameters")]
		public double BBAuxChannelCenterFrequency
		{
			get { return (double)m_Variables["BBAuxChannelCenterFrequency"].Value; }
			set { m_Variables["BBAuxChannelCenterFrequency"].Value = value; }
		}


		[Category("RfAndBbIQAcqHandler Parameters")]
		public double BBCenterFrequency
		{
			get { return (double)m_Variables["BBCenterFrequency"].Value; }
			set { m_Variables["BBCenterFrequency"].Value = value; }
		}

		/// <summary>
		/// The category string changes to "BBIQAcqHandler Parameters" from here on, so these
		/// baseband settings group separately.
		/// </summary>
		[Category("BBIQAcqHandler Parameters")]
		public int BlocksPerCapture
		{
			get { return (int)m_Variables["BlocksPerCapture"].Value; }
			set { m_Variables["BlocksPerCapture"].Value = value; }
		}

		[Category("BBIQAcqHandler Parameters")]
		public BbiqGainRange IGainRange
		{
			// This is stored under "BBGainRangeI". QGainRange below uses the matching
			// "BBGainRangeQ".
			get { return (BbiqGainRange)m_Variables["BBGainRangeI"].Value; }
			set { m_Variables["BBGainRangeI"].Value = value; }
		}

		/// <summary>
		/// This also lacks a Category attribute, unlike IGainRange above.
		/// </summary>
		public BbiqGainRange QGainRange
		{
			get { return (BbiqGainRange)m_Variables["BBGainRangeQ"].Value; }
			set { m_Variables["BBGainRangeQ"].Value = value; }
		}

		[Category("BBIQAcqHandler Parameters")]
		public BBIQAcqHandler.InputConfigEnum InputConfigI
		{
			get { return (BBIQAcqHandler.InputConfigEnum)m_Variables["InputConfigI"].Value; }
			set { m_Variables["InputConfigI"].Value = value; }
		}

		[Category("BBIQAcqHandler Parameters")]
		public BBIQAcqHandler.InputConfigEnum InputConfigQ
		{
			get { return (BBIQAcqHandler.InputConfigEnum)m_Variables["InputConfigQ"].Value; }
			set { m_Variables["InputConfigQ"].Value = value; }
		}

		[Category("BBIQAcqHandler Parameters")]
		public BBIQAcqHandler.InputImpedanceEnum InputImpedanceI
		{
			get { return (BBIQAcqHandler.InputImpedanceEnum)m_Variables["InputImpedanceI"].Value; }
			set { m_Variables["InputImpedanceI"].Value = value; }
		}

		[Category("BBIQAcqHandler Parameters")]
		public BBIQAcqHandler.InputImpedanceEnum InputImpedanceQ
		{
			get { return (BBIQAcqHandler.InputImpedanceEnum)m_Variables["InputImpedanceQ"].Value; }
			set { m_Variables["InputImpedanceQ"].Value = value; }
		}

		[Category("BBIQAcqHandler Parameters")]
		public double InputSkewI
		{
			get { return (double)m_Variables["InputSkewI"].Value; }
			set { m_Variables["InputSkewI"].Value = value; }
		}

		[Category("BBIQAcqHandler Parameters")]
		public double InputSkewQ
		{
			get { return (double)m_Variables["InputSkewQ"].Value; }
			set { m_Variables["InputSkewQ"].Value = value; }
		}

		[Category("BBIQAcqHandler Parameters")]
		public BBIQAcqHandler.InputModeEnum InputMode
		{
			get { return (BBIQAcqHandler.InputModeEnum)m_Variables["InputMode"].Value; }
			set { m_Variables["InputMode"].Value = value; }
		}

		[Category("BBIQAcqHandler Parameters")]
		public double[] IQExternalAtten
		{
			get { return (double[])m_Variables["IQExternalAtten"].Value; }
			set { m_Variables["IQExternalAtten"].Value = value; }
		}

		[Category("BBIQAcqHandler Parameters")]
		public bool QExternalAttenCoupled
		{
			get { return (bool)m_Variables["QExternalAttenCoupled"].Value; }
			set { m_Variables["QExternalAttenCoupled"].Value = value; }
		}

		[Category("BBIQAcqHandler Parameters")]
		public double PhaseShift
		{
			get { return (double)m_Variables["PhaseShift"].Value; }
			set { m_Variables["PhaseShift"].Value = value; }
		}

		[Category("RfAndBbIQAcqHandler Parameters")]
		public bool BBUsePrecalculatedPointsToSampleRate
		{
			// This reads the plain field, not m_Variables, so the value is not visible to anything
			// holding only the shared store.
			get { return m_BbUsePrecalculatedPointsToSampleRate; }
			set { m_BbUsePrecalculatedPointsToSampleRate = value; }
		}

		[Category("RfAndBbIQAcqHandler Parameters")]
		public double Offset
		{
			// This group forwards to m_ApdAcqHandler while it exists. Otherwise each getter
			// returns a fixed fallback: 2.097152e+06 here, then 1, 1, -50, false and false for
			// Shift, MeasurementTime, CenterAmptd, SingleCapture and SetupOnly.
			get { return (m_ApdAcqHandler != null) ? m_ApdAcqHandler.Offset : 2.097152e+06; }
			set
			{
				// A value set while m_ApdAcqHandler is null is dropped. For example, setting
				// Offset to 5 and reading it back then yields 2.097152e+06.
				if (m_ApdAcqHandler != null)
					m_ApdAcqHandler.Offset = value;
			}
		}

		[Category("RfAndBbIQAcqHandler Parameters")]
		public double Shift
		{
			get { return (m_ApdAcqHandler != null) ? m_ApdAcqHandler.Shift : 1; }
			set
			{
				if (m_ApdAcqHandler != null)
					m_ApdAcqHandler.Shift = value;
			}
		}

		[Category("RfAndBbIQAcqHandler Parameters")]
		public double MeasurementTime
		{
			get { return (m_ApdAcqHandler != null) ? m_ApdAcqHandler.MeasurementTime : 1; }
			set
			{
				if (m_ApdAcqHandler != null)
					m_ApdAcqHandler.MeasurementTime = value;
			}
		}

		[Category("RfAndBbIQAcqHandler Parameters")]
		public double CenterAmptd
		{
			get { return (m_ApdAcqHandler != null) ? m_ApdAcqHandler.CenterAmptd : -50; }
			set
			{
				if (m_ApdAcqHandler != null)
					m_ApdAcqHandler.CenterAmptd = value;
			}
		}

		[Category("RfAndBbIQAcqHandler Parameters")]
		public bool SingleCapture
		{
			get { return (m_ApdAcqHandler != null) ? m_ApdAcqHandler.SingleCapture : false; }
			set
			{
				if (m_ApdAcqHandler != null)
					m_ApdAcqHandler.SingleCapture = value;
			}
		}

		[Category("RfAndBbIQAcqHandler Parameters")]
		public bool SetupOnly
		{
			get { return (m_ApdAcqHandler != null) ? m_ApdAcqHandler.SetupOnly : false; }
			set
			{
				if (m_ApdAcqHandler != null)
					m_ApdAcqHandler.SetupOnly = value;
			}
		}

		[Category("RfAndBbIQAcqHandler Parameters")]
		public bool IsApd
		{
			// This reads and writes the m_isGaplelessIQ flag directly. Unlike the properties
			// above, it does not consult m_ApdAcqHandler.
			get { return m_isGaplelessIQ; }
			set { m_isGaplelessIQ = value; }
		}
		#endregion Properties


		#region IqMac Result Properties
		[Category("RfAndBbIQAcqHandler Results")]
		public int ActualAcquisitionPoints
		{
			get { return (int)m_Variables["ActualAcquisitionPoints"].Value; }
			set { m_Variables["ActualAcquisitionPoints"].Value = value; }
		}

		[Category("RfAndBbIQAcqHandler Results")]
		public double ActualAcqTime
		{
			get { return (double)m_Variables["ActualAcqTime"].Value; }
			set { m_Variables["ActualAcqTime"].Value = value; }
		}

		[Category("RfAndBbIQAcqHandler Results")]
		public float [] DataFloat
		{
			// A null entry yields null, and any other value is cast to float[].
			get { if (m_Variables["DataFloat"].Value != null) { return (float[])m_Variables["DataFloat"].Value; } else { return null; } }
			// The private setter means only this class can replace the stored result.
			private set { m_Variables["DataFloat"].Value = value; }
		}


		[Category("RfAndBbIQAcqHandler Results")]
		public ArraySegmentEx<float> ExDataFloat
		{
			get { return (ArraySegmentEx<float>)m_Variables["ExDataFloat"].Value; }
			private set { m_Variables["ExDataFloat"].Value = value; }
		}

		[Category("RfAndBbIQAcqHandler Results")]
		public SingleArray DataFloatEx2
		{
            // This is not kept in m_Variables. Each read goes straight to whichever sub-handler
            // m_wasBbLastExecuted selects, so the result can change source between calls. The BB
            // side supplies ReceiverDataChAFloatEx2.
            get
            {
				// send data float from respective handler
				if (m_wasBbLastExecuted)
					return m_BbAcqHandler.ReceiverDataChAFloatEx2;
				else
					return m_RfAcqHandler.DataFloatEx2;

			}
		}

		[Category("RfAndBbIQAcqHandler Results")]
		public Dictionary<string, double[]> DataRemoteList
		{
			// The entry is cast to a string-keyed dictionary of double arrays. A null entry gives
			// null.
			get { return (Dictionary<string, double[]>)(m_Variables["DataRemoteList"].Value); }
			set { m_Variables["DataRemoteList"].Value = value; }
		}

		[Category("RfAndBbIQAcqHandler Results")]
		public Dictionary<string, float[]> DataFloatRemoteList
		{
			get { return (Dictionary<string, float[]>)(m_Variables["DataFloatRemoteList"].Value); }
			set { m_Variables["DataFloatRemoteList"].Value = value; }
		}
        [Category("RfAndBbIQAcqHandler Results")]
		public Dictionary<string, AcqBufferBase.AcqBufferEventArgs.AcqBufferDataReady> ExDataRemoteList
		{
			get { return (Dictionary<string, AcqBufferBase.AcqBufferEventArgs.AcqBufferDataReady>)m_Variables["ExDataRemoteList"].Value; }

			set { m_Variables["ExDataRemoteList"].Value = value; }
		}
		[Category("RfAndBbIQAcqHandler Results")]
		public double ActualIFBw
		{
			// The key "ActualIFBW" uses a capital W, unlike the property name ActualIFBw. Lookups
			// by the property name spelling will not match.
			get { return (double)m_Variables["ActualIFBW"].Value; }
			set { m_Variables["ActualIFBW"].Value = value; }
		}

		[Category("RfAndBbIQAcqHandler Results")]
		public double SampleInterval
		{
			get { return (double)m_Variables["SampleInterval"].Value; }
			set { m_Variables["SampleInterval"].Value = value; }
		}

		[Category("RfAndBbIQAcqHandler Results")]
		public Hashtable ErrorsAndWarnings
		{
			get { return (Hashtable)m_Variables["ErrorsAndWarnings"].Value; }
			set { m_Variables["ErrorsAndWarnings"].Value = value; }
		}
		[Category("RfAndBbIQAcqHandler Results")]
		public Hashtable StatusBits
		{
			get { return (Hashtable)m_Variables["StatusBits"].Value; }
			set { m_Variables["StatusBits"].Value = value; }
		}
		[Category("RfAndBbIQAcqHandler Results")]
		public double TriggerInterpolatorTime
		{
			get { return (double)m_Variables["TriggerInterpolatorTime"].Value; }
			set { m_Variables["TriggerInterpolatorTime"].Value = value; }
		}

		[Category("RfAndBbIQAcqHandler Results")]
		public double ClippingLevel
		{
			get { return (double)m_Variables["ClippingLevel"].Value; }
			set { m_Variables["ClippingLevel"].Value = value; }
		}

		[Category("RfAndBbIQAcqHandler Results")]
		public double DBFS
		{
			get { return (double)m_Variables["DBFS"].Value; }
			set { m_Variables["DBFS"].Value = value; }
		}

		[Category("BBIQAcqHandler Results")]
		public double ActualSampleRate
		{
			// This is unboxed as double, so the entry must hold a double, not a float or int.
			get { return (double)(m_Variables["ActualSampleRate"].Value); }
			set { m_Variables["ActualSampleRate"].Value = value; }
		}

		[Category("BBIQAcqHandler Results")]
		public double InputClippingValue
		{
			// The key "Input Clipping Value" contains spaces and does not match the property name.
			// The setter must keep the same string.
			get { return (double)m_Variables["Input Clipping Value"].Value; }

			set { m_Variables["Input Clipping Value"].Value = value; }
		}

		[Category("RfAndBbIQAcqHandler Results")]
		public double[] Histogram
		{
			get
			{
				// Same shape as DataFloat: an absent value gives null, and otherwise the stored
				// double[] is returned.
				if (m_Variables["Histogram"].Value != null)
				{
					return (double[])m_Variables["Histogram"].Value;
				}
				else
				{
					return null;
				}
			}
			set { m_Variables["Histogram"].Value = value; }
		}

		#endregion

		#region platformDBData

		/// <summary>
		/// property which can get / set the platform database data
		/// </summary>
		public virtual Hashtable PlatformDatabase
		{
			get
			{
				// The getter does not check for null, so it returns whatever the entry holds.
				return (Hashtable)m_Variables["PlatformDatabase"].Value;
			}
			set
			{
				// A null assignment is rejected: the previous table stays in place and DebugAssert
				// reports the rejection.
				if (value != null)
				{
					m_Variables["PlatformDatabase"].Value = value;
				}
				else
				{
					Utils.AssertUtil.DebugAssert("RfAndBbIQAcqHandler.PlatformDatabase", false, "Given PlatformDatabase is invalid(null).");
				}
			}
		}
        #endregion

        #region Ctor / Init
        /// <summary>
        /// This chains to the host-name constructor with "localhost". All construction logic
        /// therefore runs in one place.
        /// </summary>
        public RfAndBbIQAcqHandler() : this("localhost") { } // the default host
		/// <summary>
		/// The initializer value is replaced in the constructor body. After construction the field
		/// holds the host name that was passed in.
		/// </summary>
		private string m_hostName = "";
		public RfAndBbIQAcqHandler(string hostName)
		{
			// The message string is built before the call, whether or not TraceInfo is enabled.
			Trace.WriteLineIf(Diagnostics.TraceSwitch.TraceInfo, "RfAndBbIQAcqHandler(" + hostName + ")", "RfAndBbIQAcqHandler");
			//Set up parameters that may not be in normal config file
			m_IoSettings = new SAInputOutputProperties(m_Variables, "RfAndBbIQ");
			// The host name is stored before the physics interface lookup, which also receives it
			// directly as an argument.
			m_hostName = hostName;

			// Field initializers, including m_Variables, have already run at this point. The store
			// passed to SAInputOutputProperties above is therefore the same instance these calls
			// work on.
			GetPhysicsInterface(hostName);
			// This runs after the physics interface lookup and before relations are built.
			AddParameters();
			// This is the last step of construction, after parameters have been added.
			ConstructRelations();
		}
		#endregion
	}
}
