using System.Windows;
using OMS.View.Core.UserControls.Base;
using OMS.View.Core.Controls.AutoComplete;
// ReSharper disable RedundantNameQualifier
// ReSharper disable ArrangeNamespaceBody

namespace OMS.UserControls.Dictionary.TaxItem
{
    /// <:description>
    /// Interaction logic for TaxItemEditControl.xaml
    /// </:description>
    public partial class TaxItemEditControl : BaseChildControl
    {
        #region Constructors

        /// <summary>
        /// Builds the tree declared in TaxItemEditControl.xaml; this control carries no RoleAccess
        /// attribute of its own.
        /// </summary>
        public TaxItemEditControl()
        {
            InitializeComponent();
        }

        #endregion
    }
}
