/*
 * Tests of Configuration.Manager, the getter and setter layer over a device's native
 * configuration. A manager taken from a simulated Device reads back each capability flag, setting
 * and calibration table that was set. Indexed values stay apart per index. A manager built over a
 * null native pointer ignores setters and returns zero from getters.
 */
using Fenlato.DSO.DotNet;
using Xunit;

namespace DSO.Tests
{
    public class ConfigurationManagerTests
    {
        private static Fenlato.DSO.DotNet.Configuration.Manager NewManager() => new Device("sim").ConfigurationManager;

        [Fact]
        public void CapabilitiesAndSettingsReadBackWhatWasSet()
        {
            var manager = NewManager();
            // The simulated device starts with CTS reported as present.
            Assert.True(manager.GetHasCTS());
            manager.SetHasCTS(false);
            manager.SetLineRate(53.125);
            manager.SetScopeStatus(3);
            manager.SetGain_Ctrl(2, 5);
            manager.SetPhaseStepIndex(1, 7);

            Assert.False(manager.GetHasCTS());
            Assert.True(manager.GetHasSRC());
            Assert.Equal(53.125, manager.GetLineRate());
            Assert.Equal(3, manager.GetScopeStatus());
            Assert.Equal(5, manager.GetGain_Ctrl(2));
            // Only index 2 was set, so the gain at index 0 stays 0.
            Assert.Equal(0, manager.GetGain_Ctrl(0));
            Assert.Equal(7, manager.GetPhaseStepIndex(1));
        }

        [Fact]
        public unsafe void WithoutANativeManagerSettersDoNothingAndGettersGiveZero()
        {
            // The constructor takes a native pointer, hence the unsafe test; null means no native
            // manager stands behind it.
            var manager = new Fenlato.DSO.DotNet.Configuration.Manager(null, new Device("sim"));
            manager.SetLineRate(53.125);
            manager.SetInputFrequency(1660.15625);
            manager.SetVrms2(1, 0.25);
            manager.SetVrms3(1, 0.5);

            Assert.Equal((0.0, 0.0, 0.0, 0.0), (manager.GetLineRate(), manager.GetInputFrequency(), manager.GetVrms2(1), manager.GetVrms3(1)));
        }

        [Fact]
        public void CalibrationTablesRoundTripPerChannelAndSlot()
        {
            var manager = NewManager();
            var time = new double[4096];
            time[4095] = 1.5;
            manager.SetTimeCalibration(time);
            // The SIRC gain table has three slots per channel, stored flat at channel * 3 + slot,
            // with 6400 values in each.
            var gain = new double[manager.ParentDevice.ConfigurationData.ChannelCount * 3][];
            for (int i = 0; i < gain.Length; i++)
                gain[i] = new double[6400];
            gain[7][6399] = 2.5; // channel 2, slot 1
            manager.SetSIRCGain(gain);
            manager.SetVrms2(1, 0.25);

            Assert.Equal(1.5, manager.GetTimeCalibration()[4095]);
            var read = manager.GetSIRCGain();
            Assert.Equal(2.5, read[7][6399]);
            Assert.Equal(0, read[6][6399]);
            Assert.Equal(0.25, manager.GetVrms2(1));
            // Only Vrms2 was set for index 1; Vrms1 is a separate value and stays 0.
            Assert.Equal(0, manager.GetVrms1(1));
        }
    }
}
