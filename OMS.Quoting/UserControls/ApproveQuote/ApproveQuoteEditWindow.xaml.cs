/*
 * Code-behind for the approve-quote editing child control; its only behaviour is the constructor,
 * which loads the layout defined in XAML.
 */
using System.Windows.Controls;
using OMS.Domain.Enums;
using System.Windows;
using OMS.Quoting.UserControls.CustomerPrice;
using OMS.View.Core.UserControls.Base;
using OMS.Quoting.Models;
using OMS.View.Core.Controls.Dialog;
using OMS.Quoting.UserControls.ComparePricing;

namespace OMS.Quoting.UserControls.ApproveQuote;

public partial class ApproveQuoteEditWindow : BaseChildControl
{
    public ApproveQuoteEditWindow()
    {
        InitializeComponent();
    }
}
