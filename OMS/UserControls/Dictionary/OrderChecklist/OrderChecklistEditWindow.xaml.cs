/*
 * Code-behind for an order checklist edit view that loads its XAML and is marked with RoleAccess
 * using the order term template maintainer role value.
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

namespace OMS.UserControls.Dictionary.OrderChecklist
{
    /// <summary>
    /// Interaction logic for OrderChecklistEditWindow.xaml
    /// </summary>
    [RoleAccess(UserRoles.ModuleDictionaryOrderTermTemplateMaintainer)]
    public partial class OrderChecklistEditWindow : BaseChildControl
    {

        public OrderChecklistEditWindow()
        {
            // Loads the markup; no other setup follows.
            InitializeComponent();
        }

    }
}
