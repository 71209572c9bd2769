/*
 * Event data for one received partition: the wrapped signal, and a Cancel flag that the engine
 * writes back to the native cancel pointer.
 */
using System;

namespace Fenlato.DSO.DotNet
{
    public class CapturePartitionEventArgs : EventArgs
    {
        public SystemFramework.Signal Signal;
        public bool Cancel;

        public CapturePartitionEventArgs()
        {
            Signal = null;
            Cancel = false;
        }
    }
}
