/*
 * Email provider an add-in integrates with, either Outlook or Gmail.
 */
namespace OMS.Models.Shared.EmailAddin;

public enum EmailIntegrationProvider
{
    Outlook = 0,

    Gmail = 1
}
