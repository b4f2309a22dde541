/*
 * Code-behind for a label list view; the constructor only loads the XAML markup.
 */
using OMS.View.Core.UserControls.Base;

namespace OMS.UserControls.Dictionary.Label
{
    /// <summary>
    /// Interaction logic for LabelListControl.xaml
    /// </summary>
    public partial class LabelListControl : BaseChildControl
    {
        public LabelListControl()
        {
            InitializeComponent();
        }
    }
}
