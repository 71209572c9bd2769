// Small working replacement of the Syncfusion WPF shared controls (Syncfusion.Windows.Shared) this project calls:
// a numeric text box for doubles and the visual-style setter. The real Syncfusion package is not used because it
// needs a paid licence.
using System;
using System.Globalization;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media;

namespace Syncfusion.Windows.Shared
{
    /// <summary>
    /// A text box for a double? Value kept within MinValue..MaxValue. Typing accepts only number characters; a
    /// cleared box (or a null Value) gives NullValue with UseNullOption, else 0 (within the range). Up/Down keys,
    /// the spin buttons and (with IsScrollingOnCircle) the mouse wheel step the value by ScrollInterval.
    /// </summary>
    public class DoubleTextBox : UserControl
    {
        public static readonly DependencyProperty ValueProperty = DependencyProperty.Register(nameof(Value), typeof(double?), typeof(DoubleTextBox),
            new PropertyMetadata(null, (d, e) => ((DoubleTextBox)d).OnValueChanged(), CoerceValue));
        public static readonly DependencyProperty MinValueProperty = DependencyProperty.Register(nameof(MinValue), typeof(double), typeof(DoubleTextBox),
            new PropertyMetadata(double.MinValue, (d, e) => d.CoerceValue(ValueProperty)));
        public static readonly DependencyProperty MaxValueProperty = DependencyProperty.Register(nameof(MaxValue), typeof(double), typeof(DoubleTextBox),
            new PropertyMetadata(double.MaxValue, (d, e) => d.CoerceValue(ValueProperty)));

        private readonly TextBox _text = new TextBox { BorderThickness = new Thickness(0), VerticalContentAlignment = VerticalAlignment.Center };
        private readonly StackPanel _spin = new StackPanel { Visibility = Visibility.Collapsed };
        private bool _typing, _writing;
        private int _digits = -1;

        public DoubleTextBox()
        {
            foreach (int dir in new[] { 1, -1 })
            {
                var b = new RepeatButton { Content = dir > 0 ? "▴" : "▾", FontSize = 8, Padding = new Thickness(2, 0, 2, 0), Focusable = false };
                b.Click += (s, e) => Step(dir);
                _spin.Children.Add(b);
            }
            _text.TextChanged += OnTextChanged;
            _text.PreviewTextInput += (s, e) => e.Handled = !IsNumberPrefix(e.Text);
            DataObject.AddPastingHandler(_text, (s, e) => { if (!IsNumberPrefix(e.DataObject.GetData(typeof(string)) as string ?? "")) e.CancelCommand(); });
            _text.PreviewKeyDown += (s, e) =>
            {
                if (e.Key == Key.Space) e.Handled = true;
                else if (e.Key == Key.Up || e.Key == Key.Down) { Step(e.Key == Key.Up ? 1 : -1); e.Handled = true; }
            };
            _text.GotKeyboardFocus += (s, e) => { if (TextSelectionOnFocus) _text.SelectAll(); };
            _text.PreviewMouseLeftButtonDown += (s, e) => { if (TextSelectionOnFocus && !_text.IsKeyboardFocusWithin) { _text.Focus(); e.Handled = true; } };
            _text.LostFocus += (s, e) => WriteText();
            PreviewMouseWheel += (s, e) => { if (IsScrollingOnCircle && IsKeyboardFocusWithin) { Step(Math.Sign(e.Delta)); e.Handled = true; } };
            var panel = new DockPanel();
            DockPanel.SetDock(_spin, Dock.Right);
            panel.Children.Add(_spin);
            panel.Children.Add(_text);
            Content = panel;
            BorderBrush = Brushes.Gray;
            BorderThickness = new Thickness(1);
        }

        public double? Value { get { return (double?)GetValue(ValueProperty); } set { SetValue(ValueProperty, value); } }
        public double MinValue { get { return (double)GetValue(MinValueProperty); } set { SetValue(MinValueProperty, value); } }
        public double MaxValue { get { return (double)GetValue(MaxValueProperty); } set { SetValue(MaxValueProperty, value); } }

        /// <summary>Decimals shown; negative shows the value as it is.</summary>
        public int NumberDecimalDigits { get { return _digits; } set { _digits = value; WriteText(); } }
        public double ScrollInterval { get; set; } = 1.0;
        /// <summary>Whether the mouse wheel steps the value while the box has focus.</summary>
        public bool IsScrollingOnCircle { get; set; } = true;
        public bool TextSelectionOnFocus { get; set; } = true;
        public bool UseNullOption { get; set; }
        public double? NullValue { get; set; }
        public bool ShowSpinButton { get { return _spin.Visibility == Visibility.Visible; } set { _spin.Visibility = value ? Visibility.Visible : Visibility.Collapsed; } }

        private static object CoerceValue(DependencyObject d, object value)
        {
            var box = (DoubleTextBox)d;
            double? v = (double?)value;
            if (v == null) v = box.UseNullOption ? box.NullValue : 0.0;
            return v == null ? v : Math.Max(box.MinValue, Math.Min(box.MaxValue, v.Value));
        }

        private void Step(int direction) => Value = (Value ?? 0.0) + direction * ScrollInterval;

        private void OnValueChanged()
        {
            if (!_typing) WriteText();
        }

        /// <summary>Shows Value with NumberDecimalDigits decimals, the caret at the end.</summary>
        private void WriteText()
        {
            _writing = true;
            _text.Text = Value == null ? "" : _digits < 0 ? Value.Value.ToString(CultureInfo.CurrentCulture) : Value.Value.ToString("F" + _digits, CultureInfo.CurrentCulture);
            _text.CaretIndex = _text.Text.Length;
            _writing = false;
        }

        private void OnTextChanged(object sender, TextChangedEventArgs e)
        {
            if (_writing) return;
            double parsed;
            _typing = true;
            if (_text.Text.Length == 0) Value = null;
            else if (double.TryParse(_text.Text, NumberStyles.Float, CultureInfo.CurrentCulture, out parsed)) Value = parsed;
            _typing = false;
        }

        /// <summary>Whether the box's text with input in place of the selection can begin a number: digits, one decimal
        /// separator, a leading minus only if MinValue is negative.</summary>
        private bool IsNumberPrefix(string input)
        {
            string text = _text.Text.Remove(_text.SelectionStart, _text.SelectionLength).Insert(_text.SelectionStart, input);
            string sep = Regex.Escape(CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator);
            return Regex.IsMatch(text, "^" + (MinValue < 0 ? "-?" : "") + @"\d*(" + sep + @"\d*)?$");
        }
    }

    /// <summary>Applies a named visual style's (only "Metro", a flat light look, is known) brushes to a control and the controls inside it.</summary>
    public static class SkinStorage
    {
        public static readonly DependencyProperty VisualStyleProperty = DependencyProperty.RegisterAttached("VisualStyle", typeof(string), typeof(SkinStorage),
            new PropertyMetadata(null, (d, e) => Apply(d, (string)e.NewValue)));

        public static void SetVisualStyle(DependencyObject obj, string style) => obj.SetValue(VisualStyleProperty, style);
        public static string GetVisualStyle(DependencyObject obj) => (string)obj.GetValue(VisualStyleProperty);

        private static void Apply(object node, string style)
        {
            if (node is Control c && style == "Metro")
            {
                c.Background = Brushes.White;
                c.Foreground = Brushes.Black;
                c.BorderBrush = Brushes.LightGray;
            }
            if (node is DependencyObject d)
                foreach (object child in LogicalTreeHelper.GetChildren(d)) Apply(child, style);
        }
    }
}
