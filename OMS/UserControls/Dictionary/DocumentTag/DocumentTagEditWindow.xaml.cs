using OMS.ViewModels.Core;
using System.Windows;
using OMS.Shared.Common.Attributes;
using OMS.Shared.Common.Enums;
using OMS.View.Core;
using OMS.View.Core.UserControls.Base;

namespace OMS.UserControls.Dictionary.DocumentTag
{
    /// <summary>
    /// Interaction logic for DocumentTagEditWindow.xaml
    /// </summary>
    [RoleAccess(UserRoles.WarehouseAdminControl)]
    public partial class DocumentTagEditWindow : BaseChildControl
    {
        #region public API ==========================================================================

        /// <summary>
        /// Initializes a new instance of the <see cref="DocumentTagEditWindow"/> class.
        /// </summary>
        public DocumentTagEditWindow()
        {
            // Builds the XAML tree. Tag editing is limited to the WarehouseAdminControl role
            // rather than DictionaryControl.
            this.InitializeComponent();
        }

        #endregion public API =======================================================================
    }
}
