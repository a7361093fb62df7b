/*
 * Exposes the handler's LTE analysis settings as typed properties. Nearly all of them read and
 * write one entry of the shared m_Variables table under a fixed string key. Each getter fetches
 * the entry's Value as an object and casts it to the property's declared type, and each setter
 * passes the new value straight back to that entry, so the table holds the state and any code that
 * reads m_Variables by key sees the same values. The Category attributes group the properties when
 * they are shown in a property grid. CheckSyncNotFound is the one exception: it is backed by a
 * field of the class rather than a table entry.
 */
using System;
using System.ComponentModel;

using Agilent.SA.GpsaTypes;
using Agilent.SA.Types;
using Agilent.SA.PhysicsApi;
using Agilent.SA.InstInterfaces;


namespace Agilent.SA.MAC
{
	public partial class BebopLteHandler : BebopHandlerBase, IDisposable
	{
		/// <summary>
		/// Every table-backed property in this file follows the pattern that starts here. The
		/// setter's parameter type means a value written through the property is stored with
		/// exactly the type the getter later casts to, so it always reads back. Only values placed
		/// in m_Variables directly by key can mismatch, and then the getter throws instead of
		/// converting.
		/// </summary>
		[Category("Bebop LTE Parameters")]
		public float[] LtePUCCHSyncSlotV
		{
			// The cast from object to float[] is a reference cast with no conversion. A null Value
			// comes back as null, and a Value holding any other array type, such as double[] or
			// bool[], throws InvalidCastException.
			get { return (float[])m_Variables["ltePUCCHSyncSlotV"].Value; }
			// Nothing here checks the array's length, its element values, or whether it matches
			// the lengths of the sibling vectors. Whatever reference the caller supplies is handed
			// to the entry's Value as given.
			set { m_Variables["ltePUCCHSyncSlotV"].Value = value; }
		}

		/// <summary>
		/// Flag-like vectors such as this one are typed float[], so each element is a number rather
		/// than a bool. Code that fills them must write numeric values. Only the MPDCCH active-flag
		/// vector near the end of the file uses bool[].
		/// </summary>
		[Category("Bebop LTE Parameters")]
		public float[] LtePUCCHEnabledV
		{
			get { return (float[])m_Variables["ltePUCCHEnabledV"].Value; }
			set { m_Variables["ltePUCCHEnabledV"].Value = value; }
		}

		[Category("Bebop LTE Parameters")]
		public float[] LtePUCCHLengthV
		{
			get { return (float[])m_Variables["ltePUCCHLengthV"].Value; }
			set { m_Variables["ltePUCCHLengthV"].Value = value; }
		}

		[Category("Bebop LTE Parameters")]
		public float[] LtePUCCHRBV
		{
			get { return (float[])m_Variables["ltePUCCHRBV"].Value; }
			set { m_Variables["ltePUCCHRBV"].Value = value; }
		}

		[Category("Bebop LTE Parameters")]
		public float[] LtePUCCHSlotV
		{
			get { return (float[])m_Variables["ltePUCCHSlotV"].Value; }
			set { m_Variables["ltePUCCHSlotV"].Value = value; }
		}

		[Category("Bebop LTE Parameters")]
		public float[] LtePUCCHFormatV
		{
			get { return (float[])m_Variables["ltePUCCHFormatV"].Value; }
			set { m_Variables["ltePUCCHFormatV"].Value = value; }
		}

		[Category("Bebop LTE Parameters")]
		public float[] LtePUCCHAlphaV
		{
			get { return (float[])m_Variables["ltePUCCHAlphaV"].Value; }
			set { m_Variables["ltePUCCHAlphaV"].Value = value; }
		}

		/// <summary>
		/// The property name and the key share the same spelling apart from the first letter.
		/// Renaming one without the other splits the property from its table entry.
		/// </summary>
		[Category("Bebop LTE Parameters")]
		public float[] LtePUCCHOSIdxV
		{
			get { return (float[])m_Variables["ltePUCCHOSIdxV"].Value; }
			set { m_Variables["ltePUCCHOSIdxV"].Value = value; }
		}

		[Category("Bebop LTE Parameters")]
		public float[] LtePUCCHDmrsAlphaV
		{
			get { return (float[])m_Variables["ltePUCCHDmrsAlphaV"].Value; }
			set { m_Variables["ltePUCCHDmrsAlphaV"].Value = value; }
		}

		[Category("Bebop LTE Parameters")]
		public float[] LtePUCCHDmrsOSIdxV
		{
			get { return (float[])m_Variables["ltePUCCHDmrsOSIdxV"].Value; }
			set { m_Variables["ltePUCCHDmrsOSIdxV"].Value = value; }
		}

		[Category("Bebop LTE Parameters")]
		public float[] LtePUCCHDmrsGroupNumberV
		{
			get { return (float[])m_Variables["ltePUCCHDmrsGroupNumberV"].Value; }
			set { m_Variables["ltePUCCHDmrsGroupNumberV"].Value = value; }
		}

		[Category("Bebop LTE Parameters")]
		public float[] LtePUCCHUserAllocV
		{
			get { return (float[])m_Variables["ltePUCCHUserAllocV"].Value; }
			set { m_Variables["ltePUCCHUserAllocV"].Value = value; }
		}

		/// <summary>
		/// This per-element vector and the scalar LtePUCCHActive below are separate table entries.
		/// Setting one never changes the other, so they can disagree unless the caller keeps them
		/// in step.
		/// </summary>
		[Category("Bebop LTE Parameters")]
		public float[] LtePUCCHActiveV
		{
			get { return (float[])m_Variables["ltePUCCHActiveV"].Value; }
			set { m_Variables["ltePUCCHActiveV"].Value = value; }
		}

		/// <summary>
		/// Unboxing to bool requires the entry to hold a boxed bool. A null Value throws
		/// NullReferenceException, and a boxed int such as 1 throws InvalidCastException. The entry
		/// must therefore be given a bool before the first read.
		/// </summary>
		[Category("Bebop LTE Parameters")]
		public bool LtePUSCHActive
		{
			get { return (bool)m_Variables["ltePUSCHActive"].Value; }
			set { m_Variables["ltePUSCHActive"].Value = value; }
		}

		[Category("Bebop LTE Parameters")]
		public bool LtePUCCHActive
		{
			get { return (bool)m_Variables["ltePUCCHActive"].Value; }
			set { m_Variables["ltePUCCHActive"].Value = value; }
		}

		[Category("Bebop LTE Parameters")]
		public bool LtePRACHActive
		{
			get { return (bool)m_Variables["ltePRACHActive"].Value; }
			set { m_Variables["ltePRACHActive"].Value = value; }
		}

		[Category("Bebop LTE Parameters")]
		public bool LteSRSActive
		{
			get { return (bool)m_Variables["lteSRSActive"].Value; }
			set { m_Variables["lteSRSActive"].Value = value; }
		}

		/// <summary>
		/// Read and written like the other bool scalars. Its value can only be true or false, and
		/// no third state is stored.
		/// </summary>
		[Category("Bebop LTE Parameters")]
		public bool LteComputeMagPhaseErr
		{
			get { return (bool)m_Variables["lteComputeMagPhaseErr"].Value; }
			set { m_Variables["lteComputeMagPhaseErr"].Value = value; }
		}

		/// <summary>
		/// The getter unboxes to LteChannelConditionType, so the entry must hold a value of that
		/// enum type. A string or a boxed number of a different size fails the cast at run time.
		/// </summary>
		[Category("Bebop LTE Parameters")]
		public LteChannelConditionType LteChannelCondition
		{
			get { return (LteChannelConditionType)m_Variables["lteChannelCondition"].Value; }
			set { m_Variables["lteChannelCondition"].Value = value; }
		}

		/// <summary>
		/// Unboxing needs the exact boxed type double. Assigning a float or an int through this
		/// property is fine, because C# widens it to double before the setter runs. For example,
		/// LteFreqCenter = 2000000000 stores 2e9 as a double. A boxed float placed in the table by
		/// other means would throw on read.
		/// </summary>
		[Category("Bebop LTE Parameters")]
		public double LteFreqCenter
		{
			get { return (double)m_Variables["lteFreqCenter"].Value; }
			set { m_Variables["lteFreqCenter"].Value = value; }
		}

		/// <summary>
		/// The low and high edges are independent entries. Nothing here requires LteFreqULLow to be
		/// below LteFreqULHigh or checks them against LteFreqCenter.
		/// </summary>
		[Category("Bebop LTE Parameters")]
		public double LteFreqULLow
		{
			get { return (double)m_Variables["lteFreqULLow"].Value; }
			set { m_Variables["lteFreqULLow"].Value = value; }
		}

		[Category("Bebop LTE Parameters")]
		public double LteFreqULHigh
		{
			get { return (double)m_Variables["lteFreqULHigh"].Value; }
			set { m_Variables["lteFreqULHigh"].Value = value; }
		}

		/// <summary>
		/// The scale-factor vectors here and below are plain float[] entries. Each element is
		/// stored without any range check, so zero or negative factors pass through unchanged.
		/// </summary>
		[Category("Bebop LTE Parameters")]
		public float[] LtePUCCHScaleFactorV
		{
			get { return (float[])m_Variables["ltePUCCHScaleFactorV"].Value; }
			set { m_Variables["ltePUCCHScaleFactorV"].Value = value; }
		}

		[Category("Bebop LTE Parameters")]
		public float[] LtePUCCHDmrsScaleFactorV
		{
			get { return (float[])m_Variables["ltePUCCHDmrsScaleFactorV"].Value; }
			set { m_Variables["ltePUCCHDmrsScaleFactorV"].Value = value; }
		}

		[Category("Bebop LTE Parameters")]
		public float[] LteAutoDetectPUCCHV
		{
			get { return (float[])m_Variables["lteAutoDetectPUCCHV"].Value; }
			set { m_Variables["lteAutoDetectPUCCHV"].Value = value; }
		}

		/// <summary>
		/// PRACH settings are grouped as parallel float[] entries, one key per property. Replacing
		/// one array replaces only that entry and leaves the other PRACH vectors as they were.
		/// </summary>
		[Category("Bebop LTE Parameters")]
		public float[] LtePRACHActiveV
		{
			get { return (float[])m_Variables["ltePRACHActiveV"].Value; }
			set { m_Variables["ltePRACHActiveV"].Value = value; }
		}

		[Category("Bebop LTE Parameters")]
		public float[] LtePRACHFirstRBV
		{
			get { return (float[])m_Variables["ltePRACHFirstRBV"].Value; }
			set { m_Variables["ltePRACHFirstRBV"].Value = value; }
		}

		[Category("Bebop LTE Parameters")]
		public float[] LtePRACHConfigIdxV
		{
			get { return (float[])m_Variables["ltePRACHConfigIdxV"].Value; }
			set { m_Variables["ltePRACHConfigIdxV"].Value = value; }
		}

		[Category("Bebop LTE Parameters")]
		public float[] LtePRACHLogicalRootSeqIdxV
		{
			get { return (float[])m_Variables["ltePRACHLogicalRootSeqIdxV"].Value; }
			set { m_Variables["ltePRACHLogicalRootSeqIdxV"].Value = value; }
		}

		[Category("Bebop LTE Parameters")]
		public float[] LtePRACHCyclicShiftSetV
		{
			get { return (float[])m_Variables["ltePRACHCyclicShiftSetV"].Value; }
			set { m_Variables["ltePRACHCyclicShiftSetV"].Value = value; }
		}

		[Category("Bebop LTE Parameters")]
		public float[] LtePRACHCyclicShiftConfigV
		{
			get { return (float[])m_Variables["ltePRACHCyclicShiftConfigV"].Value; }
			set { m_Variables["ltePRACHCyclicShiftConfigV"].Value = value; }
		}

		[Category("Bebop LTE Parameters")]
		public float[] LtePRACHPreambleIDV
		{
			get { return (float[])m_Variables["ltePRACHPreambleIDV"].Value; }
			set { m_Variables["ltePRACHPreambleIDV"].Value = value; }
		}

		[Category("Bebop LTE Parameters")]
		public float[] LtePRACHScaleFactorV
		{
			get { return (float[])m_Variables["ltePRACHScaleFactorV"].Value; }
			set { m_Variables["ltePRACHScaleFactorV"].Value = value; }
		}

		[Category("Bebop LTE Parameters")]
		public float[] LtePRACHSyncResourceV
		{
			get { return (float[])m_Variables["ltePRACHSyncResourceV"].Value; }
			set { m_Variables["ltePRACHSyncResourceV"].Value = value; }
		}

		/// <summary>
		/// The SRS group follows the same layout as the PRACH group, and LteSRSActive above is
		/// again a separate scalar entry. Assigning a new array here does not update it.
		/// </summary>
		[Category("Bebop LTE Parameters")]
		public float[] LteSRSActiveV
		{
			get { return (float[])m_Variables["lteSRSActiveV"].Value; }
			set { m_Variables["lteSRSActiveV"].Value = value; }
		}

		[Category("Bebop LTE Parameters")]
		public float[] LteSRSSyncSlotModeV
		{
			get { return (float[])m_Variables["lteSRSSyncSlotModeV"].Value; }
			set { m_Variables["lteSRSSyncSlotModeV"].Value = value; }
		}

		[Category("Bebop LTE Parameters")]
		public float[] LteSRSSyncSlotV
		{
			get { return (float[])m_Variables["lteSRSSyncSlotV"].Value; }
			set { m_Variables["lteSRSSyncSlotV"].Value = value; }
		}

		[Category("Bebop LTE Parameters")]
		public float[] LteSRSCyclicShiftV
		{
			get { return (float[])m_Variables["lteSRSCyclicShiftV"].Value; }
			set { m_Variables["lteSRSCyclicShiftV"].Value = value; }
		}

		[Category("Bebop LTE Parameters")]
		public float[] LteSRSBandwidthConfigV
		{
			get { return (float[])m_Variables["lteSRSBandwidthConfigV"].Value; }
			set { m_Variables["lteSRSBandwidthConfigV"].Value = value; }
		}

		[Category("Bebop LTE Parameters")]
		public float[] LteSRSBandwidthV
		{
			get { return (float[])m_Variables["lteSRSBandwidthV"].Value; }
			set { m_Variables["lteSRSBandwidthV"].Value = value; }
		}

		[Category("Bebop LTE Parameters")]
		public float[] LteSRSSubcarOffsetV
		{
			get { return (float[])m_Variables["lteSRSSubcarOffsetV"].Value; }
			set { m_Variables["lteSRSSubcarOffsetV"].Value = value; }
		}

		[Category("Bebop LTE Parameters")]
		public float[] LteSRSHoppingBandwidthV
		{
			get { return (float[])m_Variables["lteSRSHoppingBandwidthV"].Value; }
			set { m_Variables["lteSRSHoppingBandwidthV"].Value = value; }
		}

		[Category("Bebop LTE Parameters")]
		public float[] LteSRSFreqDomainPositionV
		{
			get { return (float[])m_Variables["lteSRSFreqDomainPositionV"].Value; }
			set { m_Variables["lteSRSFreqDomainPositionV"].Value = value; }
		}

		[Category("Bebop LTE Parameters")]
		public float[] LteSRSSubframeConfigV
		{
			get { return (float[])m_Variables["lteSRSSubframeConfigV"].Value; }
			set { m_Variables["lteSRSSubframeConfigV"].Value = value; }
		}

		[Category("Bebop LTE Parameters")]
		public float[] LteSRSScaleFactorV
		{
			get { return (float[])m_Variables["lteSRSScaleFactorV"].Value; }
			set { m_Variables["lteSRSScaleFactorV"].Value = value; }
		}

		[Category("Bebop LTE Parameters")]
		public float[] LteSRSConfigurationIndexV
		{
			get { return (float[])m_Variables["lteSRSConfigurationIndexV"].Value; }
			set { m_Variables["lteSRSConfigurationIndexV"].Value = value; }
		}

		[Category("Bebop LTE Parameters")]
		public float[] LteSRSMaxUpPtsV
		{
			get { return (float[])m_Variables["lteSRSMaxUpPtsV"].Value; }
			set { m_Variables["lteSRSMaxUpPtsV"].Value = value; }
		}

		/// <summary>
		/// Property and key names here carry digits and mixed case exactly as written. A key lookup
		/// is an exact string match on the key, so its spelling must be copied character for
		/// character.
		/// </summary>
		[Category("Bebop LTE Parameters")]
		public float[] LteSRSNraS1V
		{
			get { return (float[])m_Variables["lteSRSNraS1V"].Value; }
			set { m_Variables["lteSRSNraS1V"].Value = value; }
		}

		[Category("Bebop LTE Parameters")]
		public float[] LteSRSNraS6V
		{
			get { return (float[])m_Variables["lteSRSNraS6V"].Value; }
			set { m_Variables["lteSRSNraS6V"].Value = value; }
		}

		/// <summary>
		/// The SecondFrame vectors are distinct entries from any similarly named vectors elsewhere.
		/// Changing a second-frame array does not touch another set.
		/// </summary>
		[Category("Bebop LTE Parameters")]
		public float[] LteDataBurstSlotSecondFrameV
		{
			get { return (float[])m_Variables["lteDataBurstSlotSecondFrameV"].Value; }
			set { m_Variables["lteDataBurstSlotSecondFrameV"].Value = value; }
		}

		[Category("Bebop LTE Parameters")]
		public float[] LteDataBurstActiveSecondFrameV
		{
			get { return (float[])m_Variables["lteDataBurstActiveSecondFrameV"].Value; }
			set { m_Variables["lteDataBurstActiveSecondFrameV"].Value = value; }
		}

		[Category("Bebop LTE Parameters")]
		public float[] LteDataBurstLengthSecondFrameV
		{
			get { return (float[])m_Variables["lteDataBurstLengthSecondFrameV"].Value; }
			set { m_Variables["lteDataBurstLengthSecondFrameV"].Value = value; }
		}

		[Category("Bebop LTE Parameters")]
		public float[] LteDataBurstEnabledSecondFrameV
		{
			get { return (float[])m_Variables["lteDataBurstEnabledSecondFrameV"].Value; }
			set { m_Variables["lteDataBurstEnabledSecondFrameV"].Value = value; }
		}

		[Category("Bebop LTE Parameters")]
		public float[] LteDataBurstModFormatSecondFrameV
		{
			get { return (float[])m_Variables["lteDataBurstModFormatSecondFrameV"].Value; }
			set { m_Variables["lteDataBurstModFormatSecondFrameV"].Value = value; }
		}

		[Category("Bebop LTE Parameters")]
		public float[] LteDataBurstScaleFactorSecondFrameV
		{
			get { return (float[])m_Variables["lteDataBurstScaleFactorSecondFrameV"].Value; }
			set { m_Variables["lteDataBurstScaleFactorSecondFrameV"].Value = value; }
		}

		[Category("Bebop LTE Parameters")]
		public float[] LteDataBurstRBSecondFrameV
		{
			get { return (float[])m_Variables["lteDataBurstRBSecondFrameV"].Value; }
			set { m_Variables["lteDataBurstRBSecondFrameV"].Value = value; }
		}

		[Category("Bebop LTE Parameters")]
		public float[] LteDataBurstUserAllocSecondFrameV
		{
			get { return (float[])m_Variables["lteDataBurstUserAllocSecondFrameV"].Value; }
			set { m_Variables["lteDataBurstUserAllocSecondFrameV"].Value = value; }
		}

		/// <summary>
		/// The user-specific RS vectors are independent float[] entries. Flags, scale factors and
		/// indices are all stored as numbers, and the getter only enforces the array type, not the
		/// meaning of the values.
		/// </summary>
		[Category("Bebop LTE Parameters")]
		public float[] LteUserSpecificRSActiveV
		{
			get { return (float[])m_Variables["lteUserSpecificRSActiveV"].Value; }
			set { m_Variables["lteUserSpecificRSActiveV"].Value = value; }
		}

		[Category("Bebop LTE Parameters")]
		public float[] LteUserSpecificRSIncludeV
		{
			get { return (float[])m_Variables["lteUserSpecificRSIncludeV"].Value; }
			set { m_Variables["lteUserSpecificRSIncludeV"].Value = value; }
		}

		[Category("Bebop LTE Parameters")]
		public float[] LteDataBurstScaleFactorUESpecificRSV
		{
			get { return (float[])m_Variables["lteDataBurstScaleFactorUESpecificRSV"].Value; }
			set { m_Variables["lteDataBurstScaleFactorUESpecificRSV"].Value = value; }
		}

		[Category("Bebop LTE Parameters")]
		public float[] LteUserRNTIV
		{
			get { return (float[])m_Variables["lteUserRNTIV"].Value; }
			set { m_Variables["lteUserRNTIV"].Value = value; }
		}

		[Category("Bebop LTE Parameters")]
		public float[] LteDataBurstScaleFactorUESpecificRSSecondFrameV
		{
			get { return (float[])m_Variables["lteDataBurstScaleFactorUESpecificRSSecondFrameV"].Value; }
			set { m_Variables["lteDataBurstScaleFactorUESpecificRSSecondFrameV"].Value = value; }
		}

		[Category("Bebop LTE Parameters")]
		public float[] LteUserSpecificRSAntennaPortIndexV
		{
			get { return (float[])m_Variables["lteUserSpecificRSAntennaPortIndexV"].Value; }
			set { m_Variables["lteUserSpecificRSAntennaPortIndexV"].Value = value; }
		}

		[Category("Bebop LTE Parameters")]
		public float[] LteUserNscidV
		{
			get { return (float[])m_Variables["lteUserNscidV"].Value; }
			set { m_Variables["lteUserNscidV"].Value = value; }
		}

		/// <summary>
		/// The getter unboxes to int, so a slot count entered into the table as a double (20.0)
		/// throws, while LteResLenInSlots = 20 stores a boxed int 20 and reads back 20. Zero and
		/// negative values are not rejected here.
		/// </summary>
		[Category("Bebop LTE Parameters")]
		public int LteResLenInSlots
		{
			get { return (int)m_Variables["lteResLenInSlots"].Value; }
			set { m_Variables["lteResLenInSlots"].Value = value; }
		}

		/// <summary>
		/// The two fofdm settings sit under the same category as the LTE ones. The attribute only
		/// affects grouping, not storage, so the keys are looked up in the same table.
		/// </summary>
		[Category("Bebop LTE Parameters")]
		public bool FofdmMirrorFreq
		{
			get { return (bool)m_Variables["fofdmMirrorFreq"].Value; }
			set { m_Variables["fofdmMirrorFreq"].Value = value; }
		}

		[Category("Bebop LTE Parameters")]
		public double FofdmSymTimeAdj
		{
			get { return (double)m_Variables["fofdmSymTimeAdj"].Value; }
			set { m_Variables["fofdmSymTimeAdj"].Value = value; }
		}

		/// <summary>
		/// LteSyncMode and LteManualSyncIndex are plain ints and LteManualSyncFreqOffset is a
		/// double. The three are stored separately, and nothing here ties the manual values to the
		/// mode that is set.
		/// </summary>
		[Category("Bebop LTE Parameters")]
		public int LteSyncMode
		{
			get { return (int)m_Variables["lteSyncMode"].Value; }
			set { m_Variables["lteSyncMode"].Value = value; }
		}

		[Category("Bebop LTE Parameters")]
		public int LteManualSyncIndex
		{
			get { return (int)m_Variables["lteManualSyncIndex"].Value; }
			set { m_Variables["lteManualSyncIndex"].Value = value; }
		}

		[Category("Bebop LTE Parameters")]
		public double LteManualSyncFreqOffset
		{
			get { return (double)m_Variables["lteManualSyncFreqOffset"].Value; }
			set { m_Variables["lteManualSyncFreqOffset"].Value = value; }
		}

		/// <summary>
		/// The resampling rate is held as an int. A fractional rate cannot be stored through this
		/// property, and a boxed double placed in the table directly would throw on read.
		/// </summary>
		[Category("Bebop LTE Parameters")]
		public int LteResamplingRate
		{
			get { return (int)m_Variables["lteResamplingRate"].Value; }
			set { m_Variables["lteResamplingRate"].Value = value; }
		}

		[Category("Bebop LTE Parameters")]
		public bool LteEnableSoftDemapper
		{
			get { return (bool)m_Variables["lteEnableSoftDemapper"].Value; }
			set { m_Variables["lteEnableSoftDemapper"].Value = value; }
		}

		[Category("Bebop LTE Parameters")]
		public bool LteUsePerAntennaEPRE
		{
			get { return (bool)m_Variables["lteUsePerAntennaEPRE"].Value; }
			set { m_Variables["lteUsePerAntennaEPRE"].Value = value; }
		}

		/// <summary>
		/// The positioning-RS settings mix bool, double and int entries. Each getter casts to its
		/// own declared type, so the entries must be initialised with matching types before they
		/// are first read.
		/// </summary>
		[Category("Bebop LTE Parameters")]
		public bool LtePositioningRsActive
		{
			get { return (bool)m_Variables["ltePositioningRsActive"].Value; }
			set { m_Variables["ltePositioningRsActive"].Value = value; }
		}

		[Category("Bebop LTE Parameters")]
		public bool LteEvmIncludePositioningRs
		{
			get { return (bool)m_Variables["lteEvmIncludePositioningRs"].Value; }
			set { m_Variables["lteEvmIncludePositioningRs"].Value = value; }
		}

		[Category("Bebop LTE Parameters")]
		public double LtePositioningRsScaleFactor
		{
			get { return (double)m_Variables["ltePositioningRsScaleFactor"].Value; }
			set { m_Variables["ltePositioningRsScaleFactor"].Value = value; }
		}

		[Category("Bebop LTE Parameters")]
		public int LtePositioningRsBandwidth
		{
			get { return (int)m_Variables["ltePositioningRsBandwidth"].Value; }
			set { m_Variables["ltePositioningRsBandwidth"].Value = value; }
		}

		[Category("Bebop LTE Parameters")]
		public int LtePositioningRsConfigIndex
		{
			get { return (int)m_Variables["ltePositioningRsConfigIndex"].Value; }
			set { m_Variables["ltePositioningRsConfigIndex"].Value = value; }
		}

		[Category("Bebop LTE Parameters")]
		public int LtePositioningRsNumSubframes
		{
			get { return (int)m_Variables["ltePositioningRsNumSubframes"].Value; }
			set { m_Variables["ltePositioningRsNumSubframes"].Value = value; }
		}

		/// <summary>
		/// The MBSFN settings combine scalar entries with one float[] subframe configuration
		/// vector. As elsewhere, the array reference is passed through unchanged and its length is
		/// not validated.
		/// </summary>
		[Category("Bebop LTE Parameters")]
		public bool LteMbsfnActive
		{
			get { return (bool)m_Variables["lteMbsfnActive"].Value; }
			set { m_Variables["lteMbsfnActive"].Value = value; }
		}

		[Category("Bebop LTE Parameters")]
		public int LteMbsfnAreaId
		{
			get { return (int)m_Variables["lteMbsfnAreaId"].Value; }
			set { m_Variables["lteMbsfnAreaId"].Value = value; }
		}

		[Category("Bebop LTE Parameters")]
		public int LteNonMbsfnRegionLength
		{
			get { return (int)m_Variables["lteNonMbsfnRegionLength"].Value; }
			set { m_Variables["lteNonMbsfnRegionLength"].Value = value; }
		}

		[Category("Bebop LTE Parameters")]
		public double LteMbsfnRSScaleFactor
		{
			get { return (double)m_Variables["lteMbsfnRSScaleFactor"].Value; }
			set { m_Variables["lteMbsfnRSScaleFactor"].Value = value; }
		}

		[Category("Bebop LTE Parameters")]
		public bool LteEvmIncludeMBSFNRS
		{
			get { return (bool)m_Variables["lteEvmIncludeMBSFNRS"].Value; }
			set { m_Variables["lteEvmIncludeMBSFNRS"].Value = value; }
		}

		[Category("Bebop LTE Parameters")]
		public float[] LteMbsfnSfConfigV
		{
			get { return (float[])m_Variables["lteMbsfnSfConfigV"].Value; }
			set { m_Variables["lteMbsfnSfConfigV"].Value = value; }
		}

		[Category("Bebop LTE Parameters")]
		public bool LteEvmIncludePMCH
		{
			get { return (bool)m_Variables["lteEvmIncludePMCH"].Value; }
			set { m_Variables["lteEvmIncludePMCH"].Value = value; }
		}

		/// <summary>
		/// The PMCH vectors are stored independently of LteEvmIncludePMCH. Clearing that bool
		/// leaves the arrays as they are.
		/// </summary>
		[Category("Bebop LTE Parameters")]
		public float[] LtePmchActiveV
		{
			get { return (float[])m_Variables["ltePmchActiveV"].Value; }
			set { m_Variables["ltePmchActiveV"].Value = value; }
		}

		[Category("Bebop LTE Parameters")]
		public float[] LtePmchScaleFactorV
		{
			get { return (float[])m_Variables["ltePmchScaleFactorV"].Value; }
			set { m_Variables["ltePmchScaleFactorV"].Value = value; }
		}

		[Category("Bebop LTE Parameters")]
		public float[] LtePmchModTypeV
		{
			get { return (float[])m_Variables["ltePmchModTypeV"].Value; }
			set { m_Variables["ltePmchModTypeV"].Value = value; }
		}

		/// <summary>
		/// This is the only property in the "Bebop LTE Inputs" category, so a property grid lists
		/// it apart from the parameter groups. Its storage works the same way, as a boxed int under
		/// the key AcquisitionPoints.
		/// </summary>
		[Category("Bebop LTE Inputs")]
		public int AcquisitionPoints
		{
			get { return (int)m_Variables["AcquisitionPoints"].Value; }
			set { m_Variables["AcquisitionPoints"].Value = value; }
		}

		/// <summary>
		/// Unlike every other property here, the value lives only in m_CheckSyncNotFound and not in
		/// m_Variables. Reading it can therefore never throw a cast exception. It also sits in its
		/// own "LTE Parameters" category.
		/// </summary>
		[Category("LTE Parameters")]
		public bool CheckSyncNotFound
		{
			get { return m_CheckSyncNotFound; }
			set { m_CheckSyncNotFound = value; }
		}


		/// <summary>
		/// The property name and the key differ here (lteMTCAnalysis). Searching the table for the
		/// property's name will not find the entry.
		/// </summary>
		[Category("eMTC Parameters")]
		public bool LteEmtcAnalysis
		{
			get { return (bool)m_Variables["lteMTCAnalysis"].Value; }
			set { m_Variables["lteMTCAnalysis"].Value = value; }
		}

		/// <summary>
		/// This maps to the key lteULNNBch, whose spelling has no relation to the property name.
		/// The same applies to LtePuschTxSpan below, which uses ltePUSCHNabs. Code that accesses
		/// the table directly must use these key strings.
		/// </summary>
		[Category("eMTC Parameters")]
		public int LteConsecutiveSubframeNum
		{
			get { return (int)m_Variables["lteULNNBch"].Value; }
			set { m_Variables["lteULNNBch"].Value = value; }
		}

		[Category("eMTC Parameters")]
		public int LtePuschTxSpan
		{
			get { return (int)m_Variables["ltePUSCHNabs"].Value; }
			set { m_Variables["ltePUSCHNabs"].Value = value; }
		}

		[Category("eMTC Parameters")]
		public int LteCeMode
		{
			get { return (int)m_Variables["lteCEMode"].Value; }
			set { m_Variables["lteCEMode"].Value = value; }
		}

		/// <summary>
		/// This maps to lteAbsoluteSubframeNumber and is cast to int. The property accepts any int,
		/// including negative numbers, with no wrap or bound applied.
		/// </summary>
		[Category("eMTC Parameters")]
		public int LteEmtcAbsSubframeNum
		{
			get { return (int)m_Variables["lteAbsoluteSubframeNumber"].Value; }
			set { m_Variables["lteAbsoluteSubframeNumber"].Value = value; }
		}

		/// <summary>
		/// The EVM-include settings elsewhere in the file are bool, but this one is stored and read
		/// as int, under the key evmIncludeMPDCCH. The entry must hold a boxed int, and a boxed
		/// true placed there directly throws InvalidCastException on read.
		/// </summary>
		[Category("eMTC Parameters")]
		public int LteMpdcchEvmIncluded
		{
			get { return (int)m_Variables["evmIncludeMPDCCH"].Value; }
			set { m_Variables["evmIncludeMPDCCH"].Value = value; }
		}

		/// <summary>
		/// This uses ltePDSCHNabs as its key. It parallels LtePuschTxSpan, and the two are separate
		/// entries that can be set independently.
		/// </summary>
		[Category("eMTC Parameters")]
		public int LtePdschTxSpan
		{
			get { return (int)m_Variables["ltePDSCHNabs"].Value; }
			set { m_Variables["ltePDSCHNabs"].Value = value; }
		}


		/// <summary>
		/// This maps to lteMPDCCHStartSymbol and is held as an int, so the same exact-type unboxing
		/// rule applies as for the other int properties.
		/// </summary>
		[Category("eMTC Parameters")]
		public int LteMpdcchStartSymbolNum
		{
			get { return (int)m_Variables["lteMPDCCHStartSymbol"].Value; }
			set { m_Variables["lteMPDCCHStartSymbol"].Value = value; }
		}

		/// <summary>
		/// This is the only bool[] vector in the file. A float[] stored under lteMPDCCHActiveFlagV
		/// fails this cast with InvalidCastException, and the float[] flag vectors elsewhere cannot
		/// be assigned here.
		/// </summary>
		[Category("eMTC Parameters")]
		public bool[] LteMpdcchActiveFlagV
		{
			get { return (bool[])m_Variables["lteMPDCCHActiveFlagV"].Value; }
			set { m_Variables["lteMPDCCHActiveFlagV"].Value = value; }
		}

		/// <summary>
		/// The key's casing (lteMPDCCHNarrowbandV, with a lower-case b) differs from the property
		/// name. An exact key match is needed to reach this entry directly.
		/// </summary>
		[Category("eMTC Parameters")]
		public float[] LteMpdcchNarrowBandV
		{
			get { return (float[])m_Variables["lteMPDCCHNarrowbandV"].Value; }
			set { m_Variables["lteMPDCCHNarrowbandV"].Value = value; }
		}

		/// <summary>
		/// The number of PRB pairs is stored per element as a float, not an int. Callers must write
		/// whole numbers themselves, because nothing here rounds or validates them.
		/// </summary>
		[Category("eMTC Parameters")]
		public float[] LteMpdcchNumPrbPairsV
		{
			get { return (float[])m_Variables["lteMPDCCHNumPRBPairsV"].Value; }
			set { m_Variables["lteMPDCCHNumPRBPairsV"].Value = value; }
		}

		/// <summary>
		/// This maps to the longer key lteMPDCCHTransmissionTypeV. Like the other MPDCCH vectors,
		/// its length is not tied to that of LteMpdcchActiveFlagV.
		/// </summary>
		[Category("eMTC Parameters")]
		public float[] LteMpdcchTxTypeV
		{
			get { return (float[])m_Variables["lteMPDCCHTransmissionTypeV"].Value; }
			set { m_Variables["lteMPDCCHTransmissionTypeV"].Value = value; }
		}

	} // end of Class
} // end of Namespace
