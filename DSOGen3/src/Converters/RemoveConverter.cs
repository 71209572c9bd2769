/*
 * Supplies the remove icon path for the current theme, white on the dark theme and black
 * otherwise, ignoring the bound value; the binding must be one-way, because ConvertBack always
 * throws.
 */
using Fenlato.DSO.DotNet.SystemFramework;
using System;
using System.Windows.Data;

namespace DSOGen3.Converters
{
    class RemoveConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (App.Context.UserSettings.Theme == ML.MLThemes.Themes.BlendDark)
            {
                return "/Images/Dark/remove_White.png";
            }
            else
            {
                return "/Images/Light/remove_Black.png";
            }
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
