/*
 * Adds or refreshes ZedGraph line and bar items on a GraphPane, matching existing items by label
 * text. AddColorGradedCurve counts points in a square grid, smooths the counts with
 * ApplySmoothingBlurOnZ and passes the data to AddCurve. It then stores each point's smoothed
 * density as its Z, so a GradientByZ fill colours the point by how crowded its area is. AddCurve
 * and AddBar by default sort the caller's arrays in place. They then build a new item, or rewrite,
 * trim and extend the existing item's points, setting IsAxisChange true only for a new item. A
 * single static Random serves AdjustSlightlyRandomly and RandomlyReducePoints.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using ZedGraph;

namespace DSOGraphManager {
    public static class Curves {

        const double RANDOM_ADJUST_FACTOR = 0.003; // Up to a 0.3% change in adjusted value (parameter may change over time)
        const int MAX_POINTS_PER_GRAPH = 70000; // Maximum points on any graph
        const int PointsLimit = 10000;

        /// <summary>
        /// Gradient stops run from purple at the lowest smoothed density to red at the highest;
        /// repeating a colour gives it a larger share of the range.
        /// </summary>
        private static Color[] colorGradingByDensity = {
            Color.Purple,
            Color.Navy,
            Color.MediumBlue,
            Color.Blue,
            Color.Blue,
            Color.FromArgb(0, 124, 95),
            Color.FromArgb(0, 124, 95),
            Color.FromArgb(0, 124, 95),
            Color.Green,
            Color.Green,
            Color.Green,
            Color.Green,
            Color.YellowGreen,
            Color.YellowGreen,
            Color.YellowGreen,
            Color.YellowGreen,
            Color.YellowGreen,
            Color.Gold,
            Color.Gold,
            Color.Goldenrod,
            Color.Goldenrod,
            Color.Goldenrod,
            Color.Goldenrod,
            Color.Goldenrod,
            Color.Goldenrod,
            Color.Goldenrod,
            Color.OrangeRed,
            Color.OrangeRed,
            Color.OrangeRed,
            Color.OrangeRed,
            Color.OrangeRed,
            Color.OrangeRed,
            Color.OrangeRed,
            Color.OrangeRed,
            Color.OrangeRed,
            Color.OrangeRed,
            Color.Red,
            Color.Red,
            Color.Red,
            Color.Red,
            Color.Red,
            Color.Red,
            Color.Red,
            Color.Red,
            Color.Red,
            Color.Red,
            Color.Red,
            Color.Red,
            Color.Red
        };

        /// <summary>
        /// x and y must be non-empty and of equal length, since Min and Max throw on empty arrays
        /// and each x[i] pairs with y[i]. The caller's arrays end up sorted by x because AddCurve
        /// sorts them.
        /// </summary>
        public static LineItem AddColorGradedCurve(GraphPane gp, string curveName, double[] x, double[] y, ref bool IsAxisChange) {
            double minX = x.Min();
            double maxX = x.Max();
            double minY = y.Min();
            double maxY = y.Max();
            // The tiny offset keeps the division defined when all values are equal and puts the
            // maximum inside the last bin. With range 10 and 3 bins, maxX maps to floor(3 × 10 /
            // 10.0000000001) = 2.
            double xRange = maxX - minX + 0.0000000001;
            double yRange = maxY - minY + 0.0000000001;

            //Create density grid:
            int partitionX = (int)Math.Sqrt(x.Length);
            int partitionY = partitionX;

            int[,] densities = new int[partitionX, partitionY];
            for (int i = 0; i < partitionX; i++) {
                for (int j = 0; j < partitionY; j++) {
                    densities[i, j] = 0;
                }
            }
            for (int i = 0; i < x.Length; i++) { //and count instances in each partition
                int px = (int)Math.Floor((x[i] - minX) * partitionX / xRange);
                int py = (int)Math.Floor((y[i] - minY) * partitionY / yRange);
                densities[px, py]++;
            }

            //Area Smoothing
            double minD = 0, maxD = 0;
            // Window 5 averages each cell with neighbours up to 2 steps away; minD and maxD come
            // back as the smallest and largest smoothed values, which set the colour range.
            double[,] smoothedDensities = ApplySmoothingBlurOnZ(densities, 5, ref minD, ref maxD);

            // AddCurve sorts x and y and may reuse a same-named curve; densities are looked up
            // again from each stored point's own coordinates, so the new order does not matter.
            LineItem curve = AddCurve(gp, curveName, x, y, ref IsAxisChange);

            PointPairList pointPairList = (PointPairList)curve.Points;

            for (int i = 0; i < pointPairList.Count; i++) {
                int px = (int)Math.Floor((pointPairList[i].X - minX) * partitionX / xRange);
                int py = (int)Math.Floor((pointPairList[i].Y - minY) * partitionY / yRange);
                pointPairList[i].Z = smoothedDensities[px, py];
            }

            curve.Symbol.Border.GradientFill = new Fill(colorGradingByDensity);
            // Z values between minD and maxD spread across the whole colour array, so the sparsest
            // cell gets purple and the densest red.
            curve.Symbol.Border.GradientFill.RangeMax = maxD;
            curve.Symbol.Border.GradientFill.RangeMin = minD;
            curve.Symbol.Border.GradientFill.Type = FillType.GradientByZ;
            curve.Symbol.Fill = curve.Symbol.Border.GradientFill;
            
            //Set line properties 
            curve.Line.Fill = curve.Symbol.Fill;
            curve.Line.GradientFill = curve.Symbol.Fill;

            // Above PointsLimit input points borders are hidden; a later call with fewer points
            // turns them back on.
            if (x.Length > PointsLimit) {
                curve.Symbol.Border.IsVisible = false;
            } else {
                curve.Symbol.Border.IsVisible = true;
            }


            return curve;
        }

        /// <summary>
        /// Averages each cell over the cells within Manhattan distance window / 2, a diamond
        /// clipped at the grid edges, and passes the extremes back through minD and maxD. With
        /// window 5, an inner cell averages 13 cells and a corner cell 6.
        /// </summary>
        private static double[,] ApplySmoothingBlurOnZ(int[,] densities, int window, ref double minD, ref double maxD) {
            minD = Double.MaxValue;
            maxD = Double.MinValue;
            int w = window / 2;
            double[,] smoothed = new double[densities.GetLength(0), densities.GetLength(1)];
            for (int i = 0; i < densities.GetLength(0); i++) {
                for (int j = 0; j < densities.GetLength(1); j++) {
                    int total = 0;
                    double density = 0;

                    for (int i2 = i - w; i2 <= i + w; i2++) {
                        for (int j2 = j - w; j2 <= j + w; j2++) {
                            // This condition trims the square loop to a diamond: with w = 2,
                            // offset (2, 1) is skipped but (1, 1) is counted.
                            if (i2 >= 0 && i2 < densities.GetLength(0) && j2 >= 0 && j2 < densities.GetLength(1) &&
                                (Math.Abs(j2 - j) + Math.Abs(i2 - i) <= w)) {
                                density += densities[i2, j2];
                                total++;
                            }
                        }
                    }

                    // total is at least 1 because the centre cell always passes the test, so no
                    // division by zero occurs here.
                    smoothed[i, j] = density / total;
                    if (smoothed[i, j] < minD) {
                        minD = smoothed[i, j];
                    }
                    if (smoothed[i, j] > maxD) {
                        maxD = smoothed[i, j];
                    }
                }
            }

            return smoothed;
        }

        /// <summary>
        /// Adds a line curve named curveName or updates the first item already carrying that label.
        /// With SortData the caller's x and y are sorted together in place; the points are then
        /// built from new array copies.
        /// </summary>
        public static LineItem AddCurve(GraphPane gp, string curveName, double[] x, double[] y, ref bool IsAxisChange, bool SortData = true) {
            if (SortData)
                Array.Sort(x, y); //sort X (and Y accordingly)

            List<double> xList = x.ToList();
            List<double> yList = y.ToList();

            x = xList.ToArray();
            y = yList.ToArray();

            CurveItem curve = gp.CurveList
                      .Where(c => c.Label.Text == curveName)
                      .FirstOrDefault();

            // Cleared first so that an update of an existing curve reports false; only the
            // creation branch sets it back to true.
            IsAxisChange = false;

            LineItem line;
            PointPairList pointPairList;
            if (curve == null) {
                pointPairList = new PointPairList(x, y);
                // The label passed here is the pane title; it is replaced by curveName below,
                // which is the text later lookups match.
                line = gp.AddCurve(gp.Title.Text, pointPairList, Color.Navy);
                line.Symbol.IsVisible = false;
                line.Symbol.Size = 1.5f;
                line.Label.IsVisible = false; //don't show label in legend

                line.Symbol.Type = SymbolType.Circle;
                line.Label.Text = curveName;
                line.Tag = gp.Title.Text;

                IsAxisChange = true;

            } else {
                // A same-named item that is not a LineItem, such as a bar from AddBar, makes this
                // cast throw.
                line = (LineItem)curve;
                pointPairList = (PointPairList)line.Points;

                // Overwrite the shared prefix, then trim or extend. With 5 stored points and 3 new
                // ones, 3 are rewritten and 2 removed; with 3 stored and 5 new, 3 are rewritten
                // and indexes 3 and 4 appended.
                for (int i = 0; i < pointPairList.Count && i < x.Length; i++) {
                    pointPairList[i].X = x[i];
                    pointPairList[i].Y = y[i];
                }

                if (pointPairList.Count > x.Length) {
                    pointPairList.RemoveRange(x.Length, pointPairList.Count - x.Length);
                } else {

                    while (pointPairList.Count < x.Length) {
                        pointPairList.Add(x[pointPairList.Count], y[pointPairList.Count]);
                    }

                }
            }

            return line;

        }

        static Random rand = new Random();

        /// <summary>
        /// Shifts originalValue by a uniform random amount within ±RANDOM_ADJUST_FACTOR / 2 of the
        /// range: min 0 and max 100 allow at most ±0.15.
        /// </summary>
        private static double AdjustSlightlyRandomly(double originalValue,
              double min, double max) {

            double range = max - min;
            double maxAdjustment = RANDOM_ADJUST_FACTOR * range;
            double adjust = rand.NextDouble() * maxAdjustment - maxAdjustment / 2;

            double newValue = originalValue + adjust;
            if (newValue < max && newValue > min) { // Sanity check
                return newValue;
            } else {
                return originalValue;
            }
        }

        /// <summary>
        /// Thins the lists to about MAX_POINTS_PER_GRAPH points by dropping one point at a random
        /// position in each run of averageDist consecutive indexes, then replaces the ref lists
        /// with new ones. With exactly MAX_POINTS_PER_GRAPH points diff is 0 and neither branch
        /// runs.
        /// </summary>
        private static void RandomlyReducePoints(ref List<double> dataPointsX, ref List<double> dataPointsY) {

            double diff = dataPointsX.Count - MAX_POINTS_PER_GRAPH;

            if (diff < 0)
                return;
            else if (diff > 0) {
                List<double> newPointsX = new List<double>();
                List<double> newPointsY = new List<double>();
                // diff = number of points to remove
                double averageDist = dataPointsX.Count / diff;
                // Example: 140000 points give diff 70000 and averageDist 2, so one index of every
                // pair is dropped. nextIndex starts at -1 to force a first draw, and del counts
                // points dropped so far.
                double nextIndex = -1;
                double del = 0;
                for (int i = 0; i < dataPointsX.Count; i++) { // foreach point
                    // Redraw until nextIndex is at or past i and inside the current run, from
                    // averageDist × del up to averageDist × (del + 1).
                    while (i > nextIndex || nextIndex < averageDist * del) {
                        nextIndex = (int)(averageDist * (del + rand.NextDouble()));
                    }
                    if (i == nextIndex) {
                        del++;
                    } else {
                        newPointsX.Add(dataPointsX[i]);
                        newPointsY.Add(dataPointsY[i]);
                    }

                }
                dataPointsX = newPointsX;
                dataPointsY = newPointsY;

            }
        }

        /// Adds a bar item to the pane, or updates the points of the existing one with the same name.
        ///
        /// <param name="gp">The figure pane.</param>
        /// 
        public static BarItem AddBar(GraphPane gp, string curveName, double[] x, double[] y, ref bool IsAxisChange, bool SortData = true) {

            // Same sorting, lookup by label, IsAxisChange rule and point rewriting as AddCurve,
            // but for a BarItem.
            if (SortData)
                Array.Sort(x, y); //sort X (and Y accordingly)

            List<double> xList = x.ToList();
            List<double> yList = y.ToList();

            x = xList.ToArray();
            y = yList.ToArray();

            CurveItem curve = gp.CurveList
                      .Where(c => c.Label.Text == curveName)
                      .FirstOrDefault();

            IsAxisChange = false;

            BarItem bar;
            PointPairList pointPairList;
            if (curve == null) {
                pointPairList = new PointPairList(x, y);
                bar = gp.AddBar(gp.Title.Text, pointPairList, Color.Navy);
                bar.IsVisible = true;
                bar.Label.Text = curveName;
                bar.Label.IsVisible = false; //don't show label in legend
                bar.Tag = gp.Title.Text;
                IsAxisChange = true;
                gp.BarSettings.Base = BarBase.X;
            } else {
                bar = (BarItem)curve;
                pointPairList = (PointPairList)bar.Points;
                for (int i = 0; i < pointPairList.Count && i < x.Length; i++) {
                    pointPairList[i].X = x[i];
                    pointPairList[i].Y = y[i];
                }
                if (pointPairList.Count > x.Length) {
                    pointPairList.RemoveRange(x.Length, pointPairList.Count - x.Length);

                } else {

                    while (pointPairList.Count < x.Length) {
                        pointPairList.Add(x[pointPairList.Count], y[pointPairList.Count]);
                    }

                }
            }

            return bar;
        }
    }
}
