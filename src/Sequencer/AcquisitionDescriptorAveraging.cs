using System;
using System.Collections.Generic;
using Agilent.SA.Types;
using Agilent.Physics;

namespace Agilent.SA.MAC.Sequencer
{
	/// <summary>
	/// This class contains all the operations needed for Averaging Acquisition.
	/// </summary>
	public class AcquisitionDescriptorAveraging : AcquisitionDescriptor
	{		
		/// <summary>
		/// Integrity bits that mark an analysis step as erroneous (all but the spectrum error bit).
		/// </summary>
		private const IntegrityResult AnalysisIntegrityErrorMask = (IntegrityResult)0x1FFD;
		/// <summary>
		/// To distinguish the call from DisposeManagedCode from the user Dispose(false)
		/// </summary>
		bool m_disposed = false;		
		/// <summary>
		/// it contains the measurement descriptor that has same type and is calculated.
		/// it is limited to only for a given analysis step inside a sequence
		/// </summary>
		List<MeasurementDescriptorBase> mContainedMeasDescriptor;		
	
		internal AcquisitionDescriptorAveraging(SequenceDescriptor sequence): base (sequence)
		{
			mContainedMeasDescriptor = new List<MeasurementDescriptorBase>();
		}
					


		#region IDisposable Implementation

		/// <summary>
		/// Virtual Dispose class that can be overridden by Derived classes
		/// </summary>		
		protected override void Dispose(bool disposing)
		{
			// Guards against disposing twice; the flag is set only after base disposal finishes.
			if(m_disposed)
				return;
			if(disposing && mContainedMeasDescriptor!=null)
			{
				//this would be already disposed in ListSequencer
				mContainedMeasDescriptor.Clear();
			}
			mContainedMeasDescriptor = null;

			base.Dispose(disposing);
			m_disposed=true;
	
		}

		#endregion
	
		#region Virtual methods For managing Analaysis steps

		/// <summary>
		/// Updates the physical AnalysisStepDescriptors based on the given logical one.
		/// Each AcqDesc Analaysis Step will contain one Analysis Step Descriptor
		/// for this class, it is created for every average
		/// It considers the acquisition duration and the sequence Settings.
		/// offset of this object is not modifiable by user.
		/// </summary>
		protected override void UpdatePhysicalAnalysisStep (AnalysisStepDescriptor analysis)
		{
			for(int i=0;i<AverageCount;i++)
			{
				// The offset of average i is i * AcquisitionDuration plus the logical offset, e.g.
				// duration 2.0, offset 0.5 and three averages give offsets 0.5, 2.5 and 4.5. The
				// last argument tags the step with its average index.
				AnalysisStepDescriptor analaysis_physical = new AnalysisStepDescriptor(this,analysis.MeasurementBitmap,analysis.AnalysisStepNumber,
					i*AcquisitionDuration+analysis.MeasurementOffset,analysis.MeasurementInterval, analysis.ExpectedPower,i);
			
				mPhysicalAnalysisSteps.Add(analaysis_physical);	
				// Handlers are attached after the step is added so ReleasePhyicalAnalysisStep can
				// detach them for every step in the list.
				analaysis_physical.Completed +=new EventHandler(OnAnalysisStepCompleted);
				analaysis_physical.Aborted +=new EventHandler(OnAnalysisStepAborted);
			}
		}


		/// <summary>
		/// Releases the Analysis Steps for this AcquisitionDescriptor
		/// this one(Operational) is common for any Analysis Step. so added in this class
		/// </summary>
		protected override void ReleasePhyicalAnalysisStep()
		{
			foreach(AnalysisStepDescriptor desc in mPhysicalAnalysisSteps)
			{
				//these are internal analaysis steps... They needs to be cleared for abort case
				desc.Completed -=new EventHandler(OnAnalysisStepCompleted);
				desc.Aborted -=new EventHandler(OnAnalysisStepAborted);
				desc.Dispose();
			}
			// Clearing after disposing allows UpdatePhysicalAnalysisStep to rebuild the list from
			// empty.
			mPhysicalAnalysisSteps.Clear();
		}


		/// <summary>
		/// Overridden to set the averaging abort event arguments
		/// </summary>		
		protected override void OnAnalysisStepAborted(object sender, EventArgs e)
		{
			SequenceAbortedEventArgs seqAbortEvent = 
				e as SequenceAbortedEventArgs;
			// The cast assumes the abort arguments are always SequenceAbortedEventArgs; a step
			// abort is never reported as a limit abort.
			seqAbortEvent.AbortForLimit = false;
			base.OnAnalysisStepAborted(sender, seqAbortEvent);
		}

		#endregion		

		#region public methods and private methods
		/// <summary>
		/// Calls the OnReady for the AS.
		/// Note:: we don't need to call acqDescriptorAveraging because we will not need to change the current mode for
		/// Interleaved Averaging AS.
		/// </summary>
		internal override void OnReady()
		{
			//we don't need to change the mode.
			//Calling Acq lists OnReady
			base.OnReady();

			for(int asIndex=0;asIndex<NumberOfLogicalAnalysisSteps;asIndex++)
			{
				AnalysisStepDescriptor logical = LogicalAnalysisStep(asIndex);
				logical.OnReady();
			}
		}

		/// <summary>
		/// Resets before each cycle.This is just one physical AS..
		/// </summary>
		internal override void OnSetup()
		{
			//Calling Acq lists onSetup
			//in case of AveCount currently there will not be any recals.
			base.OnSetup();
			//in case of Average for AS onReady will suffice as all the analysis Steps will be of same results.
			double nextOffset;
			double dwellTime, interval;
			double totalOffset = 0.0;
			
			//this should be called after acq->OnReady because
			//the acquisition remains the same for Averaging each time it is done

			for(int asIndex=0;asIndex<NumberOfLogicalAnalysisSteps;asIndex++)
			{
				AnalysisStepDescriptor logical = LogicalAnalysisStep(asIndex);
				// The out values are not used here; each logical step sets itself up once because
				// every average shares the same acquisition.
				logical.OnSetup(out dwellTime, out interval, out nextOffset, out totalOffset);
			}
		}


		/// <summary>
		/// Constructs the cooperation for each logical analysis step
		/// when a cooperation type is set.
		/// </summary>	
		public override void ConstructCooperation ()
		{
			// call base to create the list of cooperations.
			base.ConstructCooperation ();

			if(CooperationType != ListSequencerCooperationType.SEQUENCE_COOPERATION_NONE)
			{
				//go through each logical analysis step
				for(int asIndex=0;asIndex<NumberOfLogicalAnalysisSteps;asIndex++)
				{
					AnalysisStepDescriptor logical = LogicalAnalysisStep(asIndex);
					logical.ConstructCooperation();
				}
			}
		}

		/// <summary>
		/// Post process methods that will be called at the end of the sequence.
		/// Will provide all the averaged result for all AnalysisSteps within these descriptors.
		/// It will then calculate the averages and the pass/fail results of each measurement.
		/// </summary>
		internal override void PostProcess()
		{
			bool anyAbortedForLimit = false;
			for(int analysisIndex=0;
				analysisIndex<NumberOfLogicalAnalysisSteps && !anyAbortedForLimit;
				analysisIndex++)
			{
				AnalysisStepDescriptor analysisStep = LogicalAnalysisStep(analysisIndex);
				analysisStep.ActualAverageCount = AverageCount;
				
				// The ignore-error option applies only for the EGPRS and GSM radio standards; for
				// any other standard the integrity is always built from the physical steps.
				bool isGsmF = (bool)m_Variables["Advanced Gsm Ignore Error in Average"].Value && 
					RadioStandard == ListSequencerRadioStandard.TEST_APPLICATION_RADIO_STD_EGPRS;

				bool isGsmT = (bool)m_Variables["Advanced Gsm Ignore Error in Average"].Value && 
					RadioStandard == ListSequencerRadioStandard.TEST_APPLICATION_RADIO_STD_GSM;

				bool ignoreErrorInAvgGsm = (isGsmF||isGsmT);

				//if this is ture we want to ignore error in the averaging measurements
				//otherwise show error
				if(ignoreErrorInAvgGsm)
				{
					analysisStep.AnalysisStepIntegrity = IntegrityResult.INTEGRITY_OK;
				}
				else
				{
					//it gives the analysis step integrity only.
					analysisStep.AnalysisStepIntegrity = GetIntegrityOfAveragingComponents(analysisStep.AnalysisStepNumber);
				}
		
				//only error for the analysisStep level integrity.
				bool analaysisIntegrityError = ((analysisStep.AnalysisStepIntegrity & AnalysisIntegrityErrorMask) != 0);

				// Averaging runs only when the sequence was not aborted and the step integrity has
				// no error bits under the mask, so an integrity error keeps the previous
				// measurement results and leaves the step to the pass/fail update below.
				if(!m_Aborted && !analaysisIntegrityError)
				{
					//go through for each measurement which were valid... Arrange all of averaging component with a tag...
					foreach(MeasurementDescriptorBase measurement in analysisStep.Measurements)
					{						
						BuildListOfAveragingComponents(analysisStep.AnalysisStepNumber,
							measurement.NumericMeasurementType);
						// The actual count is the number of valid, calculated components and can
						// be lower than AverageCount; with zero, no averages or pass/fail are
						// calculated for this measurement.
						analysisStep.ActualAverageCount = mContainedMeasDescriptor.Count;
						bool criticalErrorAndFailed = false;
						if(mContainedMeasDescriptor.Count > 0)
						{
							//onlyy if we have dsp data 
							measurement.CalculateAverages(mContainedMeasDescriptor);
							criticalErrorAndFailed = measurement.CalculatePassFailTestResults();
						}
						// Pass/fail is updated even when no component was averaged, so the step
						// still takes this measurement's current state.
						analysisStep.UpdateAnalysisStepPassFail(measurement);
						//abort for Limit fail only if Abort on Limit Fail is true and this measurement is a critical measurement
						if((bool)m_Variables["Abort On Limit Fail"].Value && criticalErrorAndFailed)
						{
							// Setting this flag also ends the outer loop, so the remaining logical
							// analysis steps are not post processed.
							anyAbortedForLimit = true;
							break;
						}
					}
				}				
				//this and'll make the sure that the critical is updated at the correct way
				mAcquistionIntegrity |= analysisStep.AnalysisStepIntegrity;
				//update the acquisition status based on this analysis step
				UpdateAcquisitionPassFail(analysisStep);		
			
			}
			// Written after the loop so it reflects whether any measurement stopped processing on
			// a critical limit failure.
			mAcquisitionAbortedArgs.AbortForLimit = anyAbortedForLimit;
		}


		/// <summary>
		/// Gets the intergrity list of AnalysisStep for the given ASnumber.
		/// </summary>		
		private IntegrityResult GetIntegrityOfAveragingComponents(int analysisStepNumber)
		{
			IntegrityResult integrity = IntegrityResult.INTEGRITY_OK;
			foreach(AnalysisStepDescriptor physicalAnalysisStep in mPhysicalAnalysisSteps)
			{
				if(physicalAnalysisStep.AnalysisStepNumber == analysisStepNumber)
				{
					// ORing keeps every error bit raised by any average of this analysis step;
					// with no matching physical step the result stays INTEGRITY_OK.
					integrity |= (physicalAnalysisStep.AnalysisStepIntegrity);
				}
			}
			return integrity;
		}

		/// <summary>
		/// Gets the valid and calculated measurement descriptor for the given analysis step
		/// who has the given measurement type.
		/// </summary>		
		private void BuildListOfAveragingComponents(int analysisStepNumber,ListSequencerMeasBitMap measType)
		{
			// The list is shared between measurements, so it must be cleared before each build or
			// components of a different measurement type would be averaged together.
			mContainedMeasDescriptor.Clear();
			foreach(AnalysisStepDescriptor physicalAnalysisStep in mPhysicalAnalysisSteps)
			{
				//validity has to be checked at analysis step level.
				if(physicalAnalysisStep.AnalysisStepNumber== analysisStepNumber 
					&& ((physicalAnalysisStep.AnalysisStepIntegrity & AnalysisIntegrityErrorMask) == 0))
				{
					foreach(MeasurementDescriptorBase measurementDesc in physicalAnalysisStep.Measurements)
					{
						if(measurementDesc.NumericMeasurementType == measType
							&& measurementDesc.IsCalculated)
						{
							mContainedMeasDescriptor.Add(measurementDesc);
						}
					}
				}
			}

		}
		#endregion
	}	
}
