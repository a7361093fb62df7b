using System.Linq;
using Agilent.SA.MAC;
using System.Collections;
using System.Runtime.Remoting;
using Agilent.SA.Types;
using Physics = Agilent.Physics;

namespace Agilent.SA.MAC
{
    /// <summary>
    /// Serves the measurement-method strategy objects for the adjacent-channel (Aclr) measurement
    /// and routes Abort to the current strategy.
    /// </summary>
    public interface IMeasurementMethodStrategyServer
    {
        #region Settings

        /// <summary>
        /// Enabled
        /// keeps track of whether an engine is enabled
        /// </summary>
        bool Enabled { get; set; }

        /// <summary>
        ///  Gets or sets the copy from system on setup type.
        /// </summary>
        CopyFromSystemOnSetupType CopyFromSystemOnSetup { get; set; }

        /// <summary>
        /// Allow making copy of the ChannelParametersTable from ACLR to be used in MeasurementMethodImplemention
        /// </summary>
        Hashtable ChannelParametersTableCopy { get; set; }
        #endregion

        #region Methods

        /// <summary>
        /// Methods to initialize strategy classes.
        /// </summary>
        /// <param name="handler"></param>
        /// <param name="acpMac"></param>
        void Initialize(IMac handler, Aclr acpMac);

        /// <summary>
        /// Method to subscribe the request step.
        /// </summary>
        /// <param name="currentMeasurementMethodTyp"></param>
        void SubscribeEventHandlers(MeasurementMethodStrategy.MeasurementMethodType currentMeasurementMethodTyp);
        
        /// <summary>
        /// Method to unsubscribe the request step.
        /// </summary>
        /// <param name="currentMeasurementMethodTyp"></param>
        void UnSubscribeEventHandlers(MeasurementMethodStrategy.MeasurementMethodType currentMeasurementMethodTyp);

        /// <summary>
        /// Method to return the right strategy class depending on the current measurement method.
        /// </summary>
        /// <param name="measurementMethodType"></param>
        /// <returns></returns>
        MeasurementMethodStrategy GetStrategy(MeasurementMethodStrategy.MeasurementMethodType measurementMethodType);

        /// <summary>
        /// Method to hand over the abort request to the current strategy class.
        /// </summary>
        /// <param name="acpMac"></param>
        void Abort(Aclr acpMac);
        #endregion
        /// <summary>
        /// Must be true to enable pulsed E4451B Bucket measurement method when measurement method is set to stepped
        /// </summary>
        bool SupportSteppedBucket { get; set; }
    }
}
