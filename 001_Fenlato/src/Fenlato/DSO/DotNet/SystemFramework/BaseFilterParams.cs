using System.ComponentModel;
using System.Collections.ObjectModel;
using Fenlato.UI.Framework;
using System.ComponentModel.DataAnnotations;
using System.Windows.Threading;
using System.Security.Permissions;
using System.Runtime.ConstrainedExecution;
using System.Runtime.CompilerServices;
using System.Windows.Media;
using System;

namespace Fenlato.DSO.DotNet.SystemFramework
{
    public class ObservableCollectionPropertyItem<T> : ObservableCollection<T>
    {
        public override string ToString() { return string.Join(",", this.Items); }
    }

    /// <summary>
    /// Filter settings bound to a UI thread through DispatcherObject; it owns the native parameter
    /// block and frees it on Dispose.
    /// </summary>
    public class BaseFilterParams : DispatcherObject, INotifyPropertyChanged, IDisposable
    {
        public int ChannelIndex;
        public DeviceConfiguration _config;

        #region properties

        protected bool _paramsValid;
        protected bool _paramsChanged;
        protected Brush _color;
        protected unsafe Fenlato.DSO.SystemFramework.BaseFilterParameters* _nativeFilterParams;

        public unsafe BaseFilterParams()
        {
            // -1 means the filter is not yet attached to a channel.
            ChannelIndex = -1;
            _config = null;
            _paramsValid = true;
            _paramsChanged = false;
            // The default signal colour is opaque, with full red and green and no blue.
            Color c = System.Windows.Media.Color.FromArgb(255, 255, 255, 0);
            _color = new SolidColorBrush(c);

            _nativeFilterParams = null;
            // Goes through the property so a ParamsChanged notification fires even during
            // construction, when no subscriber can be attached yet.
            ParamsChanged = false;
        }

        [Browsable(false)]
        public bool ParamsChanged
        {
            get { return _paramsChanged; }
            set
            {
                _paramsChanged = value;
                // Raised on every assignment, even when the value does not change.
                raise_PropertyChanged(this, new PropertyChangedEventArgs("ParamsChanged"));
            }
        }
        public void NotifyPropertyChanged(string s)
        {
            raise_PropertyChanged(this, new PropertyChangedEventArgs(s));
        }

        [Description("Signal Color")]
        [Editable(true)]
        [Editor(typeof(Fenlato.UI.Framework.SolidBrushEditor), typeof(IPropertyEditor))]
        [Browsable(true)]
        [Category("Display Properties")]
        [DisplayName("Color")]
        [Display(Order = 1)]
        public Brush Color
        {
            get { return _color; }
            set 
            { 
                _color = value;
                raise_PropertyChanged(this, new PropertyChangedEventArgs("Color"));
            }
        }

        [Browsable(false)]
        public BaseFilterParams BaseFilterInstance { get { return (BaseFilterParams)this; } }
        [Browsable(false)]
        public bool paramsValid
        {
            get { return _paramsValid; }
            set
            {
                _paramsValid = value;
                this.raise_PropertyChanged(this, new PropertyChangedEventArgs("paramsValid"));
            }
        }
        #endregion

        #region functions
        /// <summary>
        /// Takes ownership: the block is later freed by ReleaseNativeParams, so the same pointer
        /// must not be handed to two instances.
        /// </summary>
        public unsafe void SetNativeParams(Fenlato.DSO.SystemFramework.BaseFilterParameters* p)
        {
            _nativeFilterParams = p;
        }
        public unsafe Fenlato.DSO.SystemFramework.BaseFilterParameters* GetNativeParams()
        {
            return _nativeFilterParams;
        }

        public virtual void ApplyChanges() { }

        public virtual void ResetChanges() { }

        public virtual void isValid() { }

        private unsafe void ReleaseNativeParams()
        {
            if (_nativeFilterParams != null)
            {
                // The size passed to delete must match the native allocation size of the parameter
                // block.
                Module1.delete(_nativeFilterParams, 56uL);
                // Cleared so a second Dispose does not free the block twice.
                _nativeFilterParams = null;
            }
        }
        #endregion

        #region Events
        public virtual event PropertyChangedEventHandler PropertyChanged;

        [SpecialName]
        protected virtual void raise_PropertyChanged(object value0, PropertyChangedEventArgs value1)
        {
            PropertyChangedEventHandler handler = this.PropertyChanged;
            if (handler != null)
            {
                handler(value0, value1);
            }
        }

        #endregion

        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                // The native block is freed only on explicit Dispose; there is no finalizer, so an
                // undisposed instance leaks it.
                ReleaseNativeParams();
            }

        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
    }
}
