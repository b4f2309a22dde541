using System.Windows.Controls;
using OMS.View.Core.UserControls.Base;
// ReSharper disable RedundantNameQualifier

namespace OMS.UserControls.Dictionary.TaxItem
{
    /// <:description>
    /// Interaction logic for TaxItemListControl.xaml
    /// </:description>
    public partial class TaxItemListControl : BaseChildControl
    {
        #region Constructors

        /// <summary>
        /// Builds the tree declared in TaxItemListControl.xaml; no further setup happens in
        /// code-behind.
        /// </summary>
        public TaxItemListControl()
        {
            InitializeComponent();
        }

        #endregion
    }
}
