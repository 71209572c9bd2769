/*
 * The user's settings, kept in the application settings file (UserSettings.xml, see
 * ConnectionContext): theme, mode, O/E mode, capture and run modes, and the IP address of the
 * device that the Connect item connects to. The file is written with the defaults when it does not
 * exist yet, so the address can be set there, and again when the O/E or capture mode changes.
 */
using ML;
using System.ComponentModel;

namespace DSOGen3
{
    public class UserSettings : INotifyPropertyChanged
    {
        private CaptureModes _captureMode = CaptureModes.Single;
        private string _selectedOtoE = "Single";

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Empty until set in the settings file.
        /// </summary>
        public string DeviceIpAddress { get; set; } = "";

        public MLThemes.Themes Theme { get; set; } = MLThemes.Themes.Dark;

        public Modes Mode { get; set; } = Modes.Eye;

        /// <summary>
        /// The run button's label binds it.
        /// </summary>
        public CaptureModes CaptureMode
        {
            get { return _captureMode; }
            set { _captureMode = value; PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(CaptureMode))); }
        }

        /// <summary>
        /// "Single" or "Multi", the Tag of the O/E mode menu item that is checked (bound both ways).
        /// </summary>
        public string SelectedOtoE
        {
            get { return _selectedOtoE; }
            set { _selectedOtoE = value; PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(SelectedOtoE))); }
        }

        public RunModeEnum NextRunMode { get; set; }

        public RunModeEnum LastRunMode { get; set; }
    }
}
