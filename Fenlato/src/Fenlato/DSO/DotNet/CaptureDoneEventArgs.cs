/*
 * Event data for a finished capture; Signal starts null until whoever raises the event fills it.
 */
using System;

namespace Fenlato.DSO.DotNet
{
    public class CaptureDoneEventArgs : EventArgs
    {
        public SystemFramework.Signal Signal;
        public CaptureDoneEventArgs()
        {
            Signal = null;
        }
    }
}
