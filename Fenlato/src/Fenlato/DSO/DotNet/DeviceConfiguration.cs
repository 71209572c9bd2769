/*
 * Wraps a native device configuration block, held by pointer, for use from managed code.
 * Calibration and gain calls and the acquisition length are passed to Module1 functions along with
 * that pointer. Every read or write therefore acts on the native block directly, and nothing is
 * cached on the managed side. The gain-control and AOP level collections, the measurement settings
 * wrapper and the S-parameter setup are managed objects kept beside the pointer. Property changes
 * go out through a hand-written PropertyChanged event whose add and remove accessors are
 * synchronized.
 */
using Fenlato.DSO.Timebase;
using Fenlato.DSP.DotNet;
using Fenlato.DSO.DotNet.SystemFramework;

using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace Fenlato.DSO.DotNet
{
    /// <summary>
    /// Thin view over a native MeasurementsConfiguration that holds no copy of its own, so the
    /// pointer must stay valid for as long as this object is used.
    /// </summary>
    public class MeasurementConfiguration
    {
        public unsafe MeasurementConfiguration(MeasurementsConfiguration* nativeConfig)
        {
            _nativeConfig = nativeConfig;
        }

        private unsafe MeasurementsConfiguration* _nativeConfig;
        /// <summary>
        /// Reads and writes go straight to the native field, so native code sees a new value at
        /// once, and no change notification is raised.
        /// </summary>
        public unsafe int PercentUIForLevels
        {
            get
            {
                return _nativeConfig->PercentUIForLevels;
            }
            set
            {
                _nativeConfig->PercentUIForLevels = value;
            }
        }
    }

    public partial class DeviceConfiguration : INotifyPropertyChanged
    {
        /// <summary>
        /// Takes the native address as an nint and reinterprets it as a DeviceConfiguration pointer
        /// before chaining to the pointer-taking constructor. GetNativeConfig turns it back into an
        /// nint.
        /// </summary>
        public unsafe DeviceConfiguration(nint nativeConfigData, Device parentDevice) : this((Fenlato.DSO.DeviceConfiguration*)nativeConfigData, parentDevice) {

        }

        /// <summary>
        /// Public way to raise PropertyChanged for a named property. It does the same as the
        /// private NotifyPropertyChanged.
        /// </summary>
        public void NotifyPropertyChangedLocal(string info)
        {
            this.raise_PropertyChanged(this, new PropertyChangedEventArgs(info));
        }

        /// <summary>
        /// Native code is asked on every read, so the value follows the current native settings.
        /// There is no setter, and no notification is raised when the value changes.
        /// </summary>
        public unsafe int AcquisitionDataLength
        {
            get
            {
                return Module1.GetAcquisitionDataLength(this._nativeConfig);
            }
        }
        public double[] DCOffset
        {
            set
            {
            }
        }

        public ObservableCollection<GainControlItem> GainControl1
        {
            get { return _gainControl1; }
        }
        public ObservableCollection<GainControlItem> GainControl2
        {
            get { return _gainControl2; } 
        }
        public ObservableCollection<GainControlItem> GainControl3	
        {
            get { return _gainControl3;}
	    }
        public ObservableCollection<AopLevelItem> AOPLevel
        {
            get { return _aopLevel; }
            private set { _aopLevel = value; }
        }

        public MeasurementConfiguration MeasConfiguration
        {
            get { return _measConfig; }
        }

        public SParamSetup SparamSetup
        {
            get { return _sparamSetup; }
            set { _sparamSetup = value;}
        }

        /// <summary>
        /// Drops any current setup and builds a fresh one bound to the parent device. The old
        /// instance is only unreferenced here, not disposed.
        /// </summary>
        public void SetupSParam()
        {
            _sparamSetup = null;
            _sparamSetup = new SParamSetup(_parentDevice);
        }


     
        /// <summary>
        /// Returns the address of the wrapped native block as an nint, the same form the nint
        /// constructor accepts.
        /// </summary>
        public unsafe nint GetNativeConfig()
        {
            return (nint)_nativeConfig;
        }

        #region Functions



        /// <summary>
        /// Each of these setters and getters calls the native function of its own name, for
        /// example SetVrmsGain1 writes through Module1.SetVrmsGain1 and GetVrmsGain1 reads it back
        /// through Module1.GetVrmsGain1; keep each pairing exactly as is when editing.
        /// </summary>
        public unsafe void SetACalibrationFactor(int channelIndex, double value)
	    {
            Module1.SetACalibrationFactor(this._nativeConfig, channelIndex, value);
	    }

        public unsafe void SetBCalibrationFactor(int channelIndex, double value)
        {
            Module1.SetBCalibrationFactor(this._nativeConfig, channelIndex, value);
        }

        public unsafe void SetCurrentVrmsGain(int channelIndex, double value)
	    {
            Module1.SetCurrentVrmsGain(this._nativeConfig, channelIndex, value);
	    }

        public unsafe void SetVrmsGain1(int channelIndex, double value)
        {
            Module1.SetVrmsGain1(this._nativeConfig, channelIndex, value);
        }

        public unsafe void SetVrmsGain2(int channelIndex, double value)
        {
            Module1.SetVrmsGain2(this._nativeConfig, channelIndex, value);
        }

        public unsafe void SetVrmsGain3(int channelIndex, double value)
        {
            Module1.SetVrmsGain3(this._nativeConfig, channelIndex, value);
        }

        /// <summary>
        /// Reads GetCurrentVrmsGain, the same native slot that SetCurrentVrmsGain writes, not
        /// the one SetACalibrationFactor writes.
        /// </summary>
        public unsafe double GetCurrentVrmsGain(int channelIndex)
	    {
            return Module1.GetCurrentVrmsGain(this._nativeConfig, channelIndex);
	    }   

        public unsafe double GetVrmsGain1(int channelIndex)
        {
            return Module1.GetVrmsGain1(this._nativeConfig, channelIndex);
        }

        public unsafe double GetVrmsGain2(int channelIndex)
        {
            return Module1.GetVrmsGain2(this._nativeConfig, channelIndex);
        }

        public unsafe double GetVrmsGain3(int channelIndex)
        {
            return Module1.GetVrmsGain3(this._nativeConfig, channelIndex);
        }


        #endregion

        #region Events

        private PropertyChangedEventHandler _propertyChanged;
        /// <summary>
        /// Add and remove carry MethodImplOptions.Synchronized, which for instance methods locks on
        /// the object itself. Concurrent subscribe and unsubscribe calls therefore cannot overwrite
        /// each other's combined delegate.
        /// </summary>
        public virtual event PropertyChangedEventHandler PropertyChanged
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
           
            add
            {
                _propertyChanged = (PropertyChangedEventHandler)Delegate.Combine(_propertyChanged, value);
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
           
            remove
            {
                _propertyChanged = (PropertyChangedEventHandler)Delegate.Remove(_propertyChanged, value);
            }
        }

        [SpecialName]
        protected virtual void raise_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // The delegate is copied to a local first, so an unsubscribe on another thread between
            // the null check and the call cannot leave a null to invoke.
            PropertyChangedEventHandler pCEventHandler = _propertyChanged;
            
            if (pCEventHandler != null)
            {
                pCEventHandler(sender, e);
            }
        }
        #endregion

        #region Fields

		/// <summary>
		/// Returns the Device this configuration is bound to, which is the same one SetupSParam
		/// hands to a new SParamSetup.
		/// </summary>
		public Device getParent()
		{
			return this._parentDevice;
		}

		private void NotifyPropertyChanged(string info)
		{
			this.raise_PropertyChanged(this, new PropertyChangedEventArgs(info));
		}

        private void onAOPLevelValueChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e) { this.AOPLevel = _aopLevel; }
        #endregion

        internal string[] _tempSensorsNames;
        public System.ValueType pGaussianFilter;
        public Dictionary<double, System.Numerics.Complex> s21Data;
        private unsafe Fenlato.DSO.DeviceConfiguration* _nativeConfig;		
        private MeasurementConfiguration _measConfig;
        private SParamSetup _sparamSetup;
        private Device _parentDevice;
        private ObservableCollection<GainControlItem> _gainControl1;
        private ObservableCollection<GainControlItem> _gainControl2;
        private ObservableCollection<GainControlItem> _gainControl3;
        private ObservableCollection<AopLevelItem> _aopLevel;
    }

}
