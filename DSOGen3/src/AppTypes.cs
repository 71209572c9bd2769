/*
 * Small types the program's files use: the log imported by ControlsProperties, the temperature
 * entries it lists, the channel items of the header's channel popup, the capture modes of the run
 * button's drop-down, the exception Apply treats as fatal and the object a filter drag carries.
 */
using System;
using System.ComponentModel;
using System.Windows.Media;

namespace DSOGen3
{
    /// <summary>
    /// ControlsProperties imports it with using static; none of its members is called yet.
    /// </summary>
    public static class AppLog
    {
    }

    /// <summary>
    /// An entry of ControlsProperties.Temps.
    /// </summary>
    public class TemperatureEntry
    {
    }

    /// <summary>
    /// One channel in the header's channel popup: its check box binds Enabled, its label Name.
    /// </summary>
    public class ChannelSelectorItem : INotifyPropertyChanged
    {
        private bool _enabled;
        private string _name;

        public event PropertyChangedEventHandler PropertyChanged;

        public bool Enabled
        {
            get { return _enabled; }
            set { _enabled = value; PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(Enabled))); }
        }

        public string Name
        {
            get { return _name; }
            set { _name = value; PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(Name))); }
        }
    }

    /// <summary>
    /// One capture mode in the run button's drop-down.
    /// </summary>
    public class CaptureModeModel
    {
        public string Name { get; set; }
        public bool IsChecked { get; set; }
        public ImageSource Flag { get; set; }
    }

    /// <summary>
    /// A file the program needs could not be loaded; Apply shuts the program down on it.
    /// </summary>
    public class FileNotLoadedException : Exception
    {
    }

    /// <summary>
    /// What a drag from the program's panels carries: the kind of data and the data itself.
    /// </summary>
    public class MLDragObject
    {
        public MLDragObject(MlDraggedDataType type, object data)
        {
            Type = type;
            Data = data;
        }

        public MlDraggedDataType Type { get; }
        public object Data { get; }
    }
}
