/*
 * Holds the results every reference collector reports: power, density per Hz and per MHz,
 * integrated bandwidth and carrier indices. Only subclasses can set them, which they do in
 * Execute.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Agilent.SA.MAC.BTAcpEnums;
using Agilent.SA.Physics;

namespace Agilent.SA.MAC
{
    public abstract class ReferenceCollectorBase : IReferenceCollector
    {
        private AcpReferenceCalcUtil _acpReferenceCalcUtil;

        public abstract void Execute(IEnumerable<AcpChannelResults> channelResultsTable);

        public double PowerInDBm { get; protected set; }
        public double PsdInDBmPerHz { get; protected set; }
        public double PsdInDBmPerMHz { get; protected set; }
        public double IntegratedBW { get; protected set; }
        public ReadOnlyCollection<int?> IntegratedCarrierIndices { get; protected set; }

        protected AcpReferenceCalcUtil AcpReferenceCalcUtil
        {
            // On first read with nothing assigned, one calculator is created and stored through
            // the setter. It is then reused.
            get { return _acpReferenceCalcUtil ?? (AcpReferenceCalcUtil = new AcpReferenceCalcUtil()); }
            set { _acpReferenceCalcUtil = value; }
        }
    }
}
