using OMS.ViewModels.Core;
using System.Windows;
using OMS.Shared.Common.Attributes;
using OMS.Shared.Common.Enums;
using OMS.View.Core.UserControls.Base;

namespace OMS.UserControls.Dictionary.Driver
{
    /// <summary>
    /// Interaction logic for DriverEditControl.xaml
    /// </summary>
    [RoleAccess(UserRoles.DriverControl)]
    public partial class DriverEditControl : BaseChildControl
    {
        #region public API ==========================================================================

        /// <summary>
        /// Initializes a new instance of the <see cref="DriverEditControl"/> class.
        /// </summary>
        public DriverEditControl()
        {
            // Builds the XAML tree. The RoleAccess attribute on the class limits this edit form to
            // DriverControl users.
            this.InitializeComponent();
        }

        #endregion public API =======================================================================
    }
}
