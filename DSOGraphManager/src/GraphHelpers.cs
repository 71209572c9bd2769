/*
 * Formats numeric chart-axis values as times in seconds with a metric prefix, and defines a
 * two-coordinate point type plus a list that builds points from raw coordinates.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using Fenlato.UIUtilities.Chart;

namespace DSOGraphManager
{
	public class TimeLabelProvider : IAxisLabelProvider
	{
		public string GetLabel(IComparable comparable)
		{
			// The cast throws unless the axis supplies a boxed double.
			double aValue = (double)comparable;
			int idx = 0;
			double scaled = aValue;
			// Each pass multiplies by 1000 and moves one prefix smaller; for example, 0.0025 gives
			// idx 1 and "2.5ms". Zero skips the loop.
			while ((Math.Abs(scaled) < 1) && (scaled != 0))
			{
				idx++;
				scaled *= 1000;
			}
			string unit = "";
			switch (idx)
			{
				case 0:
					unit = "s";
					break;
				case 1:
					unit = "ms";
					break;
				case 2:
					unit = "µs";
					break;
				case 3:
					unit = "ns";
					break;
				case 4:
					unit = "ps";
					break;
				case 5:
					unit = "fs";
					break;
				case 6:
					unit = "as";
					break;
				case 7:
					unit = "zs";
					break;
				case 8:
					unit = "ys";
					break;
				case 9:
					unit = "rs";
					break;
				case 10:
					unit = "qs";
					break;
				default:
					unit = "Plank Time";
					break;
			}
			// Rescales the original value rather than using scaled, with at most two decimals.
			string res = (aValue * Math.Pow(1000, idx)).ToString("#.##") + unit;
			// The "#.##" format renders zero as an empty string, so "0" is substituted.
			if (scaled == 0) res = "0";
			return res;
		}
	}

	public class GraphPoint
	{
		public double X;
		public double Y;
	}

	public class PointList : List<GraphPoint>
	{
		public void Add(double x, double y)
		{
			GraphPoint pt = new GraphPoint();
			pt.X = x;
			pt.Y = y;

			base.Add(pt);
		}
	}
}
