/*
 * Holds a native graph built inside a fixed-size unmanaged block, creating it in the constructor
 * and tearing it down through Dispose. Each draw or background call copies the native pixel buffer
 * into a new managed array of width × height × 4 bytes and then frees the native buffer. The
 * stored width and height set that copy length, so SetSize keeps them in step with the native
 * graph.
 */
using System;
using System.Runtime.InteropServices;

namespace Fenlato.UIUtilities.OpenGL.DotNet
{
    public unsafe class GraphNetWrapper : IDisposable
    {
        /// <summary>
        /// Size of the unmanaged block the graph is built in; the same size is passed back when the
        /// block is freed.
        /// </summary>
        private const ulong NativeGraphSize = 112UL;

        private uint _width;
        private uint _height;

        private Graph* _nativeGraph;

        public GraphNetWrapper(uint width, uint height)
        {
            _width = width;
            _height = height;

            var memory = (Graph*)Module1.AllocateMemory(NativeGraphSize);
            bool constructed = false;
            Graph* graph;
            // If CreateGraph throws, constructed stays false and the finally block frees the
            // memory before the exception leaves; a null allocation gives a null graph instead.
            try
            {
                graph = memory != null ? Module1.CreateGraph(memory, width, height) : null;
                constructed = true;
            }
            finally
            {
                if (!constructed)
                {
                    Module1.ReleaseSizedBlock(memory, NativeGraphSize);
                }
            }

            _nativeGraph = graph;
        }

        private void ReleaseNativeGraph()
        {
            if (_nativeGraph == null)
            {
                return;
            }

            // The graph is reset before its block is freed, and the field is nulled so a repeated
            // call returns early.
            Module1.ResetGraph(_nativeGraph);

            Module1.ReleaseSizedBlock(_nativeGraph, NativeGraphSize);
            _nativeGraph = null;
        }

        public byte[] GetBackgroundLayer()
        {
            byte* backgroundImageBuffer = Module1.GetBackgroundLayer(_nativeGraph);
            // Four bytes per pixel, so a 100 by 50 graph gives 20,000 bytes.
            var backgroundImageData = new byte[(int)(_height * _width) * 4];

            Marshal.Copy((IntPtr)backgroundImageBuffer, backgroundImageData, 0, (int)(_height * _width) * 4);

            Module1.ReleaseUnmanagedBlock(backgroundImageBuffer);

            return backgroundImageData;
        }

        public void SetLineWidthForAll(double value)
        {
            // Skipped when construction produced no native graph.
            if (_nativeGraph != null)
            {
                Module1.SetLineWidth(_nativeGraph, value);
            }
        }

        public void SetSize(uint width, uint height)
        {
            // The fields change with the native size so later copies use the new dimensions.
            _width = width;
            _height = height;

            Module1.SetGraphSize(_nativeGraph, width, height);
        }

        public byte[] Draw([MarshalAs(UnmanagedType.U1)] bool regenerate)
        {
            byte* imageBuffer = Module1.Draw(_nativeGraph, regenerate);

            var imageData = new byte[(int)(_height * _width) * 4];
            Marshal.Copy((IntPtr)imageBuffer, imageData, 0, (int)(_height * _width) * 4);

            Module1.ReleaseUnmanagedBlock(imageBuffer);

            return imageData;
        }

        /// <summary>
        /// Same as Draw(true).
        /// </summary>
        public byte[] Draw()
        {
            byte* imageBuffer = Module1.Draw(_nativeGraph, true);
            var imageData = new byte[(int)(_height * _width) * 4];

            Marshal.Copy((IntPtr)imageBuffer, imageData, 0, (int)(_height * _width) * 4);

            Module1.ReleaseUnmanagedBlock(imageBuffer);

            return imageData;
        }

        protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
        {
            // Native cleanup runs only on the disposing path; false leaves the graph allocated.
            if (disposing)
            {
                ReleaseNativeGraph();
            }
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
    }
}
