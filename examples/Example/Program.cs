using System;
using Fenlato.UIUtilities.OpenGL.DotNet;

namespace Example
{
    internal static class Program
    {
        private static void Main(string[] args)
        {
            uint width = args.Length > 1 ? uint.Parse(args[0]) : 200;
            uint height = args.Length > 1 ? uint.Parse(args[1]) : 100;

            using (var graph = new GraphNetWrapper(width, height))
            {
                graph.SetLineWidthForAll(2.0);
                Console.WriteLine($"Graph {width}x{height}: Draw() gives {graph.Draw().Length} bytes, background {graph.GetBackgroundLayer().Length} bytes");
                graph.SetSize(width * 2, height * 2);
                Console.WriteLine($"Resized to {width * 2}x{height * 2}: Draw() gives {graph.Draw().Length} bytes");
            }
        }
    }
}
