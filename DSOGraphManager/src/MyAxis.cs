/*
 * MyAxis adds nothing to NumericAxis; its nested NumericAxisEx supplies its own
 * CustomNumericDeltaCalculator, one per axis instance, through GetDeltaCalculator. That calculator
 * ignores the range, minorsPerMajor and maxTicks and always returns a DoubleAxisDelta built from 0
 * and 1.
 */
using SciChart.Charting.Model;
using SciChart.Charting.Numerics;
using SciChart.Charting.Numerics.DeltaCalculators;
using SciChart.Charting.Utility;
using SciChart.Charting.Visuals.Axes;
using SciChart.Core.Extensions;
using System;

namespace DSOGraphManager {
    public class MyAxis : NumericAxis {
       
        public class NumericAxisEx : NumericAxis {

            IDeltaCalculator _customDeltaCalculator = new CustomNumericDeltaCalculator();

            protected override IDeltaCalculator GetDeltaCalculator() {
                return _customDeltaCalculator;
            }
        }
    }
    public class CustomNumericDeltaCalculator : IDeltaCalculator {
        const uint DefaultTicksCount = 10;

        public IAxisDelta<double> GetDeltaFromRange(double min, double max, int minorsPerMajor, uint maxTicks = DefaultTicksCount) {
            double delta = 0;
            double range = 1;
            return new DoubleAxisDelta(delta, range);
        }

        /// <summary>
        /// The interface form converts the IComparable bounds to double and forwards them to the
        /// public overload.
        /// </summary>
        IAxisDelta IDeltaCalculator.GetDeltaFromRange(IComparable min, IComparable max, int minorsPerMajor, uint maxTicks) {
            return GetDeltaFromRange(min.ToDouble(), max.ToDouble(), minorsPerMajor, maxTicks);
        }
    }
}
