/*
 * The controller's part for the filters: an edit made in the property grid is applied to the
 * filter whose parameters the grid shows, and the latest signal is marked for processing again.
 */
using Fenlato.DSO.DotNet.SystemFramework;
using Syncfusion.Windows.PropertyGrid;

namespace DSOGen3
{
    public partial class MainController
    {
        /// <summary>
        /// Called by the filter tree when it loads, after Initialize. Loaded can come more than
        /// once, so the handler is removed before it is added.
        /// </summary>
        public void SubscribeFilterEdits()
        {
            PropertyGridObj.OnSignalPropertyValueChanged -= PropertyGridObj_OnSignalPropertyValueChanged;
            PropertyGridObj.OnSignalPropertyValueChanged += PropertyGridObj_OnSignalPropertyValueChanged;
        }

        private void PropertyGridObj_OnSignalPropertyValueChanged(ML.MLPropertyGrid sender, ValueChangedEventArgs args)
        {
            ApplyFilterChanges(args.Property.SelectedObject as BaseFilterParams);
        }

        /// <summary>
        /// Writes the parameters through to their filter and marks the latest signal dirty.
        /// </summary>
        public void ApplyFilterChanges(BaseFilterParams filterParams)
        {
            filterParams?.ApplyChanges();
            App.Context.IsLatestSignalDirty = true;
        }
    }
}
