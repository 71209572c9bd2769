/*
 * Edits a brush-valued property through a ColorPickerPalette. Create builds the palette, and
 * Attach then binds the palette's Color to the row's Value through a SolidColorBrush-to-Color
 * converter. Create must run first, because Attach binds only once the palette exists.
 */
using System.Reflection;
using System.Windows;
using Syncfusion.Windows.PropertyGrid;
using Syncfusion.Windows.Tools.Controls;
using System.Windows.Controls;
using System.Windows.Data;
using DSOGen3.Converters;

namespace DSOGen3.CustomEditors
{
    class ColorPickerPaletteEditor : ITypeEditor
    {
        private ColorPickerPalette colorPickerPalette;

        Binding CreatePropertyInfoBinding(PropertyItem info, Control control)
        {
            Binding databinding = new Binding("Value");
            // A read-only property gets a one-way binding, so the palette can never write back
            // into it.
            databinding.Mode = info.CanWrite ? BindingMode.TwoWay : BindingMode.OneWay;
            if (control != null)
            {
                // A control stays usable if the property is writable or the control is an
                // ItemsSourceControl; otherwise it is disabled and removed from tabbing and hit
                // testing.
                if (!(info.CanWrite || control is ItemsSourceControl))
                {
                    control.IsTabStop = control.IsHitTestVisible = control.IsEnabled = false;
                }
                else
                    control.IsEnabled = true;
            }
            databinding.Source = info;
            databinding.ValidatesOnDataErrors = true;
            // The converter translates between the property's brush and the palette's Color in
            // both directions.
            databinding.Converter = new SolidColorBrushToColorConverter();

            // The binding copies the grid's update mode; with no grid, or with any other mode, it
            // keeps the binding's default trigger.
            if (info.PropertyGrid != null)
            {
                if (info.PropertyGrid.UpdateSourceMode == UpdateSourceMode.LostFocus)
                    databinding.UpdateSourceTrigger = UpdateSourceTrigger.LostFocus;
                else if (info.PropertyGrid.UpdateSourceMode == UpdateSourceMode.Immediately)
                    databinding.UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged;
            }

            return databinding;
        }

        public void Attach(PropertyViewItem property, PropertyItem info)
        {
            Binding b = CreatePropertyInfoBinding(info, colorPickerPalette);

            // If Attach runs before Create, the palette is null and no binding is made.
            if (colorPickerPalette != null)
                BindingOperations.SetBinding(colorPickerPalette, ColorPickerPalette.ColorProperty, b);
        }

        public object Create(PropertyInfo PropertyInfo)
        {
            colorPickerPalette = new ColorPickerPalette();
            return colorPickerPalette;
        }

        public void Detach(PropertyViewItem property)
        {
        }
    }
}
