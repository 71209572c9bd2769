/*
 * The main window: the header (device properties with ConfigSettings), the horizontal settings,
 * the filter panel, the filter tree, the graph and the property grid, all in MainContext. The
 * controller takes the sections before any of them loads.
 */
using System.Windows;

namespace DSOGen3
{
    public partial class MainWindow : Window
    {
        public MainWindow()
        {
            InitializeComponent();
            MainController.GetManager().Initialize(this);
        }
    }
}
