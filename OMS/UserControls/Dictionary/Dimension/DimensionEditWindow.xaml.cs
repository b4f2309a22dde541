using OMS.ViewModels.Core;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using OMS.Shared.Common.Attributes;
using OMS.Shared.Common.Enums;
using OMS.View.Core;
using OMS.View.Core.UserControls.Base;

namespace OMS.UserControls.Dictionary.Dimension
{
    /// <summary>
    /// Interaction logic for DimensionEditWindow.xaml
    /// </summary>
    [RoleAccess(UserRoles.DictionaryControl)]
    public partial class DimensionEditWindow : BaseChildControl
    {
        #region public API ==========================================================================

        /// <summary>
        /// Initializes a new instance of the <see cref="DimensionEditWindow"/> class.
        /// </summary>
        public DimensionEditWindow()
        {
            // Builds the XAML tree. The DictionaryControl role limits editing a single dimension.
            this.InitializeComponent();
        }

        #endregion public API =======================================================================
    }
}
