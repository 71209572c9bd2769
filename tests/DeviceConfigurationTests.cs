/*
 * Tests of a Device's ConfigurationData. Property changes raise PropertyChanged once per real
 * change and reach the native configuration. Capability flags set through the ConfigurationManager
 * show up in the configuration and display settings, and per-channel gains are held by meaning and
 * by index. The last test connects a simulated device, changes settings and calls Configure. It
 * then checks that the manager still holds those settings after disconnecting, along with the
 * ConnectionStatusChanged sequence.
 */
using System.Collections.Generic;
using Fenlato.DSO.DotNet;
using Fenlato.DSO.DotNet.SystemFramework;
using Xunit;

namespace DSO.Tests
{
    public class DeviceConfigurationTests
    {
        [Fact]
        public void SettingChangeRaisesItsNameAndReachesTheNativeConfiguration()
        {
            var device = new Device("sim");
            var config = device.ConfigurationData;
            var names = new List<string>();
            config.PropertyChanged += (s, e) => names.Add(e.PropertyName);

            config.CaptureDataLength = 8192;
            // Assigning the same value again raises no second event.
            config.CaptureDataLength = 8192;
            config.IsCDREnabled = true;
            // A change inside MeasConfiguration is not raised by the outer configuration, so it
            // does not appear in names.
            config.MeasConfiguration.PercentUIForLevels = 40;

            Assert.Equal(new[] { "CaptureDataLength", "IsCDREnabled" }, names);
            // AcquisitionDataLength is expected to follow CaptureDataLength.
            Assert.Equal(8192, config.AcquisitionDataLength);
            Assert.Equal(40, device.ConfigurationData.MeasConfiguration.PercentUIForLevels);

            device.ConfigurationManager.SetHasPTB(false);
            device.ConfigurationManager.SetHasSRC(false);
            Assert.False(config.HasPTB);
            // With SRC turned off in the manager, the display configuration reports no SIRC
            // support.
            Assert.Equal(FeatureSupportType.None, device.DisplayConfig.SIRC);
        }

        [Fact]
        public void GainsAndCalibrationFactorsAreKeptPerChannelAndByMeaning()
        {
            var config = new Device("sim").ConfigurationData;
            // There is one GainControl2 item per channel.
            Assert.Equal(config.ChannelCount, config.GainControl2.Count);

            config.SetVrmsGain1(0, 1.5);
            config.SetVrmsGain2(1, 2.5);
            config.SetVrmsGain3(1, 3.5);
            config.SetCurrentVrmsGain(1, 0.5);
            config.SetACalibrationFactor(1, 9);
            config.SetBCalibrationFactor(1, 8);
            // Gain 1 at index 1 was never set and reads its default of 1.0; each gain kind keeps
            // its own value for the same channel.
            Assert.Equal(new[] { 1.5, 1.0, 2.5, 3.5, 0.5 }, new[] { config.GetVrmsGain1(0), config.GetVrmsGain1(1),
                config.GetVrmsGain2(1), config.GetVrmsGain3(1), config.GetCurrentVrmsGain(1) });
            // GainControl2 items mirror the values set through SetVrmsGain2.
            Assert.Equal(2.5, config.GainControl2[1].Value);

            string changed = null;
            config.GainControl3[2].PropertyChanged += (s, e) => changed = e.PropertyName;
            // Writing through the item raises the item's own PropertyChanged and is seen by
            // GetVrmsGain3.
            config.GainControl3[2].Value = 4.5;
            Assert.Equal("Value", changed);
            Assert.Equal(4.5, config.GetVrmsGain3(2));
        }

        [Fact]
        public void ConfigurePushesTheSettingsToTheManager()
        {
            var device = new Device("sim");
            var states = new List<bool>();
            device.ConnectionStatusChanged += states.Add;
            device.Connect();
            var config = device.ConfigurationData;
            config.LineRate = 53.125;
            config.PatternLength = 8191;
            config.CaptureDataLength = 16384;
            config.HardwareAverages = 8;
            config.PhaseShifterSteps = 128;
            // Bits 0 and 2 are set, so the manager is expected to report two active channels.
            config.EnabledChannels = 0b0101;
            config.PTBEnabled = false;

            device.Configure();
            device.Disconnect();

            var manager = device.ConfigurationManager;
            Assert.Equal(53.125, manager.GetLineRate());
            Assert.Equal(8191, manager.GetPatternLength());
            Assert.Equal(16384, manager.GetCaptureDataLength());
            Assert.Equal(8, manager.GetHarwareAverages());
            Assert.Equal(128, manager.GetPhaseStepNumber());
            Assert.Equal(2, manager.GetActiveChannels());
            Assert.False(manager.GetPTBEnabled());
            // Connect raised true and Disconnect raised false, once each.
            Assert.Equal(new[] { true, false }, states);
            Assert.False(device.IsConnected);
        }
    }
}
