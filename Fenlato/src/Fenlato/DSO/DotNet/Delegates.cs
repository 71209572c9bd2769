/*
 * Delegate types for capture events using the (sender, args) pattern, and a connection-status
 * callback.
 */
using System.Runtime.InteropServices;

namespace Fenlato.DSO.DotNet
{
    public delegate void captureDoneReceived(object sender, CaptureDoneEventArgs args);

    public delegate void captureErrorReceived(object sender, CaptureErrorEventArgs args);

    public delegate void capturePartitionReceived(object sender, CapturePartitionEventArgs args);

    /// <summary>
    /// MarshalAs U1 passes the bool as one byte when this delegate crosses into native code, not as
    /// the default four-byte BOOL.
    /// </summary>
    public delegate void connectionStatusChanged([MarshalAs(UnmanagedType.U1)] bool connected);
}
