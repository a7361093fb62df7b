/*
 * Runs the reference-power step of a channel power measurement. A caller first sets
 * ChannelResultsTable. Execute then passes that table to the reference power keeper, which writes
 * reference and relative values into the rows in place, and copies the keeper's total carrier
 * power and PSD onto the engine before raising Completed. The keeper is created on first read
 * unless one was injected through the setter before that.
 */
using System;
using System.Diagnostics;

namespace Agilent.SA.MAC
{
    public class AclrCalcEngine : IAclrCalcEngine
    {
        private bool m_disposed;
        private IAcpReferencePowerKeeper _referencePowerKeeper;

        public event EventHandler Completed;
        public event EventHandler Aborted;

        public IAcpReferencePowerKeeper ReferencePowerKeeper
        {
            get { return _referencePowerKeeper ?? (_referencePowerKeeper = new AcpReferencePowerKeeper()); }
            // The keeper can be assigned once, and only before the getter has created a default
            // one. A null value throws, and so does any assignment after a keeper exists.
            set
            {
                if (value == null)
                    throw new ArgumentNullException();

                if (_referencePowerKeeper != null)
                    throw new InvalidOperationException(@"AcpReferencePowerKeeper is injected or created already.");

                _referencePowerKeeper = value;
            }
        }

        public AclrCalcEngine(string parentName)
        {
            ID = Diagnostics.NextID;
            Name = parentName + @"_" + GetType().Name;
        }

        public void Setup()
        {
            Trace.WriteLineIf(Diagnostics.TraceSwitch.TraceInfo, @"Setup", @"AclrCalcEngine");

            if (m_disposed)
                throw new ObjectDisposedException(@"AclrCalcEngine");
        }

        public void Execute()
        {
            Trace.WriteLineIf(Diagnostics.TraceSwitch.TraceInfo, @"Entering Execute", @"AclrCalcEngine");

            if (m_disposed)
                throw new ObjectDisposedException(@"AclrCalcEngine");

            // ChannelResultsTable must be set beforehand. The keeper fills its rows in place, so
            // the two totals read next come from this call's table.
            ReferencePowerKeeper.CalculatePowers(ChannelResultsTable);
            TotalCarrierPower = ReferencePowerKeeper.TotalCarrierPower;
            TotalCarrierPSD = ReferencePowerKeeper.TotalCarrierPSD;

            EventHelper.SafeInvokeEvent(Completed, this, EventArgs.Empty);

            Trace.WriteLineIf(Diagnostics.TraceSwitch.TraceInfo, @"Exiting  Execute", @"AclrCalcEngine");
        }

        public void Abort()
        {
            if (Aborted != null)
                EventHelper.SafeInvokeEvent(Aborted, this, EventArgs.Empty);
        }

        public bool Enabled { get; set; }
        public int ID { get; set; }
        public string Name { get; set; }
        public System.Collections.ArrayList ChannelResultsTable { get; set; }

        public double TotalCarrierPower { get; set; }

        public double TotalCarrierPSD { get; set; }
    }
}
