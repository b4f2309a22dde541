using OMS.ViewModels.Core;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using OMS.Shared.Common.Attributes;
using OMS.Shared.Common.Enums;
using OMS.View.Core.UserControls.Base;

namespace OMS.UserControls.Dictionary.DocumentTag
{
    /// <summary>
    /// Interaction logic for DocumentTagListControl.xaml
    /// </summary>
    public partial class DocumentTagListControl : BaseChildControl
    {
        #region public API ==========================================================================

        /// <summary>
        /// Initializes a new instance of the <see cref="DocumentTagListControl"/> class.
        /// </summary>
        public DocumentTagListControl()
        {
            // Builds the XAML tree. This list has no RoleAccess attribute of its own, while its
            // edit window is limited to WarehouseAdminControl.
            this.InitializeComponent();
        }

        #endregion public API =======================================================================
    }
}
