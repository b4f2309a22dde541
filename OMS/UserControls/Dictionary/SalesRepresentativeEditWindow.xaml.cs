/*
 * Code-behind for a BaseChildControl edit view marked with RoleAccess for
 * UserRoles.UC_SALES_REPRESENTATIVE_MODIFY; the constructor only loads its XAML.
 */
using FluentValidation;
using OMS.Attributes;
using OMS.Client.Data;
using OMS.Shared.Common.Attributes;
using OMS.Shared.Common.Enums;
using OMS.View.Core.UserControls.Base;
using System.Windows;
using System.Windows.Controls;

namespace OMS.UserControls.Dictionary
{
    /// <summary>
    /// Interaction logic for SalesRepresentativeEditWindow.xaml
    /// </summary>
    [RoleAccess(UserRoles.UC_SALES_REPRESENTATIVE_MODIFY)]
    public partial class SalesRepresentativeEditWindow : BaseChildControl
    {
        public SalesRepresentativeEditWindow()
        {
            // Builds the XAML elements; any later setup code must come after this call.
            InitializeComponent();
        }
    }
}
