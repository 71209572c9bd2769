// Small working replacement of the Syncfusion WPF tool controls (Syncfusion.Windows.Tools.Controls) this project
// calls: drop-down and split buttons with a menu group, and a colour palette. The real Syncfusion package is not
// used because it needs a paid licence.
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Windows.Markup;
using System.Windows.Media;

namespace Syncfusion.Windows.Tools.Controls
{
    /// <summary>Small: icon only; Normal: icon then label; Large: large icon above the label.</summary>
    public enum SizeMode { Small, Normal, Large }

    /// <summary>A button (icon and label) whose drop-down shows the content given in XAML, usually a DropDownMenuGroup.</summary>
    [ContentProperty(nameof(DropDownContent))]
    public class DropDownButtonAdv : UserControl
    {
        public static readonly DependencyProperty SmallIconProperty = DependencyProperty.Register(nameof(SmallIcon), typeof(ImageSource), typeof(DropDownButtonAdv),
            new PropertyMetadata(null, (d, e) => ((DropDownButtonAdv)d)._icon.Source = (ImageSource)e.NewValue));
        public static readonly DependencyProperty LabelProperty = DependencyProperty.Register(nameof(Label), typeof(string), typeof(DropDownButtonAdv),
            new PropertyMetadata(null, (d, e) => ((DropDownButtonAdv)d)._label.Text = (string)e.NewValue));
        public static readonly DependencyProperty SizeModeProperty = DependencyProperty.Register(nameof(SizeMode), typeof(SizeMode), typeof(DropDownButtonAdv),
            new PropertyMetadata(SizeMode.Normal, (d, e) => ((DropDownButtonAdv)d).ApplySizeMode()));

        private readonly Image _icon = new Image { Margin = new Thickness(2) };
        private readonly TextBlock _label = new TextBlock { Margin = new Thickness(2), VerticalAlignment = VerticalAlignment.Center, HorizontalAlignment = HorizontalAlignment.Center };
        private readonly StackPanel _face = new StackPanel();
        private readonly Popup _popup = new Popup { StaysOpen = false, Placement = PlacementMode.Bottom };

        public DropDownButtonAdv()
        {
            _face.Children.Add(_icon);
            _face.Children.Add(_label);
            var main = new Button { Content = _face };
            main.Click += (s, e) => OnMainClick(e);
            var arrow = new Button { Content = "▾", Padding = new Thickness(3, 0, 3, 0) };
            arrow.Click += (s, e) => OpenDropDown();
            _popup.PlacementTarget = this;
            // An item clicked in the drop-down closes it.
            _popup.AddHandler(ButtonBase.ClickEvent, new RoutedEventHandler((s, e) => _popup.IsOpen = false));
            var panel = new DockPanel();
            DockPanel.SetDock(arrow, Dock.Right);
            panel.Children.Add(_popup);
            panel.Children.Add(arrow);
            panel.Children.Add(main);
            Content = panel;
            ApplySizeMode();
        }

        /// <summary>Raised before the drop-down opens; setting Cancel keeps it closed.</summary>
        public event CancelEventHandler DropDownOpening;

        public ImageSource SmallIcon { get { return (ImageSource)GetValue(SmallIconProperty); } set { SetValue(SmallIconProperty, value); } }
        public string Label { get { return (string)GetValue(LabelProperty); } set { SetValue(LabelProperty, value); } }
        public SizeMode SizeMode { get { return (SizeMode)GetValue(SizeModeProperty); } set { SetValue(SizeModeProperty, value); } }

        /// <summary>What the drop-down shows.</summary>
        public object DropDownContent { get { return _popup.Child; } set { _popup.Child = value as UIElement; } }

        /// <summary>The main part of a drop-down button opens the drop-down too.</summary>
        protected virtual void OnMainClick(RoutedEventArgs e) => OpenDropDown();

        public void OpenDropDown()
        {
            var args = new CancelEventArgs();
            DropDownOpening?.Invoke(this, args);
            if (!args.Cancel) _popup.IsOpen = true;
        }

        private void ApplySizeMode()
        {
            bool large = SizeMode == SizeMode.Large;
            _face.Orientation = large ? Orientation.Vertical : Orientation.Horizontal;
            _icon.Width = _icon.Height = large ? 32 : 16;
            _label.Visibility = SizeMode == SizeMode.Small ? Visibility.Collapsed : Visibility.Visible;
        }
    }

    /// <summary>A drop-down button whose main part raises Click; only its arrow opens the drop-down.</summary>
    public class SplitButtonAdv : DropDownButtonAdv
    {
        public event RoutedEventHandler Click;

        protected override void OnMainClick(RoutedEventArgs e) => Click?.Invoke(this, e);
    }

    /// <summary>The list of items shown in a drop-down.</summary>
    public class DropDownMenuGroup : ItemsControl { }

    /// <summary>A drop-down entry showing its Header; clicking raises Click.</summary>
    public class DropDownMenuItem : Button
    {
        public static readonly DependencyProperty HeaderProperty = DependencyProperty.Register(nameof(Header), typeof(object), typeof(DropDownMenuItem),
            new PropertyMetadata(null, (d, e) => ((DropDownMenuItem)d).Content = e.NewValue));

        public DropDownMenuItem()
        {
            HorizontalContentAlignment = HorizontalAlignment.Left;
            Background = Brushes.Transparent;
            BorderThickness = new Thickness(0);
        }

        public object Header { get { return GetValue(HeaderProperty); } set { SetValue(HeaderProperty, value); } }
    }

    /// <summary>A swatch of the current Color; clicking it opens a palette of the named colours, and a pick sets Color.</summary>
    public class ColorPickerPalette : UserControl
    {
        public static readonly DependencyProperty ColorProperty = DependencyProperty.Register(nameof(Color), typeof(Color), typeof(ColorPickerPalette),
            new PropertyMetadata(Colors.Transparent, (d, e) => ((ColorPickerPalette)d)._swatch.Background = new SolidColorBrush((Color)e.NewValue)));

        private readonly Border _swatch = new Border { MinHeight = 16, MinWidth = 32, BorderBrush = Brushes.Gray, BorderThickness = new Thickness(1) };
        private readonly Popup _popup = new Popup { StaysOpen = false, Placement = PlacementMode.Bottom };

        public ColorPickerPalette()
        {
            var palette = new WrapPanel { Width = 12 * 18, Background = Brushes.White };
            foreach (Color c in typeof(Colors).GetProperties().Select(p => (Color)p.GetValue(null)))
            {
                var pick = new Button { Width = 18, Height = 18, Background = new SolidColorBrush(c), ToolTip = c.ToString() };
                // A pick is a finished choice: it reaches a bound source whatever the binding's update trigger.
                pick.Click += (s, e) => { Color = c; BindingOperations.GetBindingExpression(this, ColorProperty)?.UpdateSource(); _popup.IsOpen = false; };
                palette.Children.Add(pick);
            }
            _popup.Child = palette;
            _popup.PlacementTarget = this;
            var open = new Button { Content = _swatch, Padding = new Thickness(1) };
            open.Click += (s, e) => _popup.IsOpen = true;
            var panel = new Grid();
            panel.Children.Add(open);
            panel.Children.Add(_popup);
            Content = panel;
            _swatch.Background = new SolidColorBrush(Color);
        }

        public Color Color { get { return (Color)GetValue(ColorProperty); } set { SetValue(ColorProperty, value); } }
    }
}
