/*
 * Code-behind that only builds the control's XAML-declared element tree through
 * InitializeComponent, with no logic of its own.
 */
using OMS.View.Core.UserControls.Base;

namespace OMS.UserControls.Items
{
    /// <summary>
    /// Interaction logic for AssignItemPackageRuleControl.xaml
    /// </summary>
    public partial class AssignItemPackageRuleControl : BaseChildControl
    {
        public AssignItemPackageRuleControl()
        {
            InitializeComponent();
        }
    }
}
