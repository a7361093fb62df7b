using Agilent.SA.InstInterfaces;
using System;
using System.Collections;
using Agilent.Common.MemoryManager;
using Agilent.Physics.SpectrumAnalysis;
using Agilent.Physics.SpectrumAnalysis.Description;
using Agilent.Physics.SpectrumAnalysis.SrvcContBasic;
using Agilent.Physics.SpectrumAnalysis.TrcManage;
using Agilent.Physics.SpectrumAnalysis.TrcManage.Impl;



using Agilent.Physics.CompMeas;


namespace Agilent.SA.MAC
	{
	/// <summary>
	/// Handler for per-slot code domain power and error traces. Each slot has its own normalized
	/// and unnormalized power and error segments.
	/// </summary>
	public class LseqWcdmaCdpBebopHandler : LseqWcdmaBebopHandler
		{
		#region Constructors
		/// <summary>
		/// constructor
		/// </summary>
		/// <param name="bebopServer">Bebop server</param>
		public LseqWcdmaCdpBebopHandler(bool isSync, IBebopServer bebopServer)
			: base(isSync, bebopServer)
			{
			}
		#endregion

		#region Protected Methods
		/// <summary>
		/// Initialize arrays.  Call in constructor.  For testing purposes the arrays SA objects are not 
		/// created in the constructor.  This function is called to create the additional variables.
		/// </summary>
		protected override void InitializeArrays()
			{
			// The flag stops the segments from being created twice, so a second call keeps the
			// existing segments already tied to output vectors.
			if (!IsArraysOfArraySegmentsCreated)
				{
				// Each array holds m_maxTotalNumSlots + 1 entries, so slot indexes 0 through
				// m_maxTotalNumSlots are all valid. For example, a maximum of 15 gives 16 entries.
				m_normalizedCDPV = new ArraySegmentEx<float>[this.m_maxTotalNumSlots + 1];
				m_normalizedCDEV = new ArraySegmentEx<float>[this.m_maxTotalNumSlots + 1];
				m_unnormalizedCDPV = new ArraySegmentEx<float>[this.m_maxTotalNumSlots + 1];
				m_unnormalizedCDEV = new ArraySegmentEx<float>[this.m_maxTotalNumSlots + 1];

				for (int i = 0; i < this.m_maxTotalNumSlots + 1; i++)
					{
					this.m_normalizedCDPV[i] = new ArraySegmentEx<float>();
					this.m_normalizedCDEV[i] = new ArraySegmentEx<float>();
					this.m_unnormalizedCDPV[i] = new ArraySegmentEx<float>();
					this.m_unnormalizedCDEV[i] = new ArraySegmentEx<float>();
					}

				this.IsArraysOfArraySegmentsCreated = true;
				}
			}

		/// <summary>
		/// Allocate the memory when we receive the notification
		/// </summary>
		protected override void OnAllocateArraySegments(object sender, EventArgs args)
			{
			for (int i = 0; i < this.m_maxTotalNumSlots + 1; i++)
				{
				// Each trace reserves room for 1020 floats, then Resize(0) marks it empty until a
				// result fills it.
				this.AllocSegment(m_normalizedCDPV[i], 1020).Resize(0);
				this.AllocSegment(m_normalizedCDEV[i], 1020).Resize(0);
				this.AllocSegment(m_unnormalizedCDPV[i], 1020).Resize(0);
				this.AllocSegment(m_unnormalizedCDEV[i], 1020).Resize(0);
				}
			}


		/// <summary>
		/// Add key/value for Hashtable outputData
		/// </summary>
		protected override void ConstructOutputDataSlot(Hashtable outputData, int slotIndex)
			{
			// Each vector wraps the slot's preallocated segment, so results for that slot are
			// written into memory the handler already owns.
			Bebop.ManagedVector normalizedCDPV = new Bebop.ManagedVector();
			Bebop.ManagedVector normalizedCDEV = new Bebop.ManagedVector();
			Bebop.ManagedVector unnormalizedCDPV = new Bebop.ManagedVector();
			Bebop.ManagedVector unnormalizedCDEV = new Bebop.ManagedVector();
			normalizedCDPV.Data = m_normalizedCDPV[slotIndex];
			normalizedCDEV.Data = m_normalizedCDEV[slotIndex];
			unnormalizedCDPV.Data = m_unnormalizedCDPV[slotIndex];
			unnormalizedCDEV.Data = m_unnormalizedCDEV[slotIndex];

			// This list gets a fresh vector that is not tied to any handler segment.
			outputData.Add("activeChannelListV", new Bebop.ManagedVector());
			outputData.Add("firstPcgIndex", 0);
			outputData.Add("normalizedCDEV", normalizedCDEV);
			outputData.Add("normalizedCDPV", normalizedCDPV);
			outputData.Add("numActiveChannels", 0);
			outputData.Add("unnormalizedCDEV", unnormalizedCDEV);
			outputData.Add("unnormalizedCDPV", unnormalizedCDPV);
			outputData.Add("totalPowerInThisSlotInDBm", (float)0);
			outputData.Add("detectedPreambleSignature", 0);
			// This key is the sync-slot name, but it also carries the non-sync option value.
			outputData.Add("syncSlotFormatUsed", 0);  // iOpt for non-sync, used here
			outputData.Add("unnormalizedPSCHPowerInDBm", (float)0);
			outputData.Add("unnormalizedSSCHPowerInDBm", (float)0);
			}


		/// <summary>
		/// Add key/value for Hashtable variables
		/// </summary>
		protected override void ConstructVariables()
			{
			// The base variables are added first, so a key that repeats one of them would throw on
			// Add.
			base.ConstructVariables();
			// ask the new ArrayManger when the ArrayManager for the variables need to be allocated.  Otherwise,
			// when user setter is call it is called in correct order to create bebopDataSourceAsic.
			float[] temp = new float[1];
			// A one-element placeholder backs initArraySegF. The four trace variables share this
			// one segment until real data is set.
			ArrayManager<float> arrMgr = new ArrayManager<float>(temp);
			arrMgr.AllocSegment(this.initArraySegF, temp.Length);

			m_Variables.Add("activeChannelListV", temp);
			m_Variables.Add("firstPcgIndex", 0);
			m_Variables.Add("normalizedCDEV", this.initArraySegF);
			m_Variables.Add("normalizedCDPV", this.initArraySegF);
			m_Variables.Add("numActiveChannels", 0);
			m_Variables.Add("unnormalizedCDEV", this.initArraySegF);
			m_Variables.Add("unnormalizedCDPV", this.initArraySegF);
			m_Variables.Add("totalPowerInThisSlotInDBm", (float)0);
			m_Variables.Add("detectedPreambleSignature", 0);
			m_Variables.Add("syncSlotFormatUsed", 0);
			m_Variables.Add("unnormalizedPSCHPowerInDBm", (float)0);
			m_Variables.Add("unnormalizedSSCHPowerInDBm", (float)0);

			}

		public override void PrepareResources()
			{
			// Prepare Parameter Data channel demod for CDE and analyzer.  It assumes that the this.bebopInterface.radioLink
			// object and this.q will not be modified in the instance constructor.
			if (m_parameterDataCde.Count == 0)
				{
				this.BebopInterface.setMediator(this.m_radioLink);
				SetAnalysisMode("CompositeAnalysis");
				this.m_noError = this.BebopInterface.getParameterData(this.m_parameterDataCde, true);
				}
			// The flag is set on every call, even when the cached parameters are reused.
			m_applyCompositeAnalysisNeeded = true;
			}

		public override void CompositeAnalysis(bool IsCaptureDataChanged)
			{
			base.CompositeAnalysis(IsCaptureDataChanged);
			// Per-slot traces are taken only after the base composite analysis has run.
			TakeTracesBySlotOffset(DemodAnalysisPCGOffset);
			}

		#endregion Protected Methods
		}
	}
