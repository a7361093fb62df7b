/*
 * Holds the per-channel settings a caller fills in before a run. AclrCalcSetupAssistant copies the
 * identity, carrier flags, reference settings and integration bandwidth from it into an
 * AcpChannelResults row.
 */
using System.Collections.Generic;
using Agilent.SA.MAC.AclrEnum;

namespace Agilent.SA.MAC
{
    public class AcpChannelParameters
    {
        #region Constructors and Destructor

        public AcpChannelParameters()
        {
            // Each channel counts toward the total carrier power unless a caller turns this off.
            // The flag only has an effect for carriers with power present.
            ContributeToCarrierTotalPower = true;
        }

        #endregion

        #region Properties

        public string Name { get; set; }
        public bool IsEnable { get; set; }

        public bool IsCarrier { get; set; }
        public bool IsCarrierPowerPresent { get; set; }

        public bool ContributeToCarrierTotalPower { get; set; }

        private int? m_CarrierIndex = null;
        public int? CarrierIndex
        {
            // Reads null for any non-carrier channel, whatever index was stored. Changing
            // IsCarrier later therefore exposes or hides a stored index, and result rows see
            // non-carriers as having no index.
            get { return IsCarrier ? m_CarrierIndex : null; }
            set { m_CarrierIndex = value; }
        }

        public AcpReferencePowerKeeper.SpecifyReferenceType ReferenceType { get; set; }

        public List<int> ReferenceBlockIndices { get; set; }
        /// <summary>
        /// This list object is shared with the result row built from it, so changes made through
        /// the row reach it.
        /// </summary>
        public List<int?> ReferenceCarrierIndices { get; set; }

        /// <summary>
        /// Indexed by the block numbers in ReferenceBlockIndices. Each inner list holds the carrier
        /// indices that belong to that block.
        /// </summary>
        public IList<IList<int?>> BlockInformationsTable { get; set; }

        public double ReferenceManualPowerInDbm { get; set; }
        public double ReferenceManualPsdInDbmPerHz { get; set; }

        public bool IsReference { get; set; }
        public int ReferenceToIndex { get; set; }
        public bool IsLeftmostCarrier { get; set; }
        public bool IsRightmostCarrier { get; set; }
        public bool IsLeftSideOffset { get; set; }
        public bool IsRightSideOffset { get; set; }

        public double CenterFrequency { get; set; }

        public double IntegBW { get; set; }

        public bool InfoBwMode { get; set; }
        public double InfoBW { get; set; }
        public double VideoBW { get; set; }

        public bool RrcFilterState { get; set; }
        public double RrcFilterAlpha { get; set; }
        public FilterType FilterType { get; set; }

        #endregion
    }
}
