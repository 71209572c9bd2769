using Fenlato.DSO.DotNet.SystemFramework;

namespace Fenlato.DSO.DotNet
{
    /// <summary>
    /// One DSO at an IP address given by the caller: creates the native device objects and the
    /// wrappers over them. The processing engine is created on first use.
    /// </summary>
    public class Device
    {
        private DataProcessing.Engine _processingEngine;

        public unsafe Device(string ipAddress)
        {
            IpAddress = ipAddress;
            ConfigurationManager = new Configuration.Manager(Module1.CreateConfigurationManager(), this);
            ConfigurationData = new DeviceConfiguration(Module1.CreateDeviceConfiguration(), this);
            DisplayConfig = new DisplayConfiguration(this);
            ConfigurationData.PropertyChanged += (sender, e) =>
            {
                if (e.PropertyName == nameof(DeviceConfiguration.ChannelCount))
                    _processingEngine?.ChannelCountChanged();
            };
        }

        public event connectionStatusChanged ConnectionStatusChanged;

        public string IpAddress { get; }
        public bool IsConnected { get; private set; }
        public Configuration.Manager ConfigurationManager { get; }
        public DeviceConfiguration ConfigurationData { get; }
        public DisplayConfiguration DisplayConfig { get; }

        public unsafe DataProcessing.Engine ProcessingEngine
        {
            get { return _processingEngine ?? (_processingEngine = new DataProcessing.Engine(Module1.CreateProcessingEngine(), this)); }
        }

        /// <summary>The device is simulated: connecting opens no connection.</summary>
        public void Connect()
        {
            SetConnected(true);
        }

        public void Disconnect()
        {
            SetConnected(false);
        }

        private void SetConnected(bool connected)
        {
            IsConnected = connected;
            ConnectionStatusChanged?.Invoke(connected);
        }

        /// <summary>
        /// Pushes ConfigurationData's settings to the device through the configuration manager, then
        /// writes them.
        /// </summary>
        public void Configure()
        {
            DeviceConfiguration config = ConfigurationData;
            Configuration.Manager manager = ConfigurationManager;
            int activeChannels = 0;
            for (int i = 0; i < config.ChannelCount; i++)
                if ((config.EnabledChannels & (1 << i)) != 0)
                    activeChannels++;
            manager.SetActiveChannels((byte)activeChannels);
            manager.SetLineRate(config.LineRate);
            manager.SetInputFrequency(config.InputFrequency);
            manager.SetSamplingFrequency(config.SamplingFrequency);
            manager.SetPatternLength(config.PatternLength);
            manager.SetCaptureDataLength(config.CaptureDataLength);
            manager.SetPhaseStepNumber((ushort)config.PhaseShifterSteps);
            manager.SetHardwareAverages((byte)config.HardwareAverages);
            manager.SetPTBEnabled(config.PTBEnabled);
            manager.WriteDeviceConfigurations();
        }
    }

    /// <summary>
    /// Which settings the device offers (bound by the program to show and enable its controls). The
    /// simulated device offers all; SIRC follows the device's clock-recovery (SRC) capability.
    /// </summary>
    public class DisplayConfiguration
    {
        private readonly Device _device;

        public DisplayConfiguration(Device device)
        {
            _device = device;
        }

        public FeatureSupportType ChannelSelector => FeatureSupportType.Enabled;
        public FeatureSupportType LineRate => FeatureSupportType.Enabled;
        public FeatureSupportType Pattern => FeatureSupportType.Enabled;
        public FeatureSupportType AdcRate => FeatureSupportType.Enabled;
        public FeatureSupportType SignalRate => FeatureSupportType.Enabled;
        public FeatureSupportType InputFrequency => FeatureSupportType.Enabled;
        public FeatureSupportType SIRC => _device.ConfigurationManager.GetHasSRC() ? FeatureSupportType.Enabled : FeatureSupportType.None;
    }
}
