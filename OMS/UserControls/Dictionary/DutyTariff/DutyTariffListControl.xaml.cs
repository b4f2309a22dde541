using OMS.ViewModels.Core;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using OMS.Shared.Common.Attributes;
using OMS.Shared.Common.Enums;
using OMS.View.Core.UserControls.Base;

namespace OMS.UserControls.Dictionary.DutyTariff
{
    /// <summary>
    /// Interaction logic for DutyTariffListControl.xaml
    /// </summary>
    public partial class DutyTariffListControl : BaseChildControl
    {
        #region public API ==========================================================================

        /// <summary>
        /// Initializes a new instance of the <see cref="DutyTariffListControl"/> class.
        /// </summary>
        public DutyTariffListControl()
        {
            // Builds the XAML tree. This list has no RoleAccess attribute of its own, while its
            // edit control is limited to DutyTariffControl.
            this.InitializeComponent();
        }

        #endregion public API =======================================================================
    }
}
