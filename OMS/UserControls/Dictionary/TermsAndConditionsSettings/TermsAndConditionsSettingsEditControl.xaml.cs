/*
 * Edit control marked with RoleAccess for AdministrationManagement; its constructor only builds
 * the layout declared in XAML.
 */
using OMS.Shared.Common.Attributes;
using OMS.Shared.Common.Enums;
using OMS.View.Core.UserControls.Base;

namespace OMS.UserControls.Dictionary.TermsAndConditionsSettings;

[RoleAccess(UserRoles.AdministrationManagement)]
public partial class TermsAndConditionsSettingsEditControl
{
    public TermsAndConditionsSettingsEditControl()
    {
        InitializeComponent();
    }
}
