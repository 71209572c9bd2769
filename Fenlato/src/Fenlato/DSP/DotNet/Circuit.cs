/*
 * Wraps a native circuit created inside an SParamSetup's native setup, together with a managed
 * list of Component wrappers kept in the same order as the native ones. setSParamParent must run
 * before getCapture or shiftPositions, because it creates the native circuit, the Components list
 * and the data source. getCapture subscribes to the setup's engine events, and on capture done the
 * chosen channel's Y values land in sParamDataSource. Dispose frees the native circuit and
 * unsubscribes from the last engine used.
 */
using System;
using System.Collections.Generic;

namespace Fenlato.DSP.DotNet
{
    using Fenlato.DSO.DotNet.DataProcessing;
    using Fenlato.DSO.DotNet.SystemFramework;
    using Fenlato.DSO.DotNet;

    public class Circuit : IDisposable
    {
        unsafe Fenlato.DSP.Circuit* _nativeCircuit;
        Engine _processingEngine;
        SParamSetup _parentSetup;
        int channelIndex;

        public List<Component> Components;
        public SParamDataSource sParamDataSource;

        unsafe public Circuit()
        {
            _nativeCircuit = null;
            _processingEngine = null;
            // Channel 2 is used until getCapture sets it; it indexes Signal.Data in the done
            // handler, so it must be below the channel count.
            channelIndex = 2;
        }

        unsafe private void ReleaseManaged()
        {
            // The pointer is nulled after release and delete, so a second Dispose skips the native
            // part.
            if (_nativeCircuit != null)
            {
                Module1.ReleaseCircuit(_nativeCircuit);
                Module1.delete(_nativeCircuit, 72UL);
                _nativeCircuit = null;
            }
            if (_processingEngine != null)
            {
                _processingEngine.OnCapturePartitionReceived -= OnOnCapturePartitionReceived;
                _processingEngine.OnPhaseShifterCaptureDone -= OnOnPhaseShifterCaptureDone;
                _processingEngine.OnPhaseShifterPartitionError -= OnOnPhaseShifterPartitionError;
            }
        }

        unsafe public Fenlato.DSP.Circuit* GetNativeCircuit()
        {
            return _nativeCircuit;
        }

        /// <summary>
        /// Removes the handlers before adding them, so repeated calls leave one of each.
        /// </summary>
        public Signal getCapture(int channel)
        {
            // This is set before subscribing, so a done event raised during GetSingleSignal
            // already reads the requested channel.
            channelIndex = channel;
            _processingEngine = _parentSetup.ProcessingEngine;
            _processingEngine.OnCapturePartitionReceived -= OnOnCapturePartitionReceived;
            _processingEngine.OnPhaseShifterCaptureDone -= OnOnPhaseShifterCaptureDone;
            _processingEngine.OnPhaseShifterPartitionError -= OnOnPhaseShifterPartitionError;
            _processingEngine.OnCapturePartitionReceived += OnOnCapturePartitionReceived;
            _processingEngine.OnPhaseShifterCaptureDone += OnOnPhaseShifterCaptureDone;
            _processingEngine.OnPhaseShifterPartitionError += OnOnPhaseShifterPartitionError;
            return _processingEngine.GetSingleSignal();
        }

        /// <summary>
        /// Joins the circuit to its setup: a native circuit in the setup's native one, and the
        /// setup's engine for getCapture.
        /// </summary>
        unsafe public void setSParamParent(SParamSetup parent)
        {
            _parentSetup = parent;
            _nativeCircuit = Module1.CreateCircuit(parent.getNative());
            Components = new List<Component>();
            sParamDataSource = new SParamDataSource();
        }

        /// <summary>
        /// Swaps the component with its neighbour and tells the native circuit the same index and
        /// direction, keeping both orders aligned. For example, index 1 with ShiftRight on [A, B,
        /// C] gives [A, C, B]. An index without a neighbour on that side throws
        /// ArgumentOutOfRangeException.
        /// </summary>
        unsafe public void shiftPositions(int index, bool ShiftRight)
        {
            int leftIndex;
            Component temp = Components[index];
            if (ShiftRight)
            {
                Components[index] = Components[index + 1];
                Components[index + 1] = temp;
                Module1.ShiftPositions(_nativeCircuit, index, ShiftRight);
            }
            else
            {
                leftIndex = index - 1;
                Components[index] = Components[leftIndex];
                Components[leftIndex] = temp;
                Module1.ShiftPositions(_nativeCircuit, index, false);
            }
        }

        private void OnOnCapturePartitionReceived(object sender, CapturePartitionEventArgs args)
        {
        }

        private void OnOnPhaseShifterCaptureDone(object sender, CaptureDoneEventArgs args)
        {
            // Stores a reference to the channel's Y array, not a copy.
            sParamDataSource.PatternPointsY = args.Signal.Data[channelIndex].yValues;
        }

        private void OnOnPhaseShifterPartitionError(object sender, CaptureErrorEventArgs args)
        {
        }

        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                ReleaseManaged();
            }
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
    }
}
