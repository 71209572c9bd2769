// Stand-in for the native OSFP-XD engine behind Fenlato.OSFPXD.DotNet.Engine and the simulated
// OSFP-XD module test board it reaches over I2C (no hardware, no bus traffic). The board keeps a
// register map per (module, memory page, address), a connected state, the device ID, the I2C rate,
// port values and power-spot states; bus commands need a connection. The native engine is an
// unmanaged struct (the wrapper allocates it and does *p = new Engine()), so its managed state
// lives in a table keyed by the struct's address. A module's monitor values are read from its
// lower memory page as CMIS lays it out: bytes 14-15 temperature (signed, 1/256 degC), bytes
// 16-17 supply voltage (100 uV units).
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using Fenlato.OSFPXD.DotNet;

namespace Fenlato.OSFPXD.SystemFramework
{
    [StructLayout(LayoutKind.Sequential)]
    internal unsafe struct DeviceDataFrame
    {
        public fixed double temperature[4];
        public fixed double shellTemperature[3];
        public double MPD;
        public double controllerVoltage;
        public double controllerCurrent;
        public double moduleCurrent;
        public double moduleVoltage;
    }

    [StructLayout(LayoutKind.Sequential)]
    internal struct LogEntry
    {
        public int second;
        public DeviceDataFrame frame;
    }

    /// <summary>A module's log as handed to the log callback (the void* it receives).</summary>
    [StructLayout(LayoutKind.Sequential)]
    internal unsafe struct Log
    {
        public int Count;
        public LogEntry* Entries;
    }
}

namespace Fenlato.OSFPXD
{
    [StructLayout(LayoutKind.Sequential)]
    internal unsafe struct Engine
    {
        private sealed class Board
        {
            public bool Connected;
            public byte DeviceId;
            public I2CRate Rate = I2CRate.Rate_400KHz;
            public DateTime ConnectedAt;
            public readonly Dictionary<(int module, int page, int address), byte> Registers = new Dictionary<(int, int, int), byte>();
            public readonly Dictionary<byte, byte> Ports = new Dictionary<byte, byte>();
            public readonly Dictionary<(int module, int index), bool> PowerSpots = new Dictionary<(int, int), bool>();
            public byte* ReadBuffer;
            public int ReadBufferSize;
            public LogCallbackHandler LogCallback;
            public SingleLogCallbackHandler SingleLogCallback;
        }

        private static readonly Dictionary<IntPtr, Board> Boards = new Dictionary<IntPtr, Board>();

        private Board State
        {
            get
            {
                fixed (Engine* self = &this)
                {
                    lock (Boards)
                    {
                        if (!Boards.TryGetValue((IntPtr)self, out Board board)) Boards[(IntPtr)self] = board = new Board();
                        return board;
                    }
                }
            }
        }

        public void SetLogCallbacks(LogCallbackHandler log, SingleLogCallbackHandler singleLog)
        {
            Board b = State;
            b.LogCallback = log;
            b.SingleLogCallback = singleLog;
        }

        public bool Connect()
        {
            Board b = State;
            if (!b.Connected) b.ConnectedAt = DateTime.UtcNow;
            b.Connected = true;
            return true;
        }

        public bool Disconnect()
        {
            State.Connected = false;
            return true;
        }

        public bool SetDeviceID(byte id)
        {
            Board b = State;
            if (b.Connected) b.DeviceId = id;
            return b.Connected;
        }

        public bool I2CConfig(I2CRate rate)
        {
            Board b = State;
            if (b.Connected) b.Rate = rate;
            return b.Connected;
        }

        public bool setPort(byte port, byte* value)
        {
            Board b = State;
            if (b.Connected) b.Ports[port] = *value;
            return b.Connected;
        }

        public byte GetPort(byte port)
        {
            Board b = State;
            return b.Connected && b.Ports.TryGetValue(port, out byte value) ? value : (byte)0;
        }

        public void UpdatePowerSpot(int index, bool on, int module)
        {
            Board b = State;
            if (b.Connected) b.PowerSpots[(module, index)] = on;
        }

        public void WriteSingleRegister(byte address, byte value, int memoryPage, int module)
        {
            Board b = State;
            if (b.Connected) b.Registers[(module, memoryPage, address)] = value;
        }

        public byte ReadSingleRegister(byte address, int memoryPage, int module)
        {
            Board b = State;
            return b.Connected ? Register(b, module, memoryPage, address) : (byte)0;
        }

        /// <summary>
        /// count bytes from address onward, in a buffer the engine owns (valid until the next
        /// read); null when no module is connected.
        /// </summary>
        public byte* ReadMultiRegister(byte address, int memoryPage, int count, int module)
        {
            Board b = State;
            if (!b.Connected) return null;
            if (count > b.ReadBufferSize)
            {
                Module1.FreeBlock(b.ReadBuffer);
                b.ReadBuffer = (byte*)Module1.AllocateAligned((ulong)count);
                b.ReadBufferSize = count;
            }
            for (int i = 0; i < count; i++) b.ReadBuffer[i] = Register(b, module, memoryPage, address + i);
            return b.ReadBuffer;
        }

        /// <summary>
        /// Logging runs while connected. The module's log holds one entry, its current monitor
        /// values, taken at the stop and handed to the single-log callback; the log then goes to
        /// the log callback. Nothing is logged while disconnected.
        /// </summary>
        public void StopLogging(int module)
        {
            Board b = State;
            if (!b.Connected) return;
            SystemFramework.LogEntry entry = new SystemFramework.LogEntry();
            entry.second = (int)(DateTime.UtcNow - b.ConnectedAt).TotalSeconds;
            entry.frame.temperature[0] = (short)(Register(b, module, 0, 14) << 8 | Register(b, module, 0, 15)) / 256.0;
            entry.frame.moduleVoltage = (Register(b, module, 0, 16) << 8 | Register(b, module, 0, 17)) * 0.0001;
            b.SingleLogCallback?.Invoke(module, &entry);
            SystemFramework.Log log = new SystemFramework.Log { Count = 1, Entries = &entry };
            b.LogCallback?.Invoke(module, &log);
        }

        private static byte Register(Board b, int module, int page, int address)
        {
            return b.Registers.TryGetValue((module, page, address), out byte value) ? value : (byte)0;
        }
    }
}
