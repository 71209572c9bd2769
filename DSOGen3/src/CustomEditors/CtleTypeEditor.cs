/*
 * Lets a grid row pick a CtleType from a combo box whose choices depend on the signal coding
 * passed to the constructor. Create fills the list from the enum values and drops MODERN_CDR when
 * the coding is NRZ. Attach then binds the combo box's selected item to the row's Value. Create
 * must run before Attach.
 */
using Fenlato.DSO.DotNet.SystemFramework;
using Syncfusion.Windows.PropertyGrid;
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;

namespace DSOGen3.CustomEditors
{
    class CtleTypeEditor : ITypeEditor
    {
        ComboBox comboBox;
        object selectedObject;
        /// <summary>
        /// When the parameterless constructor is used, this keeps the default SignalCodingEnum
        /// value.
        /// </summary>
        private SignalCodingEnum _signalCoding;

        public CtleTypeEditor()
        {

        }

        public CtleTypeEditor(SignalCodingEnum signalCoding)
        {
            this._signalCoding = signalCoding;
        }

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

                // SelectedItem can be bound straight to the value because the items are the
                // CtleType values themselves.
                BindingOperations.SetBinding(comboBox, Selector.SelectedItemProperty, b);
            }
            else
            {
                Binding b = new Binding("Value")
                {
                    Source = info,
                    ValidatesOnExceptions = true,
                    ValidatesOnDataErrors = true,
                };
                BindingOperations.SetBinding(comboBox, Selector.SelectedItemProperty, b);
            }

        }

        public object Create(PropertyInfo propertyInfo)
        {
            comboBox = new ComboBox
            {
                Margin = new Thickness(0),
                HorizontalContentAlignment = System.Windows.HorizontalAlignment.Stretch,
                BorderThickness = new Thickness(0)
            };
            // The values come in the order Enum.GetValues returns them, and that order is kept in
            // the list.
            CtleType[] ctleTypes = (CtleType[])Enum.GetValues(typeof(CtleType));
            List<CtleType> allowedTypes = new List<CtleType>();
            for (int i = 0; i < ctleTypes.Length; i++)
            {
                // Only the pair NRZ with MODERN_CDR is excluded. Under NRZ the list holds every
                // type except MODERN_CDR; under any other coding it holds every type.
                if (!(this._signalCoding == SignalCodingEnum.NRZ && ctleTypes[i] == CtleType.MODERN_CDR))
                {
                    allowedTypes.Add(ctleTypes[i]);
                }
            }

            comboBox.ItemsSource = allowedTypes;
            return comboBox;
        }

        public void Detach(PropertyViewItem property)
        {
        }
    }
}
