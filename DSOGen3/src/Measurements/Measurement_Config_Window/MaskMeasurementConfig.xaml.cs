/*
 * Collects an eye-mask setup into a MaskConfig. The combo box pushes the chosen mask type through
 * a one-way-to-source binding, each labelled text box shows its field through a binding and
 * copies its text into that field when it loses keyboard focus. The focus handler picks the field by the box's label text, so the labels
 * in the XAML and the case strings must match character for character. OK and Cancel set
 * DialogResult and close the window, and the owner then reads maskConfig.
 */
using DSOGen3.Converters;
using ML;
using Fenlato.DSO.DotNet.SystemFramework;
using System;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Data;
using System.Windows.Input;

namespace DSOGen3.Measurements.Measurement_Config_Window
{
    /// <summary>
    /// Interaction logic for MaskMeasurementConfig.xaml
    /// </summary>
    public partial class MaskMeasurementConfig : MLChromelessWindow
    {
        /// <summary>
        /// Fields change through the combo binding (a preset fills the points, which the boxes
        /// show), the check boxes' bindings and focus loss, so the owner should read this after the
        /// dialog closes.
        /// </summary>
        public MaskConfig maskConfig;

        public MaskMeasurementConfig()
        {
            InitializeComponent();
            maskConfig = new MaskConfig();
            DataContext = maskConfig;

            cmbMaskType.ItemsSource = Enum.GetValues(typeof(maskType)).Cast<maskType>().ToList();
            // OneWayToSource means the dialog never reads MaskType back. Each selected index goes
            // through MaskTypeConverter into maskConfig.
            cmbMaskType.SetBinding(MLComboBox.SelectedIndexProperty, new Binding("MaskType")
            {
                Source = maskConfig,
                Mode = BindingMode.OneWayToSource,
                UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged,
                Converter = new MaskTypeConverter()
            });

            // Setting index 0 after the binding exists writes the first mask type into maskConfig,
            // even if the user never touches the combo box.
            cmbMaskType.SelectedIndex = 0;
        }

        private void MLButton_OnClick(object sender, RoutedEventArgs e)
        {
            // The Tag strings come from the XAML. "Ok" accepts and any other tag cancels. Setting
            // DialogResult requires the window to have been shown with ShowDialog.
            if ((sender as MLButton).Tag.ToString() == "Ok")
                DialogResult = true;
            else
                DialogResult = false;
            this.Close();
        }

        private void cmbMaskType_MouseWheel(object sender, MouseWheelEventArgs e)
        {
            // Wheel up moves to the previous type and stops at 0. Wheel down moves to the next
            // type and wraps around: with three types, index 2 goes to (2 + 1) % 3 = 0.
            if (e.Delta > 0)
                cmbMaskType.SelectedIndex = cmbMaskType.SelectedIndex == 0 ? 0 : cmbMaskType.SelectedIndex - 1;
            else
                cmbMaskType.SelectedIndex = (cmbMaskType.SelectedIndex + 1) % Enum.GetValues(typeof(maskType)).Cast<maskType>().ToList().Count;
        }

        private void txt_LostKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e)
        {
            MLTextBox MLtxtbox = sender as MLTextBox;
            switch (MLtxtbox.LabelContent.ToString())
            {
                case "Mask Margin (%)":
                    // Text that is no number is refused the same way as a bad hit ratio below.
                    if (!double.TryParse(MLtxtbox.TextBoxContent, out double margin))
                    {
                        MLMsgBox.Show("Invalid Input");
                        MLtxtbox.Focus();
                        return;
                    }
                    maskConfig.marginPercent = margin;
                    break;

                case "Target Hit Ratio:":
                    // A leading sign is not allowed, and at most one digit may sit between the
                    // point and the exponent. "0.5", "1e-12" and "1.5e-3" pass, but "1.25e-3",
                    // "-1" and empty text fail.
                    Regex regex = new Regex(@"^[0-9]*\.?([0-9](E|e)-?)?[0-9]+$");
                    if (!regex.IsMatch(MLtxtbox.TextBoxContent))
                    {
                        MLMsgBox.Show("Invalid Input");
                        // Focus goes back to the box and targetHitRatio keeps its old value;
                        // leaving the box again checks the text again.
                        MLtxtbox.Focus();
                        return;
                    }
                    maskConfig.targetHitRatio = Convert.ToDouble(MLtxtbox.TextBoxContent);
                    break;

                case "X1:":
                    // Mask coordinates are stored as raw text without parsing, so any string,
                    // including an empty one, is accepted.
                    maskConfig.x1 = MLtxtbox.TextBoxContent;
                    break;

                case "X2:":
                    maskConfig.x2 = MLtxtbox.TextBoxContent;
                    break;

                case "X3:":
                    maskConfig.x3 = MLtxtbox.TextBoxContent;
                    break;

                case "X4:":
                    maskConfig.x4 = MLtxtbox.TextBoxContent;
                    break;

                case "X5:":
                    maskConfig.x5 = MLtxtbox.TextBoxContent;
                    break;

                case "X6:":
                    maskConfig.x6 = MLtxtbox.TextBoxContent;
                    break;

                case "Y0:":
                    maskConfig.y0 = MLtxtbox.TextBoxContent;
                    break;

                case "Y1:":
                    maskConfig.y1 = MLtxtbox.TextBoxContent;
                    break;

                case "Y2:":
                    maskConfig.y2 = MLtxtbox.TextBoxContent;
                    break;

                case "Y3:":
                    maskConfig.y3 = MLtxtbox.TextBoxContent;
                    break;

                case "Y4:":
                    maskConfig.y4 = MLtxtbox.TextBoxContent;
                    break;

                case "Y5:":
                    maskConfig.y5 = MLtxtbox.TextBoxContent;
                    break;

                case "Y6:":
                    maskConfig.y6 = MLtxtbox.TextBoxContent;
                    break;

                default:
                    // Text boxes whose label matches no case are ignored.
                    break;
            }
        }
    }
}
