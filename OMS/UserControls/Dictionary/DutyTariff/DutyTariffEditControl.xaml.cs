/*
 * Code-behind for the duty tariff edit form: a BaseChildControl tagged with RoleAccess for
 * DutyTariffControl, whose constructor only builds the XAML-defined tree, so nothing else happens
 * in this class.
 */
using OMS.ViewModels.Core;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using OMS.Shared.Common.Attributes;
using OMS.Shared.Common.Enums;
using OMS.View.Core;
using OMS.View.Core.UserControls.Base;

namespace OMS.UserControls.Dictionary.DutyTariff
{
    /// <summary>
    /// Interaction logic for DutyTariffEditControl.xaml
    /// </summary>
    [RoleAccess(UserRoles.DutyTariffControl)]
    public partial class DutyTariffEditControl : BaseChildControl
    {
        #region public API ==========================================================================

        /// <summary>
        /// Initializes a new instance of the <see cref="DutyTariffEditControl"/> class.
        /// </summary>
        public DutyTariffEditControl()
        {
            // InitializeComponent is generated from the XAML and must run before any element named
            // in the markup is used.
            this.InitializeComponent();
        }

        #endregion public API =======================================================================
    }
}
