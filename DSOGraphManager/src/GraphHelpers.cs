using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using Fenlato.UIUtilities.Chart;

namespace DSOGraphManager
{
	/// <summary>
	/// Axis label provider that writes a time in seconds with an SI prefix, scaling by 1000 until
	/// the magnitude reaches at least 1.
	/// </summary>
	public class TimeLabelProvider : IAxisLabelProvider
	{
		public string GetLabel(IComparable comparable)
		{
			double aValue = (double)comparable;
			int idx = 0;
			double scaled = aValue;
			// Zero is excluded or the loop would never end; negatives scale by magnitude. Example:
			// 0.0042 takes idx 1, giving 4.2ms.
			while ((Math.Abs(scaled) < 1) && (scaled != 0))
			{
				idx++;
				scaled *= 1000;
			}
			string dsp = "";
			switch (idx)
			{
				case 0:
					dsp = "s";
					break;
				case 1:
					dsp = "ms";
					break;
				case 2:
					dsp = "µs";
					break;
				case 3:
					dsp = "ns";
					break;
				case 4:
					dsp = "ps";
					break;
				case 5:
					dsp = "fs";
					break;
				case 6:
					dsp = "as";
					break;
				case 7:
					dsp = "zs";
					break;
				case 8:
					dsp = "ys";
					break;
				case 9:
					dsp = "rs";
					break;
				case 10:
					dsp = "qs";
					break;
				default:
					dsp = "Plank Time";
					break;
			}
			// Rescales the original value rather than using scaled, with at most two decimals.
			string res = (aValue * Math.Pow(1000, idx)).ToString("#.##") + dsp;
			// Format "#.##" yields an empty number for zero, so zero gets a plain label.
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
