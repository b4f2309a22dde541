using OMS.ViewModels.Core;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using OMS.Shared.Common.Attributes;
using OMS.Shared.Common.Enums;
using OMS.View.Core.UserControls.Base;

namespace OMS.UserControls.Dictionary.DynamicDictionary
{
    /// <summary>
    /// Interaction logic for DynamicDictionaryListWindow.xaml
    /// </summary>
    public partial class DynamicDictionaryListWindow : BaseChildControl
    {
        #region public API ==========================================================================

        /// <summary>
        /// Initializes a new instance of the <see cref="DynamicDictionaryListWindow"/> class.
        /// </summary>
        public DynamicDictionaryListWindow()
        {
            // Builds the XAML tree. No RoleAccess attribute is set here, so the list is not
            // limited to a role, while its edit window is.
            this.InitializeComponent();
        }

        #endregion public API =======================================================================
    }
}
