using OMS.Domain.Entities.Document;
using OMS.ViewModels.Core;
using OMS.ViewModels.Core.UserControls.Dictionary.Color;
using System.Windows;
using OMS.Shared.Common.Attributes;
using OMS.Shared.Common.Enums;
using OMS.View.Core;
using OMS.View.Core.Resources;
using OMS.View.Core.Toastr;
using OMS.View.Core.UserControls.Base;
using OMS.ViewModels.Core.UserControls.Common.Interfaces;
using OMS.HIDAdapter;
using OMS.Shared.Common.Enums.ReportManager;
using OMS.ViewModels.Core.Services;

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
