/*
 * Binds a property-grid row's value to a single CollectionButton that edits a taps collection, and
 * hands the button the grid that owns the row. The button is built along with the editor, and
 * Create always returns that same instance, so Attach and Create work in either order.
 */
using System.Reflection;
using System.Windows;
using Syncfusion.Windows.PropertyGrid;
using System.Windows.Data;
using DSOGen3.UserControls;

namespace DSOGen3.CustomEditors
{
    public class MLCollectionEditor : ITypeEditor
    {
        public PropertyGrid propertyGrid;
        public CollectionButton CollectionButtonControl = new CollectionButton();

        public void Attach(PropertyViewItem property, PropertyItem info)
        {
            Binding b = new Binding("Value")
            {
                Source = info,
                ValidatesOnExceptions = true,
                ValidatesOnDataErrors = true,                
            };
            // No Mode is set, so the direction of this binding follows the default of the
            // TapsCollection property.
            BindingOperations.SetBinding(CollectionButtonControl, CollectionButton.TapsCollectionProperty, b) ;
            CollectionButtonControl.propertyGrid = info.PropertyGrid;
            
        }

        public object Create(PropertyInfo propertyInfo)
        {
            return CollectionButtonControl;
        }

        public void Detach(PropertyViewItem property)
        {
            
        }
    }
}
