/*
 * Holds the constants and parameter name strings of a combined RF and baseband IQ acquisition
 * handler, plus its input/output plumbing. ApplyInputOutputIQSettings reads the current baseband
 * IQ input properties and pushes each one onto this handler's own properties only on the first
 * call or when it differs from the value last pushed. The copy-from-system mode and the SA
 * input/output settings go to both the RF and the baseband acquisition handlers. Fast capture
 * requests go to a single handler, chosen first by APD mode and then by whether baseband is the
 * active input.
 */
using System.Collections;
using Agilent.Common.MemoryManager;
using Agilent.SA.Types;
using Agilent.SA.Utils;
using Agilent.SA.Dsp;
using System.Runtime.Remoting;
using Agilent.SAPhysics.IQPairs;

namespace Agilent.SA.MAC
{
	/// <summary>
	///  The RfAndBbIQAcqHandler class's sole purpose in life is to provide a single ArrayManager that has two distinct "InputImpedance",
	///  "InputConfig", etc. variables. It is needed by the vscan app MeasScience and requires special handling
	///  due to the lack of easy support for array manipulation in vscan apps.
	/// </summary>
	public partial class RfAndBbIQAcqHandler : ExtendedMBRObject, IMacEngine, ISAInputOutput
	{
		#region Constants and Name Strings

		/// <summary>
		/// Receiver and input indices, both 0 and 1; the I-then-Q order matches the two-element
		/// IQExternalAtten array built in ApplyInputOutputIQSettings.
		/// </summary>
		public class Constants
		{
			public const int ReceiverA = 0;
            public const int ReceiverB = 1;
			public const int IInput = 0;
			public const int QInput = 1;

			/// <summary>
			/// Holds a reference to the same array as the baseband handler's constant, so changing
			/// an element through either name changes it for both.
			/// </summary>
			public static readonly BBIQAcqHandler.OutputDataTypeEnum[] OutputDataTypeIQ = BBIQAcqHandler.Constants.OutputDataTypeIQ;

			public const double MaxSampleRate = 100000000;
		}

		/// <summary>
		/// Parameter name keys, matched as exact strings. InputClippingValue contains spaces,
		/// unlike the other keys.
		/// </summary>
		public class NameStrings
		{
			public const string TriggerLevelStable       = "TriggerLevelStable";
			public const string TriggerPeriod            = "TriggerPeriod";
			public const string TriggerPeriodTimeShiftIncrement  = "TriggerPeriodTimeShiftIncrement";
			public const string BBAuxChannelCenterFrequency = "BBAuxChannelCenterFrequency"; 
			public const string BBAuxChannelBandwidth    = "BBAuxChannelBandwidth";
			public const string BBCenterFrequency        = "BBCenterFrequency";
			public const string BlocksPerCapture         = "BlocksPerCapture";
			public const string BBGainRangeI             = "BBGainRangeI";
			public const string BBGainRangeQ             = "BBGainRangeQ";
            public const string InputConfigI             = "InputConfigI";
            public const string InputConfigQ             = "InputConfigQ";
            public const string InputImpedanceI          = "InputImpedanceI";
            public const string InputImpedanceQ          = "InputImpedanceQ";
            public const string InputMode                = "InputMode";
            public const string InputSkewI               = "InputSkewI";
            public const string InputSkewQ               = "InputSkewQ";
            public const string IQExternalAtten          = "IQExternalAtten";
            public const string QExternalAttenCoupled    = "QExternalAttenCoupled";
            public const string PhaseShift               = "PhaseShift";
            public const string ActualSampleRate         = "ActualSampleRate";
            public const string Offset                   = "Offset";
            public const string Shift                    = "Shift";
            public const string MeasurementTime          = "MeasurementTime";
            public const string CenterAmptd              = "CenterAmptd";
            public const string SingleCapture            = "SingleCapture";
            public const string Histogram                = "Histogram";
			public const string InputClippingValue       = "Input Clipping Value";
        }

		#endregion

		#region Input Control Properties

		/// <summary>
		/// Applies the IQ Input / Output settings to the current engines
		/// </summary>
		public void ApplyInputOutputIQSettings() {
			
			// All IQ values are read from one snapshot of the current system properties, then
			// compared field by field against the last values pushed.
			var iqIoProperties = BbiqInputCurrentProxy.SystemCurrentPropertyValues;
			Types.BbiqSignalInput iqInput = iqIoProperties.BbiqSignalInput;
			BbiqInputImpedance iqInputImpedanceValueI = iqIoProperties.InputImpedanceI;
			BbiqInputImpedance iqInputImpedanceValueQ = iqIoProperties.InputImpedanceQ;
			BbiqInputConfig iqInputConfigI = iqIoProperties.InputConfigI;
			BbiqInputConfig iqInputConfigQ = iqIoProperties.InputConfigQ;

			double iqInputSkewI = iqIoProperties.InputSkewI;
			double iqInputSkewQ = iqIoProperties.InputSkewQ;

			double extGainI = iqIoProperties.ExtGainI;
			double extGainQ = iqIoProperties.ExtGainQ;
			bool extGainQCoupled = iqIoProperties.ExtGainQCoupled;

			// we don't want to do this the first time through the loop;
			// we don't want to apply the measurement settings - just initialize the variables
			if (!m_LastAutoValueInitialized || (iqInput != m_LastAutoIQInputValue)) {
				// The check sits inside the change test, so an IndIQ input is only checked when
				// the input mode is first applied or changes.
				Agilent.SA.Utils.AssertUtil.DebugAssert(
					"RfAndBbIQAcqHandler", iqInput != BbiqSignalInput.IndIQ, "RfAndBbIQAcqHandler does not support BbiqSignalInput.IndIQ");
				this.InputMode = BBIQAcqHandler.ToMacEnum(iqInput);
				// Remembering the pushed value lets later calls skip the setter while the system
				// value stays the same.
				m_LastAutoIQInputValue = iqInput;
			}

			if (!m_LastAutoValueInitialized || (iqInputImpedanceValueI != m_LastAutoIQInputImpedanceValueI)) {
				this.InputImpedanceI = BBIQAcqHandler.ToMacEnum(iqInputImpedanceValueI);
				m_LastAutoIQInputImpedanceValueI = iqInputImpedanceValueI;
			}

			if (!m_LastAutoValueInitialized || (iqInputImpedanceValueQ != m_LastAutoIQInputImpedanceValueQ)) {
				this.InputImpedanceQ = BBIQAcqHandler.ToMacEnum(iqInputImpedanceValueQ);
				m_LastAutoIQInputImpedanceValueQ = iqInputImpedanceValueQ;
			}

			if (!m_LastAutoValueInitialized || (iqInputConfigI != m_LastAutoIQInputConfigI)) {
				this.InputConfigI = BBIQAcqHandler.ToMacEnum(iqInputConfigI);
				m_LastAutoIQInputConfigI = iqInputConfigI;
			}

			if (!m_LastAutoValueInitialized || (iqInputConfigQ != m_LastAutoIQInputConfigQ)) {
				this.InputConfigQ = BBIQAcqHandler.ToMacEnum(iqInputConfigQ);
				m_LastAutoIQInputConfigQ = iqInputConfigQ;
			}

			if (!m_LastAutoValueInitialized || (iqInputSkewI != m_LastAutoIQInputSkewI)) {
				this.InputSkewI = iqInputSkewI;
				m_LastAutoIQInputSkewI = iqInputSkewI;
			}

			if (!m_LastAutoValueInitialized || (iqInputSkewQ != m_LastAutoIQInputSkewQ)) {
				this.InputSkewQ = iqInputSkewQ;
				m_LastAutoIQInputSkewQ = iqInputSkewQ;
			}

			// Both gains are compared together and pushed as one array, so a change in either
			// rewrites both. Gain is negated into attenuation: ExtGainI 10 and ExtGainQ -3 give
			// {-10, 3}.
			if (!m_LastAutoValueInitialized || (extGainI != m_LastAutoExtIGain) || (extGainQ != m_LastAutoExtQGain)) {
				this.IQExternalAtten = new double[] {  -extGainI, -extGainQ };
				m_LastAutoExtIGain = extGainI;
				m_LastAutoExtQGain = extGainQ;
			}

			if (!m_LastAutoValueInitialized || (extGainQCoupled != m_LastAutoExtQGainCoupled)) {
				this.QExternalAttenCoupled = extGainQCoupled;
				m_LastAutoExtQGainCoupled = extGainQCoupled;
			}

			// Set only after every comparison, so the first call pushes all values whatever the
			// m_LastAuto fields start as.
			m_LastAutoValueInitialized = true;
		}

		#endregion // Input Control Methods

		/// <summary>
		/// CopyFromSystemOnSetupType property. Indicates when/if to copy the current system settings.
		/// </summary>
		public CopyFromSystemOnSetupType CopyFromSystemOnSetup
		{
			// The getter reads only the RF handler and the setter writes both, so the two stay in
			// step only if they are changed through this property.
			get { return m_RfAcqHandler.CopyFromSystemOnSetup; }
			set {m_RfAcqHandler.CopyFromSystemOnSetup = value;
				m_BbAcqHandler.CopyFromSystemOnSetup = value;}
		}

		#region ISAInputOutput
		/// <summary>
		/// The same settings object is applied to the RF handler and then to the baseband handler.
		/// </summary>
		public void ApplySAInputOutputSettings()
		{
			// Apply Physics settings to MAC engine(s)
			m_IoSettings.ApplySettings(m_RfAcqHandler.SAInputOutputs);
			m_IoSettings.ApplySettings(m_BbAcqHandler.SAInputOutputs);
			// Dirty is cleared only after both handlers have received the settings.
			m_IoSettings.Dirty = false;
		}

		public ISAInputOutputSettings SAInputOutputs
		{
			get { return m_IoSettings;}
		}
		#endregion //ISAInputOutput

		public int IobCustomOutput
		{
			get;set;
		}

		#region IMacEngine methods that delegate to the acq handlers.
        public bool RequestFastCaptureData(System.Collections.Hashtable captureRequest, ArraySegmentEx<float> fastCaptureBuffer)
        {
            // APD mode takes priority over the active input. Baseband is used only when APD is
            // off, and the RF handler takes every other case.
            if (IsApd)
            {
                return m_ApdAcqHandler.RequestFastCaptureData(captureRequest, fastCaptureBuffer); 
            }
            else if (ActiveInput.BasebandIsActive)
			{
                return m_BbAcqHandler.RequestFastCaptureData(captureRequest, fastCaptureBuffer);
			}
            else
            {
                return m_RfAcqHandler.RequestFastCaptureData(captureRequest, fastCaptureBuffer);
            }
        }

        public bool RequestSegmentedInfo(int numberOfSegments, ref SegmentedCaptureTagBuffer[] segmentedCaptureTagBuffer)
        {
            // Always served by the RF handler, whichever input is active, through its
            // RequestSegmentedCaptureInfo method.
            return m_RfAcqHandler.RequestSegmentedCaptureInfo(numberOfSegments, ref segmentedCaptureTagBuffer);
        }

        public void AddParentArrayManagerObserver(IArrayManagerObserver parentArrManObserver)
        {
            // Registration goes to the _arrayMgrObserver member rather than to the acquisition
            // handlers.
            _arrayMgrObserver.AddParentArrayManagerObserver(parentArrManObserver);
        }

		#endregion
    }
}
