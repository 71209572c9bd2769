/*
 * The button the property grid shows for a filter's taps (MLCollectionEditor): it holds the taps
 * collection bound to the row's value and the grid that owns the row.
 */
using Fenlato.DSO.DotNet.SystemFramework;
using Syncfusion.Windows.PropertyGrid;
using System.Windows;
using System.Windows.Controls;

namespace DSOGen3.UserControls
{
    public class CollectionButton : Button
    {
        public static readonly DependencyProperty TapsCollectionProperty = DependencyProperty.Register(nameof(TapsCollection), typeof(ObservableCollectionPropertyItem<double>), typeof(CollectionButton));

        public PropertyGrid propertyGrid;

        public ObservableCollectionPropertyItem<double> TapsCollection
        {
            get { return (ObservableCollectionPropertyItem<double>)GetValue(TapsCollectionProperty); }
            set { SetValue(TapsCollectionProperty, value); }
        }
    }
}
