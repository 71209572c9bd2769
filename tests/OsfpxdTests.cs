/*
 * Tests of the OSFPXD Engine. Register access, setPort and SetDeviceID only work after Connect.
 * Written values are read back keyed by address, by the second argument and by the last argument.
 * StopLogging on a connected engine passes the given module's logged entries to LogComplete and
 * raises LogEntryReceived for each entry.
 */
using System.Collections.Generic;
using Fenlato.OSFPXD.DotNet;
using Xunit;

namespace DSO.Tests
{
    public class OsfpxdTests
    {
        [Fact]
        public void RegistersWrittenOnAConnectedModuleReadBack()
        {
            var engine = new Engine();
            // Before Connect a read gives null rather than bytes.
            Assert.Null(engine.ReadMultiRegister(0x80, 1, 2, 0));
            Assert.True(engine.Connect());
            engine.WriteSingleRegister(0x80, 0x12, 1, 0);
            engine.WriteSingleRegister(0x81, 0x34, 1, 0);
            Assert.Equal(0x34, engine.ReadSingleRegister(0x81, 1, 0));
            // Three bytes from 0x80 give the two written values and 0 for the unwritten 0x82.
            Assert.Equal(new byte[] { 0x12, 0x34, 0 }, engine.ReadMultiRegister(0x80, 1, 3, 0));
            // Values written with second argument 1 are not seen when reading with 2, nor, below,
            // with a different last argument.
            Assert.Equal(new byte[] { 0, 0 }, engine.ReadMultiRegister(0x80, 2, 2, 0));
            Assert.Equal(0, engine.ReadSingleRegister(0x80, 1, 1));
        }

        [Fact]
        public unsafe void PortAndDeviceIdNeedAConnection()
        {
            var engine = new Engine();
            byte value = 0x5A;
            Assert.False(engine.setPort(3, &value));
            Assert.False(engine.SetDeviceID(0xA0));
            engine.Connect();
            Assert.True(engine.setPort(3, &value));
            Assert.True(engine.SetDeviceID(0xA0));
            Assert.True(engine.I2CConfig(I2CRate.Rate_1MHz));
            Assert.Equal(0x5A, engine.GetPort(3));
            engine.Disconnect();
            // Disconnect drops the port value, which then reads back as 0.
            Assert.Equal(0, engine.GetPort(3));
        }

        [Fact]
        public void StopLoggingHandsTheModulesLogToLogComplete()
        {
            var engine = new Engine();
            var taken = new List<LogEntry>();
            LogEntry[] log = null;
            engine.LogEntryReceived += (module, entry) => taken.Add(entry);
            engine.LogComplete += (module, entries) => { Assert.Equal(2, module); log = entries; };
            engine.StopLogging(2);
            // Without a connection StopLogging raises no LogComplete.
            Assert.Null(log);

            engine.Connect();
            engine.WriteSingleRegister(14, 0x19, 0, 2); // 25.5 degC
            engine.WriteSingleRegister(15, 0x80, 0, 2);
            engine.WriteSingleRegister(16, 0x80, 0, 2); // 3.2768 V
            engine.StopLogging(2);
            // The writes on module 2 give one log entry, and it is passed to both handlers.
            Assert.Single(log);
            Assert.Single(taken);
            Assert.Equal(25.5, log[0].frame.temperature[0]);
            Assert.Equal(3.2768, log[0].frame.moduleVoltage, 6);
            Assert.Equal(25.5, taken[0].frame.temperature[0]);
        }
    }
}
