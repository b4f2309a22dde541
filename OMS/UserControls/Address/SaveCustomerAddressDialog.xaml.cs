/*
 * Dialog content that asks whether to save an address to a customer. InitializeAsync sets up the
 * default-address checkbox from the input model before base initialization runs. The Yes and No
 * buttons post an AskAboutSaveAddressResultModel through DialogContainer.
 */
using OMS.View.Core.Controls.Dialog;
using OMS.ViewModels.Address.Models;
using System.Windows;
using System.Windows.Controls.Primitives;

namespace OMS.UserControls.Address;

public partial class SaveCustomerAddressDialog : BaseDialogContent<AskAboutSaveAddressInputModel>
{
    public SaveCustomerAddressDialog()
    {
        InitializeComponent();
    }

    public override async Task InitializeAsync(AskAboutSaveAddressInputModel param)
    {
        // When the input does not ask about the default address, the checkbox is hidden and its
        // checked state is left untouched.
        if (!param.AskAboutSaveDefaultAddress)
        {
            SaveAsDefaultCheckbox.Visibility = Visibility.Collapsed;
        }
        else
        {
            SaveAsDefaultCheckbox.IsChecked = param.SaveAsDefault;
        }

        await base.InitializeAsync(param);
    }

    public override void SetMessage(string message)
    {
        MessageTbl.Text = message;
    }

    private void OnYesClick(object sender, RoutedEventArgs e)
    {
        // Yes reports the checkbox state as it stands, with an indeterminate null treated as
        // false.
        DialogContainer.SetResult(new AskAboutSaveAddressResultModel { NeedAddToCustomer = true, SaveAsDefault = SaveAsDefaultCheckbox.IsChecked ?? false });
    }

    private void OnNoClick(object sender, RoutedEventArgs e)
    {
        // No always reports SaveAsDefault as false, whatever the checkbox shows.
        DialogContainer.SetResult(new AskAboutSaveAddressResultModel { NeedAddToCustomer = false, SaveAsDefault = false});
    }
}
