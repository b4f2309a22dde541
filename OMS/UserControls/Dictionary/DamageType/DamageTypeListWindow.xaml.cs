using OMS.ViewModels.Core;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using OMS.Shared.Common.Attributes;
using OMS.Shared.Common.Enums;
using OMS.View.Core.UserControls.Base;

namespace OMS.UserControls.Dictionary.DamageType
{
    /// <summary>
    /// Interaction logic for DamageTypeListWindow.xaml
    /// </summary>
    public partial class DamageTypeListWindow : BaseChildControl
    {
        #region public API ==========================================================================

        /// <summary>
        /// Initializes a new instance of the <see cref="DamageTypeListWindow"/> class.
        /// </summary>
        public DamageTypeListWindow()
        {
            // Builds the XAML tree. The namespace is DamageType even though the file sits under
            // the CargoType folder.
            this.InitializeComponent();
        }

        #endregion public API =======================================================================
    }
}
