/*
 * Edits filter tap counts in an MLTextBox set to positive-integer validation. Attach binds the
 * box's content to the row's Value and routes every key press in the box through this editor's
 * event to the filters tree view's NumberOfTapsUpdated handler. Create must run before Attach,
 * which uses the stored box.
 */
using ML;
using System.Reflection;
using System.Windows;
using System.Windows.Data;
using System.Windows.Input;
using Syncfusion.Windows.PropertyGrid;

namespace DSOGen3.CustomEditors
{
    class NumberOfTapsTextboxEditor : ITypeEditor
    {
        MLTextBox tbNumberOfTaps;
        public delegate void NumberOfTapsUpdatedEventHandler();
        /// <summary>
        /// Raised on each KeyDown in the box; it has subscribers only after Attach.
        /// </summary>
        public event NumberOfTapsUpdatedEventHandler NumberOfTapsUpdated; 
        public void Attach(PropertyViewItem property, PropertyItem info)
        {
            if (info.CanWrite)
            {
                Binding b = new Binding("Value")
                {
                    Mode = BindingMode.TwoWay,
                    Source = info,
                    ValidatesOnExceptions = true,
                    ValidatesOnDataErrors = true,
                };
                BindingOperations.SetBinding(tbNumberOfTaps, MLTextBox.TextBoxContentProperty, b);
            }
            else
            {
                Binding b = new Binding("Value")
                {
                    Source = info,
                    ValidatesOnExceptions = true,
                    ValidatesOnDataErrors = true,
                };
                BindingOperations.SetBinding(tbNumberOfTaps, MLTextBox.TextBoxContentProperty, b);
            }

            // Each handler is removed before it is added, so repeated Attach calls on one editor
            // still notify the tree view once per key press.
            tbNumberOfTaps.KeyDown -= TbNumberOfTaps_KeyDown;
            tbNumberOfTaps.KeyDown += TbNumberOfTaps_KeyDown;
            NumberOfTapsUpdated -= MainController.GetManager().FiltersTemplateTreeView.NumberOfTapsUpdated;
            NumberOfTapsUpdated += MainController.GetManager().FiltersTemplateTreeView.NumberOfTapsUpdated;
        }

        private void TbNumberOfTaps_KeyDown(object sender, KeyEventArgs e)
        {
            // The null-conditional call covers the case with no subscribers, which is when no
            // Attach has run.
            NumberOfTapsUpdated?.Invoke();
        }

        public object Create(PropertyInfo propertyInfo)
        {
            return tbNumberOfTaps = new MLTextBox()
            {
                ValidationType = MLTextBox.Validation.IntegerPositive,
                IsPropertyGridEditor = true
            };
        }

        public void Detach(PropertyViewItem property)
        {
        }
    }
}
