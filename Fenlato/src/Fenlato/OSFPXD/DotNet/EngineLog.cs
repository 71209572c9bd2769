namespace Fenlato.OSFPXD.DotNet
{
    /// <summary>
    /// I2C bus speeds of the module's management interface; each value is the clock in kHz.
    /// </summary>
    public enum I2CRate
    {
        Rate_100KHz = 100,
        Rate_400KHz = 400,
        Rate_1MHz = 1000,
    }

    public partial class Engine
    {
        /// <summary>
        /// Called by the native engine when a module's log is complete; log points at a
        /// native Log (count and entries), valid only during the call.
        /// </summary>
        private unsafe void LogCallback(int moduleIndex, void* log)
        {
            Fenlato.OSFPXD.SystemFramework.Log* nativeLog = (Fenlato.OSFPXD.SystemFramework.Log*)log;
            LogEntry[] entries = new LogEntry[nativeLog->Count];
            for (int i = 0; i < entries.Length; i++) entries[i] = ToLogEntry(nativeLog->Entries + i);
            LogComplete?.Invoke(moduleIndex, entries);
        }

        /// <summary>
        /// Called by the native engine for each log entry as it is taken.
        /// </summary>
        private unsafe void SingleLogCallback(int moduleIndex, Fenlato.OSFPXD.SystemFramework.LogEntry* entry)
        {
            LogEntryReceived?.Invoke(moduleIndex, ToLogEntry(entry));
        }

        private static unsafe LogEntry ToLogEntry(Fenlato.OSFPXD.SystemFramework.LogEntry* entry)
        {
            LogEntry result = new LogEntry();
            result.second = entry->second;
            Fenlato.OSFPXD.SystemFramework.DeviceDataFrame* f = &entry->frame;
            DeviceDataFrame frame = result.frame;
            for (int i = 0; i < frame.temperature.Length; i++) frame.temperature[i] = f->temperature[i];
            for (int i = 0; i < frame.shellTemperature.Length; i++) frame.shellTemperature[i] = f->shellTemperature[i];
            frame.MPD = f->MPD;
            frame.controllerVoltage = f->controllerVoltage;
            frame.controllerCurrent = f->controllerCurrent;
            frame.moduleCurrent = f->moduleCurrent;
            frame.moduleVoltage = f->moduleVoltage;
            return result;
        }
    }
}
