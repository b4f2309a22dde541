/*
 * Code-behind for a net color selector edit view; it loads its XAML and carries a RoleAccess
 * attribute with the ModuleDictionaryNetColorSelectorEdit role value.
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

namespace OMS.UserControls.Dictionary.NetColorSelector
{
    /// <summary>
    /// Interaction logic for NetColorSelectorEditControl.xaml
    /// </summary>
    [RoleAccess(UserRoles.ModuleDictionaryNetColorSelectorEdit)]
    public partial class NetColorSelectorEditControl : BaseChildControl
    {
        public NetColorSelectorEditControl()
        {
            // Loads the markup so the elements declared in it exist.
            InitializeComponent();
        }
    }
}
