/*
 * Dialog content that takes a ChangeCustomerWithRateInputParam, shows one of two layouts, and
 * reports the user's choice through DialogContainer.SetResult. InitializeAsync forwards to
 * Initialize, which picks the layout by whether an old customer name is present. The click
 * handlers return a ChangeCustomerWithRateOutputParam with ChangeRate true or false, or null on
 * cancel. Callers must therefore treat null as an abort rather than as a No answer.
 */
using System.Windows;
using OMS.View.Core.Controls.Dialog;
using OMS.ViewModels.SaleOrder.Edit.DialogModels.ChangeCustomerWithRate;

namespace OMS.UserControls.Orders.SaleOrder.Dialogs;

public partial class ChangeCustomerWithRateControl : BaseDialogContent<ChangeCustomerWithRateInputParam>
{
    #region Methods

    #region Public

    public ChangeCustomerWithRateControl()
    {
        InitializeComponent();
    }

    #endregion

    #region Private

    private void CancelButtonOnClick(object sender, RoutedEventArgs routedEventArgs)
    {
        DialogContainer.SetResult(null);
    }

    private void NoButtonOnClick(object sender, RoutedEventArgs routedEventArgs)
    {
        var result = new ChangeCustomerWithRateOutputParam
        {
            ChangeRate = false
        };
        DialogContainer.SetResult(result);
    }

    private void YesButtonOnClick(object sender, RoutedEventArgs routedEventArgs)
    {
        var result = new ChangeCustomerWithRateOutputParam
        {
            ChangeRate = true
        };
        DialogContainer.SetResult(result);
    }

    #endregion
    
    #region Public

    public override Task InitializeAsync(ChangeCustomerWithRateInputParam param)
    {
        // Initialize runs before the base call, so the texts and visibility are already set when
        // the base task is returned.
        Initialize(param);

        return base.InitializeAsync(param);
    }

    /// <summary>
    /// param must not be null because its properties are read without a check. An old name that is
    /// empty or only whitespace, such as "  ", counts as absent and selects the rate-only layout.
    /// </summary>
    public override void Initialize(ChangeCustomerWithRateInputParam param)
    {
        if(!string.IsNullOrWhiteSpace(param.OldCustomerName))
        {
            // Modo cambio de cliente.
            OldCustomerName.Text = param.OldCustomerName;
            NewCustomerName.Text = param.NewCustomerName;

            // Each branch shows its own text and three buttons and collapses the other branch's
            // four elements, so only one button set is ever visible.
            ChangeCustomerTxt.Visibility = Visibility.Visible;
            CancelChangeCustomerButton.Visibility = Visibility.Visible;
            ChangeCustomerNoButton.Visibility = Visibility.Visible;
            ChangeCustomerYesButton.Visibility = Visibility.Visible;
            ChangeRateTxb.Visibility = Visibility.Collapsed;
            CancelButton.Visibility = Visibility.Collapsed;
            NoButton.Visibility = Visibility.Collapsed;
            YesButton.Visibility = Visibility.Collapsed;
        }
        else
        {
            // Modo cambio de tasa (como actualmente cuando el cliente no cambia).
            CustomerName.Text = param.NewCustomerName;

            // Rate-only mode mirrors the branch above exactly, inverting every visibility it sets.
            ChangeCustomerTxt.Visibility = Visibility.Collapsed;
            CancelChangeCustomerButton.Visibility = Visibility.Collapsed;
            ChangeCustomerNoButton.Visibility = Visibility.Collapsed;
            ChangeCustomerYesButton.Visibility = Visibility.Collapsed;
            ChangeRateTxb.Visibility = Visibility.Visible;
            CancelButton.Visibility = Visibility.Visible;
            NoButton.Visibility = Visibility.Visible;
            YesButton.Visibility = Visibility.Visible;
        }
    }

    #endregion

    #endregion
}
