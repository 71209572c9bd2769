using System;
using System.Collections.Generic;
using System.Linq;
using DSOGraphManager;
using Fenlato.UIUtilities.OpenGL.DotNet;

namespace Example
{
    internal static class Program
    {
        private static void Main(string[] args)
        {
            uint width = args.Length > 1 ? uint.Parse(args[0]) : 200;
            uint height = args.Length > 1 ? uint.Parse(args[1]) : 100;

            // 004: the graph renderer wrapper.
            using (var graph = new GraphNetWrapper(width, height))
            {
                graph.SetLineWidthForAll(2.0);
                Console.WriteLine($"Graph {width}x{height}: Draw() gives {graph.Draw().Length} bytes, background {graph.GetBackgroundLayer().Length} bytes");
                graph.SetSize(width * 2, height * 2);
                Console.WriteLine($"Resized to {width * 2}x{height * 2}: Draw() gives {graph.Draw().Length} bytes");
            }

            // 003: a density grid and the level histogram at the centre of a synthetic NRZ eye.
            var random = new Random(1);
            var eyeX = new List<double>();
            var eyeY = new List<double>();
            for (int i = 0; i < 20000; i++)
            {
                double t = 2 * random.NextDouble(), level = random.Next(2) * 2 - 1;
                eyeX.Add(t);
                eyeY.Add((random.Next(2) == 0 ? level : level * Math.Tanh(10 * (t % 1 - 0.5))) + 0.05 * (random.NextDouble() - 0.5));
            }
            double[,] grid = new double[GenerateHistogram.V_PARTITIONS, GenerateHistogram.H_PARTITIONS];
            GenerateHistogram.getHistogramGrid(ref grid, eyeX, eyeY);
            var levels = GenerateHistogram.UpdateYHistogram(eyeX.Min(), eyeX.Max(), eyeY.Min(), eyeY.Max(), 0.9, 1.1, eyeY.Min(), eyeY.Max(), grid);
            double spread = MathFunctions.Weighted_Std(levels.Keys.ToList(), levels.Values.ToList(), levels.Values.Sum());
            Console.WriteLine($"Eye of {eyeX.Count} samples: {levels.Count} Y bins at the eye centre, level spread (std) {spread:0.00}");
        }
    }
}
