/*
 * Holds filter parameters: order, bandwidth percentage and noise-preservation settings, each in a
 * private field that the base class reflects over when writing the native block. Each setter marks
 * the object changed and raises PropertyChanged. When a native block is attached, it also calls
 * Module1.ReleaseFilterParameters on it. Order and BWPercent additionally revalidate. Apply and
 * Reset run the base snapshot logic on the object's dispatcher thread.
 */
using System.Windows.Threading;
using System.Runtime.ExceptionServices;
using System.Runtime.ConstrainedExecution;
using System.Security.Permissions;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using System;
using System.Runtime.CompilerServices;

namespace Fenlato.DSO.DotNet.SystemFramework
{
    public partial class BesselThomsonParams : BaseFilterParams
    {

        private int _order = 4;
        private int _bwPercent = 75;
        private bool _preserveNoise = true;
		private double _PreserveNoiseTrackingBandwidth = 3E+10;
        private bool _editNoisePercentageDisabled = true;

		public BesselThomsonParams()
        { }

        [Display(Order = 1)]
		[DisplayName("Order")]
        public unsafe int Order
        {
            get { return _order; }
            set
            {
                // Listeners see ParamsChanged raised before Order, and isValid then updates
                // paramsValid from the new value.
                _order = value;
                ParamsChanged = true;
                raise_PropertyChanged(this, new PropertyChangedEventArgs("Order"));
                isValid();
                if (this._nativeFilterParams != null)
                {
                    Module1.ReleaseFilterParameters(this._nativeFilterParams);
                }
            }
        }

        [Display(Order = 0)]
		[DisplayName("Bandwidth Percentage")]
        public unsafe int BWPercent
        {
            get { return _bwPercent; }
            set
            {
                _bwPercent = value;
                ParamsChanged = true;
                raise_PropertyChanged(this, new PropertyChangedEventArgs("BWPercent"));
                isValid();
                if (this._nativeFilterParams != null)
                {
                    Module1.ReleaseFilterParameters(this._nativeFilterParams);
                }
            }
        }

        [Display(Order = 2)]
        [DisplayName("Preserve Noise")]
        [Category("Noise")]
		[Browsable(true)]

        public unsafe bool PreserveNoise
        {
            get { return _preserveNoise; }
            set
            {
                _preserveNoise = value;
                ParamsChanged = true;
                raise_PropertyChanged(this, new PropertyChangedEventArgs("PreserveNoise"));
                if (this._nativeFilterParams != null)
                {
                    Module1.ReleaseFilterParameters(this._nativeFilterParams);
                }
            }
        }

        [Display(Order = 3)]
        [DisplayName("Edit Noise Tracking Bandwidth Frequency")]
        [Category("Noise")]
		[Browsable(false)]

        public unsafe bool EditNoisePercentageDisabled
        {
            get { return _editNoisePercentageDisabled; }
            set
            {
                _editNoisePercentageDisabled = value;
                ParamsChanged = true;
                raise_PropertyChanged(this, new PropertyChangedEventArgs("EditNoisePercentageDisabled"));
                if (this._nativeFilterParams != null)
                {
                    Module1.ReleaseFilterParameters(this._nativeFilterParams);
                }
            }
        }

        [Display(Order = 4)]
        [DisplayName("Noise Tracking Bandwidth")]
        [Category("Noise")]
        [Browsable(false)]
        public unsafe double PreserveNoiseTrackingBandwidth
        {
            get { return _PreserveNoiseTrackingBandwidth; }
            set
            {
                // Not validated: any double, including zero or a negative value, is accepted and
                // only marks the object changed.
                _PreserveNoiseTrackingBandwidth = value;
                ParamsChanged = true;
                raise_PropertyChanged(this, new PropertyChangedEventArgs("PreserveNoiseTrackingBandwidth"));
                if (this._nativeFilterParams != null)
                {
                    Module1.ReleaseFilterParameters(this._nativeFilterParams);
                }
            }
        }

        public override void ApplyChanges()
        {
            // Dispatcher.Invoke runs the base apply on the thread that created this object and
            // blocks until it finishes, so callers on other threads return after the write and
            // snapshot are done.
            this.Dispatcher.Invoke(new Action(ApplyChangesFunc));
        }

        public override void ResetChanges()
        {
            this.Dispatcher.Invoke(new Action(ResetChangesFunc));
        }

        /// <summary>
        /// Valid only when both Order and BWPercent are positive. The defaults 4 and 75 pass, while
        /// Order 0 or BWPercent -5 set paramsValid to false.
        /// </summary>
        public override void isValid()
        {
            if ((Order > 0) && (BWPercent > 0))
            {
                paramsValid = true;
            }
            else
            {
                paramsValid = false;
            }
        }

        /// <summary>
        /// Both branches pass the same flag on to the base, so the native block is released only
        /// when disposing is true.
        /// </summary>
        [HandleProcessCorruptedStateExceptions]
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                try
                {
                }
                finally
                {
                    base.Dispose(true);
                }
            }
            else
            {
                base.Dispose(false);
            }
        }
    }
}
