using OMS.ViewModels.Core;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using OMS.Shared.Common.Attributes;
using OMS.Shared.Common.Enums;
using OMS.View.Core.UserControls.Base;

namespace OMS.UserControls.Dictionary.Dimension
{
    /// <summary>
    /// Interaction logic for DimensionListWindow.xaml
    /// </summary>
    public partial class DimensionListWindow : BaseChildControl
    {
        #region public API ==========================================================================

        /// <summary>
        /// Initializes a new instance of the <see cref="DimensionListWindow"/> class.
        /// </summary>
        public DimensionListWindow()
        {
            // Builds the XAML tree. The namespace is Dimension even though the file sits under the
            // ExpenseTemplate folder.
            this.InitializeComponent();
        }

        #endregion public API =======================================================================
    }
}
