/*
 * The filter tree section: the processing engine's filter templates, one root per channel, and the
 * filters added under them. A filter dragged from LeftPanelFilters and dropped onto a template is
 * added as its child; the selected template's parameters show in the property grid.
 */
using Fenlato.DSO.DotNet.SystemFramework;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;

namespace DSOGen3.Sections
{
    public partial class FiltersTemplateTreeView : UserControl
    {
        public FiltersTemplateTreeView()
        {
            InitializeComponent();
        }

        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            // The engine is created on this first use. Its roots have no name: they are named after
            // their channel.
            var templates = App.Context.DSODevice.ProcessingEngine.FiltersTemplates;
            for (int i = 0; i < templates.Count; i++)
                templates[i].Name = templates[i].Name ?? "Channel " + i;
            tvFiltersTemplates.ItemsSource = templates;
            MainController.GetManager().SubscribeFilterEdits();
        }

        private void tvFiltersTemplates_Drop(object sender, DragEventArgs e)
        {
            // The template is the data of the tree item the filter is dropped on.
            if (e.Data.GetData("MLDragObject") is MLDragObject dragObject && dragObject.Type == MlDraggedDataType.Filter
                && (e.OriginalSource as FrameworkElement)?.DataContext is FiltersTemplate template)
            {
                Filter filter = (Filter)dragObject.Data;
                BaseFilterParams filterParams = filter switch
                {
                    Filter.BesselThomson => new BesselThomsonParams(),
                    Filter.CTLE => new CtleParams(),
                    Filter.DFE => new DFEParams(),
                    Filter.FFE => new FFEParams(),
                    Filter.SRC => new SircParams(),
                    Filter.DeEmbedding => new DeEmbeddingParams(),
                    Filter.MovingAverageWindowSmoothing => new MovingAverageWindowSmoothingParameters(),
                    Filter.Copy => new CopyParams(),
                    _ => new BaseFilterParams(),
                };
                template.AddChild(new FiltersTemplate(filter, filterParams, Guid.NewGuid().ToString()) { Name = filter.ToString() });
            }
        }

        private void tvFiltersTemplates_SelectedItemChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
        {
            // The grid has loaded already, so its selected object is set along with filterParams.
            PropertyGridInfo propertyGrid = MainController.GetManager().PropertyGridObj;
            propertyGrid.filterParams = (e.NewValue as FiltersTemplate)?.FilterParameters;
            propertyGrid.PropertyInfoGrid.SelectedObject = propertyGrid.filterParams;
        }

        /// <summary>
        /// Raised through NumberOfTapsTextboxEditor on each key in a tap-count box, before the key
        /// reaches the box, so the count is read once the input is done. The selected FFE or DFE
        /// template's taps, computed for another count, are cleared and the change applied.
        /// </summary>
        public void NumberOfTapsUpdated()
        {
            Dispatcher.BeginInvoke(new Action(() =>
            {
                BaseFilterParams filterParams = (tvFiltersTemplates.SelectedItem as FiltersTemplate)?.FilterParameters;
                if (filterParams is FFEParams ffe && ffe.Taps.Count > 0 && ffe.Taps.Count != ffe.NumberOfTaps)
                {
                    ffe.ClearTaps();
                    MainController.GetManager().ApplyFilterChanges(ffe);
                }
                else if (filterParams is DFEParams dfe && dfe.Taps.Count > 0 && dfe.Taps.Count != dfe.NumberOfTaps)
                {
                    dfe.ClearTaps();
                    MainController.GetManager().ApplyFilterChanges(dfe);
                }
            }), DispatcherPriority.Background);
        }
    }
}
