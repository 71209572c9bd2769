/*
 * Wraps a native device configuration struct so that each setting reads and writes its native
 * field in place, raising PropertyChanged only when the stored value actually changes. The
 * constructor also builds per-channel collections: three gain-control items per channel, one for
 * each gain level, and one AOP-level item per channel, whose changes are routed to
 * onAOPLevelValueChanged. Capability flags are not stored here; they are asked of the parent
 * device's configuration manager on every read.
 */
using Fenlato.DSO.DotNet.SystemFramework;

using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Runtime.CompilerServices;

namespace Fenlato.DSO.DotNet
{
    /// <summary>
    /// The settings half of DeviceConfiguration: every setting lives in the native configuration and
    /// raises PropertyChanged when it changes; the device's capabilities are read from the parent
    /// device's configuration manager, so both views agree.
    /// </summary>
    public partial class DeviceConfiguration
    {
        /// <summary>
        /// Keeps the native configuration and the parent device, and builds one gain-control item per
        /// channel and gain level and one AOP-level item per channel.
        /// </summary>
        public unsafe DeviceConfiguration(Fenlato.DSO.DeviceConfiguration* nativeConfigData, Device parentDevice)
        {
            // The pointer itself is kept, so every property below works on the native struct
            // directly; it must stay valid for as long as this object is used.
            _nativeConfig = nativeConfigData;
            _parentDevice = parentDevice;
            // The measurement settings are given the address of the Measurements member of the
            // same native struct, so both objects work on one block of storage.
            _measConfig = new MeasurementConfiguration(&nativeConfigData->Measurements);
            _gainControl1 = new ObservableCollection<GainControlItem>();
            _gainControl2 = new ObservableCollection<GainControlItem>();
            _gainControl3 = new ObservableCollection<GainControlItem>();
            _aopLevel = new ObservableCollection<AopLevelItem>();
            // The collections are sized from ChannelCount as read at construction; with
            // ChannelCount 4, each of the three gain collections holds items for channels 0 to 3,
            // and there are four AOP-level items.
            for (int i = 0; i < ChannelCount; i++)
            {
                _gainControl1.Add(new GainControlItem(this, i, Gain_Level_Enum.E_firstLevelGain));
                _gainControl2.Add(new GainControlItem(this, i, Gain_Level_Enum.E_secondLevelGain));
                _gainControl3.Add(new GainControlItem(this, i, Gain_Level_Enum.E_ThirdLevelGain));
                var aopLevel = new AopLevelItem(i);
                // AopLevelItem raises PropertyChanged with itself as sender, so the handler
                // receives the item and can tell from its ChannelIndex which channel changed.
                aopLevel.PropertyChanged += onAOPLevelValueChanged;
                _aopLevel.Add(aopLevel);
            }
        }

        /// <summary>
        /// The field is passed by reference, so for the native-backed properties the store lands
        /// directly in the native struct. An equal value, compared with the default comparer, skips
        /// both the store and the notification. The name defaults to the calling property's name
        /// through CallerMemberName.
        /// </summary>
        private void Set<T>(ref T field, T value, [CallerMemberName] string name = null)
        {
            if (EqualityComparer<T>.Default.Equals(field, value))
                return;
            field = value;
            NotifyPropertyChanged(name);
        }

        /// <summary>
        /// Every setting below follows one pattern: the getter reads the native field, and the
        /// setter passes that same field by reference to Set.
        /// </summary>
        public unsafe int ChannelCount { get => _nativeConfig->ChannelCount; set => Set(ref _nativeConfig->ChannelCount, value); }
        /// <summary>Line rate in Gbit/s.</summary>
        public unsafe double LineRate { get => _nativeConfig->LineRate; set => Set(ref _nativeConfig->LineRate, value); }
        public unsafe SignalCodingEnum SignalCoding { get => _nativeConfig->SignalCoding; set => Set(ref _nativeConfig->SignalCoding, value); }
        public unsafe double AdcRate { get => _nativeConfig->AdcRate; set => Set(ref _nativeConfig->AdcRate, value); }
        public unsafe double SignalRate { get => _nativeConfig->SignalRate; set => Set(ref _nativeConfig->SignalRate, value); }
        /// <summary>Input (trigger) frequency in MHz: line rate * 1000 / InputFrequencyDiv.</summary>
        public unsafe double InputFrequency { get => _nativeConfig->InputFrequency; set => Set(ref _nativeConfig->InputFrequency, value); }
        public unsafe double InputFrequencyDiv { get => _nativeConfig->InputFrequencyDiv; set => Set(ref _nativeConfig->InputFrequencyDiv, value); }
        public unsafe double PTBFrequency { get => _nativeConfig->PTBFrequency; set => Set(ref _nativeConfig->PTBFrequency, value); }
        public unsafe double SamplingFrequency { get => _nativeConfig->SamplingFrequency; set => Set(ref _nativeConfig->SamplingFrequency, value); }
        public unsafe int CaptureDataLength { get => _nativeConfig->CaptureDataLength; set => Set(ref _nativeConfig->CaptureDataLength, value); }
        /// <summary>Bit i set means channel i is enabled.</summary>
        public unsafe int EnabledChannels { get => _nativeConfig->EnabledChannels; set => Set(ref _nativeConfig->EnabledChannels, value); }
        public unsafe int HardwareAverages { get => _nativeConfig->HardwareAverages; set => Set(ref _nativeConfig->HardwareAverages, value); }
        public unsafe int PatternLength { get => _nativeConfig->PatternLength; set => Set(ref _nativeConfig->PatternLength, value); }
        public unsafe int PhaseShifterSteps { get => _nativeConfig->PhaseShifterSteps; set => Set(ref _nativeConfig->PhaseShifterSteps, value); }
        public unsafe int phaseShifterSlices { get => _nativeConfig->PhaseShifterSlices; set => Set(ref _nativeConfig->PhaseShifterSlices, value); }
        public unsafe int samplesPerBit { get => _nativeConfig->SamplesPerBit; set => Set(ref _nativeConfig->SamplesPerBit, value); }
        public unsafe bool IsCDREnabled { get => _nativeConfig->IsCDREnabled; set => Set(ref _nativeConfig->IsCDREnabled, value); }
        public unsafe bool IsPNQDoubled { get => _nativeConfig->IsPNQDoubled; set => Set(ref _nativeConfig->IsPNQDoubled, value); }
        public unsafe bool IsSSPRQ { get => _nativeConfig->IsSSPRQ; set => Set(ref _nativeConfig->IsSSPRQ, value); }
        public unsafe bool IsSimulating { get => _nativeConfig->IsSimulating; set => Set(ref _nativeConfig->IsSimulating, value); }
        public unsafe bool PTBEnabled { get => _nativeConfig->PTBEnabled; set => Set(ref _nativeConfig->PTBEnabled, value); }
        public unsafe bool UsePhaseShifter { get => _nativeConfig->UsePhaseShifter; set => Set(ref _nativeConfig->UsePhaseShifter, value); }

        /// <summary>The device has the DC (CDR) chip.</summary>
        public bool HasDC => _parentDevice.ConfigurationManager.GetHasCDR();
        /// <summary>
        /// Like HasDC, this is queried from the configuration manager on every read rather than
        /// cached.
        /// </summary>
        public bool HasPTB => _parentDevice.ConfigurationManager.GetHasPTB();
    }
}
