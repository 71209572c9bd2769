/*
 * The horizontal settings of a capture: hardware averages, accumulated waveforms, samples per
 * symbol, number of samples and the PTB. They show the device's values on connect; the header's
 * Apply reads them into the device's configuration and its Cancel writes them back. The PTB box
 * follows ConfigurationData.PTBEnabled both ways, so the header's PTB toggle shows in it.
 */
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
        }

        /// <summary>
        /// On connect, takes the values from ConfigurationData as the header's Cancel does.
        /// </summary>
        private void Context_OnConnectionStatusChanged(bool connected)
        {
            if (!connected) return;
            var configurationData = App.Context.DSODevice.ConfigurationData;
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
