/*
 * Unsafe delegate types for native callbacks that receive a Signal pointer and a writable bool
 * pointer.
 */
using Fenlato.DSO.SystemFramework;

namespace Fenlato.DSO.DotNet.DataProcessing
{
    internal unsafe delegate void NativeDoneCallback(Signal* signal);

    internal unsafe delegate void NativeErrorCallback(bool* cancel);

    internal unsafe delegate void NativePartitionCallback(Signal* signal, bool* cancel);
}
