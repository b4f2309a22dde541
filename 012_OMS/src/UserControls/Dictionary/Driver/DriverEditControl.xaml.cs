using OMS.Domain.Entities.Auth;
using OMS.Domain.Entities.Dispatch;
using OMS.ViewModels.Core;
using OMS.ViewModels.Core.UserControls.Dictionary.Driver;
using System.Windows;
using OMS.Shared.Common.Attributes;
using OMS.Shared.Common.Enums;
using OMS.View.Core.Resources;
using OMS.View.Core.UserControls.Base;
using OMS.View.Core.UserControls.Common.Base;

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
