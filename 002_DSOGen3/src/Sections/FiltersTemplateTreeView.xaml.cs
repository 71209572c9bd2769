/*
 * The filter tree section: the processing engine's filter templates, one root per channel.
 */
using System.Windows.Controls;

namespace DSOGen3.Sections
{
    public partial class FiltersTemplateTreeView : UserControl
    {
        public FiltersTemplateTreeView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Raised through NumberOfTapsTextboxEditor on each key in an FFE tap-count box. The tree
        /// that would refresh the FFE template is not built yet, so there is nothing to refresh.
        /// </summary>
        public void NumberOfTapsUpdated()
        {
        }
    }
}
