/*
 * Code-behind for a label edit view that loads its XAML and is marked with RoleAccess using the
 * order term template maintainer role value.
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

namespace OMS.UserControls.Dictionary.Label
{
    /// <summary>
    /// Interaction logic for LabelEditWindow.xaml
    /// </summary>
    [RoleAccess(UserRoles.ModuleDictionaryOrderTermTemplateMaintainer)]
    public partial class LabelEditWindow : BaseChildControl
    {
        public LabelEditWindow()
        {
            // Loads the markup; named elements exist only after this call.
            InitializeComponent();
        }
    }
}
