/*
 * Keeps a measurement's samples and updates the minimum, maximum and spread each time the sample
 * collection changes.
 */
using Fenlato.DSO.DotNet.SystemFramework;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Linq;

namespace DSOGen3.Measurements
{
	public class MeasurementItemData
	{
		private double _stDev;
		private ObservableCollection<MeasurementItem> _measurementItems = new ObservableCollection<MeasurementItem>();
		/// <summary>
		/// Both start at the opposite extremes, and the first sample overwrites both.
		/// </summary>
		private double _max = double.MinValue;
		private double _min = double.MaxValue;

		public MeasurementItemData()
		{
			_measurementItems.CollectionChanged += MeasurementItems_CollectionChanged;
		}

		private double StandardDeviation()
		{
			// Uses the population form, dividing by the count and not by the count minus one. With
			// one value per item, samples 2 and 4 give a mean of 3, squared differences of 1 and
			// 1, and sqrt(2 / 2) = 1.
			double average = _measurementItems.SelectMany(v => v.DisplayValue).Sum() / _measurementItems.Count;
			double sumOfSquaresOfDifferences = 0;

			foreach (MeasurementItem val in _measurementItems)
			{
				sumOfSquaresOfDifferences += System.Math.Pow((average - val.DisplayValue[0]), 2);
			}
			return System.Math.Sqrt(sumOfSquaresOfDifferences / _measurementItems.Count);
		}

		private void MeasurementItems_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
		{
			// Stops before Last() runs on an empty collection, which would throw, and before any
			// division by zero.
			if (_measurementItems.Count == 0)
			{
				return;
			}
			// On an add only the newest item's last value is compared. With samples 5 and then 3,
			// Min goes from 5 to 3 and Max stays 5. Any other change, a removal among them, takes
			// them again from every item that is left.
			bool added = e.Action == NotifyCollectionChangedAction.Add && _measurementItems.Count > 1;
			Min =
				!added
				? _measurementItems.Min(v => v.DisplayValue.Last())
				: System.Math.Min(Min, _measurementItems.Last().DisplayValue.Last());
			Max =
				!added
				? _measurementItems.Max(v => v.DisplayValue.Last())
				: System.Math.Max(Max, _measurementItems.Last().DisplayValue.Last());
			// A single sample has no spread, so it gives -1 instead of a computed value.
			StDev =
				_measurementItems.Count == 1
				? -1.0
				: StandardDeviation();
		}

		public double Max
		{
			get { return _max; }
			set { _max = value; }
		}
		public double Min
		{
			get { return _min; }
			set { _min = value; }
		}
		public double StDev
		{
			get { return _stDev; }
			set { _stDev = value; }
		}

		public ObservableCollection<MeasurementItem> MeasurementItems
		{
			get { return _measurementItems; }
			set
			{
				// The handler moves to the new collection, so its changes keep the figures up to date.
				_measurementItems.CollectionChanged -= MeasurementItems_CollectionChanged;
				_measurementItems = value;
				_measurementItems.CollectionChanged += MeasurementItems_CollectionChanged;
			}
		}
	}
}
