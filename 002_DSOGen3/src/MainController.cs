/*
 * The program's controller, one instance for the whole program (GetManager). The main window hands
 * it the sections before they load, so their Loaded handlers and the header's Apply and Cancel reach
 * the others through it. It routes the items of the settings menu by their headers.
 */
using DSOGen3.Sections;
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
        }

        private void ConfigSettings_OnConfigSettingMenuItemClick(MenuItem menuItem, RoutedEventArgs e)
        {
            switch (menuItem.Header.ToString())
            {
                case "Connect":
                    App.Context.Connect();
                    break;
                case "Disconnect":
                    App.Context.Disconnect();
                    break;
            }
        }
    }
}
