/*
 * Runs four demonstrations in turn and prints their results to the console. It renders a graph at
 * one size and again after resizing, and builds a synthetic two-level eye diagram to measure the
 * spread of its levels at the eye centre. It then configures the simulated DSO at an address read
 * from App.config, writes and reads back one register on an OSFP-XD module, and prints a standard
 * eye mask's points.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Linq;
using DSOGraphManager;
using Fenlato.DSO.DotNet;
using Fenlato.DSO.DotNet.SystemFramework;
using Fenlato.UIUtilities.OpenGL.DotNet;

namespace Example
{
    internal static class Program
    {
        private static void Main(string[] args)
        {
            // Both sizes come from the arguments only when at least two are given; with zero or
            // one argument the defaults of 200 by 100 are used. A non-numeric argument makes
            // uint.Parse throw.
            uint width = args.Length > 1 ? uint.Parse(args[0]) : 200;
            uint height = args.Length > 1 ? uint.Parse(args[1]) : 100;

            // 004: the graph renderer wrapper.
            using (var graph = new GraphNetWrapper(width, height))
            {
                graph.SetLineWidthForAll(2.0);
                Console.WriteLine($"Graph {width}x{height}: Draw() gives {graph.Draw().Length} bytes, background {graph.GetBackgroundLayer().Length} bytes");
                // With the defaults this gives 400 by 200, and the second Draw reports the buffer
                // length after the resize.
                graph.SetSize(width * 2, height * 2);
                Console.WriteLine($"Resized to {width * 2}x{height * 2}: Draw() gives {graph.Draw().Length} bytes");
            }

            // 003: a density grid and the level histogram at the centre of a synthetic NRZ eye.
            var random = new Random(1);
            var eyeX = new List<double>();
            var eyeY = new List<double>();
            for (int i = 0; i < 20000; i++)
            {
                // t spans two unit intervals, from 0 to 2, and level is either -1 or +1.
                double t = 2 * random.NextDouble(), level = random.Next(2) * 2 - 1;
                eyeX.Add(t);
                // Half of the samples stay at the flat level. The other half follow a tanh edge
                // that crosses zero at t % 1 = 0.5 and is near ±1 at t % 1 = 0 or 1, since
                // tanh(±5) ≈ ±0.9999. Uniform noise within ±0.025 is added to every sample.
                eyeY.Add((random.Next(2) == 0 ? level : level * Math.Tanh(10 * (t % 1 - 0.5))) + 0.05 * (random.NextDouble() - 0.5));
            }
            // The grid has one row per vertical partition and one column per horizontal partition.
            double[,] grid = new double[GenerateHistogram.V_PARTITIONS, GenerateHistogram.H_PARTITIONS];
            GenerateHistogram.getHistogramGrid(ref grid, eyeX, eyeY);
            // The values 0.9 and 1.1 bracket t = 1, which lies midway between the crossings at t =
            // 0.5 and t = 1.5.
            var levels = GenerateHistogram.UpdateYHistogram(eyeX.Min(), eyeX.Max(), eyeY.Min(), eyeY.Max(), 0.9, 1.1, eyeY.Min(), eyeY.Max(), grid);
            // Keys and Values of the same dictionary enumerate in matching order, so each level is
            // paired with its own count, and the total weight is the sum of the counts.
            double spread = MathFunctions.Weighted_Std(levels.Keys.ToList(), levels.Values.ToList(), levels.Values.Sum());
            Console.WriteLine($"Eye of {eyeX.Count} samples: {levels.Count} Y bins at the eye centre, level spread (std) {spread:0.00}");

            // 001: the simulated DSO, at the address of the DeviceIpAddress setting (App.config).
            var device = new Device(ConfigurationManager.AppSettings["DeviceIpAddress"]);
            // This is set before Configure, so the line rate sent through the manager is 53.125.
            device.ConfigurationData.LineRate = 53.125;
            device.Configure();
            var manager = device.ConfigurationManager;
            // The line rate is read back from the manager rather than from ConfigurationData.
            Console.WriteLine($"DSO {device.IpAddress}: {device.ConfigurationData.ChannelCount} channels, line rate {manager.GetLineRate()} Gbit/s, PTB {manager.GetHasPTB()}");

            // 001: the OSFP-XD module over I2C, and an eye mask.
            var module = new Fenlato.OSFPXD.DotNet.Engine();
            module.Connect();
            // The arguments are address, value, memory page and module, so this writes 0x42 to
            // register 0x80 on page 1 of module 0; the read below uses the same address, page and
            // module. The result of Connect is ignored.
            module.WriteSingleRegister(0x80, 0x42, 1, 0);
            Console.WriteLine($"OSFP-XD module 0, page 1, register 0x80 = 0x{module.ReadSingleRegister(0x80, 1, 0):X2}");
            // MaskType is assigned in the initializer after the constructor has allocated the
            // native mask, and the using block disposes the mask on exit.
            using (var mask = new MaskConfig { MaskType = maskType.SR4_100GBASE_Transmit })
            {
                Console.WriteLine($"Mask {mask.MaskType}: x1..x4 = {mask.x1} {mask.x2} {mask.x3} {mask.x4}, y1/y2 = {mask.y1}/{mask.y2}");
            }
        }
    }
}
