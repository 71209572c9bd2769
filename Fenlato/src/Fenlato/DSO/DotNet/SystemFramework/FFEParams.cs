/*
 * Holds FFE equalizer settings: hidden signal context (line rate, pattern length, resolution,
 * coding), the tap layout (count, main tap index, taps per bit), an editable tap collection and
 * normalization options. NumberOfTaps and MainTap are linked: the main tap index is capped at the
 * tap count minus one both when the index is set and when the count shrinks, so the count should
 * be set first. Most setters raise PropertyChanged, set ParamsChanged and call
 * UpdateFilterParameters. Validity depends only on the tap count being above 0, and ClearTaps,
 * ApplyChanges and ResetChanges run on the Dispatcher thread.
 */
using System;
using System.Xml.Serialization;
using System.Windows;


using Fenlato.DSO.SystemFramework;
using Fenlato.DSO.DotNet.SystemFramework;

namespace Fenlato.DSO.DotNet.SystemFramework
{
    public class FFEParams : BaseFilterParams
    {
        private double[] _sampledPointsY =null; 

        /// <summary>
        /// The defaults give 3 taps with tap 0 as the main tap, one tap per bit and a normalization
        /// factor of 1, so isValid passes from the start. The four hidden context values keep their
        /// zero defaults until set.
        /// </summary>
        public FFEParams() : base()
        {
            _numFfeTaps = 3;
            _numFfeTapsPerBit = 1;
            _normalizeFactor = 1;
            _mainTap = 0;
            _isPNQDoubled = false;
            _useTDECQEqualizer = true;
            _isManual = false;
            _isOptimized = false;
            _taps = new ObservableCollectionPropertyItem<double>();
        }

        private double _lineRate;
        /// <summary>
        /// Browsable(false) keeps this and the next three context values out of property grids.
        /// They are still set from code and trigger an update like the visible ones.
        /// </summary>
        [System.ComponentModel.Browsable(false)]
        public double LineRate
        {
            get { return _lineRate; }
            set
            { 
                _lineRate = value;
                ParamsChanged = true;
                raise_PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs("LineRate"));

                UpdateFilterParameters();
            }
        }
        private int _patternLength;
        [System.ComponentModel.Browsable(false)]
        public int PatternLength
        {
            get { return _patternLength; }
            set 
            { 
                _patternLength = value;
                ParamsChanged = true;
                raise_PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs("PatternLength"));

                UpdateFilterParameters();
            }
        }
        private int _ptbResolution;
        [System.ComponentModel.Browsable(false)]
        public int PtbResolution
        {
            get { return _ptbResolution; }
            set
            {
                _ptbResolution = value;
                ParamsChanged = true;
                raise_PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs("PtbResolution"));

                UpdateFilterParameters();
            }
        }
        private SignalCodingEnum _signalCoding;
        [System.ComponentModel.Browsable(false)]
        public SignalCodingEnum SignalCoding
        {
            get { return _signalCoding; }
            set 
            { 
                _signalCoding = value;
                ParamsChanged = true;
                raise_PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs("SignalCoding"));

                UpdateFilterParameters();
            }
        }

        private bool _isManual;
        [System.ComponentModel.DisplayName("Use Manual Taps")]
        [System.ComponentModel.DataAnnotations.Display(Order=0)]
        public bool ManualTaps
        {
            get
            {
                return _isManual;
            }
            set
            {
                // Unlike the other setters, this one does not call UpdateFilterParameters, so
                // toggling manual taps only marks the change and notifies listeners.
                _isManual = value;
                ParamsChanged = true;
                raise_PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs("ManualTaps"));
                
            }
        }

        private int _numFfeTaps;
        [System.ComponentModel.DisplayName("Number of Taps")]
        [System.ComponentModel.DataAnnotations.Display(Order=1)]
        public int NumberOfTaps
        {
            get { return _numFfeTaps; }
            set 
            {
                // No lower bound applies: 0 is stored, marks the parameters invalid and, through
                // the cap below, drives MainTap to -1.
                _numFfeTaps = value;
                raise_PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs("NumberOfTaps"));
                ParamsChanged = true;


                // Keeps MainTap a zero-based index below the new tap count. For example, with a
                // main tap of 5, setting 3 taps makes it 2.
                _mainTap = Math.Min(_mainTap, value - 1);
                raise_PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs("NumberOfTaps"));
                raise_PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs("MainTap"));
                // Validity is recomputed after MainTap is adjusted and before the filter update,
                // so UpdateFilterParameters sees the result for the new count.
                isValid();

                UpdateFilterParameters();
            }
        }
        private int _mainTap;
        [System.ComponentModel.DisplayName("Main Tap Index")]
        [System.ComponentModel.DataAnnotations.Display(Order = 2)]
        public int MainTap
        {
            get { return _mainTap; }
            set
            {
                // The cap uses the current tap count, so order matters. With 3 taps, setting 7
                // stores 2, and raising the count to 8 afterwards leaves it at 2. Only the upper
                // end is capped, so a negative index is stored as is.
                var maxMainTap = _numFfeTaps - 1;
                _mainTap = value > maxMainTap ? maxMainTap : value;
                raise_PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs("MainTap"));
                 ParamsChanged = true;

                UpdateFilterParameters();
            }
        }
        [System.ComponentModel.DataAnnotations.Display(Order = 3)]
        public ObservableCollectionPropertyItem<double> Taps
        {
            // There is only a getter: the collection object stays the same and its items are
            // edited in place. Nothing here sizes it to NumberOfTaps.
            get { return _taps; }
        }

        private int _numFfeTapsPerBit;
        [System.ComponentModel.DisplayName("Number of Taps per Bit")]
        [System.ComponentModel.DataAnnotations.Display(Order = 4)]
        public int NumberOfTapsPerBit
        {
            get { return _numFfeTapsPerBit; }
            set
            {
                _numFfeTapsPerBit = value;
                raise_PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs("NumberOfTapsPerBit"));
                 ParamsChanged = true;
                 // isValid looks only at NumberOfTaps, so this call refreshes paramsValid without
                 // this value affecting it. Zero or negative taps per bit are stored unchecked.
                 isValid();
                UpdateFilterParameters();
            }
        }

        private bool _isPNQDoubled;
        private bool _useTDECQEqualizer;
        [System.ComponentModel.DisplayName("Use TDECQ Equalizer")]
        [System.ComponentModel.DataAnnotations.Display(Order = 6)]
        public bool UseTDECQEqualizer
        {
            get { return _useTDECQEqualizer; }
            set 
            { 
                _useTDECQEqualizer = value;
                raise_PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs("UseTDECQEqualizer"));
                 ParamsChanged = true;

                UpdateFilterParameters();
            }
        }

        private bool _isOptimized;
        [System.ComponentModel.DisplayName("Normalize taps")]
        [System.ComponentModel.DataAnnotations.Display(Order = 7)]
        public bool ShouldOptimizeTaps
        {
            get { return _isOptimized; }
            set 
            { 
                // The editor labels this property "Normalize taps", but the name raised and bound
                // to is ShouldOptimizeTaps.
                _isOptimized = value;
                raise_PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs("ShouldOptimizeTaps"));
                 ParamsChanged = true;

                UpdateFilterParameters();
            }
        }
        private int _normalizeFactor;
        [System.ComponentModel.DisplayName("Normalization Factor")]
        [System.ComponentModel.DataAnnotations.Display(Order = 8)]
        public int NormalizeFactor
        {
            get { return _normalizeFactor; }
            set 
            { 
                _normalizeFactor = value;
                raise_PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs("NormalizeFactor"));
                 ParamsChanged = true;
                 // As with taps per bit, the factor is stored unchecked and plays no part in
                 // isValid.
                 isValid();
                UpdateFilterParameters();
            }
        }


        public override void ApplyChanges()
        {
            // Blocks the caller until ApplyChangesFunc has run on the Dispatcher's thread.
            // ResetChanges works the same way.
            Dispatcher.Invoke(new System.Action(this.ApplyChangesFunc));
        }

        public override void ResetChanges()
        {
            Dispatcher.Invoke(new System.Action(this.ResetChangesFunc));
        }

        public override void isValid()
        {            
            // Only the tap count decides validity: a count of 3 passes and 0 fails. MainTap, taps
            // per bit and the normalization factor are not checked.
            paramsValid = (NumberOfTaps > 0) ? true:false;            
        }

        public virtual void ClearTaps()
        {
            Dispatcher.Invoke(new System.Action(this.ClearTapsFunc));
        }
        private void ClearTapsFunc()
        {
            // Runs on the Dispatcher thread. It empties the collection and raises a Taps change,
            // but leaves NumberOfTaps and MainTap unchanged.
            _taps.Clear();
            NotifyPropertyChanged("Taps");
        }
        private ObservableCollectionPropertyItem<double> _taps;
    }
}
