// Stand-in for the native DSO configuration manager of the simulated device behind Fenlato:
// the struct Fenlato.DSO.Configuration.Manager and the Module1 functions that
// Fenlato.DSO.DotNet.Configuration.Manager calls. Each function here is named after, and stores by
// the meaning of, the public member that calls it. Scalars live in the struct; per-index values and
// tables live in a managed table keyed by the struct's address. The device is simulated: writing
// configurations, board registers, flash commits and DC chip resets send nothing anywhere.
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using NativeManager = Fenlato.DSO.Configuration.Manager;

namespace Fenlato.DSO.Configuration
{
    public struct Manager
    {
        public bool UseCDRClock, HasCTS, HasSRC, HasPTB, HasTDECQ, HasSParam, HasPam4, HasCDR, HasPhaseShifter, HasPLL, Mon, PTBEnabled;
        public byte CdrRxLock, IsOptical, ActiveChannels, ScopeStatus, NumberOfChannels, HardwareAverages;
        public ushort CdrTemperature, SilabCount, TiCount, PhaseStepNumber;
        public int PatternLength, CaptureDataLength, ScopeTemperature, ConfigurationWrites, FlashCommits, DcChipResets;
        public double LineRate, InputFrequency, SamplingFrequency;
    }
}

internal unsafe partial class Module1
{
    private static readonly Dictionary<(IntPtr, string, int, int), double> ManagerCells = new Dictionary<(IntPtr, string, int, int), double>();
    private static readonly Dictionary<(IntPtr, string, int, int), double[]> ManagerTables = new Dictionary<(IntPtr, string, int, int), double[]>();

    private static double ManagerCell(NativeManager* m, string name, int i, int j = 0)
    {
        lock (ManagerCells)
            return ManagerCells.TryGetValue(((IntPtr)m, name, i, j), out var value) ? value : 0;
    }

    private static void SetManagerCell(NativeManager* m, string name, int i, int j, double value)
    {
        lock (ManagerCells)
            ManagerCells[((IntPtr)m, name, i, j)] = value;
    }

    // A fresh, caller-owned copy of at least count doubles (zero past what was stored).
    private static double* ManagerTable(NativeManager* m, string name, int i, int j, int count)
    {
        double[] data;
        lock (ManagerTables)
            ManagerTables.TryGetValue(((IntPtr)m, name, i, j), out data);
        var block = (double*)AllocateAligned((ulong)Math.Max(count, data?.Length ?? 0) * sizeof(double));
        if (data != null)
            Marshal.Copy(data, 0, (IntPtr)block, data.Length);
        return block;
    }

    private static void SetManagerTable(NativeManager* m, string name, int i, int j, double* values, int count)
    {
        var data = new double[count];
        Marshal.Copy((IntPtr)values, data, 0, count);
        lock (ManagerTables)
            ManagerTables[((IntPtr)m, name, i, j)] = data;
    }

    /// <summary>The simulated DSO's manager: 4 channels, every capability on.</summary>
    internal static NativeManager* CreateConfigurationManager()
    {
        var m = (NativeManager*)@new((ulong)sizeof(NativeManager));
        m->HasCTS = m->HasSRC = m->HasPTB = m->HasTDECQ = m->HasSParam = m->HasPam4 = m->HasCDR = true;
        m->HasPhaseShifter = m->HasPLL = m->Mon = m->PTBEnabled = true;
        m->CdrRxLock = 1;
        m->IsOptical = 1;
        m->ActiveChannels = m->NumberOfChannels = 4;
        m->HardwareAverages = 1;
        m->CdrTemperature = 45;
        m->SilabCount = 1;
        m->TiCount = 4;
        m->PhaseStepNumber = 32;
        m->PatternLength = 127;
        m->CaptureDataLength = m->PatternLength * m->PhaseStepNumber;
        m->ScopeTemperature = 40;
        m->LineRate = 26.5625;
        m->InputFrequency = m->SamplingFrequency = 26.5625 * 1000 / 16; // MHz, as 002 reads it
        for (int ch = 0; ch < m->NumberOfChannels; ch++)
        {
            SetManagerCell(m, "CdrSNR", ch, 0, 20);
            SetManagerCell(m, "ClockDivider", ch, 0, 1);
            SetManagerCell(m, "AOP", ch, 0, 500);
            foreach (var a in new[] { "A", "AOPG1.A", "AOPG2.A", "AOPG3.A", "AMPG1.A", "AMPG2.A", "AMPG3.A" })
                SetManagerCell(m, a, ch, 0, 1);
        }
        return m;
    }

    // CDR and DC chip
    internal static byte GetCdrRxLock(NativeManager* m) => m->CdrRxLock;
    internal static ushort GetCdrTemperature(NativeManager* m) => m->CdrTemperature;
    internal static double GetCdrSNR(NativeManager* m, int channel) => ManagerCell(m, "CdrSNR", channel);
    internal static void SetUseCDRClock(NativeManager* m, bool value) => m->UseCDRClock = value;
    internal static void ResetDcChip(NativeManager* m)
    {
        m->UseCDRClock = false;
        m->CdrRxLock = 1;
        m->DcChipResets++;
    }

    // Capabilities
    internal static bool GetHasCTS(NativeManager* m) => m->HasCTS;
    internal static void SetHasCTS(NativeManager* m, bool value) => m->HasCTS = value;
    internal static bool GetHasSRC(NativeManager* m) => m->HasSRC;
    internal static void SetHasSRC(NativeManager* m, bool value) => m->HasSRC = value;
    internal static bool GetHasPTB(NativeManager* m) => m->HasPTB;
    internal static void SetHasPTB(NativeManager* m, bool value) => m->HasPTB = value;
    internal static bool GetHasTDECQ(NativeManager* m) => m->HasTDECQ;
    internal static void SetHasTDECQ(NativeManager* m, bool value) => m->HasTDECQ = value;
    internal static bool GetHasSParam(NativeManager* m) => m->HasSParam;
    internal static void SetHasSParam(NativeManager* m, bool value) => m->HasSParam = value;
    internal static bool GetHasPam4(NativeManager* m) => m->HasPam4;
    internal static void SetHasPam4(NativeManager* m, bool value) => m->HasPam4 = value;
    internal static bool GetHasCDR(NativeManager* m) => m->HasCDR;
    internal static void SetHasCDR(NativeManager* m, bool value) => m->HasCDR = value;
    internal static bool GetHasPhaseShifter(NativeManager* m) => m->HasPhaseShifter;
    internal static bool GetHasPLL(NativeManager* m) => m->HasPLL;
    internal static byte GetIsOptical(NativeManager* m) => m->IsOptical;
    internal static void SetIsOptical(NativeManager* m, byte value) => m->IsOptical = value;
    internal static byte GetActiveChannels(NativeManager* m) => m->ActiveChannels;
    internal static void SetActiveChannels(NativeManager* m, byte value) => m->ActiveChannels = value;

    // One O/E type per pair of channels; the wrapper passes no length.
    internal static void SetOToETypes(NativeManager* m, byte* types)
    {
        for (int i = 0; i < m->NumberOfChannels / 2; i++)
            SetManagerCell(m, "OToEType", i, 0, types[i]);
    }

    // Device
    internal static void WriteDeviceConfigurations(NativeManager* m) => m->ConfigurationWrites++;
    internal static void CommitToFlash(NativeManager* m) => m->FlashCommits++;
    internal static void SetBoardRegister(NativeManager* m, ushort index, ushort reg, ushort value) => SetManagerCell(m, "BoardRegister", index, reg, value);
    internal static ushort GetSilabCount(NativeManager* m) => m->SilabCount;
    internal static void SetSilabCount(NativeManager* m, ushort value) => m->SilabCount = value;
    internal static ushort GetTiCount(NativeManager* m) => m->TiCount;
    internal static void SetTiCount(NativeManager* m, ushort value) => m->TiCount = value;
    internal static bool GetPTBEnabled(NativeManager* m) => m->PTBEnabled;
    internal static void SetPTBEnabled(NativeManager* m, bool value) => m->PTBEnabled = value;
    internal static double GetLineRate(NativeManager* m) => m->LineRate;
    internal static void SetLineRate(NativeManager* m, double value) => m->LineRate = value;
    internal static double GetInputFrequency(NativeManager* m) => m->InputFrequency;
    internal static void SetInputFrequency(NativeManager* m, double value) => m->InputFrequency = value;
    internal static double GetSamplingFrequency(NativeManager* m) => m->SamplingFrequency;
    internal static void SetSamplingFrequency(NativeManager* m, double value) => m->SamplingFrequency = value;

    // One clock divider per lane; the wrapper passes no length.
    internal static byte GetClockDivider(NativeManager* m, byte lane) => (byte)ManagerCell(m, "ClockDivider", lane);
    internal static void SetClockDividers(NativeManager* m, byte* dividers)
    {
        for (int i = 0; i < m->NumberOfChannels; i++)
            SetManagerCell(m, "ClockDivider", i, 0, dividers[i]);
    }

    internal static ushort GetGain_Ctrl(NativeManager* m, int lane) => (ushort)ManagerCell(m, "GainCtrl", lane);
    internal static void SetGain_Ctrl(NativeManager* m, int lane, ushort value) => SetManagerCell(m, "GainCtrl", lane, 0, value);
    internal static bool GetResolutionSel(NativeManager* m, int lane) => ManagerCell(m, "ResolutionSel", lane) != 0;
    internal static void SetResolutionSel(NativeManager* m, int lane, bool value) => SetManagerCell(m, "ResolutionSel", lane, 0, value ? 1 : 0);
    internal static bool GetMon(NativeManager* m) => m->Mon;
    internal static int GetPatternLength(NativeManager* m) => m->PatternLength;
    internal static void SetPatternLength(NativeManager* m, int value) => m->PatternLength = value;
    internal static int GetCaptureDataLength(NativeManager* m) => m->CaptureDataLength;
    internal static void SetCaptureDataLength(NativeManager* m, int value) => m->CaptureDataLength = value;
    internal static byte GetScopeStatus(NativeManager* m) => m->ScopeStatus;
    internal static void SetScopeStatus(NativeManager* m, byte value) => m->ScopeStatus = value;
    internal static int GetScopeTemperature(NativeManager* m) => m->ScopeTemperature;
    internal static void SetScopeTemperature(NativeManager* m, int value) => m->ScopeTemperature = value;
    internal static ushort GetPhaseStepNumber(NativeManager* m) => m->PhaseStepNumber;
    internal static void SetPhaseStepNumber(NativeManager* m, ushort value) => m->PhaseStepNumber = value;
    internal static byte GetNumberOfChannels(NativeManager* m) => m->NumberOfChannels;
    internal static void SetNumberOfChannels(NativeManager* m, byte value) => m->NumberOfChannels = value;
    internal static byte GetHardwareAverages(NativeManager* m) => m->HardwareAverages;
    internal static void SetHardwareAverages(NativeManager* m, byte value) => m->HardwareAverages = value;
    internal static ushort GetAOP(NativeManager* m, int channel) => (ushort)ManagerCell(m, "AOP", channel);
    internal static ushort GetPhaseStepIndex(NativeManager* m, int index) => (ushort)ManagerCell(m, "PhaseStepIndex", index);
    internal static void SetPhaseStepIndex(NativeManager* m, int index, ushort value) => SetManagerCell(m, "PhaseStepIndex", index, 0, value);

    // Calibration: A/B factors per index, Vrms matrix columns 0-2
    internal static double GetACalibrationFactor(NativeManager* m, int i) => ManagerCell(m, "A", i);
    internal static void SetACalibrationFactor(NativeManager* m, int i, double value) => SetManagerCell(m, "A", i, 0, value);
    internal static double GetACalibrationFactorAOPG1(NativeManager* m, int i) => ManagerCell(m, "AOPG1.A", i);
    internal static void SetACalibrationFactorAOPG1(NativeManager* m, int i, double value) => SetManagerCell(m, "AOPG1.A", i, 0, value);
    internal static double GetACalibrationFactorAOPG2(NativeManager* m, int i) => ManagerCell(m, "AOPG2.A", i);
    internal static void SetACalibrationFactorAOPG2(NativeManager* m, int i, double value) => SetManagerCell(m, "AOPG2.A", i, 0, value);
    internal static double GetACalibrationFactorAOPG3(NativeManager* m, int i) => ManagerCell(m, "AOPG3.A", i);
    internal static void SetACalibrationFactorAOPG3(NativeManager* m, int i, double value) => SetManagerCell(m, "AOPG3.A", i, 0, value);
    internal static double GetBCalibrationFactor(NativeManager* m, int i) => ManagerCell(m, "B", i);
    internal static void SetBCalibrationFactor(NativeManager* m, int i, double value) => SetManagerCell(m, "B", i, 0, value);
    internal static double GetBCalibrationFactorAOPG1(NativeManager* m, int i) => ManagerCell(m, "AOPG1.B", i);
    internal static void SetBCalibrationFactorAOPG1(NativeManager* m, int i, double value) => SetManagerCell(m, "AOPG1.B", i, 0, value);
    internal static double GetBCalibrationFactorAOPG2(NativeManager* m, int i) => ManagerCell(m, "AOPG2.B", i);
    internal static void SetBCalibrationFactorAOPG2(NativeManager* m, int i, double value) => SetManagerCell(m, "AOPG2.B", i, 0, value);
    internal static double GetBCalibrationFactorAOPG3(NativeManager* m, int i) => ManagerCell(m, "AOPG3.B", i);
    internal static void SetBCalibrationFactorAOPG3(NativeManager* m, int i, double value) => SetManagerCell(m, "AOPG3.B", i, 0, value);
    internal static double GetACalibrationFactorAMPG1(NativeManager* m, int i) => ManagerCell(m, "AMPG1.A", i);
    internal static void SetACalibrationFactorAMPG1(NativeManager* m, int i, double value) => SetManagerCell(m, "AMPG1.A", i, 0, value);
    internal static double GetACalibrationFactorAMPG2(NativeManager* m, int i) => ManagerCell(m, "AMPG2.A", i);
    internal static void SetACalibrationFactorAMPG2(NativeManager* m, int i, double value) => SetManagerCell(m, "AMPG2.A", i, 0, value);
    internal static double GetACalibrationFactorAMPG3(NativeManager* m, int i) => ManagerCell(m, "AMPG3.A", i);
    internal static void SetACalibrationFactorAMPG3(NativeManager* m, int i, double value) => SetManagerCell(m, "AMPG3.A", i, 0, value);
    internal static double GetBCalibrationFactorAMPG1(NativeManager* m, int i) => ManagerCell(m, "AMPG1.B", i);
    internal static void SetBCalibrationFactorAMPG1(NativeManager* m, int i, double value) => SetManagerCell(m, "AMPG1.B", i, 0, value);
    internal static double GetBCalibrationFactorAMPG2(NativeManager* m, int i) => ManagerCell(m, "AMPG2.B", i);
    internal static void SetBCalibrationFactorAMPG2(NativeManager* m, int i, double value) => SetManagerCell(m, "AMPG2.B", i, 0, value);
    internal static double GetBCalibrationFactorAMPG3(NativeManager* m, int i) => ManagerCell(m, "AMPG3.B", i);
    internal static void SetBCalibrationFactorAMPG3(NativeManager* m, int i, double value) => SetManagerCell(m, "AMPG3.B", i, 0, value);
    internal static double GetVrms(NativeManager* m, int i, int column) => ManagerCell(m, "Vrms", i, column);
    internal static void SetVrms(NativeManager* m, int i, int column, double value) => SetManagerCell(m, "Vrms", i, column, value);
    internal static double GetSircReferenceRate(NativeManager* m, int channel) => ManagerCell(m, "SircReferenceRate", channel);
    internal static void SetSircReferenceRate(NativeManager* m, int channel, double value) => SetManagerCell(m, "SircReferenceRate", channel, 0, value);

    // Calibration tables: getters hand back fresh blocks the wrapper frees with FreeBlock
    internal static double* GetTimeCalibration(NativeManager* m) => ManagerTable(m, "TimeCalibration", 0, 0, 4096);
    internal static void SetTimeCalibration(NativeManager* m, double* values, int count) => SetManagerTable(m, "TimeCalibration", 0, 0, values, count);
    internal static double* GetSIRCGain(NativeManager* m, int slot, int channel) => ManagerTable(m, "SircGain", channel, slot, 6400);
    internal static void SetSIRCGain(NativeManager* m, int slot, int channel, double* values, int count) => SetManagerTable(m, "SircGain", channel, slot, values, count);
    internal static double* GetSIRCElectrical(NativeManager* m, int channel) => ManagerTable(m, "SircElectrical", channel, 0, 6400);
    internal static void SetSIRCElectrical(NativeManager* m, int channel, double* values, int count) => SetManagerTable(m, "SircElectrical", channel, 0, values, count);
    internal static double* GetDCA(NativeManager* m, int channel) => ManagerTable(m, "DCA", channel, 0, 6400);
    internal static void SetDCA(NativeManager* m, double* values, int count, int channel) => SetManagerTable(m, "DCA", channel, 0, values, count);
}
