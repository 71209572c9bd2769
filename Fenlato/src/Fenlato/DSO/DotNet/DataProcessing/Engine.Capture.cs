using System;

namespace Fenlato.DSO.DotNet.DataProcessing
{
    using DotNet.SystemFramework;

    // The capture half of the Engine: a single capture on the native engine and its end.
    public partial class Engine
    {
        private Signal _signal;

        //! A method to take a single capture.
        /*!
          Hands the device's capture settings to the native engine, which delivers the partitions
          and then the whole capture through the callbacks.
          \return The captured Signal, null when the capture was cancelled or failed.
        */
        unsafe public Signal GetSingleSignal()
        {
            var config = _device.ConfigurationData;
            _signal = null;
            IsCapturing = true;
            try
            {
                Module1.StartSingleCapture(_nativeEngine, config.LineRate, config.PatternLength, config.samplesPerBit, config.SignalCoding, config.ChannelCount, config.EnabledChannels);
            }
            finally
            {
                IsCapturing = false;
            }
            return _signal;
        }

        /// <summary>
        /// The capture has ended: builds its Signal and raises OnPhaseShifterCaptureDone with it,
        /// processing meanwhile.
        /// </summary>
        unsafe public void PhaseShifterCaptureDoneCallback(Fenlato.DSO.SystemFramework.Signal* signal)
        {
            _isProcessing = true;
            IsCapturing = false;
            var args = new CaptureDoneEventArgs();
            var bitTime = 1 / (_device.ConfigurationData.LineRate * 1e9);
            args.Signal = _signal = new Signal(signal, bitTime, _device.ConfigurationData.SignalCoding);
            raise_OnPhaseShifterCaptureDone(this, args);
            _isProcessing = false;
        }

        /// <summary>
        /// Stops the native callbacks into this engine and disposes the templates.
        /// </summary>
        unsafe private void ReleaseManaged()
        {
            Module1.SetProcessingCallbacks(_nativeEngine, IntPtr.Zero, IntPtr.Zero, IntPtr.Zero);
            foreach (var template in _filtersTemplates)
                template.Dispose();
            _filtersTemplates.Clear();
        }
    }
}
