using OMS.ViewModels.Core;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using OMS.Shared.Common.Attributes;
using OMS.Shared.Common.Enums;
using OMS.View.Core.UserControls.Base;

namespace OMS.UserControls.Dictionary.Dimension;

/// <summary>
/// Interaction logic for BulkSaveDimensionsControl.xaml
/// </summary>
public partial class BulkSaveDimensionsControl : BaseChildControl
{
    #region public API ==========================================================================

    /// <summary>
    /// Initializes a new instance of the <see cref="BulkSaveDimensionsControl"/> class.
    /// </summary>
    public BulkSaveDimensionsControl()
    {
        // Builds the XAML tree. The bulk save screen carries no RoleAccess attribute, unlike the
        // single-dimension edit window.
        this.InitializeComponent();
    }

    #endregion public API =======================================================================
}
