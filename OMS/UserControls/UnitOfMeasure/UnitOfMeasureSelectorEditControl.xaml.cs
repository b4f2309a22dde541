/*
 * A BaseChildControl with no code-behind logic; the constructor only builds the control tree
 * declared in XAML.
 */
using OMS.View.Core.UserControls.Base;

namespace OMS.UserControls.UnitOfMeasure
{
    /// <summary>
    /// Interaction logic for UnitOfMeasureSelectorEditControl.xaml
    /// </summary>
    public partial class UnitOfMeasureSelectorEditControl : BaseChildControl
    {
        public UnitOfMeasureSelectorEditControl()
        {
            InitializeComponent();
        }
    }
}
