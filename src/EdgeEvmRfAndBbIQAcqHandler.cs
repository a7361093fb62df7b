/*
 * Specializes the RF and baseband IQ acquisition handler so that channel filter bandwidth comes
 * from one fixed default. The constructors only write a trace line; the parameterless one chains
 * to the host-name constructor.
 */
using System;using System.Runtime.InteropServices;using System.Diagnostics;using Agilent.SA.BackusDsp;using Agilent.SA.Types;using Agilent.SA.RathMath;using Agilent.SA.GpsaTypes;using Agilent.TMFrameworkInternal; 
using Agilent.SA.MAC.PhysicsEnums;
using Agilent.SA.MAC.EdgeEvmCommon;

namespace Agilent.SA.MAC
{
    internal class EdgeEvmRfAndBbIQAcqHandler : RfAndBbIQAcqHandler
    { 
        public EdgeEvmRfAndBbIQAcqHandler():this("localhost") {}
        
        public EdgeEvmRfAndBbIQAcqHandler(string hostName)
        {
            Trace.WriteLineIf(Diagnostics.TraceSwitch.TraceInfo, "EdgeEvmRfAndBbIQAcqHandler(" + hostName + ")", System.Reflection.MethodBase.GetCurrentMethod().DeclaringType.Name);
        } 
       
        /// <summary>
        /// The cfs argument is ignored, so every filter shape gets the same
        /// DefValue.ChannelFilterBW bandwidth.
        /// </summary>
        protected override double GetChFilterBwForFilterShape(ChannelFilterShapeEnum cfs)
        {
            return DefValue.ChannelFilterBW;
        }
    }
}
