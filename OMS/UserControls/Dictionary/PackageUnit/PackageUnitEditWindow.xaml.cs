/*
 * Code-behind for a package unit edit view that loads its XAML and is marked with RoleAccess using
 * the package unit maintainer role value.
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

namespace OMS.UserControls.Dictionary.PackageUnit
{
    /// <summary>
    /// Interaction logic for PackageUnitEditWindow.xaml
    /// </summary>
    [RoleAccess(UserRoles.ModuleDictionaryPackageUnitMaintainer)]
    public partial class PackageUnitEditWindow : BaseChildControl
    {
        public PackageUnitEditWindow()
        {
            // Builds the view from its markup.
            InitializeComponent();
        }
    }
}
