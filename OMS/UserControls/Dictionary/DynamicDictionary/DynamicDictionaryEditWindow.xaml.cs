using OMS.ViewModels.Core;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using OMS.Shared.Common.Attributes;
using OMS.Shared.Common.Enums;
using OMS.View.Core;
using OMS.View.Core.UserControls.Base;

namespace OMS.UserControls.Dictionary.DynamicDictionary;

/// <summary>
/// Interaction logic for DynamicDictionaryEditWindow.xaml
/// </summary>
[RoleAccess(UserRoles.ExpenseControl)]
public partial class DynamicDictionaryEditWindow : BaseChildControl
{
    #region public API ==========================================================================

    /// <summary>
    /// Initializes a new instance of the <see cref="DynamicDictionaryEditWindow"/> class.
    /// </summary>
    public DynamicDictionaryEditWindow()
    {
        // Builds the XAML tree. Dynamic dictionary editing is limited to the ExpenseControl role.
        this.InitializeComponent();
    }

    #endregion public API =======================================================================
}
