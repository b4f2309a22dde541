/*
 * Supplies the values for statement email placeholders, with each property tagged by the
 * EmailShortcut type it fills. Period and amount due are strings, so they arrive already
 * formatted.
 */
using OMS.Shared.Common.Attributes;
using OMS.Shared.Common.Enums.EmailTemplate;

namespace OMS.Models.Shared.CustomerStatement;

public class CustomerStatementModel
{
    [EmailShortcut(EmailShortcutType.CustomerName)]
    public string? CustomerName { get; set; }

    [EmailShortcut(EmailShortcutType.CustomerBillingAddress)]
    public string? CustomerBillingAddress { get; set; }

    [EmailShortcut(EmailShortcutType.StatementDate)]
    public DateTime StatementDate { get; set; }

    [EmailShortcut(EmailShortcutType.StatementPeriod)]
    public string? StatementPeriod { get; set; }

    [EmailShortcut(EmailShortcutType.CompanyName)]
    public string? CompanyName { get; set; }

    [EmailShortcut(EmailShortcutType.UserName)]
    public string? UserName { get; set; }

    [EmailShortcut(EmailShortcutType.CustomerAmountDue)]
    public string? AmountDue { get; set; }
}
