/*
 * The converters the sections bind through: capture-mode label, device features (visibility or
 * enablement), input-frequency label and text, bool to visibility (hidden or collapsed), O/E mode
 * item check, mask-type index and brush colour.
 */
using Fenlato.DSO.DotNet.SystemFramework;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Windows;
using System.Windows.Data;
using System.Windows.Media;

namespace DSOGen3.Converters
{
    /// <summary>
    /// The run button's label: the capture mode's name.
    /// </summary>
    public class CaptureModeConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return value?.ToString();
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return Enum.Parse(typeof(CaptureModes), value.ToString());
        }
    }

    /// <summary>
    /// A device feature shows unless the device lacks it (None), and is enabled only when Enabled.
    /// CheckType Visibility gives the first, any other type the second.
    /// </summary>
    public class DeviceFeaturesConverter : IValueConverter
    {
        public Type CheckType { get; set; }

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            FeatureSupportType feature = (FeatureSupportType)value;
            if (CheckType == typeof(Visibility))
            {
                return feature == FeatureSupportType.None ? Visibility.Collapsed : Visibility.Visible;
            }
            return feature == FeatureSupportType.Enabled;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }

    /// <summary>
    /// The input-frequency list's entry for a frequency at the device's line rate: its label when the
    /// list in use (CDR or not) has it, otherwise "User-Defined".
    /// </summary>
    public class InputFreqConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var configurationData = App.Context.DSODevice.ConfigurationData;
            string label = Common.ConvertInputFreqToString((double)value, configurationData.LineRate);
            List<string> labels = configurationData.IsCDREnabled ? App.Context.AvailableInputFrequenciesCDR : App.Context.AvailableInputFrequencies;
            return labels.Contains(label) ? label : "User-Defined";
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }

    /// <summary>
    /// The input frequency's text in the user-defined frequency box.
    /// </summary>
    public class InputFreqTextBoxConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return value?.ToString();
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }

    /// <summary>
    /// true gives Visible, false Hidden (the element keeps its place).
    /// </summary>
    public class VisibilityToHiddenConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return (bool)value ? Visibility.Visible : Visibility.Hidden;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }

    /// <summary>
    /// true gives Visible, false Collapsed; Inverted swaps them.
    /// </summary>
    public class VisibilityConverter : IValueConverter
    {
        public bool Inverted { get; set; }

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return (bool)value != Inverted ? Visibility.Visible : Visibility.Collapsed;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }

    /// <summary>
    /// An O/E mode menu item is checked when the selected O/E mode is its Tag ("Single" or "Multi");
    /// checking it selects that mode.
    /// </summary>
    public class OtoEConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return Equals(value, parameter);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return (bool)value ? parameter : Binding.DoNothing;
        }
    }

    /// <summary>
    /// A mask type's index in the mask list (the order of maskType) and back.
    /// </summary>
    public class MaskTypeConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return (int)(maskType)value;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return (maskType)(int)value;
        }
    }

    /// <summary>
    /// A solid brush's colour, and a new solid brush of a colour.
    /// </summary>
    public class SolidColorBrushToColorConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return (value as SolidColorBrush)?.Color ?? Colors.Transparent;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return new SolidColorBrush((Color)value);
        }
    }
}
