/*
 * Event data for a capture error; Cancel carries the native stop flag in and back out.
 */
using System;

namespace Fenlato.DSO.DotNet
{
    public class CaptureErrorEventArgs : EventArgs
    {
        public bool Cancel;
        public CaptureErrorEventArgs()
        {
            Cancel = false;
        }
    }
}
