/*
 * Keeps the bindable UI state that windows read through INotifyPropertyChanged. Some values are
 * stored and set by other code, and some flags are computed on each read from capture,
 * phase-shifter, simulation and theme state. Two handlers are meant to be subscribed to the
 * configuration data and the processing engine. The first relays each change name and shows the
 * apply/cancel controls for edits that need confirming; the second mirrors the engine's capture
 * flag into IsCapturing. Setters of the state flags raise change events for every computed
 * property that reads them, because computed properties have no setter of their own to announce a
 * new value.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows;
using ML;
using static DSOGen3.AppLog;
using System.Runtime.CompilerServices;
using Fenlato.DSO.DotNet.SystemFramework;
using System.ComponentModel;

namespace DSOGen3
{
    /// <summary>
    /// Computed properties such as IsDeviceSettingsEnabled store nothing, so a view sees a new
    /// value only when some setter raises their name. Any new input added to one of them must also
    /// be announced wherever that input changes.
    /// </summary>
    public class ControlsProperties : INotifyPropertyChanged
    {
        /// <summary>
        /// Source of the device, processing engine, configuration and theme settings read by the
        /// computed getters; it is assigned only in the constructor.
        /// </summary>
        ConnectionContext _context;
        private bool _ftRemoveOptionVisible = true;
        /// <summary>
        /// Starts Hidden, so StartVisible is Visible and IsSParamsEnabled and
        /// IsSaveConfigMenuItemEnabled are true until a configuration edit shows the apply/cancel
        /// controls.
        /// </summary>
        private Visibility _applyCancelVisible = Visibility.Hidden;
        private bool _applyCancelEnabled = true;
        private bool _isCaptureButtonEnabled = true;
        private bool _isCancelButtonEnabled;
        private CaptureStatus _statusBarCaptureStatus;
        private int _numberOfAquisitionsCaptured;
        private int _maxSamplesPerSymbol = 4095;
        private int _maxHardwareAverages;
        private int _numberOfWaveforms;
        private bool _isUserDefinedInputFreqReadOnly;
        private MLTextBox.Validation _inputFrequencyDividerType;
        private bool _isPhaseShifterProcessing;
        private int _temperature;
        private double _aop;
        private int _firstOpticalChannelIndex;
        private string _playPauseImage = "/Images/Dark/PlayIconGray.png";
        private string _aopStatusBarLabelContent = "AOP (CH0)";
        private int _numberOfSessions;
        /// <summary>
        /// Both CDR collections start null; the getters that index them treat null as nothing
        /// locked and an SNR value of 0.
        /// </summary>
        private ObservableCollection<bool> _cdrLock;
        private ObservableCollection<double> _cdrSNRValues;
        private ushort _cdrTemperature;
        /// <summary>
        /// Maps each OToEType member to the text shown for it; a lookup by indexer on a key not
        /// listed here throws KeyNotFoundException.
        /// </summary>
        public Dictionary<OToEType, string> OToEDisplayedLabelDictionary = new Dictionary<OToEType, string>()
        {
            { OToEType.Unknown, "Unknown" },
            { OToEType.None, "None" },
            { OToEType.RX25AF, "25GHz SM" },
            { OToEType.RX25BF, "25GHz Broadband" },
            { OToEType.RX25DF, "25GHz MM" },
            { OToEType.Rx38, "38GHz MM" },
            { OToEType.RX42AF, "42GHz SM" }
        };
        private bool _isPNQDoubledCheckboxVisible = true;
        private bool _isSimulatingFromFile;
        private bool _isCapturing;
        bool _isContinuousCaptureProcessing;
        public bool PhaseShifterErrorOccured;
        private bool _isInitiallySimulating;
        /// <summary>
        /// Created empty rather than null, so bindings and code adding entries can use it before
        /// any assignment through Temps.
        /// </summary>
        ObservableCollection<TemperatureEntry> _temps = new ObservableCollection<TemperatureEntry>();
        bool _isVerticalSettingsEnabled = true;
        bool _aopLevel = true;
        private bool _enableMainContext;
        double _fontSize = 12;
        System.Windows.FontWeight _fontWeight = FontWeights.Medium;
        private bool _updateStatusbarAOPValue = true;

        /// <summary>
        /// Stores the context only and attaches no handlers, so the two handlers below run only
        /// once they are subscribed to their sources.
        /// </summary>
        public ControlsProperties(ConnectionContext context)
        {
            _context = context;
        }
        
        #region Event Handlers

        /// <summary>
        /// Re-raises every configuration property name on this object first, so bindings here to a
        /// property of the same name refresh. Edits to line rate, input frequency, signal coding or
        /// pattern length then show the apply/cancel controls. Through the ApplyCancelVisible
        /// setter, this also hides Start and turns IsSParamsEnabled and IsSaveConfigMenuItemEnabled
        /// false. Any other name gets only the relay.
        /// </summary>
        public void ConfigurationData_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            NotifyPropertyChanged(e.PropertyName);

            switch (e.PropertyName)
            {
                case "LineRate":
                case "InputFrequency":
                case "SignalCoding":
                case "PatternLength":
                    ApplyCancelVisible = System.Windows.Visibility.Visible;
                    break;

                // IsAccumulationEnabled reads UsePhaseShifter directly, so it has to be
                // re-announced here as well as showing apply/cancel.
                case "UsePhaseShifter":
                    NotifyPropertyChanged("IsAccumulationEnabled");
                    ApplyCancelVisible = System.Windows.Visibility.Visible;
                    break;

                // IsCDRLockStatusVisible is the AND of these two settings, so a change in either
                // one must refresh it.
                case "HasDC":
                case "IsCDREnabled":
                    NotifyPropertyChanged("IsCDRLockStatusVisible");
                    break;
            }
        }

        /// <summary>
        /// Only IsCapturing is acted on. The engine's flag is copied through the IsCapturing
        /// setter, which announces every capture-dependent enable flag. When capture starts while
        /// the configuration is not simulating, SetCorrectAOPLevel is called on the application
        /// context; stopping capture or simulating skips that call.
        /// </summary>
        public void ProcessingEngine_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "IsCapturing")
            {
                IsCapturing = _context.DSODevice.ProcessingEngine.IsCapturing;
                if (IsCapturing && !App.Context.DSODevice.ConfigurationData.IsSimulating)
                    App.Context.SetCorrectAOPLevel();
            }
        }

        #endregion
        
        #region INotifyPropertyChanged Members

        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// Raises PropertyChanged for the given name, or for the calling member's name when none is
        /// passed; with no subscribers it does nothing. Callers in this class pass names
        /// explicitly, including names of computed properties other than their own.
        /// </summary>
        private void NotifyPropertyChanged([CallerMemberName] string propertyName = "")
        {
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }
        #endregion

        /// <summary>
        /// True whenever apply/cancel is not Visible, so this stays false while a configuration
        /// edit is waiting to be applied or cancelled.
        /// </summary>
        public bool IsSParamsEnabled { get { return _applyCancelVisible != Visibility.Visible; } }

        public bool FTRemoveOptionVisible
        {
            get { return _ftRemoveOptionVisible; }
            set
            {
                _ftRemoveOptionVisible = value;
                NotifyPropertyChanged("FTRemoveOptionVisible");
            }
        }

        /// <summary>
        /// Same rule as IsSParamsEnabled, read through the property instead of the field, with the
        /// same result.
        /// </summary>
        public bool IsSaveConfigMenuItemEnabled { get { return ApplyCancelVisible != Visibility.Visible; } }
        public Visibility ApplyCancelVisible
        {
            get { return _applyCancelVisible; }
            set
            {
                // Simulating from a file forces Hidden whatever value is given; for example,
                // setting Visible while IsSimulatingFromFile is true still stores Hidden. The
                // three extra names are raised because StartVisible, IsSParamsEnabled and
                // IsSaveConfigMenuItemEnabled are all computed from this field.
                _applyCancelVisible = IsSimulatingFromFile ? System.Windows.Visibility.Hidden : value;
                NotifyPropertyChanged("ApplyCancelVisible");
                NotifyPropertyChanged("StartVisible");
                NotifyPropertyChanged("IsSParamsEnabled");
                NotifyPropertyChanged("IsSaveConfigMenuItemEnabled");
            }
        }

        public bool ApplyCancelEnabled
        {
            get { return _applyCancelEnabled; }
            set
            {
                _applyCancelEnabled = value;
                NotifyPropertyChanged("ApplyCancelEnabled");
            }
        }

        public bool IsCaptureButtonEnabled
        {
            get { return _isCaptureButtonEnabled; }
            set
            {
                _isCaptureButtonEnabled = value;
                NotifyPropertyChanged("IsCaptureButtonEnabled");
            }
        }

        /// <summary>
        /// Opposite of ApplyCancelVisible: Visible when that is Hidden or Collapsed, Hidden when it
        /// is Visible, so Start and apply/cancel never show together.
        /// </summary>
        public Visibility StartVisible
        {
            get
            {
                if (_applyCancelVisible != Visibility.Visible)
                    return System.Windows.Visibility.Visible;
                else
                    return System.Windows.Visibility.Hidden;
            }
        }

        /// <summary>
        /// Read live from the configuration; refreshed through the UsePhaseShifter case in
        /// ConfigurationData_PropertyChanged.
        /// </summary>
        public bool IsAccumulationEnabled { get { return _context.DSODevice.ConfigurationData.UsePhaseShifter; } }

        public bool IsCancelButtonEnabled
        {
            get { return _isCancelButtonEnabled; }
            set
            {
                _isCancelButtonEnabled = value;
                NotifyPropertyChanged("IsCancelButtonEnabled");
            }
        }

        public CaptureStatus StatusBarCaptureStatus
        {
            get { return _statusBarCaptureStatus; }
            set
            {
                _statusBarCaptureStatus = value;
                NotifyPropertyChanged("StatusBarCaptureStatus");
            }
        }

        public int NumberOfAquisitionsCaptured
        {
            get { return _numberOfAquisitionsCaptured; }
            set
            {
                _numberOfAquisitionsCaptured = value;
                NotifyPropertyChanged("NumberOfAquisitionsCaptured");
            }
        }

        public int MaxSamplesPerSymbol
        {
            get { return _maxSamplesPerSymbol; }
            set
            {
                _maxSamplesPerSymbol = value;
                NotifyPropertyChanged("MaxSamplesPerSymbol");
            }
        }

        public int MaxHardwareAverages
        {
            get { return _maxHardwareAverages; }
            set
            {
                _maxHardwareAverages = value;
                NotifyPropertyChanged("MaxHardwareAverages");
            }
        }

        public int NumberOfWaveforms
        {
            get { return _numberOfWaveforms; }
            set
            {
                _numberOfWaveforms = value;
                NotifyPropertyChanged("NumberOfWaveforms");
                NotifyPropertyChanged("sNumberOfWaveforms");
            }
        }

        public bool IsUserDefinedInputFreqReadOnly
        {
            // Forced read-only while IsDeviceSettingsEnabled is false, so the stored value matters
            // only when device settings are editable. For example, a stored false during capture
            // still reads true.
            get { return IsDeviceSettingsEnabled == false ? true : _isUserDefinedInputFreqReadOnly; }
            set
            {
                _isUserDefinedInputFreqReadOnly = value;
                NotifyPropertyChanged("IsUserDefinedInputFreqReadOnly");
            }
        }

        public MLTextBox.Validation InputFrequencyDividerType
        {
            get { return _inputFrequencyDividerType; }
            set
            {
                _inputFrequencyDividerType = value;
                NotifyPropertyChanged("InputFrequencyDividerType");
            }
        }

        /// <summary>
        /// Editable only when not simulating from a file, not phase-shifter processing, not
        /// capturing and not in continuous capture; any one of the four being true disables it.
        /// </summary>
        public bool IsDeviceSettingsEnabled
        {
            get
            {
                return IsSimulatingFromFile == false && 
                    IsPhaseShifterProcessing == false && IsCapturing == false && IsContinuousCaptureProcessing == false;
            }
        }

        /// <summary>
        /// Ignores simulation and phase-shifter state, unlike IsDeviceSettingsEnabled, so the
        /// button stays usable in those two states.
        /// </summary>
        public bool IsSettingsButtonEnabled
        {
            get
            {
                return IsCapturing == false && IsContinuousCaptureProcessing == false;
            }
        }

        public string PlayPauseImage
        {
            get { return _playPauseImage; }
            set
            {
                // During continuous capture the given path is ignored and the pause icon path is
                // stored. Otherwise the value is stored as given, so the play icon can appear only
                // after IsContinuousCaptureProcessing is cleared and this setter is called again.
                _playPauseImage = IsContinuousCaptureProcessing ?
                    "/Images/Dark/PauseIconGray.png" : value;
                NotifyPropertyChanged("PlayPauseImage");
            }
        }

        public bool IsPhaseShifterProcessing
        {
            get { return _isPhaseShifterProcessing; }
            set
            {
                _isPhaseShifterProcessing = value;
                // Every computed enable flag that reads IsPhaseShifterProcessing is announced so
                // views re-read it; IsVerticalSettingsEnabled is a stored value and is
                // re-announced unchanged.
                NotifyPropertyChanged("IsPhaseShifterProcessing");
                NotifyPropertyChanged("IsDeviceSettingsEnabled");
                NotifyPropertyChanged("IsHorizontalSettingsEnabled");
                NotifyPropertyChanged("IsVerticalSettingsEnabled");
                NotifyPropertyChanged("IsOtherSettingsEnabled");
                NotifyPropertyChanged("IsFilterPanelEnabled");
                NotifyPropertyChanged("IsMeasurementsPanelEnabled");
                NotifyPropertyChanged("IsMeasurementsRecordsEnabled");
                NotifyPropertyChanged("IsFiltersTemplateTreeViewEnabled");
                NotifyPropertyChanged("IsPropertiesEnabled");
            }
        }

        public int Temperature
        {
            get { return _temperature; }
            // Stored as given, without the clamping that AOP applies.
            set { _temperature = value; NotifyPropertyChanged("Temperature"); }
        }

        public ObservableCollection<TemperatureEntry> Temps
        {
            get { return _temps; }
            set
            {
                _temps = value;
                NotifyPropertyChanged("Temps");
            }
        }

        public double AOP
        {
            get { return _aop; }
            set
            {
                // Negative readings are stored as 0; for example, -2.5 becomes 0 while 0.8 stays
                // 0.8.
                _aop = value < 0 ? 0 : value;
                NotifyPropertyChanged("AOP");
            }
        }

        public int FirstOpticalChannelIndex
        {
            get { return _firstOpticalChannelIndex; }
            set
            {
                _firstOpticalChannelIndex = value;
                NotifyPropertyChanged("FirstOpticalChannelIndex");
            }    
        }

        public string AopStatusBarLabelContent
        {
            get { return _aopStatusBarLabelContent; }
            set
            {
                _aopStatusBarLabelContent = value;
                NotifyPropertyChanged("AopStatusBarLabelContent");
            }
        }

                                    
        // Session
        public int NumberOfSessions
        {
            get { return _numberOfSessions; }

            set
            {
                _numberOfSessions = value;
                NotifyPropertyChanged("NumberOfSessions");
            }
        }

        // CDR
        public ObservableCollection<bool> CDRLock
        {
            get { return _cdrLock; }

            // Replacing the collection also announces the three CDR getters derived from it.
            set
            {
                _cdrLock = value;
                NotifyPropertyChanged("CDRLock");
                NotifyPropertyChanged("CDRLockedChannelIndex");
                NotifyPropertyChanged("CDRDisplayedStatus");
                NotifyPropertyChanged("CDRDisplayedSNRValue");
            }
        }

        // CDR lock channel
        public int CDRLockedChannelIndex
        {
            get
            {
                // Position of the first true entry, falling back to 0 when there is no collection
                // or no true entry. For example, [false, true, true] gives 1 and [false, false]
                // gives 0.
                int lockedIndex = _cdrLock == null ? -1 : _cdrLock.IndexOf(true);
                return _cdrLock == null || lockedIndex == -1 ? 0 : lockedIndex;
            }
        }

        // Displayed CDR lock status
        public bool CDRDisplayedStatus
        {
            get 
            {
                // Reads the entry at CDRLockedChannelIndex, so the result is true when any entry
                // is true and otherwise takes entry 0, which is false.
                return _cdrLock == null ? false : _cdrLock[CDRLockedChannelIndex]; 
            }
        }

        public ObservableCollection<double> CDRSNRValues
        {
            get { return _cdrSNRValues; }

            set
            {
                _cdrSNRValues = value;
                NotifyPropertyChanged("CDRSNRValues");
                NotifyPropertyChanged("CDRDisplayedSNRValue");
            }
        }

        // Displayed CDR SNR value
        public double CDRDisplayedSNRValue
        {
            get 
            {
                // Takes the SNR at the index chosen from the lock collection, so the two
                // collections are read in parallel by channel. For example, lock [false, true]
                // with SNR [10.0, 14.5] shows 14.5. A null SNR collection shows 0.
                return _cdrSNRValues == null ? 0 : _cdrSNRValues[CDRLockedChannelIndex]; 
            }
        }
               
        public ushort CDRTemperature
        {
            get { return _cdrTemperature; }

            set
            {
                _cdrTemperature = value;
                NotifyPropertyChanged("CDRTemperature");
            }
        }

        public bool IsCDRLockStatusVisible
        {
            // Reads App.Context rather than the constructor's context; refreshed through the HasDC
            // and IsCDREnabled cases of ConfigurationData_PropertyChanged.
            get { return App.Context.DSODevice.ConfigurationData.HasDC && 
                    App.Context.DSODevice.ConfigurationData.IsCDREnabled; }
        }

        public bool IsPNQDoubledCheckboxVisible
        {
            get { return _isPNQDoubledCheckboxVisible; }
            set
            {
                _isPNQDoubledCheckboxVisible = value;
                NotifyPropertyChanged("IsPNQDoubledCheckboxVisible");
            }
        }

        /// <summary>
        /// Same four-way condition as IsDeviceSettingsEnabled, and it is also announced by the
        /// IsSimulatingFromFile setter.
        /// </summary>
        public bool IsHorizontalSettingsEnabled { get { return IsSimulatingFromFile == false && IsPhaseShifterProcessing == false && IsCapturing == false && IsContinuousCaptureProcessing == false; } }

        public bool IsVerticalSettingsEnabled
        {
            get { return _isVerticalSettingsEnabled; }
            set
            {
                _isVerticalSettingsEnabled = value;
                NotifyPropertyChanged("IsVerticalSettingsEnabled");
            }
        }

        public bool IsOtherSettingsEnabled
        {
            // && binds tighter than ||, so this is true whenever continuous capture is processing.
            // Otherwise it is true only when neither phase-shifter processing nor capture is
            // active. Simulating from a file does not affect it.
            get { return IsPhaseShifterProcessing == false && IsCapturing == false || IsContinuousCaptureProcessing == true; }
        }

        public bool IsFilterPanelEnabled
        {
            // The filter panel, template tree, measurement and properties flags share one
            // condition: disabled during phase-shifter processing, capture or continuous capture,
            // but not while simulating from a file.
            get { return IsPhaseShifterProcessing == false && IsCapturing == false && IsContinuousCaptureProcessing == false; }
        }

        public bool IsFiltersTemplateTreeViewEnabled { get { return IsPhaseShifterProcessing == false && IsCapturing == false && IsContinuousCaptureProcessing == false; } }

        public bool IsMeasurementsPanelEnabled
        {
            get { return IsPhaseShifterProcessing == false && IsCapturing == false && IsContinuousCaptureProcessing == false; }
        }

        public bool IsMeasurementsRecordsEnabled { get { return IsPhaseShifterProcessing == false && IsCapturing == false && IsContinuousCaptureProcessing == false; }}

        public bool IsPropertiesEnabled { get { return IsPhaseShifterProcessing == false && IsCapturing == false && IsContinuousCaptureProcessing == false; } }

        public bool IsSimulatingFromFile
        {
            get { return _isSimulatingFromFile; }
            set
            {
                // Affects ApplyCancelVisible only at that property's next assignment; a Visible
                // value already stored there stays until then.
                _isSimulatingFromFile = value;
                NotifyPropertyChanged("IsSimulatingFromFile");
                NotifyPropertyChanged("IsDeviceSettingsEnabled");
                NotifyPropertyChanged("IsUserDefinedInputFreqReadOnly");
                NotifyPropertyChanged("IsHorizontalSettingsEnabled");
            }
        }

        public bool IsCapturing
        {
            get { return _isCapturing; }
            set
            {
                // Every enable flag computed from capture state is announced, plus
                // IsSettingsButtonEnabled, which depends only on capture and continuous capture.
                _isCapturing = value;

                NotifyPropertyChanged("IsCapturing");
                NotifyPropertyChanged("IsDeviceSettingsEnabled");
                NotifyPropertyChanged("IsHorizontalSettingsEnabled");
                NotifyPropertyChanged("IsVerticalSettingsEnabled");
                NotifyPropertyChanged("IsOtherSettingsEnabled");
                NotifyPropertyChanged("IsFilterPanelEnabled");
                NotifyPropertyChanged("IsMeasurementsPanelEnabled");
                NotifyPropertyChanged("IsMeasurementsRecordsEnabled");
                NotifyPropertyChanged("IsFiltersTemplateTreeViewEnabled");
                NotifyPropertyChanged("IsPropertiesEnabled");
                NotifyPropertyChanged("IsSettingsButtonEnabled");
            }
        }

        public bool AOPLevel
        {
            get { return _aopLevel; }
            // No change event is raised, so a binding picks up a new value only when something
            // else raises this name; FontSize, FontWeight and UpdateStatusbarAOPValue behave the
            // same way.
            set { _aopLevel = value; }
        }

        public bool IsContinuousCaptureProcessing
        {
            get { return _isContinuousCaptureProcessing; }
            set
            {
                // Announces the flag and every enable flag computed from it, as IsCapturing does;
                // PlayPauseImage changes only at its next assignment.
                _isContinuousCaptureProcessing = value;
                NotifyPropertyChanged("IsContinuousCaptureProcessing");
                NotifyPropertyChanged("IsDeviceSettingsEnabled");
                NotifyPropertyChanged("IsHorizontalSettingsEnabled");
                NotifyPropertyChanged("IsOtherSettingsEnabled");
                NotifyPropertyChanged("IsFilterPanelEnabled");
                NotifyPropertyChanged("IsMeasurementsPanelEnabled");
                NotifyPropertyChanged("IsMeasurementsRecordsEnabled");
                NotifyPropertyChanged("IsFiltersTemplateTreeViewEnabled");
                NotifyPropertyChanged("IsPropertiesEnabled");
                NotifyPropertyChanged("IsSettingsButtonEnabled");
            }
        }

        public bool IsInitiallySimulating
        {
            get { return _isInitiallySimulating; }
            set
            {
                _isInitiallySimulating = value;
                NotifyPropertyChanged("IsInitiallySimulating");
            }
        }

        public string ImageSuffix
        {
            // "W" under the Dark theme and "B" under any other theme. It is read live and never
            // announced, so a view must re-read it after a theme change.
            get { return _context.UserSettings.Theme == MLThemes.Themes.Dark ? "W" : "B"; }
        }

        public string ImagePrefix
        {
            get
            {
                // For example, the Dark theme gives "/Images/Dark/" and any other theme gives
                // "/Images/Light/".
                return "/Images/" + (_context.UserSettings.Theme == MLThemes.Themes.Dark ? 
                    "Dark/" : "Light/");
            }
        }

        public string ImagePrefixInversed
        {
            get
            {
                // Gives the folder opposite to ImagePrefix: the Dark theme yields
                // "/Images/Light/", and any other theme yields "/Images/Dark/".
                return "/Images/" + (_context.UserSettings.Theme != MLThemes.Themes.Dark ?
                    "Dark/" : "Light/");
            }
        }

        public double FontSize
        {
            get { return _fontSize; }
            set { _fontSize = value; }
        }

        public System.Windows.FontWeight FontWeight
        {
            get { return _fontWeight; }
            set { _fontWeight = value; }
        }

        public bool EnableMainContext
        {
            get { return _enableMainContext; }
            set
            {
                _enableMainContext = value;
                NotifyPropertyChanged("EnableMainContext");
            }
        }

        public bool UpdateStatusbarAOPValue
        {
            get { return _updateStatusbarAOPValue; }
            set { _updateStatusbarAOPValue = value; }
        }
    }

    /// <summary>
    /// EnabledChannelChanged event
    /// </summary>
    public class EnabledChannelChangedEventArgs : EventArgs
    {

        /// <summary>
        /// EnabledChannelChanged event no args constructor.
        /// </summary> 
        public EnabledChannelChangedEventArgs()
        { }

        /// <summary>
        /// EnabledChannelChanged event constructor
        /// </summary>
        /// <param name="oldChannel">Old displayed channel</param>
        /// <param name="newChannel">New displayed channel</param>
        public EnabledChannelChangedEventArgs(int oldChannel, int newChannel)
        {
            // The parameterless constructor leaves both channel numbers at 0.
            OldChannel = oldChannel;
            NewChannel = newChannel;
        }

        /// <summary>
        /// Old displayed channel property
        /// </summary>
        public int OldChannel { get; set; }

        /// <summary>
        /// New displayed channel property
        /// </summary>
        public int NewChannel { get; set; }
    }

}
