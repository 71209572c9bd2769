/*
 * Builds a normalised two-dimensional density grid from sample pairs and reads histograms out of
 * it between markers. getHistogramGrid uses only the size of the array the caller passes, with
 * rows for Y and columns for X. It counts samples into cells, averages each cell over a 4 × 4
 * neighbourhood and divides by the largest average. It then hands back a new array through ref and
 * overwrites the static H_PARTITIONS and V_PARTITIONS with that size. UpdateXHistogram and
 * UpdateYHistogram turn marker positions into cell indexes and sum columns or rows between them,
 * each sum keyed by an axis value.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace DSOGraphManager {
    public static class GenerateHistogram {

        /// <summary>
        /// These are only defaults; each getHistogramGrid call replaces both with the passed grid's
        /// dimensions, and every caller sees the new values.
        /// </summary>
        public static int H_PARTITIONS = 500;
        public static int V_PARTITIONS = 350;

        public static void getHistogramGrid(ref double[,] grid, List<double> InitialX, List<double> InitialY) {

            // Empty lists make Max and Min throw; Y must be at least as long as X.
            double[] X = InitialX.ToArray(), Y = InitialY.ToArray();

            double maxX = X.Max();
            double minX = X.Min();
            double maxY = Y.Max();
            double minY = Y.Min();

            List<double> newX = new List<double>();
            List<double> newY = new List<double>();

            double widthX = maxX - minX + 0.0000000001;
            double widthY = maxY - minY + 0.0000000001;

            double dX = maxX - minX;
            // dX is the full X span, so in most cases intervalCount is 1 or 2. If every X is
            // equal, dX is 0 and the divisions produce NaN. Each sample is shifted by whole spans
            // from its own X, so j = 0 keeps it where it is.
            double intervalStart = Math.Floor(minX / dX) * dX;
            // Example: minX 2 and maxX 5 give dX 3, intervalStart 0 and intervalCount (6 − 0) / 3
            // = 2. The shift for j = 1 lands at or beyond maxX and is dropped below.
            int intervalCount = Convert.ToInt32(Math.Ceiling((Math.Ceiling(maxX / dX) * dX - intervalStart) / dX));
            //deepCopy Static variables 
            H_PARTITIONS = grid.GetLength(1);
            V_PARTITIONS = grid.GetLength(0);

            // A fresh zeroed array replaces the caller's grid, so its old contents are ignored and
            // only its size matters.
            grid = new double[V_PARTITIONS, H_PARTITIONS];
            //Rows (vertical):
            for (int i = 0; i < X.Length; i++)
                if (Y[i] <= maxY & Y[i] >= minY) {

                    // A wide range loses the tiny offset in widthY, so maxY is kept on the last
                    // row.
                    int partitionY = Math.Min((int)((Y[i] - minY) * V_PARTITIONS / widthY), V_PARTITIONS - 1);
                    for (int j = 0; j < intervalCount; j++) {
                        double shiftedX = dX * j + X[i];
                        // The bounds are strict, so samples lying exactly on minX or maxX are not
                        // counted; shiftedX < maxX keeps partitionX below H_PARTITIONS.
                        if (shiftedX > minX && shiftedX < maxX) {
                            int partitionX = (int)((shiftedX - minX) * H_PARTITIONS / widthX);
                            // newX and newY collect the first sample that lands in each empty
                            // cell.
                            if (grid[partitionY, partitionX] == 0) {
                                newX.Add(shiftedX);
                                newY.Add(Y[i]);
                            }
                            grid[partitionY, partitionX] += 1;
                        }
                    }
                }

            //Area Smoothing

            double[,] smoothedGrid = new double[V_PARTITIONS, H_PARTITIONS];

            int sizeX = H_PARTITIONS, sizeY = V_PARTITIONS;
            double maxSmoothed = 0;
            for (int y = 0; y < sizeY; y++) {
                for (int x = 0; x < sizeX; x++) {
                    double sumArround = 0;
                    int arroundCount = 0;
                    // Example: an inner cell averages 16 cells, cell (0, 0) only the 4 with
                    // offsets 0 and +1, and the last cell the 9 with offsets −2 to 0.
                    for (int j = -2; j <= 1; j++) {
                        for (int i = -2; i <= 1; i++) {
                            int yi0 = y + j;
                            int xi0 = x + i;
                            // The 4x4 window is offset toward the negative side, covering -2 to
                            // +1; row 0 and column 0 count like any other.
                            if (yi0 < sizeY && yi0 >= 0 && xi0 < sizeX && xi0 >= 0) {
                                arroundCount += 1;
                                sumArround += grid[yi0, xi0];
                            }
                        }
                    }
                    // arroundCount is at least 1 because offset (0, 0) is always in range.
                    smoothedGrid[y, x] = sumArround / arroundCount;
                    if (smoothedGrid[y, x] > maxSmoothed)
                        maxSmoothed = smoothedGrid[y, x];
                }
            }

            for (int y = 0; y < sizeY; y++) {
                for (int x = 0; x < sizeX; x++) {
                    // If every count is zero, maxSmoothed stays 0 and all the cells become NaN.
                    smoothedGrid[y, x] = smoothedGrid[y, x] / maxSmoothed; //0 - 1 interval, will be scaled to any frequency range
                }
            }

            // The caller's grid now holds smoothed values scaled so that the largest is 1.
            grid = smoothedGrid;

        }

        /// <summary>
        /// Sums grid columns between the X markers over the rows between the Y markers, keyed by X
        /// values stepping from the lower X marker. Only the Y markers are clamped, so the X
        /// markers must lie within minX..maxX to give indexes inside the grid. Convert.ToInt32
        /// rounds to the nearest whole number.
        /// </summary>
        public static Dictionary<double, double> UpdateXHistogram(double minX, double maxX, double minY, double maxY,
            double markerX1, double markerX2, double markerY1, double markerY2, double[,] grid, int xAxisId = 0) {

            Dictionary<double, double> pointValuesAndFrequency = new Dictionary<double, double>();

            // Both markers are kept inside minY..maxY, whichever order they come in.
            markerY1 = Math.Min(Math.Max(markerY1, minY), maxY);
            markerY2 = Math.Min(Math.Max(markerY2, minY), maxY);

            double widthX = maxX - minX;
            double widthY = maxY - minY;

            double markerDistX1 = markerX1 - minX;
            double markerDistX2 = markerX2 - minX;
            double markerDistY1 = markerY1 - minY;
            double markerDistY2 = markerY2 - minY;

            double H_PARTITIONS = grid.GetLength(1);
            double V_PARTITIONS = grid.GetLength(0);

            // Example: 500 columns, minX 0, maxX 10 and markerX1 2.5 give column 500 × 2.5 / 10 =
            // 125.
            int gridX1 = Convert.ToInt32((H_PARTITIONS * markerDistX1) / widthX);
            int gridY1 = Convert.ToInt32((V_PARTITIONS * markerDistY1) / widthY);

            int gridX2 = Convert.ToInt32((H_PARTITIONS * markerDistX2) / widthX);
            int gridY2 = Convert.ToInt32((V_PARTITIONS * markerDistY2) / widthY);

            if (gridX2 < gridX1) {
                int temp = gridX1;
                gridX1 = gridX2;
                gridX2 = temp;
            }
            if (gridY2 < gridY1) {
                int temp = gridY1;
                gridY1 = gridY2;
                gridY2 = temp;
            }

            List<double> Y = new List<double>();
            // Ranges are half-open, gridX1 up to gridX2 − 1, so markers that round to the same
            // cell give an empty dictionary.
            for (int i = gridX1; i < gridX2; i++) {
                double columnSum = 0;
                for (int j = gridY1; j < gridY2; j++)
                    columnSum += grid[j, i]; //sum within the grid range in H
                Y.Add(columnSum);
            }

            double markerSpan = Math.Abs(markerX2 - markerX1);

            List<double> intervals = new List<double>();
            // Keys step by markerSpan / Y.Count from the lower marker: markers 2.5 and 5 over
            // columns 125 to 249 give keys 2.5, 2.52, 2.54 and so on.
            for (int i = 0; i < Y.Count; i++) {
                if (markerX1 < markerX2)
                    intervals.Add((i * markerSpan) / Y.Count + markerX1);
                else
                    intervals.Add((i * markerSpan) / Y.Count + markerX2);
            }

            for (int i = 0; i < intervals.Count; i++)
                pointValuesAndFrequency.Add(intervals[i], Y[i]);

            return pointValuesAndFrequency;
        }


        /// <summary>
        /// Works like UpdateXHistogram with the axes swapped: each row between the Y markers is
        /// summed over the columns between the X markers and keyed by Y values from the lower Y
        /// marker.
        /// </summary>
        public static Dictionary<double, double> UpdateYHistogram(double minX, double maxX, double minY, double maxY,
            double markerX1, double markerX2, double markerY1, double markerY2, double[,] grid, int xAxisId = 0) {

            Dictionary<double, double> pointValuesAndFrequency = new Dictionary<double, double>();

            // Both markers are kept inside minY..maxY, whichever order they come in.
            markerY1 = Math.Min(Math.Max(markerY1, minY), maxY);
            markerY2 = Math.Min(Math.Max(markerY2, minY), maxY);

            double widthX = maxX - minX;
            double widthY = maxY - minY;

            double markerDistX1 = markerX1 - minX;
            double markerDistX2 = markerX2 - minX;
            double markerDistY1 = markerY1 - minY;
            double markerDistY2 = markerY2 - minY;

            double H_PARTITIONS = grid.GetLength(1);
            double V_PARTITIONS = grid.GetLength(0);

            int gridX1 = Convert.ToInt32((H_PARTITIONS * markerDistX1) / widthX);
            int gridY1 = Convert.ToInt32((V_PARTITIONS * markerDistY1) / widthY);

            int gridX2 = Convert.ToInt32((H_PARTITIONS * markerDistX2) / widthX);
            int gridY2 = Convert.ToInt32((V_PARTITIONS * markerDistY2) / widthY);

            if (gridX2 < gridX1) {
                int temp = gridX1;
                gridX1 = gridX2;
                gridX2 = temp;
            }

            if (gridY2 < gridY1) {
                int temp = gridY1;
                gridY1 = gridY2;
                gridY2 = temp;
            }

            List<double> X = new List<double>();
            for (int j = gridY1; j < gridY2; j++) {
                double rowSum = 0;
                for (int i = gridX1; i < gridX2; i++)
                    rowSum += grid[j, i]; //sum within the grid range in H
                X.Add(rowSum);
            }

            double markerSpan = Math.Abs(markerY2 - markerY1);

            List<double> intervals = new List<double>();
            // Example: 350 rows, minY 0, maxY 7 and markers 1 and 3.5 give rows 50 to 174, with
            // keys from 1 in steps of 2.5 / 125 = 0.02.
            for (int i = 0; i < X.Count; i++) {
                if (markerY1 < markerY2)
                    intervals.Add((i * markerSpan) / X.Count + markerY1);
                else
                    intervals.Add((i * markerSpan) / X.Count + markerY2);
            }

            for (int i = 0; i < intervals.Count; i++)
                pointValuesAndFrequency.Add(intervals[i], X[i]);


            return pointValuesAndFrequency;
        }


    }
}
