// Stand-in for the native per-channel device configuration behind Fenlato's DeviceConfiguration
// (the struct Fenlato.DSO.DeviceConfiguration, its measurements block and the Module1 functions the
// wrapper calls). Each function is named after the wrapper member that calls it, and each public
// getter of the wrapper returns what its public setter stored. Defaults are those of the simulated DSO.
using System;
using Fenlato.DSO.DotNet.SystemFramework;

namespace Fenlato.DSO.Timebase
{
    public struct MeasurementsConfiguration
    {
        public int PercentUIForLevels;
    }
}

namespace Fenlato.DSO
{
    public unsafe struct DeviceConfiguration
    {
        public const int MaxChannels = 16;

        public int ChannelCount, CaptureDataLength, EnabledChannels, HardwareAverages, PatternLength;
        public int PhaseShifterSteps, PhaseShifterSlices, SamplesPerBit;
        public double LineRate, AdcRate, SignalRate, InputFrequency, InputFrequencyDiv, PTBFrequency, SamplingFrequency;
        public SignalCodingEnum SignalCoding;
        public bool IsCDREnabled, IsPNQDoubled, IsSSPRQ, IsSimulating, PTBEnabled, UsePhaseShifter;
        public Timebase.MeasurementsConfiguration Measurements;
        public fixed double ACalibrationFactor[MaxChannels];
        public fixed double BCalibrationFactor[MaxChannels];
        public fixed double CurrentVrmsGain[MaxChannels];
        public fixed double VrmsGain1[MaxChannels];
        public fixed double VrmsGain2[MaxChannels];
        public fixed double VrmsGain3[MaxChannels];
    }
}

internal unsafe partial class Module1
{
    /// <summary>A new configuration of the simulated DSO: 4 channels, all enabled, 26.5625 Gbit/s NRZ PRBS7.</summary>
    internal static Fenlato.DSO.DeviceConfiguration* CreateDeviceConfiguration()
    {
        var config = (Fenlato.DSO.DeviceConfiguration*)@new((ulong)sizeof(Fenlato.DSO.DeviceConfiguration));
        config->ChannelCount = 4;
        config->EnabledChannels = 0xF;
        config->LineRate = 26.5625;
        config->SignalCoding = SignalCodingEnum.NRZ;
        config->PatternLength = 127;
        config->InputFrequencyDiv = 16;
        // MHz
        config->InputFrequency = config->SamplingFrequency = config->LineRate * 1000.0 / config->InputFrequencyDiv;
        // The program keeps samples per bit equal to the phase shifter's steps; a capture holds the whole pattern.
        config->PhaseShifterSteps = config->SamplesPerBit = 32;
        config->CaptureDataLength = config->PatternLength * config->SamplesPerBit;
        config->PhaseShifterSlices = config->HardwareAverages = 1;
        config->Measurements.PercentUIForLevels = 20;
        for (int i = 0; i < Fenlato.DSO.DeviceConfiguration.MaxChannels; i++)
        {
            config->ACalibrationFactor[i] = config->CurrentVrmsGain[i] = 1.0;
            config->VrmsGain1[i] = config->VrmsGain2[i] = config->VrmsGain3[i] = 1.0;
        }
        return config;
    }

    private static double* ConfigurationChannel(double* table, int channelIndex)
    {
        if ((uint)channelIndex >= Fenlato.DSO.DeviceConfiguration.MaxChannels)
            throw new ArgumentOutOfRangeException(nameof(channelIndex));
        return table + channelIndex;
    }

    // AcquisitionDataLength: the samples one acquisition holds.
    internal static int GetAcquisitionDataLength(Fenlato.DSO.DeviceConfiguration* config) => config->CaptureDataLength;

    internal static void SetACalibrationFactor(Fenlato.DSO.DeviceConfiguration* config, int channelIndex, double value) => *ConfigurationChannel(config->ACalibrationFactor, channelIndex) = value;
    internal static void SetBCalibrationFactor(Fenlato.DSO.DeviceConfiguration* config, int channelIndex, double value) => *ConfigurationChannel(config->BCalibrationFactor, channelIndex) = value;
    internal static void SetCurrentVrmsGain(Fenlato.DSO.DeviceConfiguration* config, int channelIndex, double value) => *ConfigurationChannel(config->CurrentVrmsGain, channelIndex) = value;
    internal static void SetVrmsGain1(Fenlato.DSO.DeviceConfiguration* config, int channelIndex, double value) => *ConfigurationChannel(config->VrmsGain1, channelIndex) = value;
    internal static void SetVrmsGain2(Fenlato.DSO.DeviceConfiguration* config, int channelIndex, double value) => *ConfigurationChannel(config->VrmsGain2, channelIndex) = value;
    internal static void SetVrmsGain3(Fenlato.DSO.DeviceConfiguration* config, int channelIndex, double value) => *ConfigurationChannel(config->VrmsGain3, channelIndex) = value;

    internal static double GetCurrentVrmsGain(Fenlato.DSO.DeviceConfiguration* config, int channelIndex) => *ConfigurationChannel(config->CurrentVrmsGain, channelIndex);
    internal static double GetVrmsGain1(Fenlato.DSO.DeviceConfiguration* config, int channelIndex) => *ConfigurationChannel(config->VrmsGain1, channelIndex);
    internal static double GetVrmsGain2(Fenlato.DSO.DeviceConfiguration* config, int channelIndex) => *ConfigurationChannel(config->VrmsGain2, channelIndex);
    internal static double GetVrmsGain3(Fenlato.DSO.DeviceConfiguration* config, int channelIndex) => *ConfigurationChannel(config->VrmsGain3, channelIndex);
}
