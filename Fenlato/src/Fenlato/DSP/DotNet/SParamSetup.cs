using System.Collections.Generic;

namespace Fenlato.DSP.DotNet
{
    using Fenlato.DSO.DotNet;
    using Fenlato.DSO.DotNet.DataProcessing;

    /// <summary>
    /// The device's S-parameter setup: the native setup and its circuits, the measured one first
    /// and the reference one second, each joined to this setup through setSParamParent.
    /// </summary>
    public class SParamSetup
    {
        unsafe Fenlato.DSP.SParam* _nativeSParam;
        Device _device;

        public List<Circuit> Circuits;

        unsafe public SParamSetup(Device device)
        {
            _device = device;
            _nativeSParam = Module1.CreateSParam();
            Circuits = new List<Circuit> { new Circuit(), new Circuit() };
            foreach (var circuit in Circuits)
                circuit.setSParamParent(this);
        }

        /// <summary>
        /// The device's engine, read when a circuit takes a capture.
        /// </summary>
        public Engine ProcessingEngine
        {
            get { return _device.ProcessingEngine; }
        }

        unsafe public Fenlato.DSP.SParam* getNative()
        {
            return _nativeSParam;
        }
    }
}
