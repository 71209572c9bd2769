/*
 * Tests of the DSOGraphManager chart helpers. GenerateHistogram builds a normalised 2D density
 * grid from x/y samples. It also sums the columns or rows of a grid between two marker pairs into
 * X and Y histograms, whose spread MathFunctions.Weighted_Std measures. Curves adds a line curve
 * or a colour-graded density curve to a ZedGraph pane and reuses a curve with the same label.
 * TimeLabelProvider formats axis labels in seconds.
 */
using System.Collections.Generic;
using System.Linq;
using DSOGraphManager;
using Fenlato.UIUtilities.Chart;
using Xunit;
using ZedGraph;

namespace DSO.Tests
{
    public class GraphManagerTests
    {
        [Fact]
        public void DensityGridPeaksAtOneWhereTheClustersAre()
        {
            // Range 0..20 on both axes (the end samples are dropped), 50 samples in each cluster.
            var x = new List<double> { 0, 20 };
            var y = new List<double> { 0, 20 };
            x.AddRange(Enumerable.Repeat(5.5, 50).Concat(Enumerable.Repeat(14.5, 50)));
            y.AddRange(Enumerable.Repeat(5.5, 50).Concat(Enumerable.Repeat(14.5, 50)));
            double[,] grid = new double[20, 20];

            // The end samples 0 and 20 span 20 units over 20 cells, one unit per cell, so 5.5
            // lands in cell 5 and 14.5 in cell 14; both clusters hold 50 samples, so each peaks at
            // 1 after scaling by the largest cell.
            GenerateHistogram.getHistogramGrid(ref grid, x, y);

            Assert.Equal(1, grid[5, 5]);
            Assert.Equal(1, grid[14, 14]);
            Assert.Equal(0, grid[10, 10]);
            // Cell [5, 14] pairs the first x cluster with the second y cluster, where no sample
            // lies.
            Assert.Equal(0, grid[5, 14]);

            // The same samples 100 further right give the same grid.
            double[,] shifted = new double[20, 20];
            GenerateHistogram.getHistogramGrid(ref shifted, x.Select(v => v + 100).ToList(), y);
            // Cells are placed relative to the sample range, not by absolute value.
            Assert.Equal(grid, shifted);
        }

        // 4 rows (Y 0..4) x 5 columns (X 0..5); the markers X 1..4, Y 1..3 keep columns 1-3, rows 1-2.
        static readonly double[,] Grid =
        {
            { 9, 9, 9, 9, 9 },
            { 9, 1, 0, 0, 9 },
            { 9, 0, 0, 1, 9 },
            { 9, 9, 9, 9, 9 },
        };

        [Fact]
        public void XHistogramSumsTheColumnsBetweenTheMarkersAndGivesTheirDeviation()
        {
            // The X markers are passed reversed (4, 1). Summing rows 1 and 2 gives 1 + 0 in column
            // 1, 0 + 0 in column 2 and 0 + 1 in column 3. Keys 1 and 3 with equal weight around
            // mean 2 give variance (1 + 1) / 2 = 1, so the deviation is 1.
            var h = GenerateHistogram.UpdateXHistogram(0, 5, 0, 4, 4, 1, 1, 3, Grid);

            Assert.Equal(new Dictionary<double, double> { { 1, 1 }, { 2, 0 }, { 3, 1 } }, h);
            // As ZedGraphGraph.UpdateXHistogram weights it: by the histogram's own total.
            Assert.Equal(1, MathFunctions.Weighted_Std(h.Keys.ToList(), h.Values.ToList(), h.Values.Sum()), 12);

            // Y markers reversed, the first above maxY: rows 1 to 3.
            Assert.Equal(new Dictionary<double, double> { { 1, 10 }, { 2, 9 }, { 3, 10 } }, GenerateHistogram.UpdateXHistogram(0, 5, 0, 4, 4, 1, 5, 1, Grid));
        }

        [Fact]
        public void YHistogramSumsTheRowsBetweenTheMarkersAndGivesTheirDeviation()
        {
            // X markers 1 to 4 keep columns 1 to 3, and Y markers 3 and 1 keep rows 1 and 2: row 1
            // sums 1 + 0 + 0 and row 2 sums 0 + 0 + 1.
            var h = GenerateHistogram.UpdateYHistogram(0, 5, 0, 4, 1, 4, 3, 1, Grid);

            Assert.Equal(new Dictionary<double, double> { { 1, 1 }, { 2, 1 } }, h);
            // Keys 1 and 2 with equal weight have mean 1.5 and variance 0.25, so the deviation is
            // 0.5; in the next case the clamped rows 0 and 3 each sum 9 * 3 = 27.
            Assert.Equal(0.5, MathFunctions.Weighted_Std(h.Keys.ToList(), h.Values.ToList(), h.Values.Sum()), 12);

            // Y markers reversed, the first above maxY and the second below minY: rows 0 to 3.
            Assert.Equal(new Dictionary<double, double> { { 0, 27 }, { 1, 1 }, { 2, 1 }, { 3, 27 } }, GenerateHistogram.UpdateYHistogram(0, 5, 0, 4, 1, 4, 5, -1, Grid));
        }

        [Fact]
        public void AddCurveUpdatesTheCurveOfTheSameLabelInPlaceSortedByX()
        {
            var pane = new GraphPane();
            bool created = false;
            LineItem first = Curves.AddCurve(pane, "eye", new double[] { 1, 2, 3, 4 }, new double[] { 1, 2, 3, 4 }, ref created);
            Assert.True(created);

            // The label "eye" is the same, so the existing curve is reused and its points are
            // replaced with these, sorted by X.
            LineItem second = Curves.AddCurve(pane, "eye", new double[] { 3, 1, 2 }, new double[] { 30, 10, 20 }, ref created);

            Assert.False(created);
            Assert.Same(first, second);
            Assert.Single(pane.CurveList);
            Assert.Equal(new[] { "1:10", "2:20", "3:30" }, ((PointPairList)second.Points).Select(p => p.X + ":" + p.Y));
        }

        [Fact]
        public void ColorGradedCurveGradientCoversItsDensestCell()
        {
            // 16 samples give a 4x4 grid; the first cell (the corner) is the densest.
            double[] x = Enumerable.Repeat(0.0, 10).Concat(new double[] { 3, 3, 0, 1.5, 2, 3 }).ToArray();
            double[] y = Enumerable.Repeat(0.0, 10).Concat(new double[] { 3, 0, 3, 3, 2, 1.5 }).ToArray();
            bool created = false;

            LineItem curve = Curves.AddColorGradedCurve(new GraphPane(), "eye", x, y, ref created);

            var z = ((PointPairList)curve.Points).Select(p => p.Z).ToList();
            Assert.Equal(z.Max(), curve.Symbol.Fill.RangeMax);
            // The corner cell holds 10 of the 16 samples, and the first point is expected to carry
            // that largest Z.
            Assert.Equal(z[0], z.Max());
        }

        [Fact]
        public void TimeLabelProviderWritesSecondsWithAnSIPrefix()
        {
            IAxisLabelProvider provider = new TimeLabelProvider();

            Assert.Equal("2.5ns", provider.GetLabel(2.5e-9));
            // Zero is written without a unit.
            Assert.Equal("0", provider.GetLabel(0.0));
        }
    }
}
