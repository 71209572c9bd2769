/*
 * Formats axis values as times in seconds, multiplying by 1000 until the magnitude reaches 1 and
 * appending the matching unit prefix.
 */
using SciChart.Charting.Visuals.Axes.LabelProviders;
using SciChart.Core.Extensions;

using System;

namespace DSOGraphManager {
    public class MyLabelProvider : NumericLabelProvider {
        public override string FormatLabel(IComparable dataValue) {
            var val = dataValue.ToDouble();
            // Zero is handled first because the scaling loop below would never reach 1 for it.
            if (val == 0)
                return "0";
            int power = 0;
            // Example: 0.0025 becomes 2.5 after one step, giving "2.5ms". Values of 1 or more stay
            // in seconds, so 1500 gives "1500s".
            for (var i = val; Math.Abs(i) < 1; i *= 1000)
                power++;

            var prefix = "";
            switch (power) {
                case 0: prefix = "s"; break;
                case 1: prefix = "ms"; break;
                case 2: prefix = "µs"; break;
                case 3: prefix = "ns"; break;
                case 4: prefix = "ps"; break;
                case 5: prefix = "fs"; break;
                case 6: prefix = "as"; break;
                case 7: prefix = "zs"; break;
                case 8: prefix = "ys"; break;
            }
            // Beyond a power of 8 no unit is appended. At most two decimals are shown.
            return (val * Math.Pow(1000, power)).ToString("#.##") + prefix;
        }
    }


}
