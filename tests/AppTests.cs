/*
 * Round-trip tests for the application layer. Common.SaveXml and LoadXml persist device history
 * entries and user settings. DeviceHistoryEntry copies a device configuration in and out and
 * reorders a history list. Common converts between input frequencies and "Rate/divider" labels,
 * and saves and reloads waveform CSV files. Every file test writes under a random temp name, so
 * tests share no files and can run in any order. One measurement test checks that
 * MeasurementItemData keeps its Min and Max in step with its item list.
 */
using DSOGen3;
using Fenlato.DSO.DotNet;
using Fenlato.DSO.DotNet.SystemFramework;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Xunit;

namespace DSO.Tests
{
    public class AppTests
    {
        [Fact]
        public void DeviceHistoryIsReadBackAsSaved()
        {
            // The random directory does not exist yet, so the save is expected to create it before
            // writing the file.
            string path = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName(), "DeviceHistory.xml");
            var saved = new DeviceHistoryEntry { IpAddress = "scope-a", SignalCoding = SignalCodingEnum.Pam4, LineRate = 26.5625, Pattern = 65535, IsSSPRQ = true, InputFrequency = 1660.15625, PTBEnabled = true, PTBFrequency = 12.5 };
            Common.SaveXml(path, new List<DeviceHistoryEntry> { saved, new DeviceHistoryEntry { IpAddress = "scope-b" } });

            var read = Common.LoadXml<List<DeviceHistoryEntry>>(path);

            Assert.Equal(new[] { "scope-a", "scope-b" }, read.ConvertAll(e => e.IpAddress));
            Assert.Equal((saved.SignalCoding, saved.LineRate, saved.Pattern, saved.IsSSPRQ, saved.InputFrequency, saved.PTBEnabled, saved.PTBFrequency),
                (read[0].SignalCoding, read[0].LineRate, read[0].Pattern, read[0].IsSSPRQ, read[0].InputFrequency, read[0].PTBEnabled, read[0].PTBFrequency));
            // The second entry set only its address, and the test expects its unset Pattern to
            // come back as 127.
            Assert.Equal(127, read[1].Pattern);
        }

        [Fact]
        public void ChosenOtoEAndCaptureModesAreThereAtTheNextStart()
        {
            string path = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName(), "UserSettings.xml");
            Common.SaveXml(path, new UserSettings { DeviceIpAddress = "scope-a", SelectedOtoE = "Multi", CaptureMode = CaptureModes.Continuous });

            var read = Common.LoadXml<UserSettings>(path);

            Assert.Equal(("scope-a", "Multi", CaptureModes.Continuous), (read.DeviceIpAddress, read.SelectedOtoE, read.CaptureMode));
        }

        [Fact]
        public void NoHistoryFileGivesAnEmptyHistory()
        {
            // Nothing is ever written at this random path, and the load is expected to give an
            // empty list instead of throwing.
            Assert.Empty(Common.LoadXml<List<DeviceHistoryEntry>>(Path.Combine(Path.GetTempPath(), Path.GetRandomFileName())));
        }

        [Fact]
        public void InputFrequencyLabelIsTheLineRateDivider()
        {
            // The divider is taken against the line rate times 1000: 25.0 * 1000 / 160 = 156.25,
            // and converting 156.25 back at the same rate gives the same label.
            Assert.Equal(156.25, Common.GetInputFreqFromString("Rate/160", 25.0));
            Assert.Equal("Rate/160", Common.ConvertInputFreqToString(156.25, 25.0));
        }

        [Fact]
        public void FrequencyOffAWholeDividerGetsAFractionalLabel()
        {
            // ConfigSettings: rate 25 and a typed 150 give a divider that is no list entry; the
            // frequency a whole divider gives has that divider back.
            Assert.Equal("Rate/166.666667", Common.ConvertInputFreqToString(150, 25.0));
            // 25000 / 167 gives a divider of exactly 167 again, so the label has no fractional
            // part, while 25000 / 150 = 166.666... is written to six decimals.
            Assert.Equal("Rate/167", Common.ConvertInputFreqToString(25000.0 / 167, 25.0));
        }

        [Fact]
        public void SavedConfigurationLoadsIntoAnotherDevice()
        {
            // Read copies these values from the source configuration into the entry, and Write
            // later applies them to a second device.
            var source = new Device("scope-a").ConfigurationData;
            (source.LineRate, source.PatternLength, source.IsSSPRQ, source.SignalCoding, source.InputFrequency) = (53.125, 65535, true, SignalCodingEnum.Pam4, 53125.0 / 32);
            (source.UsePhaseShifter, source.PhaseShifterSteps, source.HardwareAverages, source.PTBEnabled, source.PTBFrequency) = (true, 16, 4, true, 12.5);
            var saved = new DeviceHistoryEntry();
            saved.Read(source);
            string path = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            Common.SaveXml(path, saved);

            var target = new Device("scope-b").ConfigurationData;
            Common.LoadXml<DeviceHistoryEntry>(path).Write(target);

            Assert.Equal((53.125, 65535, true, SignalCodingEnum.Pam4, 53125.0 / 32, 16, 16, 4, true, 12.5),
                (target.LineRate, target.PatternLength, target.IsSSPRQ, target.SignalCoding, target.InputFrequency, target.PhaseShifterSteps, target.samplesPerBit, target.HardwareAverages, target.PTBEnabled, target.PTBFrequency));
            // Derived values follow on the target: 53125 / 32 at line rate 53.125 gives divider
            // 32, and capture length is pattern length times samples per bit, 65535 * 16 =
            // 1048560, with samples per bit expected to equal the 16 phase shifter steps.
            Assert.Equal((32.0, 65535 * 16), (target.InputFrequencyDiv, target.CaptureDataLength));
        }

        [Fact]
        public void DeviceEntryComesFirstAndANewDeviceGetsItsSettings()
        {
            var history = new List<DeviceHistoryEntry> { new DeviceHistoryEntry { IpAddress = "scope-a" }, new DeviceHistoryEntry { IpAddress = "scope-b", LineRate = 53.125 } };
            // scope-b is already in the list, so it moves to the front and keeps its saved line
            // rate; scope-c is new and goes in at the front with its device's rate.
            DeviceHistoryEntry.MoveToFront(history, new Device("scope-b"));
            var device = new Device("scope-c");
            device.ConfigurationData.LineRate = 26.5625;
            DeviceHistoryEntry.MoveToFront(history, device);

            Assert.Equal(new[] { "scope-c", "scope-b", "scope-a" }, history.Select(e => e.IpAddress));
            Assert.Equal((26.5625, 53.125), (history[0].LineRate, history[1].LineRate));
        }

        [Fact]
        public void RemovingAnExtremeSampleTakesMinAndMaxFromTheSamplesLeft()
        {
            var data = new DSOGen3.Measurements.MeasurementItemData();
            foreach (double v in new[] { 5.0, 3, 9, 4 })
                data.MeasurementItems.Add(new MeasurementItem("Rise time", "", "ps", new[] { v }, new[] { v }));
            Assert.Equal((3.0, 9.0), (data.Min, data.Max));

            // Removing 9 and then 3 leaves 5 and 4, so the bounds are expected to be recomputed
            // from the remaining items.
            data.MeasurementItems.RemoveAt(2);
            data.MeasurementItems.RemoveAt(1);

            Assert.Equal((4.0, 5.0), (data.Min, data.Max));
        }

        [Fact]
        public void WaveformCsvIsReadBackPerChannel()
        {
            string path = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            // 1e-12 / 3 has a full-length mantissa, so the exact comparison below checks that the
            // CSV keeps every digit; the two channels also differ in sample count.
            var waveform = new List<(string Name, double[] X, double[] Y)> { ("Channel 0", new[] { 0.1, 1e-12 / 3 }, new[] { -0.25, 0.5 }), ("Channel 2", new[] { 0.2 }, new[] { 1.0 }) };
            Common.SaveWaveformCsv(path, waveform);

            var read = Common.LoadWaveformCsv(path);

            Assert.Equal(new[] { "Channel 0", "Channel 2" }, read.Select(c => c.Name));
            Assert.Equal(waveform.SelectMany(c => c.X.Concat(c.Y)), read.SelectMany(c => c.X.Concat(c.Y)));
        }
    }
}
