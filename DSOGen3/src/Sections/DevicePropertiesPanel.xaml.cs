/*
 * The header section: holds the device's ConfigSettings.
 */
using System.Windows.Controls;

namespace DSOGen3.Sections
{
    public partial class DevicePropertiesPanel : UserControl
    {
        public DevicePropertiesPanel()
        {
            InitializeComponent();
        }
    }
}
