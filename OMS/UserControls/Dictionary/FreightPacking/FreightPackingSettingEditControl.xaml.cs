using OMS.ViewModels.Core;
using System.Windows;
using OMS.Shared.Common.Attributes;
using OMS.Shared.Common.Enums;
using OMS.View.Core.UserControls.Base;

namespace OMS.UserControls.Dictionary.FreightPacking;

/// <summary>
/// Interaction logic for FreightPackingSettingEditControl.xaml
/// </summary>
[RoleAccess(UserRoles.EldavoEditing)]
public partial class FreightPackingSettingEditControl : BaseChildControl
{
    #region public API ==========================================================================

    /// <summary>
    /// Initializes a new instance of the <see cref="FreightPackingSettingEditControl"/> class.
    /// </summary>
    public FreightPackingSettingEditControl()
    {
        // Builds the XAML tree. The RoleAccess attribute on the class limits this edit form to
        // EldavoEditing users.
        this.InitializeComponent();
    }

    #endregion public API =======================================================================
}
