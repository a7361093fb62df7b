/*
 * Rebuilds a name-keyed Hashtable of channel parameters from an ordered ArrayList by copying each
 * AcpChannelParameters into a fresh object. The destination is cleared first, so afterwards it
 * holds only the channels in sourceTable. List-valued fields are copied into new lists, so the two
 * tables share no list instance.
 */
using System.Collections;
using System.Collections.Generic;

namespace Agilent.SA.MAC.Acp
{
    public class AcpVariablesUtil
    {
		/// <summary>
		/// Every element must be an AcpChannelParameters, or the cast throws InvalidCastException.
		/// Names must be unique and non-null, because Hashtable.Add throws on a duplicate or null
		/// key. The table is cleared before the loop, so a failure midway leaves it holding only
		/// the channels copied before the bad one.
		/// </summary>
		public static void StoreParametersTable(ArrayList sourceTable, Hashtable destinationTable)
		{
			destinationTable.Clear();
			
			for (int i=0; i<sourceTable.Count; i++)
			{
				AcpChannelParameters channelParams = new AcpChannelParameters();
				AcpChannelParameters sourceParam = (AcpChannelParameters)sourceTable[i];

				channelParams.Name = sourceParam.Name;
				channelParams.IsEnable = sourceParam.IsEnable;

				channelParams.IsCarrier = sourceParam.IsCarrier;
				channelParams.CarrierIndex = sourceParam.CarrierIndex;
				channelParams.IsCarrierPowerPresent = sourceParam.IsCarrierPowerPresent;
				channelParams.ContributeToCarrierTotalPower = sourceParam.ContributeToCarrierTotalPower;

				channelParams.ReferenceType = sourceParam.ReferenceType;
				channelParams.ReferenceManualPowerInDbm = sourceParam.ReferenceManualPowerInDbm;
				channelParams.ReferenceManualPsdInDbmPerHz = sourceParam.ReferenceManualPsdInDbmPerHz;
				channelParams.IsReference = sourceParam.IsReference;
				
				channelParams.IsLeftmostCarrier = sourceParam.IsLeftmostCarrier;
				channelParams.IsRightmostCarrier = sourceParam.IsRightmostCarrier;
				channelParams.IsLeftSideOffset = sourceParam.IsLeftSideOffset;
				channelParams.IsRightSideOffset = sourceParam.IsRightSideOffset;

				channelParams.CenterFrequency = sourceParam.CenterFrequency;
				channelParams.IntegBW = sourceParam.IntegBW;
				channelParams.InfoBwMode = sourceParam.InfoBwMode;
				channelParams.InfoBW = sourceParam.InfoBW;
				channelParams.FilterType = sourceParam.FilterType;
				channelParams.VideoBW = sourceParam.VideoBW;

				channelParams.RrcFilterState = sourceParam.RrcFilterState;
				channelParams.RrcFilterAlpha = sourceParam.RrcFilterAlpha;

				// A null source list is not copied, so the copy keeps whatever value the new
				// object starts with.
				if (sourceParam.ReferenceBlockIndices != null)
				{
					channelParams.ReferenceBlockIndices = new List<int>(sourceParam.ReferenceBlockIndices);
				}

				if (sourceParam.ReferenceCarrierIndices != null)
				{
					channelParams.ReferenceCarrierIndices = new List<int?>(sourceParam.ReferenceCarrierIndices);
				}


			    if (sourceParam.BlockInformationsTable != null)
			    {
			        // Each inner list is copied as well, so neither the outer nor the inner lists
			        // are shared with the source.
			        channelParams.BlockInformationsTable =new List<IList<int?>>();
			        foreach (IList<int?> list in sourceParam.BlockInformationsTable)
			        {
			            channelParams.BlockInformationsTable.Add(new List<int?>(list));
			        }
			    }

			    destinationTable.Add(channelParams.Name, channelParams);
			}
		}
	}
}
