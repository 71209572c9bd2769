/*
 * Holds the settings saved for one past device connection: address, signal coding, line rate,
 * pattern, input frequency, waveform, sample and averaging counts, and the PTB options. Every
 * property carries XmlAttribute, so XmlSerializer writes each one as an attribute of a single
 * element. Every setter raises PropertyChanged with its own name so that bound views refresh.
 * Values are stored as given, with no validation, range check or duplicate detection. An entry also
 * carries a device's settings to and from a configuration file.
 */
using Fenlato.DSO.DotNet;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;

namespace DSOGen3
{
    public class DeviceHistoryEntry : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        private string _ipAddress = "";
        /// <summary>
        /// A new entry defaults to NRZ coding and pattern 127. The three counts start at 1, while
        /// line rate, input frequency and the PTB settings start at 0 or false.
        /// </summary>
        private Fenlato.DSO.DotNet.SystemFramework.SignalCodingEnum _signalCoding = Fenlato.DSO.DotNet.SystemFramework.SignalCodingEnum.NRZ;
        private double _lineRate;
        private int _pattern = 127;
        private bool _isSSPRQ;
        private double _inputFrequency;
        private int _numberOfWaveforms = 1;
        private int _samplesPerSymbol = 1;
        private int _hardwareAverages = 1;
        private bool _ptbEnabled;
        private double _PTBFrequency;//PTB Frequency

        /// <summary>
        /// XmlAttribute makes XmlSerializer write this as an attribute, so it must stay a simple
        /// value. The bool, double, int and enum properties below are written the same way, with
        /// the enum written by member name.
        /// </summary>
        [System.Xml.Serialization.XmlAttribute]
        public string IpAddress
        {
            get { return _ipAddress; }
            set
            {
                _ipAddress = value;
                // Raised on every assignment, even when the value is unchanged; with no
                // subscribers the null check skips it. The other setters follow the same pattern.
                if (PropertyChanged != null)
                    PropertyChanged(this, new PropertyChangedEventArgs("IpAddress"));
            }
        }
                
        [System.Xml.Serialization.XmlAttribute]
        public Fenlato.DSO.DotNet.SystemFramework.SignalCodingEnum SignalCoding
        {
            get { return _signalCoding; }
            set
            {
                _signalCoding = value;
                if (PropertyChanged != null)
                    PropertyChanged(this, new PropertyChangedEventArgs("SignalCoding"));
            }
        }

        [System.Xml.Serialization.XmlAttribute]
        public double LineRate
        {
            get { return _lineRate; }
            set
            {
                _lineRate = value;
                if (PropertyChanged != null)
                    PropertyChanged(this, new PropertyChangedEventArgs("LineRate"));
            }
        }

        [System.Xml.Serialization.XmlAttribute]
        public int Pattern
        {
            get { return _pattern; }
            set
            {
                _pattern = value;
                if (PropertyChanged != null)
                    PropertyChanged(this, new PropertyChangedEventArgs("Pattern"));
            }
        }

        [System.Xml.Serialization.XmlAttribute]
        public bool IsSSPRQ
        {
            get { return _isSSPRQ; }
            set
            {
                _isSSPRQ = value;
                if (PropertyChanged != null)
                    PropertyChanged(this, new PropertyChangedEventArgs("IsSSPRQ"));
            }
        }

        [System.Xml.Serialization.XmlAttribute]
        public double InputFrequency
        {
            get { return _inputFrequency; }
            set
            {
                _inputFrequency = value;
                if (PropertyChanged != null)
                    PropertyChanged(this, new PropertyChangedEventArgs("InputFrequency"));
            }
        }

        [System.Xml.Serialization.XmlAttribute]
        public int NumberOfWaveforms
        {
            get { return _numberOfWaveforms; }
            set
            {
                _numberOfWaveforms = value;
                if (PropertyChanged != null)
                    PropertyChanged(this, new PropertyChangedEventArgs("NumberOfWaveforms"));
            }
        }

        [System.Xml.Serialization.XmlAttribute]
        public int SamplesPerSymbol
        {
            get { return _samplesPerSymbol; }
            set
            {
                _samplesPerSymbol = value;
                if (PropertyChanged != null)
                    PropertyChanged(this, new PropertyChangedEventArgs("SamplesPerSymbol"));
            }
        }

        [System.Xml.Serialization.XmlAttribute]
        public int HardwareAverages
        {
            get { return _hardwareAverages; }
            set
            {
                _hardwareAverages = value;
                if (PropertyChanged != null)
                    PropertyChanged(this, new PropertyChangedEventArgs("HardwareAverages"));
            }
        }

        /// <summary>
        /// PTBEnabled and PTBFrequency are independent fields; a frequency is kept and serialized
        /// even while PTB is disabled.
        /// </summary>
        [System.Xml.Serialization.XmlAttribute]
        public bool PTBEnabled
        {
            get { return _ptbEnabled; }
            set
            {
                _ptbEnabled = value;
                if (PropertyChanged != null)
                    PropertyChanged(this, new PropertyChangedEventArgs("PTBEnabled"));
            }
        }

        [System.Xml.Serialization.XmlAttribute]
        public double PTBFrequency
        {
            get { return _PTBFrequency; }
            set
            {
                _PTBFrequency = value;
                if (PropertyChanged != null)
                    PropertyChanged(this, new PropertyChangedEventArgs("PTBFrequency"));
            }
        }

        /// <summary>
        /// Puts the device's entry first in the history (Apply records into the first entry). A
        /// device without one gets a new entry of its current settings.
        /// </summary>
        public static void MoveToFront(List<DeviceHistoryEntry> history, Device device)
        {
            var entry = history.FirstOrDefault(h => h.IpAddress == device.IpAddress) ?? new DeviceHistoryEntry { IpAddress = device.IpAddress };
            if (!history.Remove(entry)) entry.Read(device.ConfigurationData);
            history.Insert(0, entry);
        }

        /// <summary>
        /// Takes a configuration's settings, the samples per symbol as Apply records them.
        /// </summary>
        public void Read(DeviceConfiguration c)
        {
            SignalCoding = c.SignalCoding; LineRate = c.LineRate; Pattern = c.PatternLength; IsSSPRQ = c.IsSSPRQ; InputFrequency = c.InputFrequency;
            NumberOfWaveforms = c.phaseShifterSlices; SamplesPerSymbol = c.UsePhaseShifter ? c.PhaseShifterSteps : c.samplesPerBit;
            HardwareAverages = c.HardwareAverages; PTBEnabled = c.PTBEnabled; PTBFrequency = c.PTBFrequency;
        }

        /// <summary>
        /// Gives a configuration these settings, with the divider and the number of samples that
        /// follow from them, as the header's boxes derive them.
        /// </summary>
        public void Write(DeviceConfiguration c)
        {
            c.SignalCoding = SignalCoding; c.LineRate = LineRate; c.PatternLength = Pattern; c.IsSSPRQ = IsSSPRQ; c.InputFrequency = InputFrequency;
            c.InputFrequencyDiv = LineRate * 1000.0 / InputFrequency; c.phaseShifterSlices = NumberOfWaveforms; c.PhaseShifterSteps = c.samplesPerBit = SamplesPerSymbol;
            c.CaptureDataLength = Pattern * SamplesPerSymbol; c.HardwareAverages = HardwareAverages; c.PTBEnabled = PTBEnabled; c.PTBFrequency = PTBFrequency;
        }
    }
}
