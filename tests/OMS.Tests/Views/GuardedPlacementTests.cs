using System.Xml.Linq;
using Xunit;

namespace OMS.Tests.Views;

/// <summary>
/// Inputs and buttons of the payment and customer views are placed with what their job needs: a button whose command
/// only means something in one state is shown or enabled by that state (the overpayment choices only while an
/// overpayment waits for one, each by the flag that allows it; Take deposit payment only where a deposit may be taken;
/// the hold panel's tick, reason and Save not in its view mode, where Save would release a held customer), and a part
/// that its command needs is placed (the credit part's Apply, which records the ticked credits; the card part's deposit
/// account and transfer vendor, which Add credit card needs; the customer payment panel's loaded name, balance and date;
/// receive payment's memo and date, which its Save sends).
/// </summary>
public class GuardedPlacementTests
{
    /// <summary>A view, a binding path that one of its elements takes, and the path an attribute of that element or of an ancestor binds (null: placed at all).</summary>
    private static readonly (string View, string Path, string? Guard)[] Cases =
    [
        .. new[] { "GiveChangeCommand", "CheckRefundCommand", "CardRefundCommand", "ApplyOverpaymentToInvoicesCommand", "ApplyOverpaymentCommand", "CancelOverpaymentCommand" }
            .Select(command => ("ExtendedOverpaymentDialogControl.xaml", command, (string?)"ShowOverpaymentDialog")),
        ("OverpaymentDialogControl.xaml", "ApplyOverpaymentCommand", "ShowOverpaymentDialog"),
        ("OverpaymentDialogControl.xaml", "CancelOverpaymentCommand", "ShowOverpaymentDialog"),
        ("ExtendedOverpaymentDialogControl.xaml", "GiveChangeCommand", "CanGiveChange"),
        ("ExtendedOverpaymentDialogControl.xaml", "CheckRefundCommand", "CanRefund"),
        ("ExtendedOverpaymentDialogControl.xaml", "CardRefundCommand", "CanCardRefund"),
        ("ExtendedOverpaymentDialogControl.xaml", "ApplyOverpaymentToInvoicesCommand", "CanPayInvoices"),
        ("ExtendedOverpaymentDialogControl.xaml", "OverPaymentDialogValue", null),
        ("CustomerAccountVerification.xaml", "TakeDepositPaymentCommand", "CanTakeDepositPayment"),
        ("CreditPaymentControl.xaml", "ApplyCommand", null),
        ("CreditPaymentControl.xaml", "AmountApplied", null),
        ("CreditCardPaymentControl.xaml", "SelectedCustomerDepositCreditCardChartOfAccount", null),
        ("CreditCardPaymentControl.xaml", "SelectedCustomerDepositCreditCardVendor", "IsVendorTransferCreditCardBankChartOfAccount"),
        ("CustomerPaymentDetailedPanel.xaml", "Name", null),
        ("CustomerPaymentDetailedPanel.xaml", "CurrentBalance", null),
        ("CustomerPaymentDetailedPanel.xaml", "PaymentDate", null),
        ("InvoiceBulkPaymentControl.xaml", "PaymentPanel.PaymentViewModel.Memo", null),
        ("InvoiceBulkPaymentControl.xaml", "PaymentPanel.PaymentViewModel.PaymentDate", null),
        ("CustomerHoldHistoryDetailedPanel.xaml", "IsOnHold", "IsView"),
        ("CustomerHoldHistoryDetailedPanel.xaml", "Reason", "IsView"),
        ("CustomerHoldHistoryDetailedPanel.xaml", "SaveCommand", "IsView"),
    ];

    [Fact]
    public void A_payment_or_customer_view_places_each_input_and_button_with_what_it_needs()
    {
        var root = MainMenuTests.RepositoryRoot();
        var views = ViewJoinTests.XamlFiles(root).ToLookup(Path.GetFileName);
        var faults = new List<string>();
        foreach (var (view, path, guard) in Cases)
        {
            var elements = views[view].SelectMany(file => XDocument.Load(file).Descendants())
                .Where(element => element.Attributes().Any(attribute => Names(attribute.Value, path))).ToList();
            if (elements.Count == 0)
            {
                faults.Add($"{view} binds no {path}");
            }

            faults.AddRange(elements.Where(element => guard != null && !element.AncestorsAndSelf().Any(at => at.Attributes().Any(attribute => Names(attribute.Value, guard))))
                .Select(element => $"{view}: the {element.Name.LocalName} that binds {path} is not shown or enabled by {guard}"));
            faults.AddRange(elements.Where(element => element.Name.LocalName == "TextBox" && path == "AmountApplied").Select(_ => $"{view}: AmountApplied is typed past the ticked credits"));
        }

        Assert.False(faults.Count > 0, string.Join(Environment.NewLine, faults));
    }

    /// <summary>Whether a binding's path names the member (plainly, or typed as "(prefix:Type.Member)").</summary>
    private static bool Names(string value, string member) =>
        value.StartsWith("{Binding") && ViewBindings.PathOf(value) is { } path && (path == member || path.EndsWith("." + member + ")") || path.StartsWith(member + "."));
}
