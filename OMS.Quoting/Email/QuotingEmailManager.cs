/*
 * Sends quote-request emails to the chosen vendors, one message per vendor. SendEmailAsync loads
 * company settings, per-vendor template data for the quote request and the sender options, then
 * walks the selected vendor quotes. For each one it may swap in text the user edited, may render a
 * vendor quote PDF through GenerateVendorQuotePdf when the editor shortcut token appears, builds
 * the recipient lists and hands an EmailManagerModel to EmailManager. A temporary PDF is removed
 * once its send has finished. Any exception is logged and ends the loop, so vendors after the
 * failing one get no email.
 */
using OMS.Core.Base.Security;
using OMS.Core.Providers;
using OMS.Domain.Enums;
using OMS.Managers.Email;
using OMS.Managers.Email.Models;
using OMS.Models.Shared.Email;
using OMS.Quoting.Models.ApproveQuote;
using OMS.Quoting.Models.CustomerPrice;
using OMS.Quoting.Services;
using OMS.Shared.Common.Attributes;
using OMS.Shared.Common.Enums.EmailTemplate;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Helpers;
using OMS.Utils.Helpers;
using OMS.Quoting.Models;

namespace OMS.Quoting.Email;

[AutoGenerateConstructor]
public partial class QuotingEmailManager
{
    private readonly QuotingService _quotingService;
    private readonly EmailManager _sendEmailManager;
    private readonly CompanySettingsProvider _companySettingsProvider;
    private readonly UniqueFileNameChecker _uniqueFileNameChecker;
    private readonly LoggerFactory _loggerFactory;
    private readonly SecurityManager _securityManager;

    public async Task SendEmailAsync(CheckPriceCostModel model)
    {
        var settings = await _companySettingsProvider.Get();

        var preQuoteSendEmailsInfo = await _quotingService.LoadSendEmailInfoByQuoteRequest(model.QuoteRequestId);

        var businessObjectType = model.GetBusinessObjectType();

        try
        {
            var senderOptions = await _sendEmailManager.FetchOutgoingSenderOptionsAsync(businessObjectType);

            // Only vendors that are selected, not pre-rejected, with at least one chosen email
            // address and at least one selected item are mailed; all others are skipped without
            // notice.
            var collection =
                model
                    .ApproveVendorQuoteModel
                    .Where(x => x.IsSelected && x.PreReject == false
                                             && x.SelectedVendorEmails?.Any() == true
                                             && x.Items.Any(i => i.IsSelected))
                    .ToList();
            
            foreach (var vendorQuoteModel in collection)
            {
                // The ! only silences the compiler: a vendor with no matching entry gives null,
                // the next line then throws, and the catch below ends the loop for every remaining
                // vendor.
                var templateOrder =
                    preQuoteSendEmailsInfo.FirstOrDefault(x => x.VendorId == vendorQuoteModel.VendorId)!;

                templateOrder.UserName = _securityManager.CurrentUser?.FullName;

                string? reportPath = null;
                // The user's edited text and subject replace the vendor's template only when that
                // vendor uses the same template as the editor and both edited fields are
                // non-empty; otherwise the vendor's own template is sent as stored.
                if (vendorQuoteModel.EmailTemplate != null
                    && model.EmailTemplate?.Id == vendorQuoteModel.EmailTemplate?.Id
                    && !string.IsNullOrEmpty(model.EmailText)
                    && !string.IsNullOrEmpty(model.Subject))
                {
                    vendorQuoteModel.EmailTemplate.EmailText = model.EmailText;
                    vendorQuoteModel.EmailTemplate.Subject = model.Subject;

                    var isShortcut = false;
                    // The token is the display name of EmailEditor wrapped in square brackets;
                    // finding it asks for the PDF attachment, and it is stripped so it never
                    // reaches the recipient.
                    var shortCut = $"[{AttributeHelper.GetDisplayName(EmailShortcutType.EmailEditor)}]";
                    if (!string.IsNullOrEmpty(vendorQuoteModel.EmailTemplate.Subject) &&
                        vendorQuoteModel.EmailTemplate.Subject.Contains(shortCut))
                    {
                        isShortcut = true;
                        vendorQuoteModel.EmailTemplate.Subject =
                            vendorQuoteModel.EmailTemplate.Subject.Replace(shortCut, string.Empty);
                    }

                    if (!string.IsNullOrEmpty(vendorQuoteModel.EmailTemplate.EmailText) &&
                        model.EmailText.Contains(shortCut))
                    {
                        isShortcut = true;
                        vendorQuoteModel.EmailTemplate.EmailText =
                            vendorQuoteModel.EmailTemplate.EmailText.Replace(shortCut, string.Empty);
                    }

                    // The PDF is built only when the token was found in the subject or the text,
                    // so reportPath stays null otherwise.
                    if (isShortcut)
                    {
                        reportPath = await GenerateVendorQuotePdf(vendorQuoteModel.Id, settings.CompanyName, businessObjectType);
                    }
                }
                
                // The first chosen address becomes To and the rest go to CC ahead of any extra CC
                // entries; for example addresses a, b, c plus CC d give To a and CC "b;c;d".
                var ccList = vendorQuoteModel.SelectedVendorEmails.Skip(1).ToList();
                if (vendorQuoteModel.CC?.Count > 0)
                {
                    ccList.AddRange(vendorQuoteModel.CC);
                }

                var vm = new EmailManagerModel
                {
                    BusinessObjectType = businessObjectType,
                    PageType = PageType.RateQuote,
                    ContactCardTo = vendorQuoteModel.SelectedVendorEmails.First(),
                    ContactCardCC = string.Join(";", ccList),
                    ContactCardBCC = null,
                    EmailText = vendorQuoteModel.EmailTemplate?.EmailText,
                    FilePath = new[] { reportPath },
                    OrderId = vendorQuoteModel.Id,
                    Subject = vendorQuoteModel.EmailTemplate?.Subject,
                    TemplateOrder = templateOrder,
                };


                // A vendor whose template yields no subject gets no message, yet a PDF made for it
                // is still deleted below.
                if (!string.IsNullOrEmpty(vm.Subject))
                {
                    _sendEmailManager.ApplySenderOptions(vm, senderOptions);
                    await _sendEmailManager.Send(vm, model.OpenOutlook, isSuppress: false, suppressEmailSending: true);
                }
                
                // Deleting only after the awaited Send keeps the file in place while the email
                // manager uses it.
                if (!string.IsNullOrEmpty(reportPath))
                {
                    FileHelperEx.SafeFileDelete(reportPath);
                }

                reportPath = null;
            }
        }
        catch (Exception e)
        {
            _loggerFactory.Logger.Error(e);
        }
    }

    /// <summary>
    /// Returns null for a missing id; otherwise writes the report to a new file and returns its
    /// path. A QuoteRequest gives a name such as RateQuote42_from_{companyName}.pdf, any other type
    /// AvailableOrder42_from_{companyName}.pdf, and CheckFile turns that name into the path
    /// actually written.
    /// </summary>
    private async Task<string?> GenerateVendorQuotePdf(long? vendorQuoteId, string companyName, BusinessObjectType businessObjectType)
    {
        if (!vendorQuoteId.HasValue)
        {
            return null;
        }
        string fileName;
        
        if (businessObjectType == BusinessObjectType.QuoteRequest)
        {
            fileName = $"RateQuote{vendorQuoteId}_from_{companyName}.pdf";
        }
        else
        {
            fileName = $"AvailableOrder{vendorQuoteId}_from_{companyName}.pdf";
        }

        var fullPath = _uniqueFileNameChecker.CheckFile(fileName);
        var reportResult = await _quotingService.BuildVendorQuoteReport(vendorQuoteId.Value);
        // The using block closes the file before the path is returned, so the caller can attach it
        // and later delete it.
        using (System.IO.FileStream output = System.IO.File.Create(fullPath))
        {
            StreamHelper.CopyStream(reportResult, output);
        }

        return fullPath;
    }
}
