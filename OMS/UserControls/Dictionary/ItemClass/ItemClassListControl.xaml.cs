/*
 * Code-behind for a list view whose constructor only loads the XAML markup; all of its content
 * comes from that markup.
 */
using OMS.View.Core.UserControls.Base;

namespace OMS.UserControls.Dictionary.ItemClass
{
    /// <summary>
    /// Interaction logic for ItemClassListControl.xaml
    /// </summary>
    public partial class ItemClassListControl : BaseChildControl
    {
        public ItemClassListControl()
        {
            InitializeComponent();
        }
    }
}
