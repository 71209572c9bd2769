/*
 * Row objects for per-channel binding. GainControlItem holds no gain of its own: each read or
 * write of Value goes to the device configuration's Vrms gain accessor chosen by Level.
 * AopLevelItem keeps its own gain-level choice. Both raise PropertyChanged for Value.
 */
using Fenlato.DSO.DotNet.SystemFramework;

using System.ComponentModel;

namespace Fenlato.DSO.DotNet
{
    /// <summary>
    /// The Vrms gain of one channel at one gain level (GainControl1-3 hold levels 1-3), read from and
    /// written to the device configuration.
    /// </summary>
    public class GainControlItem : INotifyPropertyChanged
    {
        private readonly DeviceConfiguration _config;

        public GainControlItem(DeviceConfiguration config, int channelIndex, Gain_Level_Enum level)
        {
            _config = config;
            ChannelIndex = channelIndex;
            Level = level;
        }

        public event PropertyChangedEventHandler PropertyChanged;
        public int ChannelIndex { get; }
        public Gain_Level_Enum Level { get; }

        public double Value
        {
            get
            {
                // Only the first two levels are matched by name; any other Level value, including
                // E_ThirdLevelGain, falls to the third gain's accessor.
                switch (Level)
                {
                    case Gain_Level_Enum.E_firstLevelGain: return _config.GetVrmsGain1(ChannelIndex);
                    case Gain_Level_Enum.E_secondLevelGain: return _config.GetVrmsGain2(ChannelIndex);
                    default: return _config.GetVrmsGain3(ChannelIndex);
                }
            }
            set
            {
                switch (Level)
                {
                    case Gain_Level_Enum.E_firstLevelGain: _config.SetVrmsGain1(ChannelIndex, value); break;
                    case Gain_Level_Enum.E_secondLevelGain: _config.SetVrmsGain2(ChannelIndex, value); break;
                    default: _config.SetVrmsGain3(ChannelIndex, value); break;
                }
                // Raised after every store, even when the written value equals the previous one,
                // unlike AopLevelItem, which compares first.
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(Value)));
            }
        }
    }

    /// <summary>
    /// The gain level chosen for one channel's average optical power.
    /// </summary>
    public class AopLevelItem : INotifyPropertyChanged
    {
        /// <summary>
        /// Holds the enum's default value of zero until it is first set.
        /// </summary>
        private Gain_Level_Enum _value;

        public AopLevelItem(int channelIndex)
        {
            ChannelIndex = channelIndex;
        }

        public event PropertyChangedEventHandler PropertyChanged;
        public int ChannelIndex { get; }

        public Gain_Level_Enum Value
        {
            get { return _value; }
            set
            {
                // An unchanged value returns early, so no event is raised and
                // onAOPLevelValueChanged in DeviceConfiguration is not called.
                if (_value == value)
                    return;
                _value = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(Value)));
            }
        }
    }
}
