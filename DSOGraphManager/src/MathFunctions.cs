/*
 * Computes a frequency-weighted mean and standard deviation, dividing by the caller's
 * totalPartitions rather than by the sum of frequencies.
 */
using System;
using System.Collections.Generic;

namespace DSOGraphManager {
    public static class MathFunctions {
        public static double StdDeviation(double average, List<double> values, List<double> frequencies, double totalPartitions) {
            double squaredDistances = 0;
            for (int i = 0; i < values.Count; i++) {
                squaredDistances += frequencies[i] * Math.Pow((values[i] - average), 2);
            }
            return Math.Sqrt(squaredDistances / (totalPartitions));
        }

        /// <summary>
        /// frequencies needs an entry for each data value. Example: data 1 and 3, frequencies 1 and
        /// 1, and totalPartitions 2 give mean 2 and deviation sqrt(2 / 2) = 1.
        /// </summary>
        public static double Weighted_Std(List<double> data, List<double> frequencies, double totalPartitions) {
            double mean = 0.0;
            for (int i = 0; i < data.Count; i++) {
                mean += data[i] * frequencies[i];
            }
            mean = mean / totalPartitions;
            return StdDeviation(mean, data, frequencies, totalPartitions);
        }
    }
}
