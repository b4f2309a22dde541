using System.Windows.Controls;
using OMS.ViewModels.Core.ViewModels.Base;
using OMS.View.Core.UserControls.Base;
using OMS.ViewModels.Interfaces;

namespace OMS.Quoting.UserControls.PreQuote;

public partial class PreQuoteEditWindow : BaseChildControl
{
    public PreQuoteEditWindow()
    {
        // Builds the XAML content; the element named ItemsControl exists only after this call.
        InitializeComponent();
    }

}
