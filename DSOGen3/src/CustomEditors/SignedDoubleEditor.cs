/*
 * Edits CTLE decimal settings in a DoubleTextBox. Attach, which must follow Create, sets the
 * range, step and decimals from the CtleType of the selected object, then binds Value so that
 * every change reaches the property at once. A KeyUp handler snaps whatever is in the box to the
 * nearest half, so typed values end on .0 or .5.
 */
using Fenlato.DSO.DotNet.SystemFramework;
using Syncfusion.Windows.PropertyGrid;
using Syncfusion.Windows.Shared;
using System.Reflection;
using System.Windows.Data;
using System.Windows.Input;

namespace DSOGen3.CustomEditors
{
    class SignedDoubleEditor : ITypeEditor
    {
        DoubleTextBox doubleTextBox;
        object selectedObject;

        public void Attach(PropertyViewItem property, PropertyItem info)
        {
            selectedObject = info.SelectedObject;

            // This is an exact type check: a subclass of CtleParams, or any other object, keeps
            // Create's settings of minimum 0 with spin buttons.
            if (selectedObject.GetType() == typeof(CtleParams))
            {
                if ((selectedObject as CtleParams).Type == CtleType.IEEE)
                {
                    doubleTextBox.ScrollInterval = 1;
                    doubleTextBox.MaxValue = 8;
                    doubleTextBox.MinValue = 1;
                    doubleTextBox.NumberDecimalDigits = 2;
                }
                else if ((selectedObject as CtleParams).Type == CtleType.MODERN_RX)
                {
                    doubleTextBox.ScrollInterval = 0.5;
                    doubleTextBox.MaxValue = 9;
                    doubleTextBox.MinValue = 1;
                    doubleTextBox.NumberDecimalDigits = 2;
                }
                else
                {
                    doubleTextBox.ScrollInterval = 1.0;
                    doubleTextBox.MaxValue = double.MaxValue;
                    doubleTextBox.MinValue = 0;
                    doubleTextBox.NumberDecimalDigits = 0;
                }
            }

            // PropertyChanged pushes each edit straight to the source, including the value
            // rewritten by the KeyUp snap.
            if (info.CanWrite)
            {
                Binding b = new Binding("Value")
                {
                    Mode = BindingMode.TwoWay,
                    Source = info,
                    ValidatesOnExceptions = true,
                    ValidatesOnDataErrors = true,
                    UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged,
                };

                BindingOperations.SetBinding(doubleTextBox, DoubleTextBox.ValueProperty, b);

            }
            else
            {
                Binding b = new Binding("Value")
                {
                    Source = info,
                    ValidatesOnExceptions = true,
                    ValidatesOnDataErrors = true,
                    UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged,
                };
                BindingOperations.SetBinding(doubleTextBox, DoubleTextBox.ValueProperty, b);
            }



        }

        public object Create(PropertyInfo propertyInfo)
        {
            doubleTextBox = new DoubleTextBox()
            {
                IsScrollingOnCircle = false,
                MinValue = 0.0,
                ShowSpinButton = true,
                TextSelectionOnFocus = false,
                
            };

            // The snap runs after every released key, not only when editing ends.
            doubleTextBox.KeyUp += DoubleTextBox_KeyUp;
            return doubleTextBox;
        }

        private void DoubleTextBox_KeyUp(object sender, KeyEventArgs e)
        {
            var value = (sender as DoubleTextBox).Value.Value;
            // k is the fractional part rounded to the nearest half-step, with ties rounding up.
            // For 3.3, 0.6 + 0.5 = 1.1 gives k = 1 and the result 3.5; 3.2 gives 0.9, so k = 0 and
            // the result 3.0; 3.8 gives 2.1, so k = 2 and the result 4.0.
            var k = (int)((value - (int)value) * 2 + 0.5);
            (sender as DoubleTextBox).Value = ((int)value) + k / 2.0;
        }

        public void Detach(PropertyViewItem property)
        {
        }
    }
}
