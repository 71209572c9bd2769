/*
 * Defines managed data types for device readings (temperature arrays, shell temperatures, MPD,
 * voltages, currents), calibration offsets, logging settings and firmware info, along with the
 * delegates used for monitoring and logging callbacks. Engine wraps a native engine struct held in
 * unmanaged memory. Its public methods forward connection, register, port, I2C and logging calls
 * to that struct through a pointer. The constructor registers two log callbacks with the native
 * engine, and the public events are how managed callers receive monitoring and log results.
 */
using System;
using System.Security;
using System.Runtime.InteropServices;
using System.Runtime.CompilerServices;
using System.ComponentModel;


namespace Fenlato.OSFPXD.DotNet
{
    public class LogSettings
    {
        /// <summary>
        /// Defaults are zero interval and duration, with TvT on and TvP off.
        /// </summary>
        public LogSettings() { interval = 0; totalDuration = 0; TvT = true; TvP = false; }
        public int interval { get; set; }
        public int totalDuration { get; set; }

        public bool TvT { get; set; }
        public bool TvP { get; set; }
    }

    public class DeviceDataFrame : INotifyPropertyChanged
    {
        private double[] _temperature;
        private double[] _shellTemperature;
        private double _mpd;

        public DeviceDataFrame()
        {
            _temperature = new double[4];
            _shellTemperature = new double[3];
            _mpd = 0;

            // The public arrays start with four and three zeroed entries, the same lengths as the
            // offset arrays in MonitoringParams.
            this.temperature = new double[4] { 0, 0, 0, 0 };
            this.shellTemperature = new double[3] { 0, 0, 0 };

            this.MPD = 0;

            this.moduleVoltage = 0;
            this.moduleCurrent = 0;
            this.controllerVoltage = 0;
            this.controllerCurrent = 0;

        }

        public double[] temperature { get; set; }

        public double[] shellTemperature { get; set; }

        public double MPD { get; set; }

        public double controllerVoltage { get; set; }

        public double controllerCurrent { get; set; }

        public double moduleCurrent { get; set; }

        public double moduleVoltage { get; set; }

        public virtual event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// The handler is copied to a local first, so an unsubscribe between the null check and the
        /// call cannot raise a NullReferenceException.
        /// </summary>
        protected virtual void raise_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            PropertyChangedEventHandler handler = PropertyChanged;
            if (handler != null) handler(sender, e);
        }

    }
    public class MonitoringParams : INotifyPropertyChanged
    {
        /// <summary>
        /// No property exposes these arrays directly; reads and writes go through
        /// get_temperatureOffset, set_temperatureOffset and the indexer.
        /// </summary>
        private double[] _temperatureOffset = new double[4];
        private double[] _shellTemperatureOffset = new double[3];

        public MonitoringParams()
        {
        }

        public double get_temperatureOffset(int index)
        {
            if (index > _temperatureOffset.Length || index < 0) throw new IndexOutOfRangeException();
            return _temperatureOffset[index];
        }

        /// <summary>
        /// Every write sends the same property name whatever the index, so listeners cannot tell
        /// which entry changed and must re-read what they need. For example,
        /// set_temperatureOffset(2, 1.5) stores 1.5 at index 2 and notifies "temperatureOffset".
        /// </summary>
        public void set_temperatureOffset(int index, double value)
        {
            if (index > _temperatureOffset.Length || index < 0) throw new IndexOutOfRangeException();
            _temperatureOffset[index] = value;
            raise_PropertyChanged(this, new PropertyChangedEventArgs("temperatureOffset"));
        }

        /// <summary>
        /// IndexerName changes the compiled name of the indexer property from "Item" to
        /// "shellTemperatureOffset", which is the name reflection and other .NET languages see. C#
        /// code still writes params[i].
        /// </summary>
        [IndexerName("shellTemperatureOffset")]
        public double this[int index]
        {
            get
            {
                if (index > _shellTemperatureOffset.Length || index < 0) throw new IndexOutOfRangeException();
                return _shellTemperatureOffset[index];
            }
            set
            {
                if (index > _shellTemperatureOffset.Length || index < 0) throw new IndexOutOfRangeException();
                _shellTemperatureOffset[index] = value;
                raise_PropertyChanged(this, new PropertyChangedEventArgs("shellTemperatureOffset"));
            }
        }

        public virtual event PropertyChangedEventHandler PropertyChanged;

        protected virtual void raise_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            PropertyChangedEventHandler handler = PropertyChanged;
            if (handler != null) handler(sender, e);
        }
    }
    /// <summary>
    /// Both fields are public and start at zero.
    /// </summary>
    public class LoggingParams
    {
        public LoggingParams()
        {
            interval = 0;
            duration = 0;
        }

        public int interval;
        public int duration;
    }

    /// <summary>
    /// Each entry pairs a second value with a full DeviceDataFrame. A new entry has second 0 and a
    /// frame whose values are all zero.
    /// </summary>
    public class LogEntry
    {
        public LogEntry()
        {
            this.second = 0;
            this.frame = new DeviceDataFrame();
        }

        public int second;
        public DeviceDataFrame frame;
    }

    /// <summary>
    /// There is no constructor, so the integer fields default to 0 and DateAndTime to null.
    /// </summary>
    public class FWInfo
    {
        public int FWDeviceID;
        public int FWRev;
        public string DateAndTime;
    };

    /// <summary>
    /// The public delegate types use managed arrays and objects, and they back the events at the
    /// end of Engine.
    /// </summary>
    public delegate void ManagedMonitorCallback(DeviceDataFrame[] dataFrame);

    public delegate void ManagedMonitorErrorCallback(String message);

    public delegate void ManagedLogCallback(int moduleIndex, LogEntry[] log);

    public delegate void ManagedSingleLogCallback(int moduleIndex, LogEntry entry);

    /// <summary>
    /// The internal delegates take raw pointers in the shapes the native engine passes to its
    /// callbacks.
    /// </summary>
    internal unsafe delegate void LogCallbackHandler(int moduleIndex, void* log);

    internal unsafe delegate void MonitorCallbackHandler(Fenlato.OSFPXD.SystemFramework.DeviceDataFrame** dataFrame, int count);

    internal unsafe delegate void MonitorErrorCallbackHandler(void* message);

    internal unsafe delegate void SingleLogCallbackHandler(int moduleIndex, Fenlato.OSFPXD.SystemFramework.LogEntry* entry);

    public partial class Engine
    {
        /// <summary>
        /// The struct lives in memory from AllocHGlobal, which the garbage collector does not move,
        /// so this pointer stays valid across collections.
        /// </summary>
        private unsafe Fenlato.OSFPXD.Engine* _nativeEngine;
        private MonitorCallbackHandler _callback;
        private MonitorErrorCallbackHandler _errorCallback;
        /// <summary>
        /// The delegates handed to native code are kept in fields so they stay reachable. If they
        /// were collected, the native engine would call into freed thunks.
        /// </summary>
        private LogCallbackHandler _logCallback;
        private SingleLogCallbackHandler _singleLogCallback;

        public unsafe Engine()
        {
            _callback = null;
            _errorCallback = null;
            _logCallback = null;
            _singleLogCallback = null;
            unsafe
            {
                // AllocHGlobal returns uninitialized memory, so a default-constructed struct is
                // written into it before any method is called through the pointer.
                _nativeEngine = (Fenlato.OSFPXD.Engine*)Marshal.AllocHGlobal(sizeof(Fenlato.OSFPXD.Engine));
                *_nativeEngine = new Fenlato.OSFPXD.Engine();
            }

            // Both delegates must exist before SetLogCallbacks, which receives them together.
            _logCallback = new LogCallbackHandler(LogCallback);
            _singleLogCallback = new SingleLogCallbackHandler(SingleLogCallback);
            _nativeEngine->SetLogCallbacks(_logCallback, _singleLogCallback);
        }

        /// <summary>
        /// Forwards the module index unchanged to the native engine.
        /// </summary>
        public void StopLogging(int moduleIndex)
        {
            unsafe
            {
                _nativeEngine->StopLogging(moduleIndex);
            }
        }

        public bool Connect()
        {
            unsafe
            {
                // Returns the native success flag as is.
                return _nativeEngine->Connect();
            }
        }

        public void UpdatePowerSpot(int index, bool on, int module)
        {
            unsafe
            {
                _nativeEngine->UpdatePowerSpot(index, on, module);
            }
        }

        public byte ReadSingleRegister(byte address, int memoryPage, int module)
        {
            unsafe
            {
                // The memoryPage and module arguments select where the single byte is read.
                return _nativeEngine->ReadSingleRegister(address, memoryPage, module);
            }
        }

        public byte[] ReadMultiRegister(byte address, int memoryPage, int count, int module)
        {
            unsafe
            {
                // A null buffer from the native call is passed back to the caller as null.
                // Otherwise count bytes are copied into a new managed array; for example, count 4
                // copies buffer[0] through buffer[3].
                byte* buffer = _nativeEngine->ReadMultiRegister(address, memoryPage, count, module);
                if (buffer == null) return null;
                byte[] values = new byte[count];
                Marshal.Copy(new IntPtr(buffer), values, 0, count);
                return values;
            }
        }

        /// <summary>
        /// Has no return value, so the caller gets no success indication from the native write.
        /// </summary>
        public void WriteSingleRegister(byte address, byte value, int memoryPage, int module)
        {
            unsafe
            {
                _nativeEngine->WriteSingleRegister(address, value, memoryPage, module);
            }
        }

        public bool Disconnect()
        {
            unsafe
            {
                return _nativeEngine->Disconnect();
            }
        }

        public bool SetDeviceID(byte deviceId)
        {
            unsafe
            {
                // Returns the native result for setting the device ID.
                return _nativeEngine->SetDeviceID(deviceId);
            }
        }

        public bool I2CConfig(I2CRate rate)
        {
            unsafe
            {
                // The I2CRate value is passed straight through to the native engine.
                return _nativeEngine->I2CConfig(rate);
            }
        }

        /// <summary>
        /// value is a raw pointer handed straight to native code, so the caller must keep the memory
        /// it points to valid, and pinned if managed, for the whole call.
        /// </summary>
        public unsafe bool setPort(byte port, byte* value)
        {
            unsafe
            {
                return _nativeEngine->setPort(port, value);
            }
        }

        public byte GetPort(byte port)
        {
            unsafe
            {
                // Returns the byte the native engine reports for the given port.
                return _nativeEngine->GetPort(port);
            }
        }

        /// <summary>
        /// Managed callers subscribe to these events to receive monitoring and logging results as
        /// managed objects.
        /// </summary>
        public event ManagedMonitorCallback CaptureMonitorReceived;

        public event ManagedMonitorErrorCallback MonitorError;

        /// <summary>
        /// LogComplete delivers a whole log for one module, while LogEntryReceived delivers one
        /// entry at a time.
        /// </summary>
        public event ManagedLogCallback LogComplete;

        public event ManagedSingleLogCallback LogEntryReceived;
    }
}
