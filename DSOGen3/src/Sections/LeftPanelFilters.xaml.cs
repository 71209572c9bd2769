/*
 * Shows one image for each filter type and starts a drag that carries that filter when an image is
 * pressed. Each image's Tag names a Filter member, which is parsed into the drag payload under the
 * "MLDragObject" format. The IRC row's visibility follows the connected device's SIRC feature. An
 * overlay border's visibility follows the device-settings apply button.
 */
using DSOGen3.Converters;
using ML;
using Fenlato.DSO.DotNet.SystemFramework;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;

namespace DSOGen3.Sections
{
    /// <summary>
    /// Interaction logic for LeftPanelFilters.xaml
    /// </summary>
    public partial class LeftPanelFilters : UserControl, IMLVisual
    {
        MainController mainController;
        /// <summary>
        /// Converts the device feature value into a Visibility for the IRC row.
        /// </summary>
        readonly DeviceFeaturesConverter deviceFeaturesConverter = new DeviceFeaturesConverter() { CheckType = typeof(Visibility) };

        public LeftPanelFilters()
        {
            InitializeComponent();
            this.DataContext = this;
            this.SetBinding(UIElement.IsEnabledProperty, new Binding("IsFilterPanelEnabled")
            {
                Source = App.Context.Controls,
            });
            App.Context.OnConnectionStatusChanged += Context_OnConnectionStatusChanged;
        }
        private void Context_OnConnectionStatusChanged(bool connected)
        {
            // The binding is rebuilt on each connect, so the row follows the newly connected
            // device's DisplayConfig. A disconnect leaves the last binding in place.
            if (connected)
            {
                grdIRC.SetBinding(UIElement.VisibilityProperty, new Binding("SIRC")
                {
                    Source = App.Context.DSODevice.DisplayConfig,
                    Converter = deviceFeaturesConverter,
                });
            }
        }
        private void Filter_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            // Double clicks, with a ClickCount of 2 or more, do not start a drag.
            if (e.ClickCount <= 1 && e.ButtonState == MouseButtonState.Pressed)
            {
                if (sender is Image image)
                {
                    // The Tag must spell a Filter member exactly, or Enum.Parse throws.
                    MLDragObject dragObject = new MLDragObject(MlDraggedDataType.Filter, Enum.Parse(typeof(Filter), image.Tag.ToString()));
                    DataObject dragData = new DataObject("MLDragObject", dragObject);
                    // DoDragDrop returns only when the drag has ended.
                    DragDrop.DoDragDrop(this, dragData, DragDropEffects.Copy);
                }
            }
        }
        public void ChangeVisual(MLThemes.Themes visualStyle)
        {
        }
        public void ChangeVisual(DependencyObject obj, string resourcePath)
        {
        }
        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            mainController = MainController.GetManager();
            // The overlay sits above the images (ZIndex 1). If the binding cannot get a value from
            // the button, the fallback keeps the overlay visible.
            disabled.SetBinding(UserControl.VisibilityProperty, new Binding("IsVisible")
            {
                Source = mainController.DevicePropertiesPanelObj.ConfigSettings.btnApplyDeviceChanges,
                Converter = App.Context.VisibilityToHiddenConverter,
                FallbackValue = Visibility.Visible
            });

        }
    }
}
