/*
 * Picks the row template for a vendor item view model from the PreQuote view models: new items get
 * EditableTemplate, and existing ones get DefaultTemplate.
 */
using System.Windows;
using OMS.Quoting.ViewModels.PreQuote;

namespace OMS.Quoting.Selectors.TemplateSelectors
{
    public class VendorItemTemplateSelector : System.Windows.Controls.DataTemplateSelector
    {
        #region Properties

        public DataTemplate DefaultTemplate { get; set; }

        public DataTemplate EditableTemplate { get; set; }

        #endregion

        #region Methods

        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            DataTemplate result = null;

            // The item is cast without a check, so anything other than a VendorItemEditViewModel
            // throws InvalidCastException, and a null item throws NullReferenceException.
            if (((VendorItemEditViewModel)item).IsNew)
            {
                result = this.EditableTemplate;
            }
            else
            {
                result = this.DefaultTemplate;
            }

            return result;
        }

        #endregion
    }
}
