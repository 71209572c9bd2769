/*
 * The button the property grid shows for a filter's taps (MLCollectionEditor): it holds the taps
 * collection bound to the row's value and the grid that owns the row. A click opens a small dialog
 * listing the taps, one per line; OK puts the listed numbers in the collection and applies them to
 * the filter the grid shows.
 */
using Fenlato.DSO.DotNet.SystemFramework;
using Syncfusion.Windows.PropertyGrid;
using System;
using System.Windows;
using System.Windows.Controls;

namespace DSOGen3.UserControls
{
    public class CollectionButton : Button
    {
        public static readonly DependencyProperty TapsCollectionProperty = DependencyProperty.Register(nameof(TapsCollection), typeof(ObservableCollectionPropertyItem<double>), typeof(CollectionButton));

        public PropertyGrid propertyGrid;

        public CollectionButton()
        {
            Content = "(Collection)";
        }

        public ObservableCollectionPropertyItem<double> TapsCollection
        {
            get { return (ObservableCollectionPropertyItem<double>)GetValue(TapsCollectionProperty); }
            set { SetValue(TapsCollectionProperty, value); }
        }

        protected override void OnClick()
        {
            base.OnClick();
            if (TapsCollection == null)
                return;
            var text = new TextBox { Text = string.Join(Environment.NewLine, TapsCollection), AcceptsReturn = true, MinHeight = 150, VerticalScrollBarVisibility = ScrollBarVisibility.Auto };
            var ok = new Button { Content = "OK", IsDefault = true, Width = 75, Margin = new Thickness(4), HorizontalAlignment = HorizontalAlignment.Right };
            var panel = new DockPanel();
            DockPanel.SetDock(ok, Dock.Bottom);
            panel.Children.Add(ok);
            panel.Children.Add(text);
            var dialog = new Window { Title = "Taps", Content = panel, Width = 220, SizeToContent = SizeToContent.Height, ResizeMode = ResizeMode.NoResize, Owner = Window.GetWindow(this), WindowStartupLocation = WindowStartupLocation.CenterOwner };
            ok.Click += (s, e) => dialog.DialogResult = true;
            if (dialog.ShowDialog() != true)
                return;
            // Lines that are not numbers are left out.
            TapsCollection.Clear();
            foreach (string line in text.Text.Split(new[] { '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries))
                if (double.TryParse(line, out double tap))
                    TapsCollection.Add(tap);
            MainController.GetManager().ApplyFilterChanges(propertyGrid?.SelectedObject as BaseFilterParams);
        }
    }
}
