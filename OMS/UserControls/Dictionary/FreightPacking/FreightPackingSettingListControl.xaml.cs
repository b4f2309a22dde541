using OMS.ViewModels.Core;
using System.Collections.Generic;
using System.Windows;
using OMS.Shared.Common.Attributes;
using OMS.Shared.Common.Enums;
using OMS.View.Core.UserControls.Base;

namespace OMS.UserControls.Dictionary.FreightPacking
{
    /// <summary>
    /// Interaction logic for FreightPackingSettingListControl.xaml
    /// </summary>
    public partial class FreightPackingSettingListControl : BaseChildControl
    {
        #region public API ==========================================================================

        /// <summary>
        /// Initializes a new instance of the <see cref="FreightPackingSettingListControl"/> class.
        /// </summary>
        public FreightPackingSettingListControl()
        {
            // Builds the XAML tree. This list carries no RoleAccess attribute, so it is not
            // limited to a role here, unlike its edit form.
            this.InitializeComponent();
        }

        #endregion public API =======================================================================
    }
}
