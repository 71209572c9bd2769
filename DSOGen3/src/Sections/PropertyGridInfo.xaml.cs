/*
 * Hosts the property grid that edits one filter's parameters and passes the grid's edit events on
 * to the control's owner. The constructor connects the grid to the shared custom editors, the
 * hidden-property list and the theme, and it rebuilds the shared hidden-property list.
 * filterParams must be assigned before the control loads, because the Loaded handler copies it
 * into the grid only once. Edits whose text form does not change are dropped, and the remaining
 * edits and item generation are raised as this control's own events.
 */
using Fenlato.DSO.DotNet;
using Fenlato.DSO.DotNet.SystemFramework;
using Syncfusion.Windows.PropertyGrid;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;

namespace DSOGen3.Sections
{
	/// <summary>
	/// Interaction logic for PropertyGridInfo.xaml
	/// </summary>
	public partial class PropertyGridInfo : UserControl
	{
        private BaseFilterParams _basefilterparams = null;
        /// <summary>
        /// Only read at load time, so assigning it later does not change the grid's selected
        /// object.
        /// </summary>
        public BaseFilterParams filterParams
        {
            get { return _basefilterparams; }
            set { _basefilterparams = value; }
        }
        
        /// <summary>
        /// Raised only when the new value's text differs from the old value's text and the property
        /// has a selected object. The sender is always the inner grid.
        /// </summary>
        public delegate void OnSignalPropertyValueChangedEventHandler(ML.MLPropertyGrid sender, ValueChangedEventArgs args);
        public event OnSignalPropertyValueChangedEventHandler OnSignalPropertyValueChanged;
        /// <summary>
        /// Forwarded for every item the grid generates, so a handler can adjust items while the
        /// grid builds them.
        /// </summary>
        public delegate void OnAutoGeneratingPropertyGridItemEventHandler(object sender, AutoGeneratingPropertyGridItemEventArgs e);
        public event OnAutoGeneratingPropertyGridItemEventHandler OnAutoGeneratingPropertyGridItem;

        /// <summary>
        /// Checkes if the PropertyGrid has Search Box and Property Button Visible.
        /// </summary>
        public bool ShowSearchBox
        {
            // Reads true if either part is visible, although the setter always changes both parts
            // together.
            get
            {
                return PropertyInfoGrid.SearchBoxVisibility == System.Windows.Visibility.Visible || PropertyInfoGrid.ButtonPanelVisibility == System.Windows.Visibility.Visible;
            }
            set
            {
                if (value)
                {
					PropertyInfoGrid.SearchBoxVisibility = System.Windows.Visibility.Visible;
					PropertyInfoGrid.ButtonPanelVisibility = System.Windows.Visibility.Visible;
                }
                else
				{
					PropertyInfoGrid.SearchBoxVisibility = System.Windows.Visibility.Collapsed;
					PropertyInfoGrid.ButtonPanelVisibility = System.Windows.Visibility.Collapsed;
				}
			}
		}

		public ML.MLPropertyGrid mLPropertyGrid
		{
			get { return PropertyInfoGrid; }
		}

		/// <summary>
		/// Constructor.
		/// </summary>
		public PropertyGridInfo()
		{
			InitializeComponent();
			this.DataContext = App.Context;
			UpdateCustomEditorCollectionSource();
			PropertyInfoGrid.HidePropertiesCollection = App.Context.HidePropertyItems;
			PropertyInfoGrid.ChangeVisual(App.Context.UserSettings.Theme);
			// ConnectionContext.hidePropertyItems is static, so every new instance clears and
			// refills it. The equalizer switch is hidden only for P225G_PAM4 coding, which matches
			// the Loaded handler that forces it off.
			ConnectionContext.hidePropertyItems.Clear();
			ConnectionContext.hidePropertyItems.Add("Dispatcher");
			if (App.Context.DSODevice?.ConfigurationData?.SignalCoding == SignalCodingEnum.P225G_PAM4)
			{
				ConnectionContext.hidePropertyItems.Add("UseTDECQEqualizer");
			}
		}

		public void UpdateCustomEditorCollectionSource()
		{
			// Rebuilds the shared editor collection first and then gives the grid that freshly
			// built collection.
			App.Context.InitializeCustomEditorsCollection();
			PropertyInfoGrid.CustomEditorCollection = App.Context.CustomEditorCollection;
		}

		/// <summary>
		/// The loaded event is here to set the property grid selected object.
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void UserControl_Loaded(object sender, RoutedEventArgs e)
		{
			// The whole control is enabled or disabled through IsPropertiesEnabled on the shared
			// controls object.
			this.SetBinding(UIElement.IsEnabledProperty, new Binding("IsPropertiesEnabled")
			{
				Source = App.Context.Controls,
			});
			PropertyInfoGrid.Focus();

			//Need to set this more then once since by default the Property Grid is put in the grouped view
			PropertyInfoGrid.EnableGrouping = false;
			PropertyInfoGrid.EnableGrouping = true;
			PropertyInfoGrid.EnableGrouping = false;

            PropertyInfoGrid.SelectedObject = filterParams;
            // With P225G_PAM4 coding the equalizer option is hidden, so an FFE filter is set not
            // to use it instead of keeping a value the user cannot see.
            if (PropertyInfoGrid.SelectedObject is FFEParams && App.Context.DSODevice?.ConfigurationData?.SignalCoding == SignalCodingEnum.P225G_PAM4)
			{
                (PropertyInfoGrid.SelectedObject as FFEParams).UseTDECQEqualizer = false;
            }
        }

        private void PropertyInfoGrid_ValueChanged(object sender, ValueChangedEventArgs args)
        {
            // Compares text forms and reads null as an empty string. A change from null to empty
            // text, or entering 5 again over 5, raises nothing.
            if ((args.NewValue == null ? "" : args.NewValue.ToString()).Equals(args.OldValue == null ? "" : args.OldValue.ToString()))
            {
                return;
            }
            else if (args.Property.SelectedObject != null)
            {
                OnSignalPropertyValueChanged?.Invoke(PropertyInfoGrid, args);
            }
        }

        private void PropertyInfoGrid_AutoGeneratingPropertyGridItem(object sender, AutoGeneratingPropertyGridItemEventArgs e)
        {		
			// The sender passes through unchanged.
			OnAutoGeneratingPropertyGridItem?.Invoke(sender, e);			
        }
	}
}
