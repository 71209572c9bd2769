/*
 * The horizontal settings of a capture: hardware averages, accumulated waveforms, samples per
 * symbol, number of samples and the PTB. They show the device's values on connect; the header's
 * Apply reads them into the device's configuration and its Cancel writes them back. The PTB box
 * follows ConfigurationData.PTBEnabled both ways, so the header's PTB toggle shows in it. The
 * samples per symbol and hardware averages stay within the limits the context computes for the
 * pattern, and the panel is disabled while its settings can't change.
 */
using Syncfusion.Windows.Shared;
using System.Windows.Controls;
using System.Windows.Data;

namespace DSOGen3.Sections
{
    public partial class HorizontalSettingsPanel : UserControl
    {
        public HorizontalSettingsPanel()
        {
            InitializeComponent();
            App.Context.OnConnectionStatusChanged += Context_OnConnectionStatusChanged;
            chkbxPTB.SetBinding(CheckBox.IsCheckedProperty, new Binding("PTBEnabled") { Source = App.Context.DSODevice.ConfigurationData, Mode = BindingMode.TwoWay });
            ntbSamplesPerSymbol.SetBinding(DoubleTextBox.MaxValueProperty, new Binding("MaxSamplesPerSymbol") { Source = App.Context.Controls, Mode = BindingMode.OneWay });
            ntbNbOfHWAverages.SetBinding(DoubleTextBox.MaxValueProperty, new Binding("MaxHardwareAverages") { Source = App.Context.Controls, Mode = BindingMode.OneWay });
            SetBinding(IsEnabledProperty, new Binding("IsHorizontalSettingsEnabled") { Source = App.Context.Controls, Mode = BindingMode.OneWay });
        }

        /// <summary>
        /// On connect, takes the limits for the device's pattern, then the values from
        /// ConfigurationData as the header's Cancel does.
        /// </summary>
        private void Context_OnConnectionStatusChanged(bool connected)
        {
            if (!connected) return;
            var configurationData = App.Context.DSODevice.ConfigurationData;
            App.Context.UpdateHorizontalSettingsLimits(configurationData.UsePhaseShifter, configurationData.PatternLength, configurationData.HardwareAverages);
            ntbAccumulatedWaveform.Value = configurationData.phaseShifterSlices;
            ntbNbOfHWAverages.Value = configurationData.HardwareAverages;
            ntbSamplesPerSymbol.Value = configurationData.UsePhaseShifter ? configurationData.PhaseShifterSteps : configurationData.samplesPerBit;
            ntbNumberOfSamples.Value = configurationData.CaptureDataLength;
            tbPTBFrequency.TextBoxContent = configurationData.PTBFrequency.ToString();
        }

        /// <summary>
        /// One capture holds the whole pattern: its symbols times the samples taken per symbol.
        /// </summary>
        public void UpdateNumberOfSamples(int patternLength, int phaseShifterSteps)
        {
            ntbNumberOfSamples.Value = patternLength * phaseShifterSteps;
        }
    }
}
