/*
 * Holds the shared plumbing for a handler that drives a hardware control object through event
 * callbacks. The constructor creates the control, then calls Initialize, CreateEventHandlers and
 * SubscribeEvents in that order. A subclass's handlers therefore exist before it subscribes them,
 * and these overrides run before the subclass's own constructor body. Two helpers are also
 * provided: one copies correlation taps out of a vector with zero padding, and one loads
 * interleaved complex taps, optionally reversed and conjugated, into a receiver channel filter.
 */
using System;
using Bebop;
using Agilent.SA.MAC;
using Agilent.SAPhysics.IQPairs;

namespace Agilent.SA.MAC
{
	public abstract class HardbopControlHandlerBase
	{
		/// <summary>
		/// In hertz; the LTE handler sets it as the center frequency of both receiver channels.
		/// </summary>
		public const int RX_FPGA_CENTER_FREQUENCY = 300000000;

		protected FeldsparHardbopControl _hardbopControl;

		/// <summary>
		/// Slots for per-event callbacks; the LTE handler below fills and subscribes four of them.
		/// </summary>
		protected HardbopEventHandler _eventHandlerEarlyConfig;
		protected HardbopEventHandler _eventHandlerLateConfig;
		protected HardbopEventHandler _eventHandlerPreAlignment;
		protected HardbopEventHandler _eventHandlerSetupTrigger;
		protected HardbopEventHandler _eventHandlerArmTrigger;
		protected HardbopEventHandler _eventHandlerVerifyTrigger;
		protected HardbopEventHandler _eventHandlerData;
		protected HardbopEventHandler _eventHandlerAutoRetrieval;
		protected HardbopEventHandler _eventHandlerPostAcquire;
		protected HardbopEventHandler _eventHandlerDoneWithHw;

		protected abstract void Initialize();
		protected abstract void CreateEventHandlers();
		protected abstract void SubscribeEvents();

        public double TriggerDelay { get; set; }
        public bool TriggerDelayState { get; set; }
        public PhysicsEnums.TriggerSource TriggerSource { get; set; }

        public HardbopControlHandlerBase()
		{
			_hardbopControl = EventShim.CreateHardbopControl();
            Initialize();
			CreateEventHandlers();
			SubscribeEvents();
		}

        /// <summary>
        /// Copies taps starting at offset into the array and zero-fills the rest. Example: vector
        /// length 600, offset 100 and array length 512 copy coefs[100..599] into entries 0..499 and
        /// zero entries 500..511. The cast requires the vector data to be a float array.
        /// </summary>
        protected virtual void CopyCorrelationFilterTaps(int offset, ManagedVector filterTapsVector, double[] filterTapsArray)
        {
            if (filterTapsVector == null || filterTapsArray == null)
                return;

            int iTaps = Math.Min(filterTapsVector.Length - offset, filterTapsArray.Length);
            float[] coefs = (float[])filterTapsVector.Data;
            for (int iCoef = 0; iCoef < iTaps; iCoef++)
            {
                filterTapsArray[iCoef] = coefs[iCoef + offset];
            }

            if ((filterTapsVector.Length - offset) < filterTapsArray.Length)
            {
                for (int iCoef = (filterTapsVector.Length - offset); iCoef < filterTapsArray.Length; iCoef++)
                {
                    filterTapsArray[iCoef] = 0;
                }
            }
        }
		
		/// <summary>
		/// Reads filtData as real, imaginary pairs. With reverse, pairs are taken from the end so
		/// the last pair becomes tap 0, and conjugate negates each imaginary part. Example: {a, b,
		/// c, d} reversed and conjugated gives {c, -d, a, -b} before scaling. filtTaps must be at
		/// least as long as filtData, and every filtTaps entry is scaled, including any beyond the
		/// copied pairs.
		/// </summary>
		protected void SetChannelFilterForHardbop(ref FeldsparHardbopControl control, double[] filtData, double[] filtTaps, int iChan, bool reverse, bool conjugate, double scaleFactor)
        {
            int conj =(conjugate)?-1:1;
            
            int itemp = filtData.Length;
            int goodRegTaps = itemp / 2;

            double sumMag = 0;
            if (!reverse)
                itemp = 0;
            for (int iindex = 0; iindex < goodRegTaps; iindex++)
            {
                double iReal;
                double iImag;
                if (reverse)
                {
                    iImag = filtData[--itemp] * conj;
                    iReal = filtData[--itemp];
                }
                else
                {
                    iReal = filtData[itemp++];
                    iImag = filtData[itemp++] * conj;
                }

                sumMag += Math.Sqrt((iReal * iReal) + (iImag * iImag));

                filtTaps[iindex * 2] = iReal;
                filtTaps[(iindex * 2) + 1] = iImag;
            }
                        
            for (int i = 0; i < filtTaps.Length; i++)
            {
                filtTaps[i] *= scaleFactor;
            }
            control.NewState.Channel[iChan].ChannelFilter.SetCustomFilterTaps(filtTaps);
        }
    }
}
