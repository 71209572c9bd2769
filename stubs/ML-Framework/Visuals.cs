// Small working replacement of the theming, message box, loading panel and property grid of the maker's ML WPF
// UI framework (assembly ML-Framework), with only the members this project calls.
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Documents;
using System.Windows.Media;
using System.Windows.Media.Animation;

namespace ML
{
    public static class MLThemes
    {
        public enum Themes { Dark, Light, BlendDark }
    }

    /// <summary>A control that restyles itself for a theme.</summary>
    public interface IMLVisual
    {
        void ChangeVisual(MLThemes.Themes visualStyle);
        void ChangeVisual(DependencyObject obj, string resourcePath);
    }

    /// <summary>The property grid, coloured for the current theme.</summary>
    public class MLPropertyGrid : Syncfusion.Windows.PropertyGrid.PropertyGrid
    {
        public void ChangeVisual(MLThemes.Themes visualStyle)
        {
            Background = new SolidColorBrush(visualStyle == MLThemes.Themes.Light ? Colors.White : visualStyle == MLThemes.Themes.Dark ? Color.FromRgb(0x2D, 0x2D, 0x30) : Color.FromRgb(0x3C, 0x3C, 0x3C));
            Foreground = visualStyle == MLThemes.Themes.Light ? Brushes.Black : Brushes.White;
        }
    }

    public static class MLMsgBox
    {
        public static MessageBoxResult Show(string text) => MessageBox.Show(text);

        public static MessageBoxResult Show(string title, string text) => MessageBox.Show(text, title);
    }

    /// <summary>How the loading panel looks: its spinner's size, the veil's brush and opacity, the text's brush and size.</summary>
    public class LoadingPanelProperties
    {
        public double BitmapWidth { get; set; } = 100;
        public double BitmapHeight { get; set; } = 100;
        public double BackgroundOpacity { get; set; } = 0.5;
        public Brush BackgroundBrush { get; set; } = Brushes.Black;
        public Brush TextBrush { get; set; } = Brushes.White;
        public double TextSize { get; set; } = 14;
    }

    /// <summary>
    /// Covers an element with a veil that blocks its input and shows a turning spinner with LoadingText under it,
    /// until HideLoadingPanel.
    /// </summary>
    public static class LoadingPanel
    {
        public static string LoadingText { get; set; } = "";

        public static void ShowLoadingPanel(UIElement element, LoadingPanelProperties properties)
        {
            AdornerLayer.GetAdornerLayer(element)?.Add(new LoadingAdorner(element, properties ?? new LoadingPanelProperties(), LoadingText));
        }

        public static void HideLoadingPanel(UIElement element)
        {
            AdornerLayer layer = AdornerLayer.GetAdornerLayer(element);
            foreach (Adorner adorner in layer?.GetAdorners(element) ?? new Adorner[0])
                if (adorner is LoadingAdorner) layer.Remove(adorner);
        }

        private class LoadingAdorner : Adorner
        {
            private readonly LoadingPanelProperties _p;
            private readonly string _text;

            public LoadingAdorner(UIElement element, LoadingPanelProperties properties, string text) : base(element)
            {
                _p = properties;
                _text = text;
            }

            protected override void OnRender(DrawingContext dc)
            {
                Size size = AdornedElement.RenderSize;
                Brush veil = (_p.BackgroundBrush ?? Brushes.Black).Clone();
                veil.Opacity = _p.BackgroundOpacity;
                dc.DrawRectangle(veil, null, new Rect(size));

                // A three-quarter ring, turned once a second.
                double rx = _p.BitmapWidth / 2, ry = _p.BitmapHeight / 2, cx = size.Width / 2, cy = size.Height / 2;
                var ring = new StreamGeometry();
                using (StreamGeometryContext g = ring.Open())
                {
                    g.BeginFigure(new Point(cx, cy - ry), false, false);
                    g.ArcTo(new Point(cx - rx, cy), new Size(rx, ry), 0, true, SweepDirection.Clockwise, true, false);
                }
                var turn = new RotateTransform(0, cx, cy);
                turn.BeginAnimation(RotateTransform.AngleProperty, new DoubleAnimation(0, 360, TimeSpan.FromSeconds(1)) { RepeatBehavior = RepeatBehavior.Forever });
                dc.PushTransform(turn);
                dc.DrawGeometry(null, new Pen(_p.TextBrush ?? Brushes.White, 4), ring);
                dc.Pop();

                if (string.IsNullOrEmpty(_text)) return;
                var text = new FormattedText(_text, CultureInfo.CurrentUICulture, FlowDirection.LeftToRight, new Typeface("Segoe UI"), _p.TextSize,
                    _p.TextBrush ?? Brushes.White, VisualTreeHelper.GetDpi(this).PixelsPerDip);
                dc.DrawText(text, new Point(cx - text.Width / 2, cy + ry + 4));
            }
        }
    }
}
