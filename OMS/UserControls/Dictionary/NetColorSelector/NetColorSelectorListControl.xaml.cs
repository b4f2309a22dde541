/*
 * Code-behind for the net color selector list view; it loads its XAML, and its RoleAccess
 * attribute names ModuleDictionaryNetColorSelector, a different value from the edit view's.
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
    /// Interaction logic for NetColorSelectorListControl.xaml
    /// </summary>
    [RoleAccess(UserRoles.ModuleDictionaryNetColorSelector)]
    public partial class NetColorSelectorListControl : BaseChildControl
    {
        public NetColorSelectorListControl()
        {
            // Builds the visual tree from the XAML.
            InitializeComponent();
        }
    }
}
