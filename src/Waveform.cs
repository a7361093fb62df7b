/*
 * Runs a waveform measurement on IQ data: it sets up the IQ acquisition handler, acquires, then
 * passes the samples either to the DPD handler m_Bebop or to a ResultsConductor that computes
 * power statistics and traces, and publishes results and status through m_Variables.
 * ConstructVariables registers the variables, Initialize builds the ResultsConductor and the DPD
 * handler, SetupTask previews acquisition settings before setting up the handler, and
 * ExecutePostAcqProcess routes each acquisition. m_IFHighGain persists across passes and, in
 * autorange mode, decides which gain UpdateIFGain applies, allowing one low-gain retry after an
 * ADC overrange.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using Agilent.SA.InstInterfaces;
using Agilent.SA.MAC.AverageEnums;
using Agilent.SA.MAC.IFGainEnums;
using Agilent.SA.MAC.PhysicsEnums;
using Agilent.SA.MAC.WaveformMac;
using Agilent.SA.Physics;
using Agilent.SA.Types;
using Agilent.SA.Utils;
using Keysight.NativeMemory.Arrays;

namespace Agilent.SA.MAC {
    
    [MacEngine("Waveform Measurement Class", "Measurement")]
	public class Waveform : MacIQMeasBase {

		#region Name Strings

		/// <summary>
		/// All constants here except RequestIdTag equal keys added in ConstructVariables, so they
		/// can index m_Variables to read results.
		/// </summary>
		public class NameStrings {
			public const string RequestIdTag = "RequestIdTag";
			public const string MinCurRfEnvPwr = "MinCurRfEnvPwr";
			public const string MaxCurRfEnvPwr = "MaxCurRfEnvPwr";
			public const string MaxCurIQPwr = "MaxCurIQPwr";
			public const string MinCurIQPwr = "MinCurIQPwr";
			public const string MeanCurPwr = "MeanCurPwr";
			public const string MeanAvgPwr = "MeanAvgPwr";
			public const string PeakToMeanRatio = "PeakToMeanRatio";
			public const string IQ_dBm_Avg = "IQ_dBm_Avg";
		}
		#endregion

		#region Private Variables

		private ResultsConductor m_ResultsConductor;

		#region variables for "Handler" interactions to share the same acq between measurements

		private int m_MaxAcqPoints = IoUtils.MaxIQPoints;
		/// <summary>
		/// When true, ExecuteTask calls SetupParameterForIqAcqHandler before each base execution.
		/// </summary>
		private bool m_ResetIQParams;
		#endregion

		/// <summary>
		/// Starts true; in autorange mode it selects the maximum gain, is cleared after an ADC
		/// overrange to force a low-gain re-run, and is set back to true after any pass that does
		/// not retry.
		/// </summary>
		private bool m_IFHighGain = true;
		/// <summary>
		/// Serializes the PrepareResources and ReleaseResources calls made from the Enabled setter.
		/// </summary>
		private object m_lock = new object();
		/// <summary>
		/// Set at the end of Dispose so that later calls return at once.
		/// </summary>
		private bool m_disposed;

		#endregion

		#region Properties

		[Category("Wavefrom Parameters")]
		public bool ResetIQParams {
			get {
				return m_ResetIQParams;
			}
			set {
				m_ResetIQParams = value;
			}
		}

		[Category("Wavefrom Parameters")]
		public bool AverageState {
			get {
				// The averaging settings live in m_Variables and are copied into the
				// ResultsConductor at each non-DPD post-acquisition pass, so a change takes effect
				// on the next processed acquisition.
				return (bool)m_Variables["Average State"].Value;
			}
			set {
				m_Variables["Average State"].Value = value;
			}
		}

		[Category("Wavefrom Parameters")]
		public AverageType AverageType {
			get {
				return (AverageType)m_Variables["Average Type"].Value;
			}
			set {
				m_Variables["Average Type"].Value = value;
			}
		}

		[Category("Wavefrom Parameters")]
		public int AverageNumber {
			get {
				return (int)m_Variables["Average Number"].Value;
			}
			set {
				m_Variables["Average Number"].Value = value;
			}
		}

		[Category("Wavefrom Parameters")]
		public int AverageCount {
			get {
				// Backed by the variable named "Average Counter", not "Average Count".
				return (int)m_Variables["Average Counter"].Value;
			}
			set {
				m_Variables["Average Counter"].Value = value;
			}
		}

		[Category("Wavefrom Parameters")]
		public double RFInputImpedance {
			get {
				return (double)m_Variables["RFInputImpedance"].Value;
			}
			set {
				m_Variables["RFInputImpedance"].Value = value;
			}
		}

		#region IF Gain

		/// <summary>
		/// This is a correction to the IFGain to account precisely for the IFGain as included in the
		/// MAC stack.
		/// </summary>
		public double IFGainOffset {
			// Writing the offset recomputes IFGain immediately rather than waiting for the next
			// acquisition.
			get {
				return (double)m_Variables["IFGainOffset"].Value;
			}
			set {
				m_Variables["IFGainOffset"].Value = value;
				UpdateIFGain();
			}
		}

		public IFGainState IFGainState {
			get {
				return (IFGainState)m_Variables["IfGainState"].Value;
			}
			set {
				// Writing the state also recomputes IFGain; Autorange defers the choice to
				// m_IFHighGain.
				m_Variables["IfGainState"].Value = value;
				UpdateIFGain();
			}
		}

		public bool IFHighGain {
			get {
				// The getter first copies m_IFHighGain into the "IfHighGain" variable, so that
				// variable is refreshed only on a read; with no setter, the value changes only
				// through autoranging.
				m_Variables["IfHighGain"].Value = m_IFHighGain;
				return (bool)m_Variables["IfHighGain"].Value;
			}
		}

		/// <summary>
		/// Picks the gain limits and adds the offset. With the default IF, the limits are 0 and
		/// MaxIFGain from DIFB10MCapabilities; with AuxWide, both come from AuxWBDIFCapabilities.
		/// For example, if MaxIFGain were 10 and the offset 0.5, High or autorange with
		/// m_IFHighGain true gives IFGain 10.5, and Low gives 0.5.
		/// </summary>
		private void UpdateIFGain() {
			var dif = (System.Collections.Hashtable)PlatformDatabase["DIFB10MCapabilities"];
			double min = 0;
			double max = (double)dif["MaxIFGain"];

			if (IFType == IFTypes.AuxWide) {
				var vif = (System.Collections.Hashtable)PlatformDatabase["AuxWBDIFCapabilities"];
				min = (double)vif["MinIFGain"];
				max = (double)vif["MaxIFGain"];
			}

			if (IFGainState == IFGainState.High) {
				IFGain = IFGainOffset + max;
			}
			else if (IFGainState == IFGainState.Low) {
				IFGain = IFGainOffset + min;
			}
			else {
				if (m_IFHighGain) {
					IFGain = IFGainOffset + max;
				}
				else {
					IFGain = IFGainOffset + min;
				}
			}
		}

		#endregion

		#endregion

		#region DPD Properties
		[Category("DPD Parameters")]
		public bool DpdEnable { get; set; }
		#endregion DPD Properties

		#region DPD Handler Properties
		/// <summary>
		/// Created in Initialize and set to null in Dispose; the forwarding properties below and
		/// the Enabled setter dereference it, so they need Initialize to have run first.
		/// </summary>
		private DpdBebopHandler m_Bebop;

		[Category("DPD Handler Parameters")]
		public int DpdLutSize {
			get { return m_Bebop.DpdLutSize; }
			set { m_Bebop.DpdLutSize = value; }
		}

		[Category("DPD Handler Parameters")]
		public int DpdLutPolynomialOrderAmAm {
			get { return m_Bebop.DpdLutPolynomialOrderAmAm; }
			set { m_Bebop.DpdLutPolynomialOrderAmAm = value; }
		}

		[Category("DPD Handler Parameters")]
		public int DpdLutPolynomialOrderAmPm {
			get { return m_Bebop.DpdLutPolynomialOrderAmPm; }
			set { m_Bebop.DpdLutPolynomialOrderAmPm = value; }
		}
		#endregion DPD Handler Properties

		#region Results

		[Category("Waveform Results")]
		public double SampleRate {
			get {
				return (double)m_Variables["SampleRate"].Value;
			}
		}

		[Category("Waveform Results")]
		public double MinCurRfEnvPwr {
			get {
				return (double)m_Variables["MinCurRfEnvPwr"].Value;
			}
		}

		[Category("Waveform Results")]
		public double MaxCurRfEnvPwr {
			get {
				return (double)m_Variables["MaxCurRfEnvPwr"].Value;
			}
		}

		[Category("Waveform Results")]
		public double MaxCurIQPwr {
			get {
				return (double)m_Variables["MaxCurIQPwr"].Value;
			}
		}

		[Category("Waveform Results")]
		public double MinCurIQPwr {
			get {
				return (double)m_Variables["MinCurIQPwr"].Value;
			}
		}

		[Category("Waveform Results")]
		public double MeanCurPwr {
			get {
				return (double)m_Variables["MeanCurPwr"].Value;
			}
		}

		[Category("Waveform Results")]
		public double MeanAvgPwr {
			get {
				return (double)m_Variables["MeanAvgPwr"].Value;
			}
		}

		[Category("Waveform Results")]
		public double PeakToMeanRatio {
			get {
				return (double)m_Variables["PeakToMeanRatio"].Value;
			}
		}

		[Category("Waveform Results")]
		public SingleArray IQ_Volts {
			get {
				return (SingleArray)m_Variables["IQ_Volts_Trace"].Value;
			}
		}

		[Category("Waveform Results")]
		public SingleArray I_Volts {
			get {
				return (SingleArray)m_Variables["I_Volts_Trace"].Value;
			}
		}

		[Category("Waveform Results")]
		public SingleArray Q_Volts {
			get {
				return (SingleArray)m_Variables["Q_Volts_Trace"].Value;
			}
		}

		[Category("Waveform Results")]
		public SingleArray IQ_dBm_Avg {
			get {
				return (SingleArray)m_Variables["IQ_dBm_Avg"].Value;
			}
		}
		#endregion Results

		#region DPD Handler Results
		[Category("Evm Handler Results")]
		public SingleArray DpdLutAmAmV {
			get { return m_Bebop.DpdLutAmAmV; }
		}

		[Category("Evm Handler Results")]
		public SingleArray DpdLutAmPmV {
			get { return m_Bebop.DpdLutAmPmV; }
		}

		[Category("Evm Handler Results")]
		public SingleArray DpdLutXV {
			get { return m_Bebop.DpdLutXV; }
		}

		[Category("Evm Handler Results")]
		public double DiffEVM {
			get { return m_Bebop.DiffEVM; }
		}
		#endregion DPD Handler Results

		#region Params
		[Category("Waveform BebopServer")]
		public IBebopServer BebopServer {
			get {
				return (IBebopServer)m_Variables["BebopServer"].Value;
			}
			set {
				m_Variables["BebopServer"].Value = value;
			}
		}
		#endregion

		/// <summary>
		/// The getter returns m_Enabled while the setter goes through base.Enabled, then mirrors
		/// the value to the DPD handler and prepares or releases the ResultsConductor resources
		/// under m_lock.
		/// </summary>
		public override bool Enabled {
			get {
				return m_Enabled;
			}
			set {
				base.Enabled = value;
				m_Bebop.Enabled = value;

				lock (m_lock) {
					if (value) {
						PrepareResources();
					}
					else {
						ReleaseResources();
					}
				}
			}
		}

		#region Initialize
		/// <summary>
		/// base.Initialize runs first so the acquisition handler exists before the DPD handler is
		/// initialized. A fresh ResultsConductor is made on each call, but an existing DPD handler
		/// is reused, which means a BebopServer set after the first Initialize does not reach it.
		/// </summary>
		public override void Initialize(IMac handler) {
			base.Initialize(handler);
			m_ResultsConductor = new ResultsConductor();

			//Create and Initialized new sub-measurements
			if (m_Bebop == null) {
				m_Bebop = new DpdBebopHandler(BebopServer);
			}
			// This follows MacMeasBase initialization which performs the acqHandler initialization
			m_Bebop.Initialize(this);
			m_Bebop.AddParentArrayManagerObserver(ArrayManagerObserver);
		}
		#endregion

		#region Dispose

		/// <summary>
		/// Disables the DPD handler before disposing it; on the finalizer path (disposing false)
		/// the handler is only dropped.
		/// </summary>
		protected override void Dispose(bool disposing) {

			if (m_disposed) {
				return;
			}

			if (disposing) {
				if (m_Bebop != null) {
					m_Bebop.Enabled = false;
					m_Bebop.Dispose();
				}
			}

			// Indicate that the m_Bebop reference has been freed.
			m_Bebop = null;
			base.Dispose(disposing);
			m_disposed = true;
		}

		#endregion

		/// <summary>
		/// base.ConstructVariables must run first because DataFormat, PreFilterEnable and RFGain
		/// are overwritten here, not added. Scalar results start at -999.0 and the trace arrays at
		/// null until a non-DPD pass fills them in. BebopServer must be assigned before Initialize,
		/// because the DPD handler is constructed with it.
		/// </summary>
		protected override void ConstructVariables() {
			base.ConstructVariables();

			m_Variables["DataFormat"].Value = DataFormat.Float;
			m_Variables["PreFilterEnable"].Value = PreFilterEnable.Auto;
			m_Variables["RFGain"].Value = 3.0;

			m_Variables.Add("Average Type", AverageType.Rms);
			m_Variables.Add("Average State", false);
			m_Variables.Add("Average Number", 10);
			m_Variables.Add("Average Counter", 0);
			m_Variables.Add("RFInputImpedance", 50.0);
			m_Variables.Add("SampleRate", 0.0);
			m_Variables.Add("MinCurRfEnvPwr", -999.0);
			m_Variables.Add("MaxCurRfEnvPwr", -999.0);
			m_Variables.Add("MaxCurIQPwr", -999.0);
			m_Variables.Add("MinCurIQPwr", -999.0);
			m_Variables.Add("MeanCurPwr", -999.0);
			m_Variables.Add("MeanAvgPwr", -999.0);
			m_Variables.Add("PeakToMeanRatio", -999.0);

			m_Variables.Add("IFGainOffset", 0.0);
			m_Variables.Add("IfGainState", IFGainState.Autorange);
			m_Variables.Add("IfHighGain", true);

			m_Variables.Add("IQ_Volts_Trace", null);
			m_Variables.Add("I_Volts_Trace", null);
			m_Variables.Add("Q_Volts_Trace", null);
			m_Variables.Add("IQ_dBm_Avg", null);

			m_Variables.Add("BebopServer", null);
		}

		protected override void SetupTask() {
			base.SetupTask();
			// Setup and PreviewSettings IQAcqHandler before the SANM.Preview()
			m_IQAcqHandler.PreviewSettings();

			// Setup m_Bebop after IQAcqHandler.PreviewSettings()
			m_Bebop.Setup();

			// Update SANM variables for SANM.Preview() based on IQAcqHandler.PreviewSettings()
			UpdatePreviewSettingsVariables();
		}

		/// <summary>
		/// An ActualIFBw of 0.0 is taken to mean the handler has no resolved bandwidth yet, so the
		/// requested IFBW is pushed into it. Otherwise the variable takes the handler's actual
		/// value; for example, a request of 1e6 resolved to 1.2e6 leaves IFBW at 1.2e6 for the
		/// preview.
		/// </summary>
		private void UpdatePreviewSettingsVariables() {
			// Update SANM IFBW variables for SANM.Preview() 
			if (m_IQAcqHandler.ActualIFBw == 0.0) {
				m_IQAcqHandler.IFBW = (double)m_Variables["IFBW"].Value;
			}
			else {
				m_Variables["IFBW"].Value = m_IQAcqHandler.ActualIFBw;
			}

			// Update SANM SampleInterval for SANM.Preview() 
			m_Variables["SampleInterval"].Value = m_IQAcqHandler.SampleInterval;
		}

		public override void PrepareResources() {
			m_ResultsConductor.PrepareResources();
		}

		public override void ReleaseResources() {
			m_ResultsConductor.ReleaseResources();
		}

		#region Execute

		/// <summary>
		/// SetupParameterForIqAcqHandler must run before base.ExecuteTask so the acquisition uses
		/// the reset parameters.
		/// </summary>
		protected override void ExecuteTask() {

			Trace.WriteLineIf(Diagnostics.TraceSwitch.TraceVerbose, "ExecuteTask", ToString());

			if (m_ResetIQParams) {
				SetupParameterForIqAcqHandler();
			}

			base.ExecuteTask();

			Trace.WriteLineIf(Diagnostics.TraceSwitch.TraceVerbose, "ExecuteTask Completed", ToString());
		}

		/// <summary>
		/// Returns with no completed event when aborted, when there is no acquisition handler, or
		/// when no data arrived; every other path ends in DoCompleteEvent, either here or in the
		/// re-run started by Execute.
		/// </summary>
		protected override void ExecutePostAcqProcess() {

			if (m_Aborted) {
				return;
			}

			if (m_IQAcqHandler == null) {
				return;
			}

			// Fast capture publishes status and completes without gain autoranging or any data
			// processing.
			if (FastCaptureActivated) {
				UpdateActualParametersAndErrors();
				DoCompleteEvent();
				return;

			}

			// Autorange retry: a high-gain pass that overranges the ADC turns off pipelining,
			// drops to low gain and runs the measurement again without raising completion. On that
			// re-run m_IFHighGain is false, so the condition fails and processing continues, which
			// limits each measurement to one retry.
			if ((IFGainState)m_Variables["IfGainState"].Value == IFGainState.Autorange && 
				m_IFHighGain && StatusBits.Contains(StatusQuestionableIntegrity.ADCOverRange)) {
				PipelinedAcqEnabled = false;
				m_IFHighGain = false;
				UpdateIFGain();
				Execute();
				return;
			}

			// Restores high gain for the next measurement, after the IFGain for this pass has
			// already been used.
			m_IFHighGain = true;
			UpdateIFGain();

			PipelinedAcqEnabled = true;

			// The data is checked only after status is published, because the status update must
			// happen even when data is missing.
			UpdateActualParametersAndErrors();

			// The abort check is repeated here because an abort can arrive while status is being
			// published.
			if (m_IQAcqHandler.ActualAcquisitionPoints == 0 || m_Aborted) {
				return;
			}

			if (m_IQAcqHandler.DataFloat == null || m_IQAcqHandler.DataFloat.Length == 0) {
				return;
			}

			// DPD/Non-DPD logic
			if (!m_Aborted && DpdEnable) {
                SetupBebop();
				DpdProcessData();
				DoCompleteEvent();
				return;
			}

			// Non-DPD Path
			m_ResultsConductor.AverageState = (bool)m_Variables["Average State"].Value;
			m_ResultsConductor.AverageType = (AverageType)m_Variables["Average Type"].Value;
			m_ResultsConductor.AverageNumber = (int)m_Variables["Average Number"].Value;
			m_ResultsConductor.AverageCount = (int)m_Variables["Average Counter"].Value;
			m_ResultsConductor.RFInputImpedance = (double)m_Variables["RFInputImpedance"].Value;
			m_ResultsConductor.AdcDirect = ADCDirect;
			// Go receives DataFloatEx2 along with the sample interval and point count, whereas the
			// DPD path copies from DataFloat.
			m_ResultsConductor.Go(m_IQAcqHandler.DataFloatEx2, m_IQAcqHandler.SampleInterval, m_IQAcqHandler.ActualAcquisitionPoints);

			// Each non-DPD pass publishes the results into m_Variables, where the read-only result
			// properties pick them up.
			m_Variables["IQ_Volts_Trace"].Value = m_ResultsConductor.IQ_Volts;
			m_Variables["I_Volts_Trace"].Value = m_ResultsConductor.I_Volts;
			m_Variables["Q_Volts_Trace"].Value = m_ResultsConductor.Q_Volts;
			m_Variables["IQ_dBm_Avg"].Value = m_ResultsConductor.IQ_dBm_Avg;
			m_Variables["SampleRate"].Value = m_ResultsConductor.SampleRate;
			m_Variables["MinCurRfEnvPwr"].Value = m_ResultsConductor.MinCurRfEnvPwr;
			m_Variables["MaxCurRfEnvPwr"].Value = m_ResultsConductor.MaxCurRfEnvPwr;
			m_Variables["MaxCurIQPwr"].Value = m_ResultsConductor.MaxCurIQPwr;
			m_Variables["MinCurIQPwr"].Value = m_ResultsConductor.MinCurIQPwr;
			m_Variables["MeanCurPwr"].Value = m_ResultsConductor.MeanCurPwr;
			m_Variables["MeanAvgPwr"].Value = m_ResultsConductor.MeanAvgPwr;
			m_Variables["PeakToMeanRatio"].Value = m_ResultsConductor.PeakToMeanRatio;

			DoCompleteEvent();
		}

		/// <summary>
		/// Each sample is two floats, so the buffer is resized to twice the point count. For
		/// example, 1000 points with a 1e-6 s interval give 2000 copied floats and a
		/// SamplingFrequency of 1e6 Hz, narrowed to float.
		/// </summary>
		private void SetupBebop() {
			Trace.WriteLineIf(Diagnostics.TraceSwitch.TraceInfo, "SetupBebop", "Waveform");
			int actualSamples = m_IQAcqHandler.ActualAcquisitionPoints;

			m_Bebop.AcquisitionPoints = actualSamples;
			m_Bebop.SamplingFrequency = (float)(1.0 / m_IQAcqHandler.SampleInterval);

			//Copy IQ data
			int size = actualSamples * 2;  //IQ == 2*ActualSamples
			m_Bebop.MeasuredIQData.Resize(size); 
			NativeArray.CopyFrom(m_Bebop.MeasuredIQData, m_IQAcqHandler.DataFloat, 0, 0, size);
		}

		#endregion

		/// <summary>
		/// Copies the handler's status, timing and level values into the public variables. If
		/// InvalidTriggerEncountered is reported while AutoTrigger is off, AutoTriggerTime is set
		/// to double.MaxValue.
		/// </summary>
		private void UpdateActualParametersAndErrors() {
			// public variables
			m_Variables["ErrorsAndWarnings"].Value = m_IQAcqHandler.ErrorsAndWarnings;
			m_Variables["StatusBits"].Value = m_IQAcqHandler.StatusBits;

			if (m_IQAcqHandler.ErrorsAndWarnings.Count != 0) {
				foreach (int key in m_IQAcqHandler.ErrorsAndWarnings.Keys) {
					if (key == (int)SA.Types.Errors.InvalidTriggerEncountered && !(bool)m_Variables["AutoTrigger"].Value) {
						m_Variables["AutoTriggerTime"].Value = double.MaxValue;
					}
				}
			}

			// special case: IqAcqHandler 'IFBW' is 'Actual IFBW'
			m_Variables["ActualIFBW"].Value = m_IQAcqHandler.IFBW;

			m_Variables["SampleInterval"].Value = m_IQAcqHandler.SampleInterval;
			m_Variables["ActualAcqTime"].Value = m_IQAcqHandler.ActualAcqTime;
			m_Variables["ActualAcquisitionPoints"].Value = m_IQAcqHandler.ActualAcquisitionPoints;

			m_Variables["ClippingLevel"].Value = m_IQAcqHandler.ClippingLevel;
			m_Variables["DBFS"].Value = m_IQAcqHandler.DBFS;

			// custom variables
			TriggerInterpolatorTime = m_IQAcqHandler.TriggerInterpolatorTime;
		}

		/// <summary>
		/// Suppresses the completed event after an abort, so callers see either an abort or a
		/// completion.
		/// </summary>
		private void DoCompleteEvent() {
			if (!m_Aborted) {
				SafeInvokeCompletedEvent(this, EventArgs.Empty);
			}
		}

		/// <summary>
		/// Abort is checked again between Apply and Execute, so an abort during Apply skips
		/// Execute.
		/// </summary>
		private void DpdProcessData() {

			if (!m_Aborted) {
				m_Bebop.Apply();
			}

			if (!m_Aborted) {
				m_Bebop.Execute();
			}
		}

		/// <summary>
		/// The null check lets an abort after Dispose, when m_Bebop is null, still reach
		/// base.AbortTask.
		/// </summary>
		protected override void AbortTask() {

			Trace.WriteLineIf(Diagnostics.TraceSwitch.TraceInfo, "AbortTask", "Waveform");
			base.AbortTask();
			if (m_Bebop != null) {
				m_Bebop.Abort();
			}
		}

		#region Debug

		/// <summary>
		/// Writes the DPD parameters and then the input signal to the same path. Any exception goes
		/// to AssertUtil.DebugAssert and is not rethrown, so a failed store does not stop the
		/// measurement.
		/// </summary>
		public void StoreBebopParams(string filePath) {
			try {
				BebopDebug.StoreBebopParams(m_Bebop, filePath);
				BebopDebug.StoreBebopInputSignal(m_Bebop, filePath);
			}
			catch (Exception e) {
				AssertUtil.DebugAssert("Waveform::StoreBebopParams", false, e.Message, e.StackTrace, null);
			}
		}

		/// <summary>
		/// Exceptions are reported through DebugAssert and not rethrown, as in StoreBebopParams.
		/// </summary>
		public void StoreBebopOutputs(string filePath) {
			try {
				BebopDebug.StoreBebopOutputs(m_Bebop, filePath);
			}
			catch (Exception e) {
				AssertUtil.DebugAssert("Waveform::StoreBebopOutputs", false, e.Message, e.StackTrace, null);
			}
		}

		/// <summary>
		/// Passes null for both optional arguments of StoreAdhXml; exceptions are handled as in the
		/// other store methods.
		/// </summary>
		public void StoreBebopAdhXml(string filename) {
			try {
				BebopDebug.StoreAdhXml(m_Bebop, filename, null, null);
			}
			catch (Exception e) {
				AssertUtil.DebugAssert("Waveform::StoreBebopAdhXml", false, e.Message, e.StackTrace, null);
			}
		}

		#endregion
	}
}
