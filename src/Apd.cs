/*
 * Builds an amplitude probability distribution from the histogram that the IQ acquisition handler
 * accumulates, and drives an analog demodulation listener alongside it. SetupTask switches the
 * handler to histogram accumulation, hooks its overload events and copies the input settings into
 * the listener before the base setup runs. Each intermediate or final acquisition calls
 * UpdateNewData, which rebuilds a 1024-point amplitude axis, the histogram and the exceedance
 * curve and stores them in the m_Variables entries created by ConstructVariables. Overload events
 * are forwarded only while the measurement is not aborted, and Dispose unhooks the handler
 * instances that SetupTask attached.
 */
using System;
using System.ComponentModel;

using GPSA=Agilent.SA.GPSA;
using Agilent.Common.MemoryManager;

using Agilent.SA.MAC.PhysicsEnums;
using Agilent.SA.Instrument.Shared;
using Agilent.SA.InstInterfaces;
using Agilent.SA.Physics.Shared.PhysicsCapabilities;

namespace Agilent.SA.MAC
{
	/// <summary>
	/// Measures the amplitude probability distribution (APD) of the detector input
	/// </summary>
	public class Apd : MacIQMeasBase
	{
		private double[] m_histogramData;
		private EventHandler m_acqADCOverloadEventHandler;
		private EventHandler m_acqRFPreselOverloadEventHandler;
		private bool m_continuousMode;
		private GPSA.AnalogDemodListen m_analogDemod;
		/// <summary>
		/// Lets Dispose return at once on a second call, before it touches the listener or the base
		/// class again.
		/// </summary>
		private bool m_disposed = false;

		public event EventHandler NewDataReady;
		public event EventHandler ADCOverload;
		public event EventHandler RFPreselOverload;

		#region public properties

		/// <summary>
		/// Sets the mode of the measurement.
		/// </summary>
		[Category("Apd Inputs")]
		public bool ContinuousMode
		{
			get { return m_continuousMode; }
			set { m_continuousMode = value; }
		}

		/// <summary>
		/// Returns the Analog Demodulation object we listen to.
		/// </summary>
		[Category ("Apd Inputs")]
		public GPSA.AnalogDemodListen AnalogDemod
		{
			get {return m_analogDemod;}
		}

		// results

		/// <summary>
		/// The X values of the Amplitude vs Probability trace, in dB.
		/// </summary>
		[Category("Apd Results")]
		public double[] ApdXTrace
		{
			// Returns the amplitude axis stored by UpdateNewData; before any acquisition this is
			// the empty array from ConstructVariables.
			get { return (double[])m_Variables["ApdXTrace"].Value; }
		}

		/// <summary>
		/// The Y values of the Amplitude vs Probability trace.
		/// </summary>
		[Category("Apd Results")]
		public double[] ApdYTrace
		{
			// Each point is the fraction of histogram counts that lie above that amplitude bin,
			// falling to 0 at the last bin.
			get { return (double[])m_Variables["ApdYTrace"].Value; }
		}

		/// <summary>
		/// The histogram of the detector input.
		/// </summary>
		[Category("APD Results")]
		public double[] HistogramData
		{
			get {return (double[])m_Variables["histogramData"].Value;}
		}

		#endregion

		#region constructor

		public Apd() : base()
		{
			Agilent.SA.InstInterfaces.IPhysicsRequestFactories requestFactories = Agilent.SA.InstInterfaces.InstrumentServiceProvider.GetService<Agilent.SA.InstInterfaces.IPhysicsRequestFactories>();
			Agilent.Physics.PhysicsRequestFactory physRequestFac = (Agilent.Physics.PhysicsRequestFactory)requestFactories.SAPhysicsRequestFactory;
			m_analogDemod = new Agilent.SA.GPSA.AnalogDemodListen( physRequestFac );
		}
		#endregion

		#region disposal

		protected  override void Dispose(bool disposing)
		{
			if (m_disposed)
			{
				return;
			}

			if (disposing)
			{
				if (this.m_IQAcqHandler != null)
				{
					// Removes the delegates stored by SetupTask, so these fields must still hold
					// the instances that were added.
					this.m_IQAcqHandler.ADCOverload -= m_acqADCOverloadEventHandler;
					this.m_IQAcqHandler.RFPreselOverload -= m_acqRFPreselOverloadEventHandler;
				}
				if (m_analogDemod != null)
				{
					m_analogDemod.Dispose();
				}
			}

			// Cleared even when disposing is false, so ReleaseResources sees null and skips the
			// listener.
			this.m_analogDemod = null;

			base.Dispose(disposing);

			m_disposed = true;
		}
		#endregion

		public override void Initialize(IMac handler)
		{
			Initialize(handler, true);
		}

		public override void PrepareResources()
		{
			//reset AD after another modulation consumer (like PR had done it)
			m_analogDemod.ForceOffState();
		}

		protected override void ExecuteTask()
		{
			// The listener runs only when it is both continuous and active, and it runs before the
			// base task.
			if (m_analogDemod.Continuous && m_analogDemod.Active)
			{
				m_analogDemod.Execute();
			}
			base.ExecuteTask();
		}

		/// <summary>
		/// shutdown the analog demodulation hardware
		/// </summary>
		public override void ReleaseResources()
		{
			// The null check covers calls after Dispose has cleared the listener; an inactive
			// listener is left alone.
			if (m_analogDemod != null && m_analogDemod.Active)
			{
				m_analogDemod.Abort();
			}
		}

		/// <summary>
		/// creates all Variables, meaning the histogramData, ApdXTrace and ApdYTrace
		/// </summary>
		protected override void  ConstructVariables()
		{
			base.ConstructVariables ();

			// All three entries start with one shared empty array, so the result properties return
			// length zero until the first update.
			double[] temp = new double[0];
			m_Variables.Add("histogramData",temp);
			m_Variables.Add("ApdXTrace", temp);
			m_Variables.Add("ApdYTrace", temp);

		} // ConstructVariables

		protected override void SetupTask()
		{
			// Histogram accumulation selects the data that UpdateNewData reads from the handler's
			// Histogram property.
			m_IQAcqHandler.AccumulationMode = AccumulationMode.Histogram;

			// Kept in fields so that Dispose can remove the same delegate instances.
			m_acqADCOverloadEventHandler = EventHandlerFactory.Create(new EventHandler(OnADCOverload), true);
			m_acqRFPreselOverloadEventHandler = EventHandlerFactory.Create(new EventHandler(OnRFPreselOverload), true);
			this.m_IQAcqHandler.ADCOverload += m_acqADCOverloadEventHandler;
			this.m_IQAcqHandler.RFPreselOverload += m_acqRFPreselOverloadEventHandler;

			m_analogDemod.AnalogOutConflict = this.m_IoSettings.AnalogOutConflict;
			m_analogDemod.UseRFPreselector = this.m_IoSettings.UseRFPreselector;
			m_analogDemod.RfInputPort = this.m_IoSettings.RFInputPort;

			// The base setup runs last, after the accumulation mode, the event hooks and the
			// listener settings are in place.
			base.SetupTask();
		}

		/// <summary>
		/// Working buffers for 1024 amplitude bins, reused and overwritten by every UpdateNewData
		/// call.
		/// </summary>
		double[] amplitudeArray = new double[1024];
		double[] histogramArray = new double[1024];
		int[] accHistogramArray = new int[1024];
		double[] APDYArray = new double[1024];
		double[] APDXArray = new double[1024];

		/// <summary>
		/// Publishes the data of an intermediate acquisition.
		/// </summary>
		protected override void ExecuteNewAcqProcess()
		{
			UpdateNewData();
			// A single capture reports completion and stops the acquisition after its first data;
			// otherwise NewDataReady is raised unless the measurement was aborted.
			if (this.SingleCapture)
			{
				SafeInvokeCompletedEvent(this, EventArgs.Empty);	
				m_IQAcqHandler.Abort();
			}
			else if (!m_Aborted)
			{
				EventHelper.SafeInvokeEvent(NewDataReady, this, EventArgs.Empty);
			}
		}

		protected override void ExecutePostAcqProcess()
		{
			// The final acquisition refreshes the results without raising NewDataReady.
			UpdateNewData();
		}

		private void UpdateNewData()
		{
			m_histogramData = m_IQAcqHandler.Histogram;
			double clip = m_IQAcqHandler.InputClippingValue;
			double sum = 0;
			int amplIndex = 0;

			// APD definition
			for (int i = 512; i >= 0; i--)
			{
				// Bin 512 holds CenterAmptd, and each step down subtracts 0.1881 dB, so bin 0 is
				// CenterAmptd minus 96.3072 dB; the float cast trims each value to single
				// precision.
				amplitudeArray[i] = (float)(CenterAmptd - amplIndex * 0.1881);
				amplIndex++;
			}

			amplIndex = 1;
			for (int j = 513; j < 1024; j++)
			{
				// Bins above 512 rise by 0.1881 dB each, ending at CenterAmptd plus 96.1191 dB at
				// bin 1023.
				amplitudeArray[j] = (float)(CenterAmptd + amplIndex * 0.1881);
				amplIndex++;
			}

			for (int i = 0; i < 1024; i++)
			{
				// Only the even entries of the handler histogram are used, so it must hold at
				// least 2047 values; their total becomes the divisor.
				histogramArray[i] = m_histogramData[(i * 2)];
				sum += histogramArray[i];
			}

			double preSum = sum;
			for (int k = 0; k < 1024; k++)
			{
				APDXArray[k] = amplitudeArray[k];
				// Each bin's count is subtracted before dividing, so APDYArray[k] is the share of
				// counts above bin k; counts 2, 1, 1 with a sum of 4 give 0.5, 0.25 and 0. If
				// every count is zero, each point is 0/0, which is NaN.
				preSum -= histogramArray[k];
				APDYArray[k] = (float)preSum / sum;
			}

			// The histogram is published as double[], as the HistogramData property reads it.
			m_Variables["histogramData"].Value = histogramArray;
			m_Variables["ApdXTrace"].Value = APDXArray;
			m_Variables["ApdYTrace"].Value = APDYArray;
			m_Variables["StatusBits"].Value = m_IQAcqHandler.StatusBits;
		}

		protected virtual void OnADCOverload(object sender, EventArgs e)
		{
			// Overloads that arrive after an abort are not forwarded to subscribers.
			if (!m_Aborted)
			{
				EventHelper.SafeInvokeEvent(ADCOverload, this, EventArgs.Empty);
			}
		}

		protected virtual void OnRFPreselOverload(object sender, EventArgs e)
		{
			if (!m_Aborted)
			{
				EventHelper.SafeInvokeEvent(RFPreselOverload, this, EventArgs.Empty);
			}
		}

		protected int m_iobCustomOutput = 31;

		public class NameStrings
		{
			/// <summary>
			/// These constants match the keys used in ConstructVariables and UpdateNewData.
			/// </summary>
			public const string HistogramData = "histogramData";
			public const string ApdYTrace = "ApdYTrace";
			public const string ApdXTrace = "ApdXTrace";
		}
	}
}
