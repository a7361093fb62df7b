using System;

//NAMESPACES
using Agilent.SA.Types;
using Agilent.SA.InstInterfaces;
using Agilent.SA.GpsaTypes;
using Agilent.SA.MAC.PhysicsEnums;

namespace Agilent.SA.MAC 
{
    /// <summary>
    /// NoiseFigureAcqHandler
    /// </summary>
    public class NoiseFigureAcqHandler : SASweepAcqHandler
    {
        #region Public Interface

        /// <summary>
        /// Constructor
        /// </summary>
        public NoiseFigureAcqHandler() : this("localhost")
        {
        }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="hostname">the name of the machine where the physics is running</param>
        public NoiseFigureAcqHandler(string hostname) : base(hostname, 40001, DataFormatSwept.Double, false)
        {
            // A span of zero makes this a zero-span sweep; IFGain starts at 0.0 and is registered
            // so it can be set with the other sweep variables.
            Span = (double)0.0;
            m_Variables.Add("IFGain", 0.0);

        }

        #endregion // Public Interface
    }
}
