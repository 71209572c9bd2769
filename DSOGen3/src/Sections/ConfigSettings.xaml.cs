/*
 * Connects the header controls to the device settings. Nothing is bound until connection is
 * reported, because the device may not exist when the control is built. On connect,
 * Context_OnConnectionStatusChanged binds the line-rate, pattern, rate and input-frequency
 * controls to the device's ConfigurationData and DisplayConfig, restores the last values saved for
 * that IP and builds the channel list. On disconnect it removes some of those bindings. Any edit
 * sets App.Context.Controls.ApplyCancelVisible. Apply parses the edited text into
 * ConfigurationData, runs Configure on a worker task and records the values in DeviceHistory.
 * Cancel rebinds the controls so they re-read ConfigurationData. The split Run button raises OnRun
 * or OnPause, so a subscriber can start or stop acquisition.
 */
using ML;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using DSOGen3.Converters;
using System.ComponentModel;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using Fenlato.DSO.DotNet.SystemFramework;
using System.Threading.Tasks;
using Syncfusion.Windows.Shared;
using Syncfusion.Windows.Tools.Controls;
using System.Windows.Threading;
using System.Windows.Data;

namespace DSOGen3.Sections
{
    /// <summary>
    /// Interaction logic for ConfigSettings.xaml
    /// </summary>
    public partial class ConfigSettings : UserControl, IMLVisual
    {
        ////////////
        // FIELDS
        ////////////

        #region Fields  ...

        private UserSettings userSettingsData;

        /// <summary>
        /// One item per device channel, built from the EnabledChannels bitmask on each connect.
        /// This collection is the DataContext of lstEnabledChannels, whose ItemsSource binds to
        /// {Binding}, so the popup shows these items directly.
        /// </summary>
        private ObservableCollection<ChannelSelectorItem> ocEnabledChannels = new ObservableCollection<ChannelSelectorItem>();

        /// <summary>
        /// No default metadata is given, so IP starts as null.
        /// </summary>
        public static readonly DependencyProperty IPProperty = DependencyProperty.Register("IP", typeof(string), typeof(ConfigSettings));
        /// <summary>
        /// Defaults to 25.0. This value is separate from ConfigurationData.LineRate, which is what
        /// cmbLineRate binds to after connecting.
        /// </summary>
        public static readonly DependencyProperty LineRateProperty = DependencyProperty.Register("LineRate", typeof(double), typeof(ConfigSettings), new PropertyMetadata(25.0));
        public static readonly DependencyProperty InputFrequencyProperty = DependencyProperty.Register("InputFrequency", typeof(double), typeof(ConfigSettings), new PropertyMetadata(0.0));
        /// <summary>
        /// The default collection in PropertyMetadata is one instance shared by every
        /// ConfigSettings that never sets its own value. The constructor clears it before adding
        /// the enum values, so entries are not added twice.
        /// </summary>
        public static readonly DependencyProperty SupportedPatternsProperty = DependencyProperty.Register("SupportedPatterns",
                                                                                                                                                        typeof(ObservableCollection<PATTERN>),
                                                                                                                                                        typeof(ConfigSettings),
                                                                                                                                                        new PropertyMetadata(new ObservableCollection<PATTERN>()));
        /// <summary>
        /// Neither property has default metadata, so both read as 0 until set.
        /// </summary>
        public static readonly DependencyProperty WaveformsNumberProperty = DependencyProperty.Register("WaveformsNumber", typeof(System.Int32), typeof(ConfigSettings));
        public static readonly DependencyProperty PhaseShifterStepsProperty = DependencyProperty.Register("PhaseShifterSteps", typeof(System.Int32), typeof(ConfigSettings));

        /// <summary>
        /// All five Enable flags default to true.
        /// </summary>
        public static readonly DependencyProperty EnableInputFrequencyProperty = DependencyProperty.Register("EnableInputFrequency", typeof(System.Boolean), typeof(ConfigSettings), new PropertyMetadata(true));
        public static readonly DependencyProperty EnableLineRateProperty = DependencyProperty.Register("EnableLineRate", typeof(System.Boolean), typeof(ConfigSettings), new PropertyMetadata(true));
        public static readonly DependencyProperty EnableSignalModeSelectionProperty = DependencyProperty.Register("EnableSignalModeSelection", typeof(System.Boolean), typeof(ConfigSettings), new PropertyMetadata(true));
        public static readonly DependencyProperty EnablePatternSelectionProperty = DependencyProperty.Register("EnablePatternSelection", typeof(System.Boolean), typeof(ConfigSettings), new PropertyMetadata(true));
        public static readonly DependencyProperty EnablePhaseShifterStepsProperty = DependencyProperty.Register("EnablePhaseShifterSteps", typeof(System.Boolean), typeof(ConfigSettings), new PropertyMetadata(true));

        #endregion ...

        /// <summary>
        /// Set only in UserControl_Loaded. The Apply and Cancel handlers dereference it, so they
        /// rely on Loaded having run first.
        /// </summary>
        private MainController mainController;

        /// <summary>
        /// User Settings stored in the application settings file
        /// </summary>
        public UserSettings UserSettingsData
        {
            // Returns the instance taken from App.Context.UserSettings in the constructor.
            // DropDownMenuItem_Click and InvokeRunButton modify that same object.
            get { return userSettingsData; }
        }

        #region State ...

        /// <summary>
        /// Gives other code direct access to the split Run button.
        /// </summary>
        public SplitButtonAdv BtnRun
        {
            get { return btnRun; }
        }

        #endregion ...

        #region Events ...


        public delegate void MenuItemEventHandler(MenuItem menuItem, RoutedEventArgs e);
        public delegate void PatternChangeEventHandler(PATTERN pattern);
        public delegate void OnThemeChangedEventHandler(ML.MLThemes.Themes theme);
        /// <summary>
        /// Raised only when the theme really changes from one value to the other. Selecting the
        /// theme already in use raises nothing.
        /// </summary>
        public event OnThemeChangedEventHandler OnThemeChanged;

        #endregion ...

        #region Properties ...

        /// <summary>
        /// The current IP address we are connected to ...
        /// </summary>
        public string IP
        {
            get { return (string)GetValue(IPProperty); }
            set { SetValue(IPProperty, value); }
        }

        /// <summary>
        /// The current line rate
        /// </summary>
        public double LineRate
        {
            get { return (double)GetValue(LineRateProperty); }
            set { SetValue(LineRateProperty, value); }
        }

        /// <summary>
        /// The list of supported patterns ...
        /// </summary>
        public ObservableCollection<PATTERN> SupportedPatterns
        {
            get { return (ObservableCollection<PATTERN>)GetValue(SupportedPatternsProperty); }
            set { SetValue(SupportedPatternsProperty, value); }
        }

        public int WaveformsNumber
        {
            get
            {
                return (int)GetValue(WaveformsNumberProperty);
            }
            set
            {
                SetValue(WaveformsNumberProperty, value);
            }
        }

        public int PhaseShifterSteps
        {
            get
            {
                return (int)GetValue(PhaseShifterStepsProperty);
            }
            set
            {
                SetValue(PhaseShifterStepsProperty, value);
            }
        }
        
        public bool EnableInputFrequency
        {
            get
            {
                return (bool)GetValue(EnableInputFrequencyProperty);
            }
            set
            {
                SetValue(EnableInputFrequencyProperty, value);
            }
        }
           
        public bool EnableLineRate
        {
            get
            {
                return (bool)GetValue(EnableLineRateProperty);
            }
            set
            {
                SetValue(EnableLineRateProperty, value);
            }
        }

        public bool EnableSignalModeSelection
        {
            get
            {
                return (bool)GetValue(EnableSignalModeSelectionProperty);
            }
            set
            {
                SetValue(EnableSignalModeSelectionProperty, value);
            }
        }

        public bool EnablePatternSelection
        {
            get
            {
                return (bool)GetValue(EnablePatternSelectionProperty);
            }
            set
            {
                SetValue(EnablePatternSelectionProperty, value);
            }
        }

        public bool EnablePhaseShifterSteps
        {
            get
            {
                return (bool)GetValue(EnablePhaseShifterStepsProperty);
            }
            set
            {
                SetValue(EnablePhaseShifterStepsProperty, value);
            }
        }

        /// <summary>
        /// Returns false unconditionally.
        /// </summary>
        private bool IsPAM4
        {
            get
            {
                return false;
            }
        }

        #endregion ...

        #region Methods ...

        /// <summary>
        /// DataContext is set before InitializeComponent, so the markup bindings such as
        /// Controls.ApplyCancelVisible and Controls.IsCaptureButtonEnabled resolve against
        /// App.Context as soon as the tree loads.
        /// </summary>
        public ConfigSettings()
        {
            DataContext = App.Context;
            InitializeComponent();

            // This is only the starting image. After connect, a binding to
            // ConfigurationData.SignalCoding replaces it.
            hlkMode.ImagePath = "/Images/Dark/NRZIconW.png";

            this.userSettingsData = App.Context.UserSettings;
            // Device-dependent bindings are created in this handler rather than here, because
            // DSODevice may still be null during construction.
            App.Context.OnConnectionStatusChanged += Context_OnConnectionStatusChanged;

            // Clears the shared default collection before refilling it.
            this.SupportedPatterns.Clear();

            // The PTB toggle becomes visible only if a device already exists at construction time
            // and reports HasPTB. Otherwise it stays Collapsed, as declared in the markup.
            if (App.Context.DSODevice != null && App.Context.DSODevice.ConfigurationData.HasPTB)
            {
                Ptb.Visibility = Visibility.Visible;
            }
            // Adds every PATTERN value, in the order Enum.GetValues returns them.
            foreach (PATTERN pattern in Enum.GetValues(typeof(PATTERN)))
            {
                this.SupportedPatterns.Add(pattern);
            }

            // The button icon follows Controls.PlayPauseImage. The label follows
            // UserSettings.CaptureMode through CaptureModeConverter. So when InvokeRunButton sets
            // the image, or DropDownMenuItem_Click sets the mode, the button updates without
            // further code.
            btnRun.SetBinding(DropDownButtonAdv.SmallIconProperty, new Binding("PlayPauseImage") { Source = App.Context.Controls });
            btnRun.SetBinding(DropDownButtonAdv.LabelProperty, new Binding("CaptureMode") { Source = this.userSettingsData, Converter = App.Context.CaptureModeConverter });
            // The drop-down entries come from this control's own DropDownItems property.
            ddmgRun.SetBinding(ItemsControl.ItemsSourceProperty, new Binding(nameof(DropDownItems)) { Source = this });

            lstEnabledChannels.DataContext = ocEnabledChannels;

            // Lets Controls_PropertyChanged dim the frequency boxes whenever their read-only flag
            // changes.
            App.Context.Controls.PropertyChanged += Controls_PropertyChanged;
        }

        /// <summary>
        /// Runs on every connection change and requires App.Context.DSODevice to be non-null when
        /// connected is true. On connect it replaces the bindings of the header controls with
        /// bindings to the current device, restores history, builds the channel list and subscribes
        /// to configuration changes. On disconnect it clears the bindings of only four controls and
        /// returns.
        /// </summary>
        private void Context_OnConnectionStatusChanged(bool connected)
        {
            if(connected)
            {
                // Divider validation depends on UsePhaseShifter: NTAPS when it is set, NONNEGATIVE
                // otherwise. btnApplyDeviceChanges_OnClick makes the same choice again after
                // Apply.
                App.Context.Controls.InputFrequencyDividerType = App.Context.DSODevice.ConfigurationData.UsePhaseShifter ? MLTextBox.Validation.NTAPS : MLTextBox.Validation.NONNEGATIVE;
                // Vertical settings are disabled while data is simulated from a file.
                App.Context.Controls.IsVerticalSettingsEnabled = App.Context.Controls.IsSimulatingFromFile ? false : true;

                // Each DisplayConfig feature value drives two things: visibility through
                // DeviceFeaturesVisConverter and enablement through DeviceFeaturesEnableConverter.
                // This pattern repeats for every grid below.
                hlkEnabledChannels.SetBinding(UIElement.VisibilityProperty, new Binding("ChannelSelector") { Source = App.Context.DSODevice.DisplayConfig, Mode = BindingMode.OneWay, Converter = App.Context.DeviceFeaturesVisConverter });

                hlkMode.SetBinding(MLHyperLink.ImagePathProperty, new Binding("SignalCoding") { Source = App.Context.DSODevice.ConfigurationData, Converter = App.Context.SignalCodingConverter, UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged });

                chkbxPNQDoubled.SetBinding(CheckBox.IsCheckedProperty, new Binding("IsPNQDoubled") { Source = App.Context.DSODevice.ConfigurationData, Mode = BindingMode.OneWay });

                Ptb.SetBinding(MLToggleButton.ToggleButtonIsCheckedProperty, new Binding("PTBEnabled") { Source = App.Context.DSODevice.ConfigurationData, Mode = BindingMode.OneWay });

                // Starts on the non-CDR rate list. ConfigurationData_PropertyChanged swaps it for
                // AvailableRatesCDR when IsCDREnabled turns on.
                cmbLineRate.SetBinding(MLComboBox.ItemsSourceProperty, new Binding("AvailableRates") { Source = App.Context });
                cmbLineRate.SetBinding(MLComboBox.SelectedItemProperty, new Binding("LineRate") { Source = App.Context.DSODevice.ConfigurationData, UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged });
                // All device-setting inputs share the IsDeviceSettingsEnabled flag, so one
                // property locks or unlocks them together.
                cmbLineRate.SetBinding(UIElement.IsEnabledProperty, new Binding("IsDeviceSettingsEnabled") { Source = App.Context.Controls, Mode = BindingMode.OneWay });

                grdLineRate.SetBinding(Grid.VisibilityProperty, new Binding("LineRate") { Source = App.Context.DSODevice.DisplayConfig, Mode = BindingMode.OneWay, Converter = App.Context.DeviceFeaturesVisConverter });
                grdLineRate.SetBinding(Grid.IsEnabledProperty, new Binding("LineRate") { Source = App.Context.DSODevice.DisplayConfig, Mode = BindingMode.OneWay, Converter = App.Context.DeviceFeaturesEnableConverter });
                grdPattern.SetBinding(Grid.VisibilityProperty, new Binding("Pattern") { Source = App.Context.DSODevice.DisplayConfig, Mode = BindingMode.OneWay, Converter = App.Context.DeviceFeaturesVisConverter });
                grdPattern.SetBinding(Grid.IsEnabledProperty, new Binding("Pattern") { Source = App.Context.DSODevice.DisplayConfig, Mode = BindingMode.OneWay, Converter = App.Context.DeviceFeaturesEnableConverter });
                grdADCRate.SetBinding(Grid.VisibilityProperty, new Binding("AdcRate") { Source = App.Context.DSODevice.DisplayConfig, Mode = BindingMode.OneWay, Converter = App.Context.DeviceFeaturesVisConverter });
                grdADCRate.SetBinding(Grid.IsEnabledProperty, new Binding("AdcRate") { Source = App.Context.DSODevice.DisplayConfig, Mode = BindingMode.OneWay, Converter = App.Context.DeviceFeaturesEnableConverter });
                // The ADC and signal rate boxes are OneWay. Typing in them never writes back; only
                // Apply parses their text into ConfigurationData.
                txtbxADCRate.SetBinding(MLTextBox.TextBoxContentProperty, new Binding("AdcRate") { Source = App.Context.DSODevice.ConfigurationData, Mode = BindingMode.OneWay });
                txtbxSignalRate.SetBinding(MLTextBox.TextBoxContentProperty, new Binding("SignalRate") { Source = App.Context.DSODevice.ConfigurationData, Mode = BindingMode.OneWay });
                grdSignalRate.SetBinding(Grid.VisibilityProperty, new Binding("SignalRate") { Source = App.Context.DSODevice.DisplayConfig, Mode = BindingMode.OneWay, Converter = App.Context.DeviceFeaturesVisConverter });
                grdSignalRate.SetBinding(Grid.IsEnabledProperty, new Binding("SignalRate") { Source = App.Context.DSODevice.DisplayConfig, Mode = BindingMode.OneWay, Converter = App.Context.DeviceFeaturesEnableConverter });
                grdInputFreq.SetBinding(Grid.VisibilityProperty, new Binding("InputFrequency") { Source = App.Context.DSODevice.DisplayConfig, Mode = BindingMode.OneWay, Converter = App.Context.DeviceFeaturesVisConverter });
                grdInputFreq.SetBinding(Grid.IsEnabledProperty, new Binding("InputFrequency") { Source = App.Context.DSODevice.DisplayConfig, Mode = BindingMode.OneWay, Converter = App.Context.DeviceFeaturesEnableConverter });

                cmbPattern.SetBinding(MLComboBox.ItemsSourceProperty, new Binding("SupportedPatterns") { Source = App.Context, Converter = App.Context.PatternModeConverter });
                cmbPattern.SetBinding(MLComboBox.ComboboxTextProperty, new Binding("PatternLength") { Source = App.Context.DSODevice.ConfigurationData }); // We're using this since we have to allow our users to write the patterns manually
                // The pattern box has the same enablement as the other device inputs.
                cmbPattern.SetBinding(UIElement.IsEnabledProperty, new Binding("IsDeviceSettingsEnabled") { Source = App.Context.Controls, Mode = BindingMode.OneWay });

                cmbInputFreq.SetBinding(MLComboBox.ItemsSourceProperty, new Binding("AvailableInputFrequencies") { Source = App.Context });
                // OneWay with InputFreqConverter. Choosing an entry changes only the boxes,
                // through cmbInputFreq_OnSelectionChange; ConfigurationData.InputFrequency is
                // updated only by Apply.
                cmbInputFreq.SetBinding(MLComboBox.SelectedItemProperty, new Binding("InputFrequency") { Source = App.Context.DSODevice.ConfigurationData, Mode = BindingMode.OneWay, Converter = App.Context.InputFreqConverter, UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged });
                cmbInputFreq.SetBinding(UIElement.IsEnabledProperty, new Binding("IsDeviceSettingsEnabled") { Source = App.Context.Controls, Mode = BindingMode.OneWay });

                hlkMode.SetBinding(UIElement.IsEnabledProperty, new Binding("IsDeviceSettingsEnabled") { Source = App.Context.Controls, Mode = BindingMode.OneWay });

                // The same IsUserDefinedInputFreqReadOnly flag governs both the frequency box and
                // the divider box. cmbInputFreq_OnSelectionChange sets it.
                tbUserDefinedInputFreq.SetBinding(MLTextBox.TextBoxReadOnlyProperty, new Binding(nameof(App.Context.Controls.IsUserDefinedInputFreqReadOnly)) { Source = App.Context.Controls, Mode = BindingMode.OneWay });
                // A ConverterParameter is not itself bound. It holds TextBoxReadOnly as it is when
                // this line runs, and later changes to the read-only state do not reach the
                // converter.
                tbUserDefinedInputFreq.SetBinding(MLTextBox.TextBoxContentProperty, new Binding("InputFrequency") { Source = App.Context.DSODevice.ConfigurationData, Mode = BindingMode.OneWay, Converter = App.Context.InputFreqTextBoxConverter, ConverterParameter = tbUserDefinedInputFreq.TextBoxReadOnly });
                tbUserDefinedInputFreq.SetBinding(UIElement.IsEnabledProperty, new Binding("IsDeviceSettingsEnabled") { Source = App.Context.Controls, Mode = BindingMode.OneWay });

                btnCancelDeviceChanges.SetBinding(UIElement.IsEnabledProperty, new Binding("IsCancelButtonEnabled") { Source = App.Context.Controls, Mode = BindingMode.OneWay });

                tbUserDefinedInputFreqDiv.SetBinding(MLTextBox.TextBoxContentProperty, new Binding("InputFrequencyDiv") { Source = App.Context.DSODevice.ConfigurationData, Mode = BindingMode.OneWay });
                tbUserDefinedInputFreqDiv.SetBinding(MLTextBox.TextBoxReadOnlyProperty, new Binding(nameof(App.Context.Controls.IsUserDefinedInputFreqReadOnly)) { Source = App.Context.Controls, Mode = BindingMode.OneWay });
                tbUserDefinedInputFreqDiv.SetBinding(UIElement.IsEnabledProperty, new Binding(nameof(App.Context.Controls.IsDeviceSettingsEnabled)) { Source = App.Context.Controls, Mode = BindingMode.OneWay });
                tbUserDefinedInputFreqDiv.SetBinding(MLTextBox.ValidationTypeProperty, new Binding(nameof(App.Context.Controls.InputFrequencyDividerType)) { Source = App.Context.Controls, Mode = BindingMode.OneWay });

                // Apply/Cancel stays hidden for file simulation and is shown for a live device.
                // Cancel starts disabled; btnApplyDeviceChanges_OnClick enables it after a
                // successful Apply.
                App.Context.Controls.ApplyCancelVisible = App.Context.Controls.IsSimulatingFromFile ? Visibility.Hidden : Visibility.Visible;
                App.Context.Controls.IsCancelButtonEnabled = false;
                App.Context.Controls.IsCaptureButtonEnabled = true;

                // Takes the first history entry whose IpAddress matches the connected device. The
                // result is null for a device with no saved entry, and then the controls keep
                // their bound values.
                var lastConnected = App.Context.DeviceHistory.Where(dhe => dhe.IpAddress == App.Context.DSODevice.IpAddress).FirstOrDefault();

                if(lastConnected != null)
                {
                    // Restores the saved values into the controls only. ConfigurationData is not
                    // touched until the user applies.
                    cmbLineRate.ComboboxText = lastConnected.LineRate.ToString();
                    cmbPattern.ComboboxText = lastConnected.Pattern.ToString();
                    tbUserDefinedInputFreq.TextBoxContent = lastConnected.InputFrequency.ToString(); // The set-get of the input freq doesn't work with sampleRate that we have in the xml. For now, I'll stick with InputFrequency...

                    // SSPRQ is saved with Pattern 65535, because Apply writes that length for it.
                    // The flag is what turns the text back into "SSPRQ".
                    if(lastConnected.IsSSPRQ)
                    {
                        cmbPattern.ComboboxText = "SSPRQ";
                    }
                }

                // Bit i of the mask means channel i is enabled. For example, mask 5 (binary 101)
                // with ChannelCount 4 gives Channel 0 on, Channel 1 off, Channel 2 on and Channel
                // 3 off.
                var enabledChannelsMask = App.Context.DSODevice.ConfigurationData.EnabledChannels;
                ocEnabledChannels.Clear();
                for (int i = 0; i < App.Context.DSODevice.ConfigurationData.ChannelCount; i++)
                {
                    var enabled = (((1 << i) & enabledChannelsMask) != 0);
                    ocEnabledChannels.Add(new ChannelSelectorItem() { Enabled = enabled, Name = $"Channel {i}"});
                }

                // Lets ConfigurationData_PropertyChanged swap the rate and frequency lists when
                // IsCDREnabled changes, including when a loaded configuration file changes it.
                App.Context.DSODevice.ConfigurationData.PropertyChanged += ConfigurationData_PropertyChanged; // This is for when the configuration file gets loaded

                // Returns so the disconnect teardown below runs only when connected is false.
                return;
            }

            // Only the pattern, line rate, input frequency and Cancel controls lose their bindings
            // here. The other controls keep the bindings set on the last connect.
            BindingOperations.ClearAllBindings(cmbPattern);

            BindingOperations.ClearAllBindings(cmbLineRate);

            BindingOperations.ClearAllBindings(cmbInputFreq);

            BindingOperations.ClearAllBindings(btnCancelDeviceChanges);
        }

        /// <summary>
        /// Reacts only to IsCDREnabled. It switches both combo boxes between the CDR and non-CDR
        /// lists, keeps the current line rate and input frequency if the new lists contain them and
        /// otherwise falls back to the first entry, then re-selects the matching entries.
        /// </summary>
        private void ConfigurationData_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "IsCDREnabled")
            {
                BindingOperations.ClearBinding(cmbLineRate, MLComboBox.ItemsSourceProperty);
                BindingOperations.ClearBinding(cmbInputFreq, MLComboBox.ItemsSourceProperty);
                cmbLineRate.SetBinding(MLComboBox.ItemsSourceProperty, new Binding(App.Context.DSODevice.ConfigurationData.IsCDREnabled ? "AvailableRatesCDR" : "AvailableRates") { Source = App.Context });
                cmbInputFreq.SetBinding(MLComboBox.ItemsSourceProperty, new Binding(App.Context.DSODevice.ConfigurationData.IsCDREnabled ? "AvailableInputFrequenciesCDR" : "AvailableInputFrequencies") { Source = App.Context });

                double prevLineRate = App.Context.DSODevice.ConfigurationData.LineRate;
                // The frequency is turned into its list label, using the line rate in effect
                // before the switch, so it can be compared with the string entries of the new
                // list.
                string prevInputFrequency = Common.ConvertInputFreqToString(App.Context.DSODevice.ConfigurationData.InputFrequency, prevLineRate);

                // Assumes the line-rate list is a non-empty List<double>. For example, a line rate
                // of 26.5 that is missing from the new list is replaced by the list's first rate.
                App.Context.DSODevice.ConfigurationData.LineRate = (cmbLineRate.ItemsSource as List<double>).Contains(prevLineRate) ? prevLineRate : (cmbLineRate.ItemsSource as List<double>)[0];
                // When the current frequency's label is missing from the new list, the first label
                // is converted back to a number using prevLineRate.
                App.Context.DSODevice.ConfigurationData.InputFrequency = (cmbInputFreq.ItemsSource as List<string>).Contains(prevInputFrequency) ? App.Context.DSODevice.ConfigurationData.InputFrequency : Common.GetInputFreqFromString((cmbInputFreq.ItemsSource as List<string>)[0], prevLineRate);

                // Sets the indexes explicitly so the combo boxes highlight the chosen entries.
                // IndexOf returns -1 when a value is not found, which leaves nothing selected.
                cmbLineRate.SelectedIndex = (cmbLineRate.ItemsSource as List<double>).IndexOf(App.Context.DSODevice.ConfigurationData.LineRate);
                cmbInputFreq.SelectedIndex = (cmbInputFreq.ItemsSource as List<string>).IndexOf(Common.ConvertInputFreqToString(App.Context.DSODevice.ConfigurationData.InputFrequency, App.Context.DSODevice.ConfigurationData.LineRate));
                
            }
        }

        /// <summary>
        /// Dims both input-frequency boxes to 0.6 opacity while they are read-only and restores
        /// full opacity when they become editable.
        /// </summary>
        private void Controls_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == nameof(App.Context.Controls.IsUserDefinedInputFreqReadOnly))
            {
                tbUserDefinedInputFreq.Opacity = (App.Context.Controls.IsUserDefinedInputFreqReadOnly == true) ? 0.6 : 1.0;
                tbUserDefinedInputFreqDiv.Opacity = (App.Context.Controls.IsUserDefinedInputFreqReadOnly == true) ? 0.6 : 1.0;
            }
        }

        #endregion ...

        #region Eventhandlers ...

        public event RoutedEventHandler OnClkInputClick;
        public event MouseButtonEventHandler OnlineratePreviewMouseUp;
        public event MouseButtonEventHandler OnClockFrequencyPreviewMouseUp;
        public event EventHandler OnModeChanged;
        public event EventHandler OnChannelSelectionChanged;
        public event MenuItemEventHandler OnConfigSettingMenuItemClick;
        public event PatternChangeEventHandler OnPatternChanged;

        #region Private event handlers ...

        /// <summary>
        /// Handles a pattern chosen from the list. It turns the entry into a length and updates the
        /// PN-Q checkbox, the horizontal limits and the sample count from it. It also shows
        /// Apply/Cancel; nothing reaches ConfigurationData until Apply.
        /// </summary>
        private void cmbPattern_OnSelectionChange(object sender, SelectionChangedEventArgs e)
        {
            if(e.AddedItems.Count > 0)
            {
                MainController mc = MainController.GetManager();

                // "SSPRQ" maps to 65535, the same length Apply writes for it. Any other entry must
                // parse as an int, so "127" gives 127 and non-numeric text throws here.
                int nSelectedPatternLength = e.AddedItems[0].ToString() != "SSPRQ" ? int.Parse(e.AddedItems[0].ToString()) : 65535;

                if (e.AddedItems.Count > 0 && e.AddedItems[0] != null)
                {
                    UpdatePNQDoubledCheckboxVisibility(nSelectedPatternLength);

                    if(App.Context.DSODevice != null)
                    {
                        // The new limits depend on UsePhaseShifter, the chosen length and the
                        // hardware-average value currently in the horizontal panel.
                        App.Context.UpdateHorizontalSettingsLimits(App.Context.DSODevice.ConfigurationData.UsePhaseShifter, nSelectedPatternLength, (int)mc.HorizontalSettingsPanelObj.ntbNbOfHWAverages.Value);
                    }
                }

                App.Context.Controls.ApplyCancelVisible = Visibility.Visible;

                if(e.AddedItems.Count > 0)
                {
                    if (e.AddedItems[0].ToString() != "")
                    {
                        // The sample count uses the PhaseShifterSteps already applied to
                        // ConfigurationData, not the value being edited in the horizontal panel.
                        mc.HorizontalSettingsPanelObj.UpdateNumberOfSamples(nSelectedPatternLength, App.Context.DSODevice.ConfigurationData.PhaseShifterSteps);
                    }
                }
            }
        }

        /// <summary>
        /// Passes the click unchanged to OnClkInputClick subscribers.
        /// </summary>
        private void MLButton_OnClick(object sender, RoutedEventArgs e)
        {
            OnClkInputClick?.Invoke(sender, e);
        }

        /// <summary>
        /// Passes the mouse-up unchanged to OnClockFrequencyPreviewMouseUp subscribers.
        /// </summary>
        private void lbl_InputFrequency_PreviewMouseUp(object sender, MouseButtonEventArgs e)
        {
            OnClockFrequencyPreviewMouseUp?.Invoke(sender, e);
        }

        /// <summary>
        /// Sets the Metro visual style on the run button and caches the MainController used by
        /// Apply and Cancel.
        /// </summary>
        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            SkinStorage.SetVisualStyle(btnRun, "Metro");
            mainController = MainController.GetManager();
        }

        /// <summary>
        /// Only raises OnModeChanged; the mode is not changed here.
        /// </summary>
        private void hlkMode_OnActionTriggered(object sender, EventArgs e)
        {
            OnModeChanged?.Invoke(sender, e);
        }

        /// <summary>
        /// Every plain menu entry in the markup shares this handler. Passing the MenuItem itself
        /// lets the subscriber tell the entries apart.
        /// </summary>
        private void ConfigSettingMenuItem_Click(object sender, RoutedEventArgs e)
        {
            OnConfigSettingMenuItemClick?.Invoke((sender as MenuItem), e);
        }

        /// <summary>
        /// Opens the context menu on a normal click, anchored to the hyperlink that was clicked.
        /// </summary>
        private void hlkSettings_OnActionTriggered(object sender, EventArgs e)
        {
            MLHyperLink mlHyperLink = sender as MLHyperLink;
            ContextMenu settingsMenu = mlHyperLink.ContextMenu;
            settingsMenu.PlacementTarget = mlHyperLink;
            settingsMenu.IsOpen = true;
        }

        private void hlkChannelSelection_OnActionTriggered(object sender, EventArgs e)
        {
            OnChannelSelectionChanged?.Invoke(sender, e);
        }

        #endregion ...

        /// <summary>
        /// Reads through Dispatcher.Invoke so callers on other threads can query it. Invoke is
        /// synchronous, so the initial true is always overwritten. The setter has no such
        /// marshalling, so it must run on the UI thread.
        /// </summary>
        public bool IsSciGraphRendering
        {
            get
            {
                bool value = true;
                this.Dispatcher.Invoke(() =>
                {
                    value = (bool)GetValue(ConfigSettings.IsSciGraphRenderingProperty);
                });
                
                return value;
            }
            set
            {
                SetValue(ConfigSettings.IsSciGraphRenderingProperty, value);
            }
        }

        public string RunStatus
        {
            get
            {
                return (string)GetValue(RunStatusProperty);
            }
            set
            {
                SetValue(RunStatusProperty, value);
            }
        }

        /// <summary>
        /// BindsTwoWayByDefault makes bindings to this property two-way unless they state
        /// otherwise.
        /// </summary>
        private static readonly DependencyProperty IsSciGraphRenderingProperty = DependencyProperty.Register("IsSciGraphRendering", typeof(bool), typeof(ConfigSettings), new FrameworkPropertyMetadata(false, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault));

        /// <summary>
        /// RunStatus starts as "Run".
        /// </summary>
        private static readonly DependencyProperty RunStatusProperty = DependencyProperty.Register("RunStatus", typeof(string), typeof(ConfigSettings), new PropertyMetadata() { DefaultValue = "Run" });

        /// <summary>
        /// The handlers return a Task, but OnRun and OnPause are invoked without awaiting.
        /// InvokeRunButton therefore returns before the subscribers finish.
        /// </summary>
        public delegate Task GraphEventHandler();
        public event GraphEventHandler OnRun;
        public event GraphEventHandler OnPause;

        /// <summary>
        /// The list of capture modes shown in the run button's drop-down.
        /// </summary>
        public List<CaptureModeModel> DropDownItems
        {
            get
            {
                return (List<CaptureModeModel>)GetValue(DropDownItemsProperty);
            }
            set
            {
                SetValue(ConfigSettings.DropDownItemsProperty, value);
            }
        }

        /// <summary>
        /// Entry names come from CaptureModes.ToString(), which lets DropDownMenuItem_Click parse a
        /// header straight back into the enum. The default list is shared by instances that never
        /// set their own.
        /// </summary>
        private static readonly DependencyProperty DropDownItemsProperty = DependencyProperty.Register("DropDownItems", typeof(List<CaptureModeModel>), typeof(ConfigSettings), new PropertyMetadata(
            new List<CaptureModeModel>()
            {
                new CaptureModeModel
                {
                    Name = CaptureModes.Single.ToString(),
                    IsChecked = true,
                    Flag = new BitmapImage(new Uri("/Images/Dark/PlayIconGray.png", UriKind.RelativeOrAbsolute))
                },
                new CaptureModeModel
                {
                    Name = CaptureModes.Continuous.ToString(),
                    IsChecked = false,
                    Flag = new BitmapImage(new Uri("/Images/Dark/PlayIconGray.png", UriKind.RelativeOrAbsolute))
            } }));

        /// <summary>
        /// The header comes from Name, so it parses back to a CaptureModes value. Setting
        /// CaptureMode relabels the run button through the binding made in the constructor; the
        /// settings file keeps it for the next start.
        /// </summary>
        private void DropDownMenuItem_Click(object sender, RoutedEventArgs e)
        {
            DropDownMenuItem clickedItem = sender as DropDownMenuItem;

            userSettingsData.CaptureMode = (CaptureModes)Enum.Parse(typeof(CaptureModes), clickedItem.Header.ToString());
            App.Context.SaveUserSettings();
        }

        /// <summary>
        /// NextRunMode alternates between Play and Pause in continuous mode, so successive clicks
        /// start and then pause acquisition.
        /// </summary>
        private void btnRun_Click(object sender, RoutedEventArgs e)
        {
            InvokeRunButton(userSettingsData.NextRunMode);
        }

        /// <summary>
        /// Method to be called when the app starts up, to force the use of the Run button
        /// (otherwise, the other apps would not be displayed if this tool is used
        /// with a data set from another app)
        /// </summary>
        public void InvokeRunButton(RunModeEnum runMode)
        {
            // Continuous mode toggles on runMode. Single mode ignores runMode and starts one run.
            if (userSettingsData.CaptureMode == CaptureModes.Continuous)
            {
                if (runMode == RunModeEnum.Play)
                {
                    // Change button state
                    App.Context.Controls.PlayPauseImage = "/Images/Dark/PauseIconGray.png";

                    // Storing Pause as the next mode makes the next click pause. It also stops
                    // btnRun_DropDownOpening from letting the capture mode change while running.
                    userSettingsData.NextRunMode = RunModeEnum.Pause;
                    userSettingsData.LastRunMode = runMode;

                    // Notify the controller that we want to run
                    IsSciGraphRendering = true;
                    // IsSciGraphRendering is set before OnRun fires, so subscribers see rendering
                    // as active.
                    OnRun?.Invoke();
                }
                else
                {
                    // Change button state
                    App.Context.Controls.PlayPauseImage = "/Images/Dark/PlayIconGray.png";

                    // Stores Play as the next mode, so the next click starts acquisition again.
                    userSettingsData.NextRunMode = RunModeEnum.Play;
                    userSettingsData.LastRunMode = runMode;

                    IsSciGraphRendering = false;
                    // Notify the controller that we want to pause
                    OnPause?.Invoke();
                }
            }
            else
            {
                // Single capture disables the button and leaves NextRunMode and LastRunMode
                // untouched. MainController re-enables it once the capture has ended.
                App.Context.Controls.IsCaptureButtonEnabled = false;
                // Notify the controller that we want to run
                OnRun?.Invoke();
            }
        }

        /// <summary>
        /// Raises the same OnChannelSelectionChanged event as the channel hyperlink.
        /// </summary>
        private void ChSel_PreviewMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            OnChannelSelectionChanged?.Invoke(sender, e);
        }

        #region IMLVisual Members

        /// <summary>
        /// Rebuilds the image paths with the current theme's ImagePrefix. The two branches differ
        /// only in the hover image: ON when the toggle is checked and OFF otherwise, matching
        /// Ptb_OnToggleButtonChanged.
        /// </summary>
        public void ChangeVisual(ML.MLThemes.Themes visualStyle)
        {
            hlkSettings.ImagePath = App.Context.Controls.ImagePrefix + "MenuBarIcon.png";
            if (Ptb.ToggleButtonIsChecked)
            {
                Ptb.ToggleEnabledImage = App.Context.Controls.ImagePrefix + "ON_PTB.png";
                Ptb.ToggleDisabledImage = App.Context.Controls.ImagePrefix + "OFF_PTB.png";
                Ptb.ToggleHoverImage = App.Context.Controls.ImagePrefix + "ON_PTB.png";
            }
            else
            {
                Ptb.ToggleEnabledImage = App.Context.Controls.ImagePrefix + "ON_PTB.png";
                Ptb.ToggleDisabledImage = App.Context.Controls.ImagePrefix + "OFF_PTB.png";
                Ptb.ToggleHoverImage = App.Context.Controls.ImagePrefix + "OFF_PTB.png";
            }

            return;
        }

        private int CalValue()
        {
            return -1;
        }
        #endregion

        public void ChangeVisual(DependencyObject obj, string resourcePath)
        {
           
        }

        /// <summary>
        /// Cancels opening the drop-down while NextRunMode is Pause, that is, while continuous
        /// capture is running. The capture mode can only change once acquisition is paused.
        /// </summary>
        private void btnRun_DropDownOpening(object sender, System.ComponentModel.CancelEventArgs e)
        {
            if (userSettingsData.NextRunMode == RunModeEnum.Pause)
            {
                e.Cancel = true;
            }
        }

        /// <summary>
        /// Writes PTBEnabled to ConfigurationData immediately, without waiting for Apply. It also
        /// updates the hover image to match the new state.
        /// </summary>
        private void Ptb_OnToggleButtonChanged(object sender, bool isChecked)
        {
            if (isChecked)
            {
                Ptb.ToggleHoverImage = App.Context.Controls.ImagePrefix + "ON_PTB.png";
                App.Context.DSODevice.ConfigurationData.PTBEnabled = true;
            }
            else
            {
                Ptb.ToggleHoverImage = App.Context.Controls.ImagePrefix + "OFF_PTB.png";
                App.Context.DSODevice.ConfigurationData.PTBEnabled = false;
            }
        }

        /// <summary>
        /// Public delegate field, raised by nmGaussianWeight_OnValueChanged with the new weight.
        /// </summary>
        public Action<double> GaussianFilterVaueChanged;

        /// <summary>
        /// Handles a new input-frequency entry. "User-Defined" unlocks and empties both boxes for
        /// typing. A listed entry locks them, converts the label to a frequency at the current line
        /// rate, and sets the divider to lineRate*1000/frequency. For example, line rate 25 and
        /// frequency 156.25 give a divider of 25000/156.25 = 160.
        /// </summary>
        private void cmbInputFreq_OnSelectionChange(object sender, SelectionChangedEventArgs e)
        {
            App.Context.Controls.ApplyCancelVisible = Visibility.Visible;

            if (e.AddedItems.Count > 0)
            {
                if (e.AddedItems[0].ToString() == "User-Defined")
                {
                    App.Context.Controls.IsUserDefinedInputFreqReadOnly = false;
                    tbUserDefinedInputFreq.TextBoxContent = string.Empty;
                    tbUserDefinedInputFreqDiv.TextBoxContent = string.Empty;
                }
                else
                {
                    // Only labels found in AvailableInputFrequencies are converted. Any other text
                    // leaves both boxes unchanged.
                    if (App.Context.AvailableInputFrequencies.Contains(e.AddedItems[0].ToString()))
                    {
                        // Fills a blank line-rate box from the applied configuration before using
                        // it.
                        if(string.IsNullOrWhiteSpace(cmbLineRate.ComboboxText))
                        {
                            cmbLineRate.ComboboxText = App.Context.DSODevice.ConfigurationData.LineRate.ToString() ?? "";
                        }
                        if (cmbLineRate.ComboboxText.Equals(string.Empty))
                        {
                            MLMsgBox.Show("Please Provide a Line Rate");
                            return;
                        }

                        App.Context.Controls.IsUserDefinedInputFreqReadOnly = true;
                        // Parses the line-rate text with double.Parse, which throws if the text is
                        // not numeric.
                        tbUserDefinedInputFreq.TextBoxContent = Common.GetInputFreqFromString(e.AddedItems[0].ToString(), double.Parse(cmbLineRate.ComboboxText)).ToString();
                        tbUserDefinedInputFreqDiv.TextBoxContent = ((double.Parse(cmbLineRate.ComboboxText) * 1000.0) / double.Parse(tbUserDefinedInputFreq.TextBoxContent)).ToString();
                    }
                }
            }            
        }

        /// <summary>
        /// Reverts the header and horizontal-panel inputs to the values in ConfigurationData
        /// without calling Configure. Line rate, ADC rate and signal rate are rebound OneTime, so
        /// they take the current values and do not follow later changes. Finally it hides
        /// Apply/Cancel.
        /// </summary>
        private void btnCancelDeviceChanges_OnClick(object sender, RoutedEventArgs e)
        {
            cmbLineRate.SetBinding(MLComboBox.SelectedItemProperty, new Binding("LineRate") { Source = App.Context.DSODevice.ConfigurationData, Mode = BindingMode.OneTime });

            txtbxADCRate.SetBinding(MLTextBox.TextBoxContentProperty, new Binding("AdcRate") { Source = App.Context.DSODevice.ConfigurationData, Mode = BindingMode.OneTime });
            txtbxSignalRate.SetBinding(MLTextBox.TextBoxContentProperty, new Binding("SignalRate") { Source = App.Context.DSODevice.ConfigurationData, Mode = BindingMode.OneTime });

            cmbPattern.SetBinding(MLComboBox.ComboboxTextProperty, new Binding("PatternLength") { Source = App.Context.DSODevice.ConfigurationData });
            // SSPRQ is applied as PatternLength 65535; the flag turns the text back into "SSPRQ".
            if (App.Context.DSODevice.ConfigurationData.IsSSPRQ)
            {
                cmbPattern.ComboboxText = "SSPRQ";
            }

            cmbInputFreq.SetBinding(MLComboBox.SelectedItemProperty, new Binding("InputFrequency") { Source = App.Context.DSODevice.ConfigurationData, Mode = BindingMode.OneWay, Converter = App.Context.InputFreqConverter });
            // After the list's own handler, so the boxes end with the applied frequency and divider.
            tbUserDefinedInputFreq.SetBinding(MLTextBox.TextBoxContentProperty, new Binding("InputFrequency") { Source = App.Context.DSODevice.ConfigurationData, Mode = BindingMode.OneWay, Converter = App.Context.InputFreqTextBoxConverter });
            tbUserDefinedInputFreqDiv.SetBinding(MLTextBox.TextBoxContentProperty, new Binding("InputFrequencyDiv") { Source = App.Context.DSODevice.ConfigurationData, Mode = BindingMode.OneWay });

            hlkMode.SetBinding(MLHyperLink.ImagePathProperty, new Binding("SignalCoding") { Source = App.Context.DSODevice.ConfigurationData, Converter = App.Context.SignalCodingConverter, UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged });

            mainController.HorizontalSettingsPanelObj.ntbAccumulatedWaveform.Value = App.Context.DSODevice.ConfigurationData.phaseShifterSlices;
            mainController.HorizontalSettingsPanelObj.ntbNbOfHWAverages.Value = App.Context.DSODevice.ConfigurationData.HardwareAverages;
            // Samples per symbol comes from PhaseShifterSteps when the phase shifter is used, and
            // from samplesPerBit otherwise. Apply records the same choice in history.
            mainController.HorizontalSettingsPanelObj.ntbSamplesPerSymbol.Value = App.Context.DSODevice.ConfigurationData.UsePhaseShifter ? App.Context.DSODevice.ConfigurationData.PhaseShifterSteps : App.Context.DSODevice.ConfigurationData.samplesPerBit;
            mainController.HorizontalSettingsPanelObj.ntbNumberOfSamples.Value = App.Context.DSODevice.ConfigurationData.CaptureDataLength;

            mainController.HorizontalSettingsPanelObj.chkbxPTB.IsChecked = App.Context.DSODevice.ConfigurationData.PTBEnabled;
            mainController.HorizontalSettingsPanelObj.tbPTBFrequency.TextBoxContent = App.Context.DSODevice.ConfigurationData.PTBFrequency.ToString();

            chkbxPNQDoubled.IsChecked = App.Context.DSODevice.ConfigurationData.IsPNQDoubled;

            App.Context.Controls.ApplyCancelVisible = Visibility.Hidden;
        }

        /// <summary>
        /// Shows a configuration loaded into ConfigurationData as Cancel does, and keeps
        /// Apply/Cancel shown, so Apply sends it to the device.
        /// </summary>
        public void ShowConfiguration()
        {
            btnCancelDeviceChanges_OnClick(this, null);
            App.Context.Controls.ApplyCancelVisible = Visibility.Visible;
        }

        /// <summary>
        /// Checks the required fields in order: input frequency, line rate, pattern, divider, and
        /// PTB frequency only when PTB is checked. Then it copies every edited value into
        /// ConfigurationData, configures the device off the UI thread and records the values in
        /// history. The loading panel is hidden and the buttons re-enabled in every outcome.
        /// </summary>
        private async void btnApplyDeviceChanges_OnClick(object sender, RoutedEventArgs e)
        {
            if(string.IsNullOrEmpty(tbUserDefinedInputFreq.TextBoxContent))
            {
                MLMsgBox.Show("Please provide a value for the input frequency");
                return;
            }

            if(string.IsNullOrEmpty(cmbLineRate.ComboboxText))
            {
                MLMsgBox.Show("Please provide a value for the line rate");
                return;
            }

            if(string.IsNullOrEmpty(cmbPattern.ComboboxText))
            {
                MLMsgBox.Show("Please provide a value for the pattern");
                return;
            }

            if(string.IsNullOrEmpty(tbUserDefinedInputFreqDiv.TextBoxContent))
            {
                MLMsgBox.Show("Please provide a value for the input frequency's divider");
                return;
            }

            if(string.IsNullOrEmpty(mainController.HorizontalSettingsPanelObj.tbPTBFrequency.TextBoxContent) && mainController.HorizontalSettingsPanelObj.chkbxPTB.IsChecked == true)
            {
                MLMsgBox.Show("Please provide a value for the PTB frequency");
                return;
            }

            try
            {
                
                // Disables Apply/Cancel so a second Apply cannot start while Configure runs. The
                // finally block re-enables them.
                App.Context.Controls.ApplyCancelEnabled = false;
                this.Dispatcher.Invoke(() =>
                {
                    LoadingPanel.LoadingText = "";
                    LoadingPanelProperties loadingPanelProperties = new LoadingPanelProperties();
                    loadingPanelProperties.BitmapWidth = 130;
                    loadingPanelProperties.BitmapHeight = 100;
                    loadingPanelProperties.BackgroundOpacity = 0.1;
                    loadingPanelProperties.BackgroundBrush = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#FF393735"));
                    loadingPanelProperties.TextBrush = App.Context.UserSettings.Theme == ML.MLThemes.Themes.Dark ? Brushes.Black : Brushes.White; ;
                    loadingPanelProperties.TextSize = 20.0;
                    LoadingPanel.ShowLoadingPanel((Application.Current.MainWindow as MainWindow).MainContext, loadingPanelProperties);
                },DispatcherPriority.Background);

                // Each Parse throws on bad text, and the general catch handles it. Values assigned
                // before the failing line stay in ConfigurationData.
                App.Context.DSODevice.ConfigurationData.LineRate = double.Parse(cmbLineRate.ComboboxText);
                App.Context.DSODevice.ConfigurationData.AdcRate = double.Parse(txtbxADCRate.TextBoxContent);
                App.Context.DSODevice.ConfigurationData.SignalRate = double.Parse(txtbxSignalRate.TextBoxContent);
                // SSPRQ is stored as IsSSPRQ true with PatternLength 65535. Any other text must
                // parse as an int.
                App.Context.DSODevice.ConfigurationData.IsSSPRQ = cmbPattern.ComboboxText != "SSPRQ" ? false : true;
                App.Context.DSODevice.ConfigurationData.PatternLength = cmbPattern.ComboboxText != "SSPRQ" ? int.Parse(cmbPattern.ComboboxText) : 65535;
                App.Context.DSODevice.ConfigurationData.InputFrequency = double.Parse(tbUserDefinedInputFreq.TextBoxContent);
                App.Context.DSODevice.ConfigurationData.InputFrequencyDiv = double.Parse(tbUserDefinedInputFreqDiv.TextBoxContent);
                App.Context.DSODevice.ConfigurationData.PhaseShifterSteps = (int)mainController.HorizontalSettingsPanelObj.ntbSamplesPerSymbol.Value;
                // samplesPerBit is always made equal to PhaseShifterSteps. Both come from the
                // samples-per-symbol box.
                App.Context.DSODevice.ConfigurationData.samplesPerBit = App.Context.DSODevice.ConfigurationData.PhaseShifterSteps;
                App.Context.DSODevice.ConfigurationData.CaptureDataLength = (int)mainController.HorizontalSettingsPanelObj.ntbNumberOfSamples.Value;
                App.Context.DSODevice.ConfigurationData.phaseShifterSlices = (int)mainController.HorizontalSettingsPanelObj.ntbAccumulatedWaveform.Value;
                App.Context.DSODevice.ConfigurationData.HardwareAverages = (int)mainController.HorizontalSettingsPanelObj.ntbNbOfHWAverages.Value;
                App.Context.DSODevice.ConfigurationData.PTBEnabled = (bool)mainController.HorizontalSettingsPanelObj.chkbxPTB.IsChecked;
                // A blank PTB frequency keeps the previous value. The validation above allows a
                // blank only while PTB is unchecked.
                App.Context.DSODevice.ConfigurationData.PTBFrequency = string.IsNullOrEmpty(mainController.HorizontalSettingsPanelObj.tbPTBFrequency.TextBoxContent) ? App.Context.DSODevice.ConfigurationData.PTBFrequency : double.Parse(mainController.HorizontalSettingsPanelObj.tbPTBFrequency.TextBoxContent);
                App.Context.DSODevice.ConfigurationData.IsPNQDoubled = (bool)chkbxPNQDoubled.IsChecked;


                // With the phase shifter, SamplingFrequency follows the new input frequency.
                // Divider validation is switched to match the mode.
                if (App.Context.DSODevice.ConfigurationData.UsePhaseShifter)
                {
                    App.Context.DSODevice.ConfigurationData.SamplingFrequency = App.Context.DSODevice.ConfigurationData.InputFrequency;
                    App.Context.Controls.InputFrequencyDividerType = MLTextBox.Validation.NTAPS;
                }
                else
                {
                    App.Context.Controls.InputFrequencyDividerType = MLTextBox.Validation.NONNEGATIVE;
                }

                // Configure runs on the thread pool while the loading panel is shown. The await
                // resumes on the UI thread, so the control updates below are safe to make there.
                await Task.Run(() => App.Context.DSODevice.Configure());
                App.Context.Controls.UpdateStatusbarAOPValue = false;
                App.Context.Controls.AOPLevel = true;

                // The applied values are written into the first DeviceHistory entry and saved. The
                // next connect reads back the entry that matches the device IP.
                App.Context.DeviceHistory[0].LineRate = App.Context.DSODevice.ConfigurationData.LineRate;
                App.Context.DeviceHistory[0].Pattern = App.Context.DSODevice.ConfigurationData.PatternLength;
                App.Context.DeviceHistory[0].IsSSPRQ = App.Context.DSODevice.ConfigurationData.IsSSPRQ;
                App.Context.DeviceHistory[0].InputFrequency = App.Context.DSODevice.ConfigurationData.InputFrequency;
                App.Context.DeviceHistory[0].SignalCoding = App.Context.DSODevice.ConfigurationData.SignalCoding;
                App.Context.DeviceHistory[0].NumberOfWaveforms = App.Context.DSODevice.ConfigurationData.phaseShifterSlices;
                App.Context.DeviceHistory[0].SamplesPerSymbol = App.Context.DSODevice.ConfigurationData.UsePhaseShifter ? App.Context.DSODevice.ConfigurationData.PhaseShifterSteps : App.Context.DSODevice.ConfigurationData.samplesPerBit;
                App.Context.DeviceHistory[0].HardwareAverages = App.Context.DSODevice.ConfigurationData.HardwareAverages;

                App.Context.DeviceHistory[0].PTBEnabled =  App.Context.DSODevice.ConfigurationData.PTBEnabled;
                App.Context.DeviceHistory[0].PTBFrequency = App.Context.DSODevice.ConfigurationData.PTBFrequency;

                App.Context.SaveDeviceHistory();

                App.Context.IsLatestSignalDirty = true; // This is for the auto opt

                // Cancel becomes available only once an Apply has succeeded.
                App.Context.Controls.IsCancelButtonEnabled = true;
                App.Context.Controls.ApplyCancelVisible = Visibility.Hidden;

                mainController.PropertyGridObj.UpdateCustomEditorCollectionSource();

                // We again need to reselect the selectedobject to rereference the person who will catch the propery changed event.
                object prevselectedObject = mainController.PropertyGridObj.PropertyInfoGrid.SelectedObject;
                mainController.PropertyGridObj.PropertyInfoGrid.SelectedObject = null;

                mainController.PropertyGridObj.PropertyInfoGrid.SelectedObject = prevselectedObject;
                
            }
            catch(FileNotLoadedException ex)
            {
                // A FileNotLoadedException is fatal: the application shuts down once the message
                // box returns OK.
                if (MLMsgBox.Show("Fatal Error", ex.Message + ". Quiting...") == MessageBoxResult.OK)
                {
                    Application.Current.Shutdown();
                }
            }
            catch (Exception ex)
            {
                // For any other error the message is shown and Apply/Cancel becomes visible again,
                // so the user can correct the input and retry.
                MLMsgBox.Show("Error",ex.Message);
                App.Context.Controls.ApplyCancelVisible = Visibility.Visible;
            }
            finally
            {
                // Runs after success or either failure, hiding the loading panel on the main
                // window's context.
                this.Dispatcher.Invoke(() =>
                {
                    LoadingPanel.HideLoadingPanel((Application.Current.MainWindow as MainWindow).MainContext);
                    
                });

                App.Context.Controls.ApplyCancelEnabled = true;
            }      
        }

        private void ConfigSettingsMenuItem_DarkThemeSelected(object sender, RoutedEventArgs e)
        {
            // Switches to Dark only when the theme is currently Light, so choosing Dark again
            // raises no event.
            if (App.Context.UserSettings.Theme == ML.MLThemes.Themes.Light)
            {
                App.Context.UserSettings.Theme = ML.MLThemes.Themes.Dark;
                OnThemeChanged?.Invoke(ML.MLThemes.Themes.Dark);
            }
        }

        private void ConfigSettingsMenuItem_LightThemeSelected(object sender, RoutedEventArgs e)
        {
            // Switches to Light only when the theme is currently Dark, so choosing Light again
            // raises no event.
            if (App.Context.UserSettings.Theme == ML.MLThemes.Themes.Dark)
            {
                App.Context.UserSettings.Theme = ML.MLThemes.Themes.Light;
                OnThemeChanged?.Invoke(ML.MLThemes.Themes.Light);
            }
        }

        /// <summary>
        /// Shows Apply/Cancel, then keeps the input frequency consistent with the new line rate. A
        /// listed frequency label is converted again at the new rate. For User-Defined, the divider
        /// is kept and the frequency is recomputed as rate*1000/divider; for example, rate 50 with
        /// divider 160 gives 312.5.
        /// </summary>
        private void cmbLineRate_OnSelectionChange(object sender, SelectionChangedEventArgs e)
        {

            App.Context.Controls.ApplyCancelVisible = Visibility.Visible;

            // Don't follow with the event if we are in the middle of loading the device
            // Text typed into the box that is no number yet (e.g. "5a") is left for the user to
            // finish.
            if (App.Context.DSODevice == null || string.IsNullOrEmpty(cmbInputFreq.ComboboxText) || e.AddedItems.Count <= 0 || !double.TryParse(e.AddedItems[0].ToString(), out double lineRate)) return;

            // Writes the text and selected item back, so a rate typed and passed in by
            // cmbLineRate_KeyUp becomes the combo box's selection.
            cmbLineRate.ComboboxText = e.AddedItems[0].ToString();
            cmbLineRate.SelectedItem = e.AddedItems[0];
            
            if(cmbInputFreq.ComboboxText != "User-Defined")
            {
                tbUserDefinedInputFreq.TextBoxContent = Common.GetInputFreqFromString(cmbInputFreq.ComboboxText, lineRate).ToString();
            }
            else
            {
                // With User-Defined and no divider, the frequency is left as it is.
                if (tbUserDefinedInputFreqDiv.TextBoxContent == string.Empty) return;

                tbUserDefinedInputFreq.TextBoxContent = ((lineRate * 1000.0) / double.Parse(tbUserDefinedInputFreqDiv.TextBoxContent)).ToString();
            }            
        }

        /// <summary>
        /// Wraps the current text in a synthetic selection change, so every key release runs
        /// through the same recalculation as a list pick. Blank or non-numeric text is stopped by
        /// the early return in the handler.
        /// </summary>
        private void cmbLineRate_KeyUp(object sender, KeyEventArgs e)
        {
            cmbLineRate_OnSelectionChange(sender, new SelectionChangedEventArgs(ComboBox.SelectionChangedEvent, new object[] { }, new object[] { cmbLineRate.ComboboxText }));
        }

        /// <summary>
        /// Passes the new Gaussian weight on to GaussianFilterVaueChanged.
        /// </summary>
        private void nmGaussianWeight_OnValueChanged(object sender, double value)
        {
            GaussianFilterVaueChanged?.Invoke(value);
        }

        private void txtbxADCRate_OnTextChange(object sender, TextChangedEventArgs e)
        {
            App.Context.Controls.ApplyCancelVisible = Visibility.Visible;
        }

        private void txtbxSignalRate_OnTextChange(object sender, TextChangedEventArgs e)
        {
            App.Context.Controls.ApplyCancelVisible = Visibility.Visible;
        }

        /// <summary>
        /// On leaving the frequency box, the divider's Enter handler is run first. It recomputes
        /// the frequency from the divider that OnTextChange just derived. With the phase shifter
        /// the divider is rounded, so the frequency snaps: rate 25 and a typed 150 give a divider
        /// of 167 and a frequency of 25000/167, about 149.70. The list then shows the matching
        /// label or "User-Defined".
        /// </summary>
        private void tbUserDefinedInputFreq_LostFocus(object sender, RoutedEventArgs e)
        {
            if(tbUserDefinedInputFreq.TextBoxContent != string.Empty)
            {
                MLTextBox tbfreq = sender as MLTextBox;
                // Fire up the div here, to make sure that the div and the freq boxes are sync (for the request in jira to sync them before fireing)
                tbUserDefinedInputFreqDiv_KeyDown(tbUserDefinedInputFreqDiv, new KeyEventArgs(InputManager.Current.PrimaryKeyboardDevice, InputManager.Current.PrimaryKeyboardDevice.ActiveSource, 0, Key.Return));

                string itemToSelect = string.Empty;
                if (!cmbLineRate.ComboboxText.Equals(string.Empty))
                {
                    itemToSelect = Common.ConvertInputFreqToString(double.Parse(tbfreq.TextBoxContent.ToString()), double.Parse(cmbLineRate.ComboboxText));
                }

                // The list items must be a List<string>. A frequency without a matching label is
                // shown as "User-Defined".
                cmbInputFreq.ComboboxText = (cmbInputFreq.ItemsSource as List<string>).Contains(itemToSelect) == true ? itemToSelect : "User-Defined"; ;
            }            
        }

        /// <summary>
        /// Recomputes the divider on every change once both line rate and frequency are filled.
        /// With the phase shifter it is rounded to the nearest integer by adding 0.5 and
        /// truncating: rate 25 and frequency 156 give 160.256, then 160.756, then 160. Without the
        /// phase shifter the exact quotient is kept.
        /// </summary>
        private void tbUserDefinedInputFreq_OnTextChange(object sender, TextChangedEventArgs e)
        {
            App.Context.Controls.ApplyCancelVisible = Visibility.Visible;

            if (!String.IsNullOrEmpty(cmbLineRate.ComboboxText) && !String.IsNullOrEmpty(tbUserDefinedInputFreq.TextBoxContent))
            {
                // This flag checks if to take a rounded value for the div, to avoid negative sign
                Double divider;
                if (App.Context.DSODevice.ConfigurationData.UsePhaseShifter)
                {
                    divider = (int)((Double.Parse(cmbLineRate.ComboboxText) * 1000.0) / Double.Parse(tbUserDefinedInputFreq.TextBoxContent) + 0.5);
                }
                else
                {
                    divider = (Double.Parse(cmbLineRate.ComboboxText) * 1000.0) / Double.Parse(tbUserDefinedInputFreq.TextBoxContent);
                }

                tbUserDefinedInputFreqDiv.TextBoxContent = divider.ToString();
            }
        }

        private void tbUserDefinedInputFreq_KeyDown(object sender, KeyEventArgs e)
        {
            /* This key press is kept instead of handling the text change itself, so we don't recalculate the div and freq
             * everytime the text changes as the user types. With the KeyPress, we can at least know when he finishes 
             * from typeing.
             * */
            if (e.Key == Key.Enter && tbUserDefinedInputFreq.TextBoxContent != string.Empty)
            {
                // Runs on Enter only. It performs the same divider sync and label selection as
                // tbUserDefinedInputFreq_LostFocus.
                MLTextBox tbfreq = sender as MLTextBox;

                // Fire up the div here, to make sure that the div and the freq boxes are sync (for the request in jira to sync them before fireing)
                tbUserDefinedInputFreqDiv_KeyDown(tbUserDefinedInputFreqDiv, new KeyEventArgs(InputManager.Current.PrimaryKeyboardDevice, InputManager.Current.PrimaryKeyboardDevice.ActiveSource, 0, Key.Return));

                string itemToSelect = string.Empty;
                if (!cmbLineRate.ComboboxText.Equals(string.Empty))
                {
                    itemToSelect = Common.ConvertInputFreqToString(double.Parse(tbfreq.TextBoxContent.ToString()), double.Parse(cmbLineRate.ComboboxText));
                }

                cmbInputFreq.ComboboxText = (cmbInputFreq.ItemsSource as List<string>).Contains(itemToSelect) == true ? itemToSelect : "User-Defined";
            }
        }

        /// <summary>
        /// Only shows Apply/Cancel. The frequency is recomputed on Enter or on losing focus, not
        /// while typing.
        /// </summary>
        private void tbUserDefinedInputFreqDiv_OnTextChange(object sender, TextChangedEventArgs e)
        {
            App.Context.Controls.ApplyCancelVisible = Visibility.Visible;
        }

        /// <summary>
        /// Passes a null sender to the Enter handler, which never reads it. The label selection
        /// that follows repeats the one that handler has just made.
        /// </summary>
        private void tbUserDefinedInputFreqDiv_LostFocus(object sender, RoutedEventArgs e)
        {
            if (!String.IsNullOrEmpty(tbUserDefinedInputFreqDiv.TextBoxContent))
            {
                tbUserDefinedInputFreqDiv_KeyDown(null, new KeyEventArgs(InputManager.Current.PrimaryKeyboardDevice, InputManager.Current.PrimaryKeyboardDevice.ActiveSource, 0, Key.Return)); // Calling the post handler right away

                string itemToSelect = string.Empty; ;
                if (!cmbLineRate.ComboboxText.Equals(string.Empty))
                {
                    itemToSelect = Common.ConvertInputFreqToString(double.Parse(tbUserDefinedInputFreq.TextBoxContent.ToString()), double.Parse(cmbLineRate.ComboboxText));
                }

                cmbInputFreq.ComboboxText = (cmbInputFreq.ItemsSource as List<string>).Contains(itemToSelect) == true ? itemToSelect : "User-Defined";
            }
        }

        /// <summary>
        /// On Enter with a divider present, sets frequency = lineRate*1000/divider and then selects
        /// the matching label or "User-Defined". For example, rate 25 and divider 160 give 156.25.
        /// With no line rate the frequency is left unchanged.
        /// </summary>
        private void tbUserDefinedInputFreqDiv_KeyDown(object sender, KeyEventArgs e)
        {

            if (e.Key == Key.Enter)
            {
                if (!string.IsNullOrEmpty(tbUserDefinedInputFreqDiv.TextBoxContent))
                {

                    string itemToSelect = string.Empty;

                    if (!cmbLineRate.ComboboxText.Equals(string.Empty))
                    {
                        tbUserDefinedInputFreq.TextBoxContent = ((Double.Parse(cmbLineRate.ComboboxText) * 1000.0) / Double.Parse(tbUserDefinedInputFreqDiv.TextBoxContent)).ToString();

                        itemToSelect = Common.ConvertInputFreqToString(double.Parse(tbUserDefinedInputFreq.TextBoxContent.ToString()), double.Parse(cmbLineRate.ComboboxText));
                    }

                    cmbInputFreq.ComboboxText = (cmbInputFreq.ItemsSource as List<string>).Contains(itemToSelect) == true ? itemToSelect : "User-Defined";
                }
            }
        }

        /// <summary>
        /// Binds the check mark to SelectedOtoE and passes the item's own Tag ("Single" in the
        /// markup) to OtoEConverter.
        /// </summary>
        private void miSingleMode_Loaded(object sender, RoutedEventArgs e)
        {
            MenuItem menuItem = sender as MenuItem;

            menuItem.SetBinding(MenuItem.IsCheckedProperty, new Binding(nameof(App.Context.UserSettings.SelectedOtoE)) { Source = App.Context.UserSettings, Converter = new OtoEConverter(), ConverterParameter = menuItem.Tag });
        }

        /// <summary>
        /// Same binding as the Single item, with Tag "Multi" as the converter parameter.
        /// </summary>
        private void miMultiMode_Loaded(object sender, RoutedEventArgs e)
        {
            MenuItem menuItem = sender as MenuItem;

            menuItem.SetBinding(MenuItem.IsCheckedProperty, new Binding(nameof(App.Context.UserSettings.SelectedOtoE)) { Source = App.Context.UserSettings, Converter = new OtoEConverter(), ConverterParameter = menuItem.Tag });
        }

        /// <summary>
        /// Shows the CDR submenu according to HasDC. The binding is made when the menu loads, so
        /// DSODevice must exist by then.
        /// </summary>
        private void miCDR_Loaded(object sender, RoutedEventArgs e)
        {
            MenuItem miCDR = sender as MenuItem;

            miCDR.SetBinding(MenuItem.VisibilityProperty, new Binding(nameof(App.Context.DSODevice.ConfigurationData.HasDC)) { Source = App.Context.DSODevice.ConfigurationData, Converter = new VisibilityConverter() }); // If we dont have dc chip ... don't show
        }

        /// <summary>
        /// Two-way binding: toggling the item writes IsCDREnabled, which makes
        /// ConfigurationData_PropertyChanged swap the rate lists. The Checked and Unchecked
        /// handlers separately send the clock choice to the device.
        /// </summary>
        private void miEnableCDR_Loaded(object sender, RoutedEventArgs e)
        {
            MenuItem miEnableCDR = sender as MenuItem;

            miEnableCDR.SetBinding(MenuItem.IsCheckedProperty, new Binding("IsCDREnabled") { Source = App.Context.DSODevice.ConfigurationData, Mode = BindingMode.TwoWay });
        }

        /// <summary>
        /// Sends the reset straight to the device; it does not go through Apply.
        /// </summary>
        private void miDCChipReset_Click(object sender, RoutedEventArgs e)
        {
            App.Context.DSODevice.ConfigurationManager.ResetDcChip();
        }

        private void miEnableCDR_Checked(object sender, RoutedEventArgs e)
        {
            // Takes effect on the device immediately, independently of Apply.
            App.Context.DSODevice.ConfigurationManager.SetUseCDRClock(true);
        }

        private void miEnableCDR_Unchecked(object sender, RoutedEventArgs e)
        {
            App.Context.DSODevice.ConfigurationManager.SetUseCDRClock(false);
        }

        /// <summary>
        /// Handles a pattern typed by hand. Empty or non-integer text is ignored, so typing "SSPRQ"
        /// does nothing here. Unlike a list pick, it neither shows Apply/Cancel nor updates the
        /// sample count.
        /// </summary>
        private void cmbPattern_PreviewKeyUp(object sender, KeyEventArgs e)
        {
            if((sender as MLComboBox).ComboboxText == "") return;
            int nSelectedPatternLength;
            if (!int.TryParse((sender as MLComboBox).ComboboxText, out nSelectedPatternLength)) return;
            UpdatePNQDoubledCheckboxVisibility(nSelectedPatternLength);

            if (App.Context.DSODevice != null)
            {
                App.Context.UpdateHorizontalSettingsLimits(App.Context.DSODevice.ConfigurationData.UsePhaseShifter, nSelectedPatternLength, (int)MainController.GetManager().HorizontalSettingsPanelObj.ntbNbOfHWAverages.Value);
            }
         
            return;
        }

        /// <summary>
        /// Shows the PN-Q Doubled checkbox only for an even length whose half is one of the listed
        /// values. For example, 254 halves to 127 and shows it. 255 is odd and hides it. 256 halves
        /// to 128, which is not listed, and hides it.
        /// </summary>
        public void UpdatePNQDoubledCheckboxVisibility(int patternValue)
        {
            bool doesNeedChoice = false;
            if (patternValue % 2 == 0)
            {
                switch (patternValue / 2)
                {
                    case 127:
                    case 511:
                    case 2047:
                    case 8191:
                    case 32767:
                    case 65535:
                        {
                            doesNeedChoice = true;
                        }
                        break;
                    default:
                        {
                            doesNeedChoice = false;
                        }
                        break;
                }
            }

            App.Context.Controls.IsPNQDoubledCheckboxVisible = doesNeedChoice;
        }

        /// <summary>
        /// Hides Device Info while IsSimulating is true, using the inverted VisibilityConverter.
        /// The binding source is read at load, so DSODevice must exist by then.
        /// </summary>
        private void miDeviceInfo_Loaded(object sender, RoutedEventArgs e)
        {
            MenuItem item = sender as MenuItem;

            item.SetBinding(Grid.VisibilityProperty, new Binding(nameof(App.Context.DSODevice.ConfigurationData.IsSimulating)) {Source = App.Context.DSODevice.ConfigurationData, Converter = new VisibilityConverter() {Inverted = true } });
        }

        #endregion
    }
}
