// Stand-in for the native engine's memory helpers behind Fenlato (the live half of Module1):
// every block comes from the unmanaged heap, zero-filled, so FreeBlock and delete accept blocks
// from @new and AllocateAligned alike.
using System;
using System.Runtime.InteropServices;

internal unsafe partial class Module1
{
    internal static void* @new(ulong size)
    {
        return AllocateAligned(size);
    }

    internal static void* AllocateAligned(ulong size)
    {
        var block = (byte*)Marshal.AllocHGlobal((IntPtr)(long)Math.Max(size, 1UL));
        for (ulong i = 0; i < size; i++)
        {
            block[i] = 0;
        }
        return block;
    }

    internal static void FreeBlock(void* block)
    {
        if (block != null)
        {
            Marshal.FreeHGlobal((IntPtr)block);
        }
    }

    internal static void delete(void* block, ulong size)
    {
        FreeBlock(block);
    }
}
