/*
 * Code-behind for an order term template edit view; it loads its XAML and carries a RoleAccess
 * attribute with the payment term template maintainer role value.
 */
using OMS.View.Core.UserControls.Base;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using OMS.Resources;
using OMS.Core.Base;
using SimpleInjector;
using OMS.Managers;
using OMS.Utils;
using OMS.Shared.Common.Attributes;
using OMS.Shared.Common.Enums;

namespace OMS.UserControls.Dictionary.OrderPaymentTermTemplate
{
    /// <summary>
    /// Interaction logic for OrderTermTemplateEditControl.xaml
    /// </summary>
    [RoleAccess(UserRoles.ModuleDictionaryOrderPaymentTermTemplateMaintainer)]
    public partial class OrderTermTemplateEditControl : BaseChildControl
    {
        public OrderTermTemplateEditControl()
        {
            // Loads the markup, creating its named elements.
            InitializeComponent();
        }

    }
}
