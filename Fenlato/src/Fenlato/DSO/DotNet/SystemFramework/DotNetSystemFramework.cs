/*
 * Plain data holders for measurement output: a MeasurementResult maps each MeasurementItemType to
 * a read-only MeasurementItem and carries MeasurementGraphicItem drawing data.
 */
using System;
using System.Collections.Generic;

namespace Fenlato.DSO.DotNet.SystemFramework
{
    /// <summary>
    /// Values are fixed at construction with no setters, but the two arrays are kept by reference,
    /// so changes to them through either side show in both.
    /// </summary>
    public class MeasurementItem
    {
        string _displayName;
        string _tooltipText;
        string _unit;
        double[] _value;
        double[] _displayValue;

        public MeasurementItem(string displayName, string toolTip, string unit, double[] value, double[] displayValue)
        {
            _displayName = displayName;
            _tooltipText = toolTip;
            _unit = unit;
            _value = value;
            _displayValue = displayValue;
        }
        public string DisplayName
        {
            get { return _displayName; }
        }
        public string TooltipText
        {
            get { return _tooltipText; }
        }
        public string Unit
        {
            get { return _unit; }
        }
        public double[] Value
        {
            get { return _value; }
        }
        public double[] DisplayValue
        {
            get { return _displayValue; }
        }


    }
    public class MeasurementGraphicItem
    {
        public MeasurementGraphicType Type;
        public string name;
        /// <summary>
        /// points and the xValues/yValues pair are independent public fields; nothing here keeps
        /// their lengths in step or requires any to be non-null.
        /// </summary>
        public Point[] points;
        public double[] xValues;
        public double[] yValues;
    }
    public class MeasurementResult
    {
        public Dictionary<MeasurementItemType, MeasurementItem> ItemsValues;
        public MeasurementGraphicItem[] Graphics;

    }
}
