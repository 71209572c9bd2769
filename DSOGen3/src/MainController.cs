/*
 * The program's controller, one instance for the whole program (GetManager). The main window hands
 * it the sections before they load, so their Loaded handlers and the header's Apply and Cancel reach
 * the others through it. It routes the items of the settings menu by their headers.
 */
using DSOGen3.Sections;
using Microsoft.Win32;
using ML;
using System;
using System.Reflection;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;

namespace DSOGen3
{
    public partial class MainController
    {
        private static MainController manager;

        public static MainController GetManager()
        {
            return manager ?? (manager = new MainController());
        }

        public DevicePropertiesPanel DevicePropertiesPanelObj { get; private set; }
        public HorizontalSettingsPanel HorizontalSettingsPanelObj { get; private set; }
        public FiltersTemplateTreeView FiltersTemplateTreeView { get; private set; }
        public PropertyGridInfo PropertyGridObj { get; private set; }

        /// <summary>
        /// Called by the main window once its sections are built.
        /// </summary>
        public void Initialize(MainWindow mainWindow)
        {
            DevicePropertiesPanelObj = mainWindow.DevicePropertiesPanel;
            HorizontalSettingsPanelObj = mainWindow.HorizontalSettingsPanel;
            FiltersTemplateTreeView = mainWindow.FiltersTemplateTreeView;
            PropertyGridObj = mainWindow.PropertyGrid;
            DevicePropertiesPanelObj.ConfigSettings.OnConfigSettingMenuItemClick += ConfigSettings_OnConfigSettingMenuItemClick;
            InitializeHeader(mainWindow);
        }

        /// <summary>
        /// Export Data, Measurements, Calibration, Firmware Update, Settings and Help have no code
        /// in this program to do their job and are not routed. A failing item shows its error.
        /// </summary>
        private void ConfigSettings_OnConfigSettingMenuItemClick(MenuItem menuItem, RoutedEventArgs e)
        {
            string path;
            try
            {
                switch (menuItem.Header.ToString())
                {
                    case "Connect":
                        App.Context.Connect();
                        break;
                    case "Disconnect":
                        App.Context.Disconnect();
                        break;
                    case "Load Configuration":
                        if ((path = PickFile(new OpenFileDialog(), ConfigurationFilter)) == null) break;
                        Common.LoadXml<DeviceHistoryEntry>(path).Write(App.Context.DSODevice.ConfigurationData);
                        DevicePropertiesPanelObj.ConfigSettings.ShowConfiguration();
                        break;
                    case "Save Configuration":
                        if ((path = PickFile(new SaveFileDialog(), ConfigurationFilter)) == null) break;
                        var entry = new DeviceHistoryEntry { IpAddress = App.Context.DSODevice.IpAddress };
                        entry.Read(App.Context.DSODevice.ConfigurationData);
                        Common.SaveXml(path, entry);
                        break;
                    case "Save Waveform":
                        if (lastWaveform == null) MLMsgBox.Show("No waveform captured yet");
                        else if ((path = PickFile(new SaveFileDialog(), WaveformFilter)) != null) Common.SaveWaveformCsv(path, lastWaveform);
                        break;
                    case "Load Waveform":
                        if ((path = PickFile(new OpenFileDialog(), WaveformFilter)) == null) break;
                        var waveform = Common.LoadWaveformCsv(path);
                        App.Context.Controls.IsSimulatingFromFile = true;
                        Task.Run(() => DrawWaveform(waveform));
                        break;
                    case "Screenshot":
                        if ((path = PickFile(new SaveFileDialog(), "PNG image (*.png)|*.png")) != null) SaveScreenshot(path);
                        break;
                    case "Masks":
                        ShowMaskDialog();
                        break;
                    // The checked O/E mode is the item's Tag; a click on the checked item keeps it checked.
                    case "Single Mode":
                    case "Multi Mode":
                        App.Context.UserSettings.SelectedOtoE = menuItem.Tag.ToString();
                        App.Context.SaveUserSettings();
                        break;
                    case "Device Info":
                        ShowDeviceInfo();
                        break;
                    case "About":
                        AssemblyName name = Assembly.GetExecutingAssembly().GetName();
                        MLMsgBox.Show("About", name.Name + " " + name.Version);
                        break;
                    case "Exit":
                        Application.Current.Shutdown();
                        break;
                }
            }
            catch (Exception ex)
            {
                MLMsgBox.Show("Error", ex.Message);
            }
        }
    }
}
