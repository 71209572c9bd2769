/*
 * Edits signed whole numbers in an MLTextBox. Create builds the box with integer validation and
 * negatives allowed, and Attach binds the box's content to the row's Value, two-way when the
 * property is writable. Create must run before Attach, which uses the stored box.
 */
using System.Reflection;
using Syncfusion.Windows.PropertyGrid;
using System.Windows.Data;
using ML;

namespace DSOGen3.CustomEditors
{
    class SignedIntegerEditor : ITypeEditor
    {
        MLTextBox integerTextBox;
        object selectedObject;

        public void Attach(PropertyViewItem property, PropertyItem info)
        {
            selectedObject = info.SelectedObject;

            if(info.CanWrite)
            {
                Binding b = new Binding("Value")
                {
                    Mode = BindingMode.TwoWay,
                    Source = info,
                    ValidatesOnExceptions = true,
                    ValidatesOnDataErrors= true,
                };

                BindingOperations.SetBinding(integerTextBox, MLTextBox.TextBoxContentProperty, b); 
            }
            else
            {
                // A read-only property gets no explicit Mode, so the direction follows the
                // TextBoxContent property's default.
                Binding b = new Binding("Value")
                {
                    Source = info,
                    ValidatesOnExceptions = true,
                    ValidatesOnDataErrors = true,
                };

                BindingOperations.SetBinding(integerTextBox, MLTextBox.TextBoxContentProperty, b);

            }

        }

        public object Create(PropertyInfo propertyInfo)
        {
            return integerTextBox = new MLTextBox()
                {
                    ValidationType = MLTextBox.Validation.IntegerPositive,
                    AllowNegative = true,                  
                    IsPropertyGridEditor = true
            };

        }

        public void Detach(PropertyViewItem property)
        {
        }
    }
}
