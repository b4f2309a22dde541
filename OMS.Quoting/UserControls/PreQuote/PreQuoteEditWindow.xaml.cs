/*
 * Code-behind for the pre-quote editing child control; it only loads XAML.
 */
using System.Windows.Controls;
using OMS.View.Core.UserControls.Base;

namespace OMS.Quoting.UserControls.PreQuote;

public partial class PreQuoteEditWindow : BaseChildControl
{
    public PreQuoteEditWindow()
    {
        InitializeComponent();
    }

}
