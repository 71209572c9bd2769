/*
 * Edits decimal properties in a DoubleTextBox. Create builds the box and keeps it, and Attach
 * binds the box's Value to the row's Value: two-way when the property is writable, default
 * direction otherwise. Create must run before Attach.
 */
using System.Reflection;
using System.Windows;
using Syncfusion.Windows.PropertyGrid;
using Syncfusion.Windows.Shared;
using System.Windows.Data;

namespace DSOGen3.CustomEditors
{
    public class DoubleEditor : ITypeEditor
    {
        DoubleTextBox doubleTextBox;
        object selectedObject;

        public void Attach(PropertyViewItem property, PropertyItem info)
        {
            selectedObject = info.SelectedObject;
           
            if (info.CanWrite)
            {
                Binding b = new Binding("Value")
                {
                    Mode = BindingMode.TwoWay,
                    Source = info,
                    ValidatesOnExceptions = true,
                    ValidatesOnDataErrors = true,
                };
                BindingOperations.SetBinding(doubleTextBox, DoubleTextBox.ValueProperty, b);
            }
            else
            {
                // A read-only property gets no explicit Mode, so the binding falls back to the
                // ValueProperty default.
                Binding b = new Binding("Value")
                {
                    Source = info,
                    ValidatesOnExceptions = true,
                    ValidatesOnDataErrors = true,
                };
                BindingOperations.SetBinding(doubleTextBox, DoubleTextBox.ValueProperty, b);
            }

            

        }

        public object Create(PropertyInfo PropertyInfo)
        {
           
            // Wheel scrolling and select-on-focus are turned off. With UseNullOption on, a cleared
            // box takes NullValue 0.0 instead of holding no number.
            return doubleTextBox = new DoubleTextBox()
            {
                IsScrollingOnCircle = false,
                TextSelectionOnFocus = false,
                UseNullOption = true,
                NullValue = 0.0,
                
            };
        }

        public void Detach(PropertyViewItem property)
        {
        }
    }
}
