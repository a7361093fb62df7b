/*
 * Carries the nine collaborators of the RBW measurement method as a single constructor argument.
 * The constructor stores each reference unchanged, and read-only properties expose them. Most
 * members match the IQ bundle. This bundle has no typed engine dictionary, active input wrapper or
 * IQ acquisition handler. Instead it holds two untyped Hashtables: one of zero-span acquisition
 * handlers and one of RBW power engines. Nothing is checked or copied, so later changes to the
 * passed tables are visible through these properties.
 */
using System.Collections;

namespace Agilent.SA.MAC
{
   public class InitializeParamsRbw
   {
      private Aclr _acpMac;
      private Agilent.SA.MAC.IEngineThread _engineThread;
      private IAcpVariables _acpVariables;
      private IAcpArraySegmentVariables _acpArraySegmentVariables;
      private Hashtable _channelParametersTable;
      private IAclrCalcSetupAssistant _setupAssistant;
      private IAclrCalcEngine _acpCalcEngine;
      /// <summary>
      /// Untyped Hashtable, so keys and values are only checked when a consumer casts them.
      /// </summary>
      private Hashtable _zeroSpanAcqHandlersTable;
      /// <summary>
      /// Untyped as well; a wrong entry type surfaces only at the consumer's cast, not here.
      /// </summary>
      private Hashtable _rbwPowerEnginesTable;

      public InitializeParamsRbw(Aclr acpMac, Agilent.SA.MAC.IEngineThread engineThread, IAcpVariables acpVariables,
                              IAcpArraySegmentVariables acpArraySegmentVariables, Hashtable channelParametersTable,
          IAclrCalcSetupAssistant setupAssistant, IAclrCalcEngine acpCalcEngine,
          Hashtable zeroSpanAcqHandlersTable, Hashtable rbwPowerEnginesTable)
      {
         _acpMac = acpMac;
         _engineThread = engineThread;
         _acpVariables = acpVariables;
         _acpArraySegmentVariables = acpArraySegmentVariables;
         _channelParametersTable = channelParametersTable;
         _setupAssistant = setupAssistant;
         _acpCalcEngine = acpCalcEngine;
         _zeroSpanAcqHandlersTable = zeroSpanAcqHandlersTable;
         _rbwPowerEnginesTable = rbwPowerEnginesTable;
      }

      public Aclr AcpMac
      {
         get { return this._acpMac; }
      }

      public Agilent.SA.MAC.IEngineThread EngineThread
      {
         get { return this._engineThread; }
      }

      public IAcpVariables AcpVariables
      {
         get { return this._acpVariables; }
      }

      public IAcpArraySegmentVariables AcpArraySegmentVariables
      {
         get { return this._acpArraySegmentVariables; }
      }

      public Hashtable ChannelParametersTable
      {
         get { return this._channelParametersTable; }
      }

      public IAclrCalcSetupAssistant SetupAssistant
      {
         get { return this._setupAssistant; }
      }

      public IAclrCalcEngine AcpCalcEngine
      {
         get { return this._acpCalcEngine; }
      }

      public Hashtable ZeroSpanAcqHandlersTable
      {
         get { return this._zeroSpanAcqHandlersTable; }
      }

      public Hashtable RbwPowerEnginesTable
      {
         get { return this._rbwPowerEnginesTable; }
      }
   }
}
