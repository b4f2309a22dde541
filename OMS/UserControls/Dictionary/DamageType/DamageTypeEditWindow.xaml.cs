using OMS.ViewModels.Core;
using System.Windows;
using OMS.Shared.Common.Attributes;
using OMS.Shared.Common.Enums;
using OMS.View.Core;
using OMS.View.Core.UserControls.Base;

namespace OMS.UserControls.Dictionary.DamageType;

/// <summary>
/// Interaction logic for DamageTypeEditWindow.xaml
/// </summary>
[RoleAccess(UserRoles.DictionaryControl)]
public partial class DamageTypeEditWindow : BaseChildControl
{
    #region public API ==========================================================================

    /// <summary>
    /// Initializes a new instance of the <see cref="DamageTypeEditWindow"/> class.
    /// </summary>
    public DamageTypeEditWindow()
    {
        // Builds the XAML tree. The RoleAccess attribute on the class limits this edit window to
        // DictionaryControl users.
        this.InitializeComponent();
    }

    #endregion public API =======================================================================
}
