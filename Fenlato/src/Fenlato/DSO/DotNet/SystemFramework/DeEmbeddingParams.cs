/*
 * Holds the settings for de-embedding with an S-parameter file: the file path, its S4P port
 * ordering, smoothing and amplification limits in dB, and the noise-preservation options. Defaults
 * come from the field initializers, so the constructor adds nothing. Each setter stores the value,
 * sets ParamsChanged, raises PropertyChanged and calls UpdateFilterParameters. SParamFilePath also
 * recomputes validity, which rests only on a path being present. ApplyChanges and ResetChanges run
 * the base work synchronously on the Dispatcher thread.
 */
using System;
using System.Xml.Serialization;
using System.Windows;
using System.ComponentModel.DataAnnotations;
using System.Runtime.ConstrainedExecution;
using System.Security.Permissions;
using System.Runtime.ExceptionServices;
using Fenlato.DSO.SystemFramework;

namespace Fenlato.DSO.DotNet.SystemFramework
{
    public class DeEmbeddingParams : BaseFilterParams
    {
        private bool _invert2DeEmbed = true;
        /// <summary>
        /// The path starts null, so isValid reports invalid until a non-empty path is set. The port
        /// order starts at the enum's zero value.
        /// </summary>
        private string _sparamFilePath;
        private PortOrderS4P _sparamPortsOrder; 
        /// <summary>
        /// Both dB limits are plain ints with no range check, so whatever is set reaches
        /// UpdateFilterParameters as is.
        /// </summary>
        private int _thresholdSmoothDB = 30;
        private int _maxAmplifyDB = 45;


        /// <summary>
        /// These noise defaults match the ones CtleParams sets in its constructor.
        /// </summary>
        private bool _isPreserveNoise = true;
        private double _PreserveNoiseTrackingBandwidth = 3e10;
        private bool _editNoisePercentageDisabled = true;

        public DeEmbeddingParams() : base()
        {
        }

        [System.ComponentModel.DataAnnotations.Display(Order = 0)]
        [System.ComponentModel.DisplayName("De-Embed")]
        public bool Invert2DeEmbed
        {
            get { return _invert2DeEmbed; }
            set
            {
                _invert2DeEmbed = value;
                ParamsChanged = true;
                raise_PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs("Invert2DeEmbed"));

                UpdateFilterParameters();
            }
        }

        [Display(Order = 1)]
        [System.ComponentModel.DisplayName("S-Param Data file Path")]
        public string SParamFilePath
        {
            get { return _sparamFilePath; }
            set
            {
                _sparamFilePath = value;
                ParamsChanged = true;
                raise_PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs("SParamFilePath"));
                // Validity is recomputed before UpdateFilterParameters, so the update sees the
                // current result. Only null or empty fails the check: a path of spaces, or one
                // naming no existing file, still counts as valid.
                isValid();
                
                UpdateFilterParameters();
            }
        }

        [System.ComponentModel.DataAnnotations.Display(Order = 2)]
        [System.ComponentModel.DisplayName("S4P Port Order")]
        public PortOrderS4P SParamPortsOrder
        {
            get { return _sparamPortsOrder; }
            set
            {
                _sparamPortsOrder = value;
                ParamsChanged = true;
                raise_PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs("SParamPortsOrder"));

                UpdateFilterParameters();
            }
        }

        [System.ComponentModel.DataAnnotations.Display(Order = 3)]
        [System.ComponentModel.DisplayName("Smooth filter Above")]
        public int ThresholdSmoothDB
        {
            get { return _thresholdSmoothDB; }
            set
            {
                _thresholdSmoothDB = value;
                ParamsChanged = true;
                raise_PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs("ThresholdSmoothDB"));

                UpdateFilterParameters();
            }
        }

        [System.ComponentModel.DataAnnotations.Display(Order = 4)]
        [System.ComponentModel.DisplayName("Do Not Amplify More Than")]
        public int MaxAmplifyDB
        {
            get { return _maxAmplifyDB; }
            set
            {
                _maxAmplifyDB = value;
                ParamsChanged = true;
                raise_PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs("MaxAmplifyDB"));

                UpdateFilterParameters();
            }
        }

        /// <summary>
        /// Preserves noise
        /// </summary>
        [System.ComponentModel.DataAnnotations.Display(Order = 5)]
        [System.ComponentModel.DisplayName("Preserve Noise")]
        public bool PreserveNoise
        {
            get
            {
                return _isPreserveNoise;
            }
            set
            {
                // This property is named PreserveNoise here but IsPreserveNoise in CtleParams, so
                // code that binds or listens by name must use the name that matches the class.
                _isPreserveNoise = value;
                ParamsChanged = true;
                raise_PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs("PreserveNoise"));

                UpdateFilterParameters();
            }
        }
        /// <summary>
        /// Edit Noise Tracking frequency bandwidth
        /// </summary>
        [System.ComponentModel.DataAnnotations.Display(Order = 6)]
        [System.ComponentModel.Category("Noise") , System.ComponentModel.Browsable(false)]
        [System.ComponentModel.DisplayName("Edit Noise Tracking Bandwidth Frequency")]        
        public bool EditNoisePercentageDisabled
        {
            get
            {
                return _editNoisePercentageDisabled;
            }
            set
            {
                _editNoisePercentageDisabled = value;
                ParamsChanged = true;
                raise_PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs("EditNoisePercentageDisabled"));

                UpdateFilterParameters();
            }
        }
        [System.ComponentModel.DisplayName("Noise Tracking bandwidth")]
        [System.ComponentModel.DataAnnotations.Display(Order = 7)]
        [System.ComponentModel.Browsable(false)]
        public double PreserveNoiseTrackingBandwidth
        {
            get
            {
                return _PreserveNoiseTrackingBandwidth;
            }
            set
            {
                // Like EditNoisePercentageDisabled, this is hidden from property grids by
                // Browsable(false) yet still runs the full change path when set from code.
                _PreserveNoiseTrackingBandwidth = value;
                ParamsChanged = true;
                raise_PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs("PreserveNoiseTrackingBandwidth"));

                UpdateFilterParameters();
            }
        }

        public override void ApplyChanges()
        {
            // Dispatcher.Invoke blocks the caller until ApplyChangesFunc has run on the
            // Dispatcher's thread. ResetChanges behaves the same way.
            Dispatcher.Invoke(new System.Action(this.ApplyChangesFunc));
        }

        public override void ResetChanges()
        {
            Dispatcher.Invoke(new System.Action(this.ResetChangesFunc));
        }

        public override void isValid()
        {
            // Only the presence of a path counts. The port order, dB limits and noise settings
            // never make the parameters invalid.
            paramsValid = string.IsNullOrEmpty(SParamFilePath) ? false : true;
        }


        
    }
}
