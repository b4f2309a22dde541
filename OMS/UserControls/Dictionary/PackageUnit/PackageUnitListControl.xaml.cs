/*
 * Code-behind for a package unit list view whose constructor only loads its XAML.
 */
using OMS.View.Core.UserControls.Base;

namespace OMS.UserControls.Dictionary.PackageUnit
{
    /// <summary>
    /// Interaction logic for PackageUnitListControl.xaml
    /// </summary>
    public partial class PackageUnitListControl : BaseChildControl
    {
        public PackageUnitListControl()
        {
            InitializeComponent();
        }
    }
}
