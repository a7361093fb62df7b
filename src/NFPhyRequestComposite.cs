/*
 * Runs a queued list of noise source requests, sweep acquisitions and alignment requests in order
 * on the calling thread. After starting each noise source request it blocks on a shared event
 * until that request reports completion or abort, or Abort is set, and then waits out the settling
 * time while the settling status bit is raised. Once aborted, the run ends at the next sweep
 * entry, and each remaining step first processes the last queued item as an alignment request. The
 * composite subscribes to the noise source requests passed to its constructor, and on disposal
 * unsubscribes from them and disposes them.
 */
using System;
using System.Collections;
using System.Threading;

using Agilent.Physics;
using Agilent.SA.InstInterfaces;
using Agilent.SA.MAC.PhysicsEnums;
using Agilent.SA.Instrument.Shared;
using Agilent.SA.Physics;
using Agilent.SA.PlatformDatabase;
using Agilent.SA.Types;
using Agilent.SAPhysics;
using Agilent.SAPhysics.Alignment;
using Agilent.SAPhysics.Attenuator;
using Agilent.SAPhysics.NoiseSource;
using Agilent.SA.Utils;

namespace Agilent.SA.MAC
{
	/// <summary>
	/// Class designed to collapse a series of independent Physics Requests into one Physics Request.
	/// </summary>
/// <remarks>
/// Physics requests are generally intended to transition the hardware to a new state, then perform a measurement.
/// </remarks>
	public class NFPhyRequestComposite : DisposableBase
	{
		ArrayList m_RequestList = null;
		NoiseSourceRequest[] m_NoiseSourceRequests = new NoiseSourceRequest[NUM_NOISE_SOURCE_REQUESTS];
		bool m_Abort = false;
        bool m_disposed = false;
		#region Settling
		IMessageService m_MessageService = null;
		/// <summary>
		/// Settling time in seconds; zero skips the settling wait and the status bit entirely.
		/// </summary>
		double m_SNSSettlingTime = 0.0D;
		public double SettlingTime
		{
            get { return m_SNSSettlingTime; }
            set { m_SNSSettlingTime = value; }
		}
		/// <summary>
		/// Must be assigned before Process whenever SettlingTime is non-zero, because the settling
		/// branch sets and clears status bits through it.
		/// </summary>
		public IMessageService MessageService
		{
			set
			{
				m_MessageService = value;
			}
		}
		#endregion
		const int NUM_NOISE_SOURCE_REQUESTS = 2;

		#region CompleteEvents
		Agilent.SAPhysics.NoiseSource.CompleteEventHandler[] m_NoiseSourceCompleteEventHandlers = new Agilent.SAPhysics.NoiseSource.CompleteEventHandler[NUM_NOISE_SOURCE_REQUESTS];

		Agilent.Physics.AbortCompleteEventHandler[] m_NoiseSourceAbortCompleteEventHandlers = new Agilent.Physics.AbortCompleteEventHandler[NUM_NOISE_SOURCE_REQUESTS];
		/// <summary>
		/// Abort control.
		/// </summary>
		public bool Abort
		{
			set
			{
				// Setting the event as well releases a Process call blocked waiting for a noise
				// source, so an abort does not hang on a request that never completes.
				m_Abort = value;
				m_WaitForNoiseSourceCompleteEvent.Set();
			}
		}

		System.Threading.ManualResetEvent m_WaitForNoiseSourceCompleteEvent = new System.Threading.ManualResetEvent(false);
		#endregion

        private NoiseFigureDelayTimer m_DelayTimer;

		/// <summary>
		/// NFPhyRequestComposite Constructor.
		/// </summary>
		public NFPhyRequestComposite(NoiseSourceRequest[] noiseSourceControls)
		{
			m_RequestList = new ArrayList();
			// The passed array replaces the default one; the handler arrays hold two entries, so
			// more than two requests would index past their end.
			m_NoiseSourceRequests = noiseSourceControls;
			// noise source
			for (int i = 0; i < m_NoiseSourceRequests.Length; i++)
			{
				m_NoiseSourceCompleteEventHandlers[i] = new Agilent.SAPhysics.NoiseSource.CompleteEventHandler(this.NoiseSourceRequestComplete);
				// The wrapped delegates are stored so that Dispose can unsubscribe exactly the
				// instances that were subscribed.
				m_NoiseSourceCompleteEventHandlers[i] = NoiseSourceShim.Create(m_NoiseSourceCompleteEventHandlers[i]);
				m_NoiseSourceRequests[i].Complete += m_NoiseSourceCompleteEventHandlers[i];
				m_NoiseSourceAbortCompleteEventHandlers[i] = new Agilent.Physics.AbortCompleteEventHandler(this.NoiseSourceAbort);
				m_NoiseSourceAbortCompleteEventHandlers[i] = Agilent.Physics.PhysicsResultShim.Create(m_NoiseSourceAbortCompleteEventHandlers[i]);
				m_NoiseSourceRequests[i].AbortComplete += m_NoiseSourceAbortCompleteEventHandlers[i];
			}
            m_DelayTimer = new NoiseFigureDelayTimer();
        }

        protected override void Dispose(bool disposing)
        {
            if (m_disposed)
            {
                return;
            }
            if (disposing)
			{
				if (m_NoiseSourceRequests != null)
				{
					for (int i = 0; i < m_NoiseSourceRequests.Length; i++)
					{
						if (m_NoiseSourceRequests[i] != null)
						{
							m_NoiseSourceRequests[i].Complete -= m_NoiseSourceCompleteEventHandlers[i];
							m_NoiseSourceRequests[i].AbortComplete -= m_NoiseSourceAbortCompleteEventHandlers[i];
							// The composite owns the requests it was given and disposes them here.
							m_NoiseSourceRequests[i].Dispose();
							m_NoiseSourceRequests[i] = null;
						}
					}
				}
				if (m_WaitForNoiseSourceCompleteEvent != null)
				{
					m_WaitForNoiseSourceCompleteEvent.Close();
				}
			}
			m_NoiseSourceRequests = null;
			m_WaitForNoiseSourceCompleteEvent = null;
			base.Dispose(disposing);
            m_disposed = true;
        }

		private void NoiseSourceAbort(Object sender, Object e)
		{
			// Completion and abort both signal the same event, so either one ends the wait in
			// Process.
			m_WaitForNoiseSourceCompleteEvent.Set();
		}

		private void NoiseSourceRequestComplete(Object sender, Object outputs)
		{
			m_WaitForNoiseSourceCompleteEvent.Set();
		}

		/// <summary>
		/// Clears the list of outstanding requests.
		/// </summary>
		public void Clear()
		{
			m_RequestList.Clear();
		}

		/// <summary>
		/// Adds a request to the list of requests.
		/// </summary>
		public void Add(System.Object request)
		{
			m_RequestList.Add(request);
		}

		/// <summary>
		/// Processes the queued requests in order, waiting after each noise source request
		/// to allow for NS switching and settling time.
		/// </summary>
		public void Process()
		{
			for (int i = 0; i < m_RequestList.Count; i++)
			{
				if (m_Abort == true)
				{
					// When aborted, the last queued item must be an AlignmentRequest, since it is
					// cast and processed before the current item on every remaining iteration.
					AlignmentRequest lastAlignmetRequest = (AlignmentRequest)m_RequestList[m_RequestList.Count - 1];
					lastAlignmetRequest.Process();
				}

				if (m_RequestList[i] is NoiseSourceRequest)
				{
					PhysicsRequest request = (PhysicsRequest)m_RequestList[i];
					// Resetting before Process keeps a signal left over from an earlier request
					// from releasing the wait early.
					m_WaitForNoiseSourceCompleteEvent.Reset();
					request.Process();
					m_WaitForNoiseSourceCompleteEvent.WaitOne();

					if (m_SNSSettlingTime != 0)
					{
						//SNS settling time in milliseconds.
						double sns_SettlingTimeMsec = m_SNSSettlingTime * 1000.0;

						m_MessageService.SetStatusBit(StatusOperation.Settling);
						// Sleeps in 50 ms slices and leaves the remainder to the delay timer; for
						// example, 0.23 s gives four sleeps of 50 ms and a 0.03 s delay. Once
						// aborted, the slices are counted down without sleeping and the final
						// delay is skipped.
						while (sns_SettlingTimeMsec > 50.0)
						{
							if (m_Abort == false)
							{
								System.Threading.Thread.Sleep(50);
							}
							sns_SettlingTimeMsec -= 50.0;
						}
						if (m_Abort == false)
						{
                            double delayInSeconds = sns_SettlingTimeMsec / 1000.0;
                            m_DelayTimer.Delay(delayInSeconds);
						}

						// Cleared even after an abort, so the settling bit is never left set.
						m_MessageService.ClearStatusBit(StatusOperation.Settling);
					}
				}
				else if (m_RequestList[i] is SASweepAcqHandler)
				{
					// An abort stops the run before the next sweep, and all later queued items are
					// skipped.
					if (m_Abort == true)
					{
						return;
					}
					SASweepAcqHandler acqHandler = (SASweepAcqHandler)m_RequestList[i];
					acqHandler.Execute();
				}
				else if (m_RequestList[i] is AlignmentRequest)
				{
					AlignmentRequest lastAlignmetRequest = (AlignmentRequest)m_RequestList[i];
					lastAlignmetRequest.Process();
				}
			}
		}
	} // class NFPhyRequestComposite
} // namespace Agilent.SA.MAC
