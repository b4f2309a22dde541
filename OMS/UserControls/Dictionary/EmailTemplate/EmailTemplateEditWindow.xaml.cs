using OMS.Controls.EmailShortcut;
using OMS.View.Core;
using OMS.ViewModels.Core;
using System.Collections.Generic;
using System.Windows;
using OMS.Shared.Common.Attributes;
using OMS.Shared.Common.Enums;
using OMS.View.Core.UserControls.Base;

namespace OMS.UserControls.Dictionary.EmailTemplate;

/// <summary>
/// Interaction logic for EmailTemplateEditWindow.xaml
/// </summary>
[RoleAccess(UserRoles.ExpenseControl)]
public partial class EmailTemplateEditWindow : BaseChildControl
{
    #region public API ==========================================================================

    /// <summary>
    /// Initializes a new instance of the <see cref="EmailTemplateEditWindow"/> class.
    /// </summary>
    public EmailTemplateEditWindow()
    {
        // Builds the XAML tree. E-mail template editing is limited by the same ExpenseControl role
        // as the expense templates.
        this.InitializeComponent();
    }

    #endregion public API =======================================================================
}
