/*
 * Tests of the processing layer over the native engine. Capture runs one native capture through
 * callbacks and wraps the result in a Signal. Each channel's SignalData copies the native samples,
 * folds time into one bit and can build a heat map. Signals and filter templates form trees
 * searched by Id. Circuits in an SParamSetup keep their managed and native component lists in the
 * same order, and components refuse empty or duplicate names.
 */
using System;
using System.Linq;
using System.Runtime.InteropServices;
using Fenlato.DSO.DotNet;
using Fenlato.DSO.DotNet.DataProcessing;
using Fenlato.DSO.DotNet.SystemFramework;
using Fenlato.DSP.DotNet;
using Xunit;

namespace DSO.Tests
{
    public unsafe class ProcessingTests
    {
        /// <summary>
        /// At 25 Gbit/s one bit lasts 40 ps.
        /// </summary>
        const double BitTime = 1 / 25e9;

        // A single capture on the native engine (25 Gbit/s, 127 bits, 16 samples per bit, 4
        // channels, channels 0 and 2 on), turned into a Signal when it is done.
        static Signal Capture(out int partitions)
        {
            var engine = Module1.CreateProcessingEngine();
            Signal signal = null;
            int count = 0;
            // The partition callback only counts calls, so the test can check that at least one
            // partition arrived.
            NativePartitionCallback partition = (s, cancel) => count++;
            NativeDoneCallback done = s => signal = new Signal(s, BitTime, SignalCodingEnum.NRZ);
            NativeErrorCallback error = cancel => { };
            Module1.SetProcessingCallbacks(engine, Marshal.GetFunctionPointerForDelegate(partition), Marshal.GetFunctionPointerForDelegate(done), Marshal.GetFunctionPointerForDelegate(error));
            Module1.StartSingleCapture(engine, 25, 127, 16, SignalCodingEnum.NRZ, 4, 0b0101);
            // The delegates are kept alive until the native call returns, so the garbage collector
            // cannot take them while native code holds their function pointers; signal is read
            // right after, so the done callback is expected to have run by then.
            GC.KeepAlive(partition); GC.KeepAlive(done); GC.KeepAlive(error);
            partitions = count;
            return signal;
        }

        [Fact]
        public void NativeCaptureBecomesSignalWithOneSignalDataPerChannel()
        {
            var signal = Capture(out int partitions);
            Assert.True(partitions > 0);
            Assert.Equal(4, signal.Data.Length);
            for (int c = 0; c < 4; c++)
            {
                var data = signal.Data[c];
                var native = data.GetNativeSignalData();
                Assert.Same(signal, data.ParentSignal);
                // Even channels are enabled, matching the mask 0b0101.
                Assert.Equal(c % 2 == 0, data.Enabled);
                // 127 bits * 16 samples per bit = 2032 samples.
                Assert.Equal(127 * 16, data.yValues.Length);
                for (int i = 0; i < data.yValues.Length; i++)
                    Assert.Equal(native->Y[i], data.yValues[i]);
                // Eye times are folded into one bit period, from 0 up to just below BitTime.
                Assert.All(data.xEye, t => Assert.InRange(t, 0, BitTime * (1 - 1e-9)));
            }
            Assert.NotEqual(signal.Data[0].yValues, signal.Data[1].yValues);
        }

        [Fact]
        public void FindByIdFindsNestedChildAndReplaceByIdSwapsIt()
        {
            var signal = Capture(out _);
            var child = Capture(out _).Data[0];
            child.Id = "child";
            // The child comes from a separate capture and hangs under channel 2, so the search has
            // to descend into ChildSignals.
            signal.Data[2].ChildSignals = new[] { child };
            Assert.Same(child, signal.FindById("child"));
            Assert.Null(signal.FindById("none"));
            var other = Capture(out _).Data[1];
            // ReplaceById swaps the child in place within the same ChildSignals array.
            signal.Data[2].ReplaceById("child", other);
            Assert.Same(other, signal.Data[2].ChildSignals[0]);
        }

        [Fact]
        public void GenerateHeatMapCountsEverySampleOnce()
        {
            var data = Capture(out _).Data[0];
            data.GenerateHeatMap(16, 10);
            Assert.Equal(16, data.heatMap.GetLength(0));
            Assert.Equal(10, data.heatMapHeight);
            // Each of the 2032 samples lands in exactly one of the 16 x 10 cells.
            Assert.Equal(data.yValues.Length, data.heatMap.Cast<double>().Sum());
            // One column per sample of the bit; late in the bit, NRZ has settled on the outer rows.
            Assert.Equal(127, Enumerable.Range(0, 10).Sum(row => data.heatMap[3, row]));
            Assert.True(data.heatMap[15, 0] > 0 && data.heatMap[15, 9] > 0);
        }

        static Circuit CircuitWith(params string[] names)
        {
            var setup = new SParamSetup(new Device("sim"));
            // A new SParamSetup is expected to start with at least one circuit.
            var circuit = setup.Circuits[0];
            foreach (var name in names)
                circuit.Components.Add(new Component(circuit) { Name = name });
            return circuit;
        }

        [Fact]
        public void RenameComponentRefusesEmptyOrTakenNameAndAcceptsFreeOne()
        {
            var circuit = CircuitWith("A", "B");
            var a = circuit.Components[0];
            Assert.Equal("Please enter the new component name", a.renameComponent(""));
            // A taken name is refused and the old name is kept.
            Assert.Equal("There exists another component in the circuit with the same name", a.renameComponent("B"));
            Assert.Equal("A", a.Name);
            Assert.Equal("Component has been renamed successfully", a.renameComponent("C"));
            Assert.Equal("C", a.Name);
        }

        [Fact]
        public void ShiftPositionsSwapsNeighboursInBothLists()
        {
            var circuit = CircuitWith("A", "B", "C");
            var a = circuit.Components[0];
            // Swapping index 0 downward gives B, A, C; swapping index 2 upward then gives B, C, A.
            circuit.shiftPositions(0, true);
            circuit.shiftPositions(2, false);
            Assert.Equal(new[] { "B", "C", "A" }, circuit.Components.Select(c => c.Name));
            // The native component array follows the same order, with A's native component now at
            // index 2.
            Assert.True(circuit.GetNativeCircuit()->Components[2] == a.getNativeComponent());
        }

        [Fact]
        public void FiltersTemplateTreeAddsFindsAndCopies()
        {
            var root = new FiltersTemplate(Filter.None, null, "root") { Name = "Ch1", GraphWidth = 640, GraphHeight = 480 };
            var ffe = new FiltersTemplate(Filter.FFE, null, "ffe") { Name = "FFE" };
            var ctle = new FiltersTemplate(Filter.CTLE, null, "ctle") { Name = "CTLE" };
            int changes = 0;
            root.PropertyChanged += (s, e) => changes++;
            root.AddChild(ffe);
            ffe.AddChild(ctle);
            // Only the direct AddChild on root raises root's PropertyChanged; adding under ffe
            // does not reach root.
            Assert.Equal(1, changes);
            Assert.Same(ctle, root.FindById("ctle"));
            Assert.Same(root, ctle.FindRootTemplate());
            // The full path joins the names from the root down with backslashes.
            Assert.Equal("Ch1\\FFE\\CTLE", ctle.FullPathName);
            Assert.True(root.GetNativeTemplate()->Children[0] == ffe.GetNativeTemplate());

            // Copy builds a new tree with its own root that keeps ids, filter types, names and
            // graph size.
            var copy = FiltersTemplate.Copy(root);
            var copied = copy.FindById("ctle");
            Assert.NotSame(ctle, copied);
            Assert.Same(copy, copied.FindRootTemplate());
            Assert.Equal(Filter.CTLE, copied.FilterType);
            Assert.Equal("Ch1\\FFE\\CTLE", copied.FullPathName);
            Assert.Equal((640, 480), (copy.GraphWidth, copy.GraphHeight));
        }
    }
}
