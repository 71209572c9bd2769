// Small working replacement of the Syncfusion WPF PropertyGrid (Syncfusion.Windows.PropertyGrid), with only
// the members this project calls. The real Syncfusion package is not used because it needs a paid licence.
// The grid reflects SelectedObject's browsable properties into rows (one PropertyViewItem each), honouring
// HidePropertiesCollection, Browsable/DisplayName/Category/Description/Display(Order)/Editable/ReadOnly and
// EnableGrouping; a row's editor comes from CustomEditorCollection (by property name, else by type), else a
// built-in editor (enum: ItemsSourceControl, bool: CheckBox, other: TextBox).
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Windows.Markup;

[assembly: XmlnsDefinition("http://schemas.syncfusion.com/wpf", "Syncfusion.Windows.PropertyGrid")]
[assembly: XmlnsDefinition("http://schemas.syncfusion.com/wpf", "Syncfusion.Windows.Tools.Controls")]
[assembly: XmlnsDefinition("http://schemas.syncfusion.com/wpf", "Syncfusion.Windows.Shared")]

namespace Syncfusion.Windows.PropertyGrid
{
    /// <summary>When an edited value is written to the selected object: as it is made (the default) or when the editor loses focus.</summary>
    public enum UpdateSourceMode { Immediately, LostFocus }

    /// <summary>An editor the grid uses for the rows a CustomEditor matches: Create builds the control, Attach binds it.</summary>
    public interface ITypeEditor
    {
        void Attach(PropertyViewItem property, PropertyItem info);
        object Create(PropertyInfo propertyInfo);
        void Detach(PropertyViewItem property);
    }

    /// <summary>Names an editor and the properties it edits: those listed by name, or all of PropertyType when HasPropertyType.</summary>
    public class CustomEditor
    {
        public ITypeEditor Editor { get; set; }
        public bool HasPropertyType { get; set; }
        public Type PropertyType { get; set; }
        public ObservableCollection<string> Properties { get; set; } = new ObservableCollection<string>();
    }

    public class CustomEditorCollection : ObservableCollection<CustomEditor> { }

    /// <summary>The built-in editor for properties that pick one of a set of values (enums).</summary>
    public class ItemsSourceControl : ComboBox { }

    /// <summary>One row of the grid: the property's name on the left, its editor on the right.</summary>
    public class PropertyViewItem : Grid
    {
        internal readonly ContentControl EditorHost = new ContentControl { IsTabStop = false, Focusable = false };
        internal PropertyItem Item;
        internal ITypeEditor Editor;

        internal PropertyViewItem(PropertyItem item)
        {
            Item = item;
            ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(2, GridUnitType.Star) });
            ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(3, GridUnitType.Star) });
            var name = new TextBlock { Text = item.DisplayName, Margin = new Thickness(4, 2, 4, 2), VerticalAlignment = VerticalAlignment.Center };
            if (!string.IsNullOrEmpty(item.Description)) name.ToolTip = item.Description;
            Children.Add(name);
            SetColumn(EditorHost, 1);
            EditorHost.HorizontalContentAlignment = HorizontalAlignment.Stretch;
            Children.Add(EditorHost);
        }
    }

    /// <summary>A property of the selected object as a row sees it; Value reads and writes the property.</summary>
    public class PropertyItem : INotifyPropertyChanged
    {
        private readonly PropertyDescriptor _descriptor;

        internal PropertyItem(PropertyGrid grid, object selectedObject, PropertyDescriptor descriptor, string displayName, string category, string description, bool canWrite)
        {
            PropertyGrid = grid; SelectedObject = selectedObject; _descriptor = descriptor;
            DisplayName = displayName; Category = category; Description = description; CanWrite = canWrite;
        }

        public string Name => _descriptor.Name;
        public string DisplayName { get; }
        public string Category { get; }
        public string Description { get; }
        public Type PropertyType => _descriptor.PropertyType;
        public bool CanWrite { get; }
        public object SelectedObject { get; }
        public PropertyGrid PropertyGrid { get; }

        /// <summary>Writing converts the value to the property's type, sets it and raises the grid's ValueChanged.</summary>
        public object Value
        {
            get { return _descriptor.GetValue(SelectedObject); }
            set
            {
                object old = Value;
                _descriptor.SetValue(SelectedObject, ConvertTo(value));
                NotifyValueChanged();
                PropertyGrid?.RaiseValueChanged(new ValueChangedEventArgs(this, old, Value));
            }
        }

        private object ConvertTo(object value)
        {
            Type t = Nullable.GetUnderlyingType(PropertyType) ?? PropertyType;
            if (value == null || t.IsInstanceOfType(value)) return value;
            if (value is string s) return _descriptor.Converter.ConvertFromString(null, CultureInfo.InvariantCulture, s);
            if (_descriptor.Converter.CanConvertFrom(value.GetType())) return _descriptor.Converter.ConvertFrom(null, CultureInfo.InvariantCulture, value);
            return Convert.ChangeType(value, t, CultureInfo.InvariantCulture);
        }

        internal void NotifyValueChanged() => PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(Value)));

        public event PropertyChangedEventHandler PropertyChanged;
    }

    public class ValueChangedEventArgs : EventArgs
    {
        public ValueChangedEventArgs(PropertyItem property, object oldValue, object newValue) { Property = property; OldValue = oldValue; NewValue = newValue; }
        public PropertyItem Property { get; }
        public object OldValue { get; }
        public object NewValue { get; }
    }

    /// <summary>Raised before a row is built; a handler may rename, regroup, lock or cancel (skip) the row.</summary>
    public class AutoGeneratingPropertyGridItemEventArgs : CancelEventArgs
    {
        public string DisplayName { get; set; }
        public string Category { get; set; }
        public string Description { get; set; }
        public bool ReadOnly { get; set; }
    }

    public delegate void ValueChangedEventHandler(object sender, ValueChangedEventArgs args);
    public delegate void AutoGeneratingPropertyGridItemEventHandler(object sender, AutoGeneratingPropertyGridItemEventArgs e);

    public class PropertyGrid : UserControl
    {
        private readonly TextBox _search = new TextBox { Margin = new Thickness(2) };
        /// <summary>
        /// This stub offers only a Categorized toggle; Syncfusion's button panel also has a button
        /// to sort the rows by name.
        /// </summary>
        private readonly ToggleButton _groupButton = new ToggleButton { Content = "Categorized", Margin = new Thickness(2) };
        private readonly StackPanel _buttonPanel = new StackPanel { Orientation = Orientation.Horizontal };
        private readonly StackPanel _rows = new StackPanel();
        private readonly List<PropertyViewItem> _items = new List<PropertyViewItem>();
        private INotifyPropertyChanged _observed;
        private ObservableCollection<string> _hidden;
        private CustomEditorCollection _editors;
        private bool _grouping;

        public static readonly DependencyProperty SelectedObjectProperty = DependencyProperty.Register(nameof(SelectedObject), typeof(object), typeof(PropertyGrid),
            new PropertyMetadata(null, (d, e) => ((PropertyGrid)d).Refresh()));

        public PropertyGrid()
        {
            _buttonPanel.Children.Add(_groupButton);
            _groupButton.Click += (s, e) => EnableGrouping = _groupButton.IsChecked == true;
            _search.TextChanged += (s, e) => ApplySearch();
            var root = new DockPanel();
            DockPanel.SetDock(_buttonPanel, Dock.Top);
            DockPanel.SetDock(_search, Dock.Top);
            root.Children.Add(_buttonPanel);
            root.Children.Add(_search);
            root.Children.Add(new ScrollViewer { Content = _rows, VerticalScrollBarVisibility = ScrollBarVisibility.Auto });
            Content = root;
        }

        public event AutoGeneratingPropertyGridItemEventHandler AutoGeneratingPropertyGridItem;
        public event ValueChangedEventHandler ValueChanged;

        public object SelectedObject
        {
            get { return GetValue(SelectedObjectProperty); }
            set { SetValue(SelectedObjectProperty, value); }
        }

        /// <summary>Names of properties never shown; the rows follow later changes to the collection.</summary>
        public ObservableCollection<string> HidePropertiesCollection
        {
            get { return _hidden; }
            set
            {
                if (_hidden != null) _hidden.CollectionChanged -= OnHiddenChanged;
                _hidden = value;
                if (_hidden != null) _hidden.CollectionChanged += OnHiddenChanged;
                Refresh();
            }
        }

        public CustomEditorCollection CustomEditorCollection
        {
            get { return _editors; }
            set { _editors = value; Refresh(); }
        }

        /// <summary>True: rows in one expander per Category; false: one flat list.</summary>
        public bool EnableGrouping
        {
            get { return _grouping; }
            set { _grouping = value; _groupButton.IsChecked = value; Refresh(); }
        }

        public Visibility SearchBoxVisibility { get { return _search.Visibility; } set { _search.Visibility = value; } }
        public Visibility ButtonPanelVisibility { get { return _buttonPanel.Visibility; } set { _buttonPanel.Visibility = value; } }

        /// <summary>When the built-in editors write their value: as it is made (every key, tick or pick) or on leaving the editor.</summary>
        public UpdateSourceMode UpdateSourceMode { get; set; } = UpdateSourceMode.Immediately;

        internal void RaiseValueChanged(ValueChangedEventArgs args) => ValueChanged?.Invoke(this, args);

        private void OnHiddenChanged(object sender, NotifyCollectionChangedEventArgs e) => Refresh();

        private void OnObjectPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            foreach (var row in _items)
                if (string.IsNullOrEmpty(e.PropertyName) || e.PropertyName == row.Item.Name) row.Item.NotifyValueChanged();
        }

        /// <summary>Rebuilds every row from SelectedObject.</summary>
        private void Refresh()
        {
            foreach (var row in _items)
            {
                row.Editor?.Detach(row);
                row.EditorHost.Content = null;
            }
            _items.Clear();
            _rows.Children.Clear();
            if (_observed != null) _observed.PropertyChanged -= OnObjectPropertyChanged;
            _observed = SelectedObject as INotifyPropertyChanged;
            if (_observed != null) _observed.PropertyChanged += OnObjectPropertyChanged;
            object obj = SelectedObject;
            if (obj == null) return;

            // In this stub, rows with a Display(Order) come first by that order and the rest keep
            // TypeDescriptor's order. Syncfusion's grid can also sort rows by name, through its
            // SortDirection.
            var descriptors = TypeDescriptor.GetProperties(obj).Cast<PropertyDescriptor>()
                .Where(pd => pd.IsBrowsable && (_hidden == null || !_hidden.Contains(pd.Name)))
                .OrderBy(pd => (pd.Attributes[typeof(DisplayAttribute)] as DisplayAttribute)?.GetOrder() ?? int.MaxValue);
            foreach (PropertyDescriptor pd in descriptors)
            {
                var args = new AutoGeneratingPropertyGridItemEventArgs
                {
                    DisplayName = pd.DisplayName,
                    Category = string.IsNullOrEmpty(pd.Category) ? "Misc" : pd.Category,
                    Description = pd.Description,
                    ReadOnly = pd.IsReadOnly || (pd.Attributes[typeof(EditableAttribute)] as EditableAttribute)?.AllowEdit == false,
                };
                AutoGeneratingPropertyGridItem?.Invoke(this, args);
                if (args.Cancel) continue;
                var row = new PropertyViewItem(new PropertyItem(this, obj, pd, args.DisplayName, args.Category, args.Description, !args.ReadOnly));
                CustomEditor custom = _editors?.FirstOrDefault(c => c.Editor != null && c.Properties != null && c.Properties.Contains(pd.Name))
                    ?? _editors?.FirstOrDefault(c => c.Editor != null && c.HasPropertyType && c.PropertyType != null && c.PropertyType.IsAssignableFrom(pd.PropertyType));
                if (custom != null)
                {
                    row.Editor = custom.Editor;
                    row.EditorHost.Content = custom.Editor.Create(obj.GetType().GetProperty(pd.Name));
                    custom.Editor.Attach(row, row.Item);
                }
                else row.EditorHost.Content = CreateDefaultEditor(row.Item);
                _items.Add(row);
            }

            if (_grouping)
                foreach (var group in _items.GroupBy(r => r.Item.Category))
                {
                    var panel = new StackPanel();
                    foreach (var row in group) panel.Children.Add(row);
                    _rows.Children.Add(new Expander { Header = group.Key, IsExpanded = true, Content = panel });
                }
            else
                foreach (var row in _items) _rows.Children.Add(row);
            ApplySearch();
        }

        private Control CreateDefaultEditor(PropertyItem item)
        {
            var binding = new Binding(nameof(PropertyItem.Value))
            {
                Source = item,
                Mode = item.CanWrite ? BindingMode.TwoWay : BindingMode.OneWay,
                ValidatesOnExceptions = true,
                UpdateSourceTrigger = UpdateSourceMode == UpdateSourceMode.Immediately ? UpdateSourceTrigger.PropertyChanged : UpdateSourceTrigger.LostFocus,
            };
            Type t = Nullable.GetUnderlyingType(item.PropertyType) ?? item.PropertyType;
            Control editor;
            if (t.IsEnum)
            {
                editor = new ItemsSourceControl { ItemsSource = Enum.GetValues(t) };
                editor.SetBinding(Selector.SelectedItemProperty, binding);
            }
            else if (t == typeof(bool))
            {
                editor = new CheckBox { VerticalAlignment = VerticalAlignment.Center };
                editor.SetBinding(ToggleButton.IsCheckedProperty, binding);
            }
            else
            {
                editor = new TextBox { IsReadOnly = !item.CanWrite };
                editor.SetBinding(TextBox.TextProperty, binding);
            }
            editor.IsEnabled = item.CanWrite || editor is TextBox;
            return editor;
        }

        /// <summary>Shows only the rows whose name contains the search text.</summary>
        private void ApplySearch()
        {
            string text = _search.Text.Trim();
            foreach (var row in _items)
                row.Visibility = text.Length == 0 || row.Item.DisplayName.IndexOf(text, StringComparison.OrdinalIgnoreCase) >= 0 ? Visibility.Visible : Visibility.Collapsed;
        }
    }
}
