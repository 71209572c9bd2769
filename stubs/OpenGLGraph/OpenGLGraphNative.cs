// Stand-in for the native OpenGL graph renderer behind GraphNetWrapper: the native Graph struct and
// the Module1 functions the wrapper calls. The renderer is not rebuilt: every image is a blank
// surface of the background colour, width * height * 4 bytes (BGRA), in a fresh unmanaged block.
using System;
using System.Runtime.InteropServices;

namespace Fenlato.UIUtilities.OpenGL.DotNet
{
    [StructLayout(LayoutKind.Sequential, Size = 112)]
    internal struct Graph
    {
        public uint Width;
        public uint Height;
        public double LineWidth;
        public uint BackgroundColor;
    }

    internal static unsafe class Module1
    {
        private const uint DefaultBackground = 0xFF000000; // opaque black

        public static void* AllocateMemory(ulong size)
        {
            return (void*)Marshal.AllocHGlobal((IntPtr)(long)size);
        }

        public static void ReleaseSizedBlock(void* block, ulong size)
        {
            if (block != null)
            {
                Marshal.FreeHGlobal((IntPtr)block);
            }
        }

        public static void ReleaseUnmanagedBlock(void* block)
        {
            if (block != null)
            {
                Marshal.FreeHGlobal((IntPtr)block);
            }
        }

        public static Graph* CreateGraph(Graph* graph, uint width, uint height)
        {
            *graph = new Graph { Width = width, Height = height, LineWidth = 1.0, BackgroundColor = DefaultBackground };
            return graph;
        }

        public static void ResetGraph(Graph* graph)
        {
            *graph = default(Graph);
        }

        public static void SetLineWidth(Graph* graph, double lineWidth)
        {
            graph->LineWidth = lineWidth;
        }

        public static void SetGraphSize(Graph* graph, uint width, uint height)
        {
            graph->Width = width;
            graph->Height = height;
        }

        public static byte* GetBackgroundLayer(Graph* graph)
        {
            return Render(graph);
        }

        public static byte* Draw(Graph* graph, bool regenerate)
        {
            return Render(graph);
        }

        private static byte* Render(Graph* graph)
        {
            int pixels = (int)(graph->Width * graph->Height);
            var block = (uint*)Marshal.AllocHGlobal(Math.Max(pixels, 1) * 4);
            for (int i = 0; i < pixels; i++)
            {
                block[i] = graph->BackgroundColor;
            }
            return (byte*)block;
        }
    }
}
