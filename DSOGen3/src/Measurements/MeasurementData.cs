/*
 * Holds one measurement result: value data for each MeasurementItemType, plus the graphic items
 * that can be drawn for it.
 */
using Fenlato.DSO.DotNet.SystemFramework;
using System.Collections.Generic;
using System.Windows.Forms;

namespace DSOGen3.Measurements
{
	public class MeasurementData
	{
		private Dictionary<MeasurementItemType, MeasurementItemData> _measurementsValues = new Dictionary<MeasurementItemType, MeasurementItemData>();
		private MeasurementGraphicItem[] _graphics;
		public Dictionary<MeasurementItemType, MeasurementItemData> MeasurementsValues
		{
			get { return _measurementsValues; }
			set { _measurementsValues = value; }
		}

		/// <summary>
		/// Uses the same element type that MeasurementsFactory.Draw takes. It is null until
		/// something assigns it.
		/// </summary>
		public MeasurementGraphicItem[] Graphics
		{
			get { return _graphics; }
			set { _graphics = value; }
		}
	}
}
