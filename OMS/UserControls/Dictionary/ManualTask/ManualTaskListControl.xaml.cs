/*
 * Code-behind for a manual task list view whose constructor only loads its XAML markup.
 */
using OMS.View.Core.UserControls.Base;

namespace OMS.UserControls.Dictionary.ManualTask
{
    /// <summary>
    /// Interaction logic for ManualTaskListControl.xaml
    /// </summary>
    public partial class ManualTaskListControl : BaseChildControl
    {
        public ManualTaskListControl()
        {
            InitializeComponent();
        }
    }
}
