// Small working replacement of the controls of the maker's ML WPF UI framework (assembly ML-Framework), with
// only the members this project calls. Each control is built in code around a standard WPF control. Values a
// user enters are written with SetCurrentValue, so one-way bindings on them stay in place until the code rebinds.
using System;
using System.Collections;
using System.ComponentModel;
using System.Text.RegularExpressions;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace ML
{
    /// <summary>A window without the system frame; dragging its background moves it.</summary>
    public class MLChromelessWindow : Window
    {
        public MLChromelessWindow()
        {
            WindowStyle = WindowStyle.None;
            ResizeMode = ResizeMode.NoResize;
            BorderBrush = Brushes.Gray;
            BorderThickness = new Thickness(1);
            MouseLeftButtonDown += (s, e) => { if (e.ButtonState == MouseButtonState.Pressed) DragMove(); };
        }
    }

    /// <summary>An editable combo box: ComboboxText is the typed or selected text.</summary>
    public class MLComboBox : UserControl
    {
        public static readonly DependencyProperty ItemsSourceProperty = DependencyProperty.Register(nameof(ItemsSource), typeof(IEnumerable), typeof(MLComboBox),
            new PropertyMetadata(null, (d, e) => ((MLComboBox)d)._combo.ItemsSource = (IEnumerable)e.NewValue));
        public static readonly DependencyProperty SelectedItemProperty = DependencyProperty.Register(nameof(SelectedItem), typeof(object), typeof(MLComboBox),
            new PropertyMetadata(null, (d, e) => ((MLComboBox)d).Push(c => c.SelectedItem = e.NewValue)));
        public static readonly DependencyProperty SelectedIndexProperty = DependencyProperty.Register(nameof(SelectedIndex), typeof(int), typeof(MLComboBox),
            new PropertyMetadata(-1, (d, e) => ((MLComboBox)d).Push(c => c.SelectedIndex = (int)e.NewValue)));
        public static readonly DependencyProperty ComboboxTextProperty = DependencyProperty.Register(nameof(ComboboxText), typeof(string), typeof(MLComboBox),
            new PropertyMetadata("", (d, e) => ((MLComboBox)d).Push(c => c.Text = (string)e.NewValue)));

        private readonly ComboBox _combo = new ComboBox { IsEditable = true };
        private bool _syncing;

        public MLComboBox()
        {
            _combo.SelectionChanged += (s, e) => { Pull(); OnSelectionChange?.Invoke(this, e); };
            DependencyPropertyDescriptor.FromProperty(ComboBox.TextProperty, typeof(ComboBox)).AddValueChanged(_combo, (s, e) => Pull());
            // The wheel never scrolls the closed box's text: it reaches this control's own MouseWheel handlers.
            _combo.PreviewMouseWheel += (s, e) =>
            {
                if (_combo.IsDropDownOpen) return;
                e.Handled = true;
                RaiseEvent(new MouseWheelEventArgs(e.MouseDevice, e.Timestamp, e.Delta) { RoutedEvent = MouseWheelEvent, Source = this });
            };
            Content = _combo;
        }

        public event SelectionChangedEventHandler OnSelectionChange;

        public IEnumerable ItemsSource { get { return (IEnumerable)GetValue(ItemsSourceProperty); } set { SetValue(ItemsSourceProperty, value); } }
        public object SelectedItem { get { return GetValue(SelectedItemProperty); } set { SetValue(SelectedItemProperty, value); } }
        public int SelectedIndex { get { return (int)GetValue(SelectedIndexProperty); } set { SetValue(SelectedIndexProperty, value); } }
        public string ComboboxText { get { return (string)GetValue(ComboboxTextProperty); } set { SetValue(ComboboxTextProperty, value); } }

        private void Push(Action<ComboBox> set)
        {
            if (!_syncing) set(_combo);
        }

        private void Pull()
        {
            _syncing = true;
            SetCurrentValue(SelectedItemProperty, _combo.SelectedItem);
            SetCurrentValue(SelectedIndexProperty, _combo.SelectedIndex);
            SetCurrentValue(ComboboxTextProperty, _combo.Text);
            _syncing = false;
        }
    }

    /// <summary>
    /// A text box with an optional label on its left. With a ValidationType, typing and pasting refuse text the
    /// type forbids: IntegerPositive and NTAPS accept only positive whole numbers (IntegerPositive with
    /// AllowNegative: any whole number), NONNEGATIVE only numbers without a sign.
    /// </summary>
    public class MLTextBox : UserControl
    {
        public enum Validation { NTAPS, NONNEGATIVE, IntegerPositive }

        public static readonly DependencyProperty TextBoxContentProperty = DependencyProperty.Register(nameof(TextBoxContent), typeof(string), typeof(MLTextBox),
            new PropertyMetadata("", (d, e) => ((MLTextBox)d).OnContentChanged((string)e.NewValue)));
        public static readonly DependencyProperty TextBoxReadOnlyProperty = DependencyProperty.Register(nameof(TextBoxReadOnly), typeof(bool), typeof(MLTextBox),
            new PropertyMetadata(false, (d, e) => ((MLTextBox)d)._text.IsReadOnly = (bool)e.NewValue));
        public static readonly DependencyProperty ValidationTypeProperty = DependencyProperty.Register(nameof(ValidationType), typeof(Validation?), typeof(MLTextBox));

        private readonly TextBox _text = new TextBox { VerticalContentAlignment = VerticalAlignment.Center };
        private readonly Label _label = new Label { Visibility = Visibility.Collapsed, VerticalAlignment = VerticalAlignment.Center };
        private bool _syncing, _isGridEditor;

        public MLTextBox()
        {
            _text.TextChanged += (s, e) =>
            {
                _syncing = true;
                SetCurrentValue(TextBoxContentProperty, _text.Text);
                _syncing = false;
                OnTextChange?.Invoke(this, e);
            };
            _text.PreviewTextInput += (s, e) => e.Handled = !Allows(e.Text);
            DataObject.AddPastingHandler(_text, (s, e) => { if (!Allows(e.DataObject.GetData(typeof(string)) as string ?? "")) e.CancelCommand(); });
            _text.PreviewKeyDown += (s, e) => { if (e.Key == Key.Space && ValidationType != null) e.Handled = true; };
            var panel = new DockPanel();
            DockPanel.SetDock(_label, Dock.Left);
            panel.Children.Add(_label);
            panel.Children.Add(_text);
            Content = panel;
        }

        public event TextChangedEventHandler OnTextChange;

        public string TextBoxContent { get { return (string)GetValue(TextBoxContentProperty); } set { SetValue(TextBoxContentProperty, value); } }
        public bool TextBoxReadOnly { get { return (bool)GetValue(TextBoxReadOnlyProperty); } set { SetValue(TextBoxReadOnlyProperty, value); } }
        /// <summary>What typing may enter; null accepts any text.</summary>
        public Validation? ValidationType { get { return (Validation?)GetValue(ValidationTypeProperty); } set { SetValue(ValidationTypeProperty, value); } }
        public bool AllowNegative { get; set; }

        /// <summary>Shown on the box's left (not in a property grid row).</summary>
        public object LabelContent
        {
            get { return _label.Content; }
            set { _label.Content = value; _label.Visibility = value == null || _isGridEditor ? Visibility.Collapsed : Visibility.Visible; }
        }

        /// <summary>As a property grid editor the box fills its cell without label or border.</summary>
        public bool IsPropertyGridEditor
        {
            get { return _isGridEditor; }
            set
            {
                _isGridEditor = value;
                _text.BorderThickness = new Thickness(value ? 0 : 1);
                LabelContent = LabelContent;
            }
        }

        /// <summary>Focuses the text box inside.</summary>
        public new bool Focus() => _text.Focus();

        private void OnContentChanged(string value)
        {
            if (!_syncing) _text.Text = value ?? "";
        }

        /// <summary>Whether the box's text with input in place of the selection is allowed by ValidationType.</summary>
        private bool Allows(string input)
        {
            string text = _text.Text.Remove(_text.SelectionStart, _text.SelectionLength).Insert(_text.SelectionStart, input);
            switch (ValidationType)
            {
                case Validation.IntegerPositive when AllowNegative: return Regex.IsMatch(text, @"^-?(0|[1-9]\d*)?$");
                case Validation.IntegerPositive:
                case Validation.NTAPS: return Regex.IsMatch(text, @"^([1-9]\d*)?$");
                case Validation.NONNEGATIVE: return Regex.IsMatch(text, @"^\d*(" + Regex.Escape(CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator) + @"\d*)?$");
                default: return true;
            }
        }
    }

    /// <summary>A button raising OnClick when clicked.</summary>
    public class MLButton : Button
    {
        public MLButton()
        {
            Click += (s, e) => OnClick?.Invoke(this, e);
        }

        public new event RoutedEventHandler OnClick;
    }

    public class MLCheckBox : CheckBox { }

    public class MLLabel : Label { }

    /// <summary>An image link: a left click raises OnActionTriggered.</summary>
    public class MLHyperLink : UserControl
    {
        public static readonly DependencyProperty ImagePathProperty = DependencyProperty.Register(nameof(ImagePath), typeof(string), typeof(MLHyperLink),
            new PropertyMetadata(null, (d, e) => { if (d is MLHyperLink link) link._image.Source = MLImage.Load((string)e.NewValue); }));

        private readonly Image _image = new Image { Stretch = Stretch.None };

        public MLHyperLink()
        {
            Cursor = Cursors.Hand;
            Background = Brushes.Transparent;
            // A link given no image still shows a small box that can be clicked.
            MinWidth = MinHeight = 16;
            BorderBrush = Brushes.Gray;
            BorderThickness = new Thickness(1);
            Content = _image;
            MouseLeftButtonUp += (s, e) => OnActionTriggered?.Invoke(this, EventArgs.Empty);
        }

        public event EventHandler OnActionTriggered;

        /// <summary>Path of the image shown; "/Images/..." names a resource of the application.</summary>
        public string ImagePath { get { return (string)GetValue(ImagePathProperty); } set { SetValue(ImagePathProperty, value); } }
    }

    public delegate void ToggleButtonChangedEventHandler(object sender, bool isChecked);

    /// <summary>
    /// An image toggle: a click flips ToggleButtonIsChecked, and each change raises OnToggleButtonChanged. It shows
    /// ToggleHoverImage under the mouse, else ToggleEnabledImage when checked and ToggleDisabledImage when not.
    /// </summary>
    public class MLToggleButton : UserControl
    {
        public static readonly DependencyProperty ToggleButtonIsCheckedProperty = DependencyProperty.Register(nameof(ToggleButtonIsChecked), typeof(bool), typeof(MLToggleButton),
            new PropertyMetadata(false, (d, e) => ((MLToggleButton)d).OnCheckedChanged((bool)e.NewValue)));

        private readonly Image _image = new Image { Stretch = Stretch.None };
        private string _enabledImage, _disabledImage, _hoverImage;

        public MLToggleButton()
        {
            Cursor = Cursors.Hand;
            Background = Brushes.Transparent;
            Content = _image;
            MouseEnter += (s, e) => ShowImage();
            MouseLeave += (s, e) => ShowImage();
            MouseLeftButtonUp += (s, e) => SetCurrentValue(ToggleButtonIsCheckedProperty, !ToggleButtonIsChecked);
        }

        public event ToggleButtonChangedEventHandler OnToggleButtonChanged;

        public bool ToggleButtonIsChecked { get { return (bool)GetValue(ToggleButtonIsCheckedProperty); } set { SetValue(ToggleButtonIsCheckedProperty, value); } }
        public string ToggleEnabledImage { get { return _enabledImage; } set { _enabledImage = value; ShowImage(); } }
        public string ToggleDisabledImage { get { return _disabledImage; } set { _disabledImage = value; ShowImage(); } }
        public string ToggleHoverImage { get { return _hoverImage; } set { _hoverImage = value; ShowImage(); } }

        private void OnCheckedChanged(bool isChecked)
        {
            ShowImage();
            OnToggleButtonChanged?.Invoke(this, isChecked);
        }

        private void ShowImage() => _image.Source = MLImage.Load(IsMouseOver ? _hoverImage : ToggleButtonIsChecked ? _enabledImage : _disabledImage);
    }

    internal static class MLImage
    {
        /// <summary>Loads an image from a path: absolute URIs as they are, "/x/y.png" from the application's resources.
        /// A missing image shows nothing.</summary>
        public static ImageSource Load(string path)
        {
            if (string.IsNullOrEmpty(path)) return null;
            try
            {
                var uri = new Uri(path, UriKind.RelativeOrAbsolute);
                return new BitmapImage(uri.IsAbsoluteUri ? uri : new Uri("pack://application:,,,/" + path.TrimStart('/')));
            }
            catch (Exception)
            {
                return null;
            }
        }
    }
}
