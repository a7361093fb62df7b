// Stand-in for the instrument's VSA-engine service (Agilent.SA.InstInterfaces): the server interface the
// measurements look up and the managed wrapper around one engine interface. The wrapper forwards to the engine.
using System;
using System.Collections;

namespace Agilent.SA.InstInterfaces
{
    /// <summary>Hands out and takes back engine interfaces.</summary>
    public interface IBebopServer
    {
        ManagedBebopInterfaceWrapper GetInterface();

        void ReleaseInterface(ManagedBebopInterfaceWrapper bebopInterface);
    }

    /// <summary>Wrapper around one engine interface; every call is forwarded.</summary>
    public class ManagedBebopInterfaceWrapper
    {
        private readonly Bebop.ManagedBebopInterface _inner;

        public ManagedBebopInterfaceWrapper(Bebop.ManagedBebopInterface inner)
        {
            _inner = inner ?? new Bebop.ManagedBebopInterface();
        }

        public Bebop.ManagedBebopInterface Inner
        {
            get { return _inner; }
        }

        public Hashtable ParameterData
        {
            get { return _inner.ParameterData; }
        }

        public Hashtable InputData
        {
            get { return _inner.InputData; }
        }

        public Hashtable OutputData
        {
            get { return _inner.OutputData; }
        }

        public bool setMediator(string mediator) { return _inner.setMediator(mediator); }

        public bool setMediator(string mediator, string variant) { return _inner.setMediator(mediator, variant); }

        public string getMediator() { return _inner.getMediator(); }

        public bool setMeasurement(string measurement) { return _inner.setMeasurement(measurement); }

        public string getMeasurement() { return _inner.getMeasurement(); }

        public bool switchCarrierHashtable(int carrier) { return _inner.switchCarrierHashtable(carrier); }

        public bool setParameterData(Hashtable parameters) { return _inner.setParameterData(parameters); }

        public bool setParameterData(string name, object value) { return _inner.setParameterData(name, value); }

        public bool getParameterData(Hashtable parameters, bool all) { return _inner.getParameterData(parameters, all); }

        public bool getParameterData(Hashtable parameters) { return _inner.getParameterData(parameters); }

        public bool getParameterData(string name, ref object value) { return _inner.getParameterData(name, ref value); }

        public bool getHWSetupData(Hashtable hwSetup, bool all) { return _inner.getHWSetupData(hwSetup, all); }

        public bool getHWSetupData(Hashtable hwSetup) { return _inner.getHWSetupData(hwSetup); }

        public bool setInputData(string name, object value) { return _inner.setInputData(name, value); }

        public bool setInputData(string name, object value, bool option) { return _inner.setInputData(name, value, option); }

        public bool setInputData(Hashtable inputs) { return _inner.setInputData(inputs); }

        public bool getInputData(Hashtable inputs, bool all) { return _inner.getInputData(inputs, all); }

        public bool getInputData(Hashtable inputs) { return _inner.getInputData(inputs); }

        public bool getInputData(string name, ref object value) { return _inner.getInputData(name, ref value); }

        public bool initFPU() { return _inner.initFPU(); }

        public bool init() { return _inner.init(); }

        public bool go() { return _inner.go(); }

        public bool abortMeas() { return _inner.abortMeas(); }

        public int reportError() { return _inner.reportError(); }

        public bool getOutputData(Hashtable outputs, bool all) { return _inner.getOutputData(outputs, all); }

        public bool getOutputData(Hashtable outputs) { return _inner.getOutputData(outputs); }

        public bool getOutputData(string name, ref object value) { return _inner.getOutputData(name, ref value); }
    }
}
