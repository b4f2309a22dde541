/*
 * Code-behind for an item class edit view that loads its XAML and carries a RoleAccess attribute
 * naming the item class maintainer role value.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using SimpleInjector;
using OMS.Core.Base;
using OMS.Managers;
using OMS.Resources;
using OMS.Utils;
using OMS.View.Core.UserControls.Base;
using OMS.Shared.Common.Attributes;
using OMS.Shared.Common.Enums;

namespace OMS.UserControls.Dictionary.ItemClass
{
    /// <summary>
    /// Interaction logic for ItemClassEditControl.xaml
    /// </summary>
    [RoleAccess(UserRoles.ModuleDictionaryItemClassMaintainer)]
    public partial class ItemClassEditControl : BaseChildControl
    {
        public ItemClassEditControl()
        {
            // Loads the XAML markup, creating the elements it names.
            InitializeComponent();
        }
    }
}
