using OMS.ViewModels.Core;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using OMS.Shared.Common.Attributes;
using OMS.Shared.Common.Enums;
using OMS.View.Core.UserControls.Base;

namespace OMS.UserControls.Dictionary.Department;

/// <summary>
/// Interaction logic for DepartmentListControl.xaml
/// </summary>
public partial class DepartmentListControl : BaseChildControl
{
    #region public API ==========================================================================

    /// <summary>
    /// Initializes a new instance of the <see cref="DepartmentListControl"/> class.
    /// </summary>
    public DepartmentListControl()
    {
        // Builds the XAML tree. No RoleAccess attribute is set, so this list is not limited to a
        // role here.
        this.InitializeComponent();
    }

    #endregion public API =======================================================================
}
