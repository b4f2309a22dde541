using OMS.ViewModels.Core;
using System.Collections.Generic;
using System.Windows;
using OMS.Shared.Common.Attributes;
using OMS.Shared.Common.Enums;
using OMS.View.Core.UserControls.Base;

namespace OMS.UserControls.Dictionary.Driver
{
    /// <summary>
    /// Interaction logic for DriverListControl.xaml
    /// </summary>
    public partial class DriverListControl : BaseChildControl
    {
        #region public API ==========================================================================

        /// <summary>
        /// Initializes a new instance of the <see cref="DriverListControl"/> class.
        /// </summary>
        public DriverListControl()
        {
            // Builds the XAML tree. This list has no RoleAccess attribute of its own, while its
            // edit control is limited to DriverControl.
            this.InitializeComponent();
        }

        #endregion public API =======================================================================
    }
}
