using DSOGen3;
using Fenlato.DSO.DotNet.SystemFramework;
using System;
using System.Collections.Generic;
using System.IO;
using Xunit;

namespace DSO.Tests
{
    public class AppTests
    {
        [Fact]
        public void DeviceHistoryIsReadBackAsSaved()
        {
            string path = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName(), "DeviceHistory.xml");
            var saved = new DeviceHistoryEntry { IpAddress = "scope-a", SignalCoding = SignalCodingEnum.Pam4, LineRate = 26.5625, Pattern = 65535, IsSSPRQ = true, InputFrequency = 1660.15625, PTBEnabled = true, PTBFrequency = 12.5 };
            Common.SaveXml(path, new List<DeviceHistoryEntry> { saved, new DeviceHistoryEntry { IpAddress = "scope-b" } });

            var read = Common.LoadXml<List<DeviceHistoryEntry>>(path);

            Assert.Equal(new[] { "scope-a", "scope-b" }, read.ConvertAll(e => e.IpAddress));
            Assert.Equal((saved.SignalCoding, saved.LineRate, saved.Pattern, saved.IsSSPRQ, saved.InputFrequency, saved.PTBEnabled, saved.PTBFrequency),
                (read[0].SignalCoding, read[0].LineRate, read[0].Pattern, read[0].IsSSPRQ, read[0].InputFrequency, read[0].PTBEnabled, read[0].PTBFrequency));
            Assert.Equal(127, read[1].Pattern);
        }

        [Fact]
        public void NoHistoryFileGivesAnEmptyHistory()
        {
            Assert.Empty(Common.LoadXml<List<DeviceHistoryEntry>>(Path.Combine(Path.GetTempPath(), Path.GetRandomFileName())));
        }

        [Fact]
        public void InputFrequencyLabelIsTheLineRateDivider()
        {
            Assert.Equal(156.25, Common.GetInputFreqFromString("Rate/160", 25.0));
            Assert.Equal("Rate/160", Common.ConvertInputFreqToString(156.25, 25.0));
        }

        [Fact]
        public void FrequencyOffAWholeDividerGetsAFractionalLabel()
        {
            // ConfigSettings: rate 25 and a typed 150 give a divider that is no list entry; the
            // frequency a whole divider gives has that divider back.
            Assert.Equal("Rate/166.666667", Common.ConvertInputFreqToString(150, 25.0));
            Assert.Equal("Rate/167", Common.ConvertInputFreqToString(25000.0 / 167, 25.0));
        }

        [Fact]
        public void LabelWithoutDividerThrows()
        {
            Assert.Throws<FormatException>(() => Common.GetInputFreqFromString("User-Defined", 25.0));
        }
    }
}
