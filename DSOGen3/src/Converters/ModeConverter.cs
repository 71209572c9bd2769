/*
 * Maps a signal coding mode to a theme-specific icon path for WPF bindings, and maps either
 * theme's icon path back to the mode. The theme is read from the user settings on every call, so a
 * theme change shows only when a binding is evaluated again.
 */
using System;
using System.Windows.Data;
using Fenlato.DSO.DotNet.SystemFramework;
namespace DSOGen3.Converters
{
    public class ModeConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (value == null) return "";
            string result = "";
            SignalCodingEnum mode = (SignalCodingEnum)value;
            // Only NRZ and PAM4 have icons; any other member leaves the result empty.
            switch (mode)
            {
                case SignalCodingEnum.NRZ:
                    if (App.Context.UserSettings.Theme == ML.MLThemes.Themes.BlendDark) result = "/Images/Dark/NRZIconW.png";
                    else result = "/Images/Light/NRZIconW.png";
                    break;
                case SignalCodingEnum.Pam4:
                    if (App.Context.UserSettings.Theme == ML.MLThemes.Themes.BlendDark) result = "/Images/Dark/PAM4IconW.png";
                    else result = "/Images/Light/PAM4IconW.png";
                    break;
            }
            return result;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (value == null) return "";
            if (value is string && (string)value == "") return "";
            // Any non-string value throws InvalidCastException here.
            string val = (string)value;

            // An unrecognised path falls through the switch and yields NRZ; for example
            // "/Images/Other.png" returns NRZ.
            SignalCodingEnum result = SignalCodingEnum.NRZ;
            switch (val)
            {
                case "/Images/Dark/NRZIconW.png":
                case "/Images/Light/NRZIconW.png":
                    result = SignalCodingEnum.NRZ;
                    break;
                case "/Images/Dark/PAM4IconW.png":
                case "/Images/Light/PAM4IconW.png":
                    result = SignalCodingEnum.Pam4;
                    break;

            }
            return result;
        }
    }
}
