/*
 * Holds the settings of a CTLE filter for a property-grid style editor and passes every edit on to
 * the filter through the base class. Each setter stores its value, sets ParamsChanged, raises
 * PropertyChanged under the property's name and then calls UpdateFilterParameters, in that order.
 * CtleGain is the only value checked on entry. Its setter clamps by the current Type, so Type must
 * be set before the gain for the right bounds to apply. ApplyChanges and ResetChanges run the base
 * work on the Dispatcher thread, and isValid derives paramsValid from Type and CtleGain.
 */
using System.Windows;

namespace Fenlato.DSO.DotNet.SystemFramework
{
    public class CtleParams : BaseFilterParams
    {
        /// <summary>
        /// Fields are written directly here, so construction raises no PropertyChanged and calls no
        /// UpdateFilterParameters. All gains, zeros and poles start at 0, with noise preservation
        /// on.
        /// </summary>
        public CtleParams() : base()
        {
            _type = CtleType.CTLE_;
            _ctleGain = 0.0;
            _ctleGain2 = 0.0;
            _IsPreserveNoise = true;
            _PreserveNoiseTrackingBandwidth = 3e10;
            _editNoisePercentageDisabled = true;            
            _zero1 = 0.0;
            _zero2 = 0.0;
            _pole1 = 0.0;
            _pole2 = 0.0;
        }

        private CtleType _type;
        private double _ctleGain;
        private double _ctleGain2;
        private bool _IsPreserveNoise;
        private double _PreserveNoiseTrackingBandwidth;
        private bool _editNoisePercentageDisabled;       
        private double _zero1;
        private double _zero2;
        private double _pole1;
        private double _pole2;

        // CONSTANTS POLES_ZEROS Type Parameteres
        private double CTLE_POLESZEROES_Gain1Max = 9.0;
        private double CTLE_POLESZEROES_Gain1Min = 1.0;

        // CONSTANTS HDMI_21 Type Parameteres
        private double CTLE_HDMI_Gain1Max = 8.0;
        private double CTLE_HDMI_Gain1Min = 1.0;

        //CONSTANTS  NOT HDMI_21 AND POLESZEROES Type Parameters
        private double CTLE_Default_Gain1Max = double.MaxValue;
        /// <summary>
        /// The default upper bound is double.MaxValue, so for any type other than HDMI or
        /// poles-zeroes the gain setter only floors values at 0.
        /// </summary>
        private double CTLE_Default_Gain1Min = 0.0;        

        [System.ComponentModel.DataAnnotations.Display(Order = 0)]
        [System.ComponentModel.DisplayName("CTLE Type")]
        public CtleType Type
        {
            get
            {
                return _type;
            }
            // Changing Type does not re-clamp the stored CtleGain. For example, a gain of 0
            // accepted while Type was neither HDMI nor poles-zeroes stays 0 after switching to
            // CTLE_HDMI, and isValid then reports false until the gain is set again.
            set
            {
                _type = value;
                // Every setter in this class uses these same steps in this order. Keep the string
                // passed to PropertyChangedEventArgs identical to the property name, since
                // listeners identify the property only by that string.
                ParamsChanged = true;
                raise_PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs("Type"));

                UpdateFilterParameters();
            }
        }
        
        /// <summary>
        /// Preserves noise
        /// </summary>
        [System.ComponentModel.Browsable(true)] 
        [System.ComponentModel.DataAnnotations.Display(Order = 1)]
        [System.ComponentModel.DisplayName("Preserve Noise")]        
        public bool IsPreserveNoise
        {
            get
            {
                return _IsPreserveNoise;
            }
            set
            {
                _IsPreserveNoise = value;
                ParamsChanged = true;
                raise_PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs("IsPreserveNoise"));

                UpdateFilterParameters();
            }
        }
        /// <summary>
        /// Edit Noise Tracking frequency bandwidth
        /// </summary>
        [System.ComponentModel.Category("Noise")]
        [System.ComponentModel.Browsable(false)] 
        [System.ComponentModel.DisplayName("Edit Noise Tracking Bandwidth Frequency")]
        [System.ComponentModel.DataAnnotations.Display(Order = 2)]
        public bool EditNoisePercentageDisabled
        {
            get
            {
                return _editNoisePercentageDisabled;
            }
            set
            {
                // Browsable(false) keeps this and PreserveNoiseTrackingBandwidth out of property
                // grids, but code can still set them, and they go through the same change path.
                _editNoisePercentageDisabled = value;
                ParamsChanged = true;
                raise_PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs("EditNoisePercentageDisabled"));

                UpdateFilterParameters();
            }
        }

        [System.ComponentModel.DisplayName("Noise Tracking bandwidth")]
        [System.ComponentModel.Browsable(false)] 
        [System.ComponentModel.DataAnnotations.Display(Order = 3)]
        public double PreserveNoiseTrackingBandwidth
        {
            get
            {
                return _PreserveNoiseTrackingBandwidth;
            }
            set
            {
                // Stored as given with no range check, so zero or negative values reach
                // UpdateFilterParameters unchanged.
                _PreserveNoiseTrackingBandwidth = value;
                ParamsChanged = true;
                raise_PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs("PreserveNoiseTrackingBandwidth"));

                UpdateFilterParameters();
            }
        }

        /// <summary>
        /// CTLE Gain1 in dB
        /// </summary>
        [System.ComponentModel.DisplayName("CTLE Gain")]
        [System.ComponentModel.DataAnnotations.Display(Order = 4)]
        [System.ComponentModel.DataAnnotations.Range(0, 5)]
        public double CtleGain
        {
            get
            {
                return _ctleGain;
            }

            set
            {
                // Bounds are taken from the Type at the moment of the call: the value is capped
                // first, then floored. A NaN value fails both comparisons and is stored unclamped.
                switch (Type)
                {
                    case CtleType.CTLE_HDMI:
                        {
                            // With CTLE_HDMI, 12 becomes 8 and 0.5 becomes 1. With
                            // CTLE_POLES_ZEROES, 12 becomes 9 and 0.5 becomes 1.
                            if (value > CTLE_HDMI_Gain1Max)
                                value = CTLE_HDMI_Gain1Max;

                            if (value < CTLE_HDMI_Gain1Min)
                                value = CTLE_HDMI_Gain1Min;

                            break;
                        }
                    case CtleType.CTLE_POLES_ZEROES:
                        {
                            if (value > CTLE_POLESZEROES_Gain1Max)
                                value = CTLE_POLESZEROES_Gain1Max;

                            if (value < CTLE_POLESZEROES_Gain1Min)
                                value = CTLE_POLESZEROES_Gain1Min;

                            break;
                        }
                    default:
                        {
                            // Here only the floor matters: -3 becomes 0, while any large finite
                            // value is kept as is.
                            if (value > CTLE_Default_Gain1Max)
                                value = CTLE_Default_Gain1Max;

                            if (value < CTLE_Default_Gain1Min)
                                value = CTLE_Default_Gain1Min;

                            break;
                        }
                }
                // The clamped value, not the caller's, is stored and announced, so an editor that
                // typed 12 under CTLE_HDMI is told the value is now 8.
                _ctleGain = value;
                ParamsChanged = true;
                raise_PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs("CtleGain"));

                UpdateFilterParameters();
            }

        }

        [System.ComponentModel.DataAnnotations.Display(Order = 5)]
        [System.ComponentModel.DisplayName("CTLE Gain 2")]
        public double CtleGain2
        {
            get
            {
                return _ctleGain2;
            }

            set
            {
                // Unlike CtleGain, this gain is stored without any clamp, whatever the Type.
                _ctleGain2 = value;
                ParamsChanged = true;
                raise_PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs("CtleGain2"));

                UpdateFilterParameters();
            }
        }

        /// <summary>
        /// CTLE Zero1 in GHz
        /// </summary>
        [System.ComponentModel.DisplayName("CTLE Zero 1 (Ghz)")]
        [System.ComponentModel.DataAnnotations.Display(Order = 6)]
        public double CtleZero1
        {
            get
            {
                return _zero1;
            }

            set
            {
                // Zero and pole values are stored with no check on sign or on how they order
                // against each other.
                _zero1 = value;
                ParamsChanged = true;
                raise_PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs("CtleZero1"));

                UpdateFilterParameters();
            }

        }

        /// <summary>
        /// CTLE Pole1 in GHz
        /// </summary>
        [System.ComponentModel.DataAnnotations.Display(Order = 7)]
        [System.ComponentModel.DisplayName("CTLE Pole 1 (Ghz)")]
        public double CtlePole1
        {
            get
            {
                return _pole1;
            }

            set
            {
                _pole1 = value;
                ParamsChanged = true;
                raise_PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs("CtlePole1"));

                UpdateFilterParameters();
            }
        }

        /// <summary>
        /// CTLE Pole2 in GHz
        /// </summary>
        [System.ComponentModel.DataAnnotations.Display(Order = 8)]
        [System.ComponentModel.DisplayName("CTLE Pole 2 (Ghz)")]
        public double CtlePole2
        {
            get
            {
                return _pole2;
            }

            set
            {
                _pole2 = value;
                ParamsChanged = true;
                raise_PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs("CtlePole2"));

                UpdateFilterParameters();
            }
        }

        [System.ComponentModel.DisplayName("Low Frequency Zero/Pole")]
        [System.ComponentModel.DataAnnotations.Display(Order = 9)]
        public double CtleZero2
        {
            get
            {
                return _zero2;
            }
            set
            {
                _zero2 = value;
                ParamsChanged = true;
                raise_PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs("CtleZero2"));

                UpdateFilterParameters();
            }
        }

        public override void ApplyChanges()
        {
            // Dispatcher.Invoke runs ApplyChangesFunc synchronously on the Dispatcher's thread, so
            // a caller on another thread blocks until it returns. ResetChanges works the same way.
            Dispatcher.Invoke(new System.Action(this.ApplyChangesFunc));
        }

        public override void ResetChanges()
        {
            Dispatcher.Invoke(new System.Action(this.ResetChangesFunc));
        }

        public override void isValid()
        {
            // A strictly positive gain is required for the two clamped types. Their setter floor
            // is 1, so this fails only for a gain stored under another type, a gain never set (the
            // constructor's 0) or NaN.
            if (Type == CtleType.CTLE_HDMI || Type == CtleType.CTLE_POLES_ZEROES)
            {
                paramsValid = CtleGain > 0;
            }
            else
            {
                // The setter floors other types at 0, so any stored gain except NaN passes this
                // test. No setter in this class calls isValid, so paramsValid changes only when
                // isValid is called from outside.
                paramsValid = CtleGain > -1;
            }
        }
    }
}
