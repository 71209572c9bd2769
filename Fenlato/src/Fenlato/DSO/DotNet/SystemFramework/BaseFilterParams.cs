/*
 * Base for filter parameter objects that keep their values in plain fields of derived classes and
 * mirror them into a native parameter block. Reflection gathers the instance fields declared
 * between the derived type and this class. UpdateFilterParameters flattens numeric, boolean and
 * list values into one double array for Module1.SetFilterParameters. ApplyChangesFunc writes that
 * array and snapshots the fields, and ResetChangesFunc restores the snapshot and writes it again.
 * The native block is attached through SetNativeParams and released by Dispose.
 */
using System.ComponentModel;
using System.Collections.ObjectModel;
using ML;
using System.ComponentModel.DataAnnotations;
using System.Windows.Threading;
using System.Security.Permissions;
using System.Runtime.ConstrainedExecution;
using System.Runtime.CompilerServices;
using System.Windows.Media;
using System;
using System.Collections.Generic;
using System.Reflection;

namespace Fenlato.DSO.DotNet.SystemFramework
{
    /// <summary>
    /// Collection whose text form joins its items with commas. For example, items 1, 2 and 3 give
    /// "1,2,3", and an empty collection gives an empty string.
    /// </summary>
    public class ObservableCollectionPropertyItem<T> : ObservableCollection<T>
    {
        public override string ToString() { return string.Join(",", this.Items); }
    }

    public class BaseFilterParams : DispatcherObject, INotifyPropertyChanged, IDisposable
    {
        public int ChannelIndex;
        public DeviceConfiguration _config;

        #region properties

        protected bool _paramsValid;
        protected bool _paramsChanged;
        protected Brush _color;
        protected unsafe Fenlato.DSO.SystemFramework.BaseFilterParameters* _nativeFilterParams;

        /// <summary>
        /// Starts unattached: channel -1, no configuration and no native block, marked valid and
        /// unchanged. The default brush is opaque yellow (alpha 255, red 255, green 255, blue 0).
        /// </summary>
        public unsafe BaseFilterParams()
        {
            ChannelIndex = -1;
            _config = null;
            _paramsValid = true;
            _paramsChanged = false;
            _color = new SolidColorBrush(System.Windows.Media.Color.FromArgb(255, 255, 255, 0));

            _nativeFilterParams = null;
            ParamsChanged = false;
        }

        [Browsable(false)]
        public bool ParamsChanged
        {
            get { return _paramsChanged; }
            set
            {
                _paramsChanged = value;
                raise_PropertyChanged(this, new PropertyChangedEventArgs("ParamsChanged"));
            }
        }
        public void NotifyPropertyChanged(string propertyName)
        {
            raise_PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }

        [Description("Signal Color")]
        [Editable(true)]
        [Editor(typeof(ML.SolidBrushEditor), typeof(IPropertyEditor))]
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
        public BaseFilterParams BaseFilterInstance { get { return this; } }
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
        /// Stores the pointer as given. From then on the block is freed by ReleaseNativeParams when
        /// Dispose(true) runs.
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

        private object[] _appliedValues;

        // The fields of the filter's own class and those between it and this one, in order.
        private FieldInfo[] ParamFields()
        {
            // Starts at the runtime type and climbs base types until it reaches BaseFilterParams,
            // taking only the fields each level declares. The most derived fields come first, and
            // this class's own fields, such as _color, are never included.
            var fields = new List<FieldInfo>();
            for (var type = GetType(); type != typeof(BaseFilterParams); type = type.BaseType)
                fields.AddRange(type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly));
            return fields.ToArray();
        }

        /// <summary>
        /// Writes the values (numbers, flags, enums and taps) through to the native parameter block.
        /// </summary>
        protected unsafe void UpdateFilterParameters()
        {
            // With no block attached nothing is written, although ApplyChangesFunc still goes on
            // to take its snapshot.
            if (_nativeFilterParams == null)
                return;
            var values = new List<double>();
            foreach (var field in ParamFields())
            {
                var value = field.GetValue(this);
                // A list field contributes all its elements, a number, bool or enum contributes
                // one value, and strings and other objects add nothing. With the shown
                // BesselThomsonParams defaults, the fields contribute 4, 75, 1 for true, 3E+10 and
                // 1.
                if (value is IEnumerable<double> list)
                    values.AddRange(list);
                else if (value is IConvertible && !(value is string))
                    values.Add(Convert.ToDouble(value));
            }
            Module1.SetFilterParameters(_nativeFilterParams, values.ToArray());
        }

        /// <summary>
        /// Pushes the values to the native block and keeps them as the ones Reset goes back to.
        /// </summary>
        protected void ApplyChangesFunc()
        {
            UpdateFilterParameters();
            var fields = ParamFields();
            _appliedValues = new object[fields.Length];
            for (int i = 0; i < fields.Length; i++)
            {
                var value = fields[i].GetValue(this);
                // List values are copied into a new double array, so later edits to the live
                // collection leave the snapshot untouched. Other values are stored as they are.
                _appliedValues[i] = value is IEnumerable<double> list ? new List<double>(list).ToArray() : value;
            }
            ParamsChanged = false;
        }

        /// <summary>
        /// Restores the last applied values, writes them through and announces every property.
        /// </summary>
        protected void ResetChangesFunc()
        {
            // There is nothing to restore until ApplyChangesFunc has run at least once.
            if (_appliedValues == null)
                return;
            var fields = ParamFields();
            for (int i = 0; i < fields.Length; i++)
            {
                // Snapshot entries match fields by index, which relies on ParamFields returning
                // the same order on each call. An observable collection is refilled in place so
                // anything bound to that instance keeps seeing it. Any other field gets a clone of
                // the stored array or the stored value.
                var applied = _appliedValues[i] as double[];
                if (fields[i].GetValue(this) is ObservableCollection<double> collection && applied != null)
                {
                    collection.Clear();
                    foreach (var value in applied)
                        collection.Add(value);
                }
                else
                    fields[i].SetValue(this, applied != null ? applied.Clone() : _appliedValues[i]);
            }
            // Field writes bypass the property setters, so this step writes the native block and
            // clears the flag. It then revalidates and raises PropertyChanged with an empty name,
            // which tells listeners that all properties may have changed.
            UpdateFilterParameters();
            ParamsChanged = false;
            isValid();
            NotifyPropertyChanged(string.Empty);
        }

        private unsafe void ReleaseNativeParams()
        {
            if (_nativeFilterParams != null)
            {
                // Frees the block once and nulls the pointer, so a second Dispose finds nothing to
                // release.
                Module1.delete(_nativeFilterParams, 56uL);
                _nativeFilterParams = null;
            }
        }
        #endregion

        #region Events
        public virtual event PropertyChangedEventHandler PropertyChanged;

        [SpecialName]
        protected virtual void raise_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            PropertyChangedEventHandler handler = this.PropertyChanged;
            if (handler != null)
            {
                handler(sender, e);
            }
        }

        #endregion

        /// <summary>
        /// Only the disposing path releases the native block. With false, nothing is freed here.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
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
