/*
 * The program's context (App.Context), created at start before the main window: the user settings
 * and device history read from the user's application-data folder, the device at the settings' IP
 * address (simulated: no traffic), the bindable control state, the lists and converters the header
 * binds, and the property grid's editors and hidden properties. Connect and Disconnect go to the
 * device, which reports the new status through OnConnectionStatusChanged.
 */
using DSOGen3.Converters;
using DSOGen3.CustomEditors;
using Fenlato.DSO.DotNet;
using Fenlato.DSO.DotNet.SystemFramework;
using Syncfusion.Windows.PropertyGrid;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Windows.Media;

namespace DSOGen3
{
    public class ConnectionContext
    {
        /// <summary>
        /// %APPDATA%\DSOGen3: the settings file and the device history.
        /// </summary>
        public static readonly string DataFolder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "DSOGen3");
        public static readonly string UserSettingsPath = Path.Combine(DataFolder, "UserSettings.xml");
        public static readonly string DeviceHistoryPath = Path.Combine(DataFolder, "DeviceHistory.xml");

        /// <summary>
        /// The samples one capture of the device can hold.
        /// </summary>
        private const int MaxCaptureSamples = 1 << 22;

        /// <summary>
        /// One list for every property grid: PropertyGridInfo refills it when it is built.
        /// </summary>
        public static ObservableCollection<string> hidePropertyItems = new ObservableCollection<string>();

        public ConnectionContext()
        {
            UserSettings = Common.LoadXml<UserSettings>(UserSettingsPath);
            if (!File.Exists(UserSettingsPath)) SaveUserSettings();
            DeviceHistory = Common.LoadXml<List<DeviceHistoryEntry>>(DeviceHistoryPath);
            Controls = new ControlsProperties(this);
            DSODevice = new Device(UserSettings.DeviceIpAddress);
            DSODevice.ConnectionStatusChanged += connected => OnConnectionStatusChanged?.Invoke(connected);
            // Apply records into the first entry, and Apply can run before a connect.
            DeviceHistoryEntry.MoveToFront(DeviceHistory, DSODevice);
        }

        public event connectionStatusChanged OnConnectionStatusChanged;

        public UserSettings UserSettings { get; }
        public ControlsProperties Controls { get; }
        public Device DSODevice { get; }
        public List<DeviceHistoryEntry> DeviceHistory { get; }
        public bool IsLatestSignalDirty { get; set; }
        /// <summary>
        /// The eye mask last accepted in the mask dialog.
        /// </summary>
        public MaskConfig CurrentMask { get; set; }

        /// <summary>
        /// Line rates in Gbit/s, without and with the CDR.
        /// </summary>
        public List<double> AvailableRates { get; } = new List<double> { 10.3125, 25.0, 25.78125, 26.5625, 28.125, 53.125, 56.25 };
        public List<double> AvailableRatesCDR { get; } = new List<double> { 25.78125, 26.5625, 53.125 };
        /// <summary>
        /// Input-frequency labels (Common.ConvertInputFreqToString), without and with the CDR.
        /// </summary>
        public List<string> AvailableInputFrequencies { get; } = new List<string> { "Rate/4", "Rate/8", "Rate/16", "Rate/32", "Rate/64", "Rate/160", "User-Defined" };
        public List<string> AvailableInputFrequenciesCDR { get; } = new List<string> { "Rate/16", "Rate/32", "User-Defined" };
        public List<PATTERN> SupportedPatterns { get; } = Enum.GetValues(typeof(PATTERN)).Cast<PATTERN>().ToList();

        public ModeConverter SignalCodingConverter { get; } = new ModeConverter();
        public PatternContentConverter PatternModeConverter { get; } = new PatternContentConverter();
        public CaptureModeConverter CaptureModeConverter { get; } = new CaptureModeConverter();
        public DeviceFeaturesConverter DeviceFeaturesVisConverter { get; } = new DeviceFeaturesConverter { CheckType = typeof(System.Windows.Visibility) };
        public DeviceFeaturesConverter DeviceFeaturesEnableConverter { get; } = new DeviceFeaturesConverter { CheckType = typeof(bool) };
        public InputFreqConverter InputFreqConverter { get; } = new InputFreqConverter();
        public InputFreqTextBoxConverter InputFreqTextBoxConverter { get; } = new InputFreqTextBoxConverter();
        public VisibilityToHiddenConverter VisibilityToHiddenConverter { get; } = new VisibilityToHiddenConverter();

        public ObservableCollection<string> HidePropertyItems
        {
            get { return hidePropertyItems; }
        }

        public CustomEditorCollection CustomEditorCollection { get; private set; }

        /// <summary>
        /// Connects the device. ControlsProperties' two handlers are subscribed here (nothing else
        /// does), before the device reports the connection.
        /// </summary>
        public void Connect()
        {
            if (DSODevice.IsConnected) return;
            DSODevice.ConfigurationData.PropertyChanged += Controls.ConfigurationData_PropertyChanged;
            DSODevice.ProcessingEngine.PropertyChanged += Controls.ProcessingEngine_PropertyChanged;
            DSODevice.Connect();
        }

        public void Disconnect()
        {
            if (!DSODevice.IsConnected) return;
            DSODevice.ConfigurationData.PropertyChanged -= Controls.ConfigurationData_PropertyChanged;
            DSODevice.ProcessingEngine.PropertyChanged -= Controls.ProcessingEngine_PropertyChanged;
            DSODevice.Disconnect();
        }

        public void SaveDeviceHistory()
        {
            Common.SaveXml(DeviceHistoryPath, DeviceHistory);
        }

        /// <summary>
        /// Written at the first start and when the O/E mode or the capture mode changes, so the
        /// choice is there at the next start.
        /// </summary>
        public void SaveUserSettings()
        {
            Common.SaveXml(UserSettingsPath, UserSettings);
        }

        /// <summary>
        /// A new collection of the editors in CustomEditors, each for the properties it edits: by
        /// type (brush, CTLE type for the device's signal coding, decimal, signed integer) or by name
        /// (the CTLE gains, zeros and poles, the taps' count and values).
        /// </summary>
        public void InitializeCustomEditorsCollection()
        {
            CustomEditorCollection = new CustomEditorCollection
            {
                new CustomEditor { Editor = new ColorPickerPaletteEditor(), HasPropertyType = true, PropertyType = typeof(Brush) },
                new CustomEditor { Editor = new CtleTypeEditor(DSODevice.ConfigurationData.SignalCoding), HasPropertyType = true, PropertyType = typeof(CtleType) },
                new CustomEditor { Editor = new DoubleEditor(), HasPropertyType = true, PropertyType = typeof(double) },
                new CustomEditor { Editor = new SignedIntegerEditor(), HasPropertyType = true, PropertyType = typeof(int) },
                new CustomEditor { Editor = new SignedDoubleEditor(), Properties = { "CtleGain", "CtleGain2", "CtleZero1", "CtleZero2", "CtlePole1", "CtlePole2" } },
                new CustomEditor { Editor = new NumberOfTapsTextboxEditor(), Properties = { "NumberOfTaps" } },
                new CustomEditor { Editor = new MLCollectionEditor(), Properties = { "Taps" } },
            };
        }

        /// <summary>
        /// The AOP the status shows: the device's reading on the first optical channel.
        /// </summary>
        public void SetCorrectAOPLevel()
        {
            Controls.AOP = DSODevice.ConfigurationManager.GetAOP(Controls.FirstOpticalChannelIndex);
        }

        /// <summary>
        /// A capture holds the pattern's symbols times the samples per symbol for each hardware
        /// average, within MaxCaptureSamples: with the phase shifter, the samples per symbol (its
        /// steps, at most 4095) are limited by the pattern length and averages; the averages (at most
        /// 255, a byte on the device) by the pattern length.
        /// </summary>
        public void UpdateHorizontalSettingsLimits(bool usePhaseShifter, int patternLength, int hwAverages)
        {
            int pattern = Math.Max(1, patternLength);
            if (usePhaseShifter)
            {
                Controls.MaxSamplesPerSymbol = Math.Max(1, Math.Min(4095, MaxCaptureSamples / pattern / Math.Max(1, hwAverages)));
            }
            Controls.MaxHardwareAverages = Math.Max(1, Math.Min(255, MaxCaptureSamples / pattern));
        }
    }
}
