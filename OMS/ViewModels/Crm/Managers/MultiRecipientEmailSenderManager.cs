/*
 * Sends one email to several customers about a business object, choosing the request model and
 * remote service by object type. SendEmail sends brand opportunities, brand events and CRM brands
 * through the brand price-sheet path, customer statements through the bulk statement path, and
 * inventory offers through the inventory price-sheet path. Any other type returns false without
 * sending. Each path builds a request from the subject, body, schedule date and the recipients
 * produced by MapOwner. The attachment paths first upload each file to file storage and then
 * collect the stored ids.
 */
using System.IO;
using OMS.Remote.Services;
using OMS.Remote.Services.BrandOpportunity;

using OMS.Shared.Common.Enums;
using OMS.Models.Shared.BrandOpportunity;
using OMS.Models.Shared.Customer;
using OMS.View.Email.ViewModels;
using OMS.Shared.Common.Enums.Crm.Brand;
using OMS.ViewModels.Core.AttachFiles;
using OMS.Domain.Models.Storage;
using OMS.Remote.Services.Customer;
using OMS.Remote.Services.Crm;
using OMS.Models.Shared.Crm.Inventory;

namespace OMS.ViewModels.Crm.Managers;

public class MultiRecipientEmailSenderManager
{
    private readonly FileStorageService _fileStorageService;
    private readonly BrandOpportunityService _brandOpportunityService;
    private readonly CustomerService _customerService;
    private readonly CRMInventoryService _crmInventoryService;


    public MultiRecipientEmailSenderManager(FileStorageService fileStorageService, BrandOpportunityService brandOpportunityService, CustomerService customerService,
        CRMInventoryService crmInventoryService)
    {
        _fileStorageService = fileStorageService;
        _brandOpportunityService = brandOpportunityService;
        _customerService = customerService;
        _crmInventoryService = crmInventoryService;
    }


    /// <summary>
    /// additionalData is read per type: a CreateCustomerStatementModel for statements, a Guid offer
    /// group id for inventory offers, and ignored for the brand types.
    /// </summary>
    public async Task<bool> SendEmail(long? orderId, BusinessObjectType businessObjectType, string emailSubject, string emailBody, 
        IList<BulkSendEmailOwnerContactsViewModel> ownerContacts, IList<AttachFileViewModel> attachments, object additionalData, DateTime? scheduleDate)
    {
        switch (businessObjectType)
        {
            case BusinessObjectType.BrandOpportunity:
            case BusinessObjectType.BrandEvent:
            case BusinessObjectType.CrmBrand:
                // orderId must have a value for these three types, because the cast throws on
                // null. It is sent as the brand id.
                return await SendBrandOpportunityEmail((long)orderId!, emailSubject, emailBody, ownerContacts, attachments, scheduleDate);
            case BusinessObjectType.CustomerStatement:
                return await SendCustomerStatementsEmail(emailSubject, emailBody, ownerContacts, additionalData, scheduleDate);
            case BusinessObjectType.InventoryOffer:
                return await SendInventoryOfferEmail(emailSubject, emailBody, ownerContacts, attachments, additionalData, scheduleDate);
            default:
                return false;
        }
    }

    private async Task<bool> SendCustomerStatementsEmail(string emailSubject, string emailBody,
        IList<BulkSendEmailOwnerContactsViewModel> ownerContacts, object additionalData, DateTime? scheduleDate)
    {
        var model = new BulkSendCustomerStatementsEmailModel()
        {
            EmailBody = emailBody,
            ScheduleDate = scheduleDate,
            EmailSubject = emailSubject,
            Customers = MapOwner(ownerContacts)
        };

        // Without a CreateCustomerStatementModel nothing is sent and false is returned. MapOwner
        // has already run by this point, so its exceptions surface first.
        if (additionalData is not CreateCustomerStatementModel createModel)
        {
            return false;
        }

        model.CreateCustomerStatementModel = createModel;

        return await _customerService.BulkSendCustomerStatements(model);
    }

    private async Task<bool> SendBrandOpportunityEmail(long brandId, string emailSubject, string emailBody, 
        IList<BulkSendEmailOwnerContactsViewModel> ownerContacts, IList<AttachFileViewModel> attachments, DateTime? scheduleDate)
    {
        var model = new SendOpportunityPriceSheetModel()
        {
            EmailBody = emailBody,
            EmailSubject = emailSubject,
            ScheduleDate = scheduleDate,
            BrandId = brandId,
            FileIds = [],
            Customers = MapOwner(ownerContacts),
        };

        // A null attachment list leaves FileIds empty, so the price sheet is sent with no files.
        if (attachments != null)
        {
            foreach (var file in attachments)
            {
                var saveFileModel = new FileStreamModel
                {
                    FileInfo = file.Model
                };
                // Each file gets its own read-only stream, which is disposed at the end of the
                // loop iteration after Save has completed.
                using var stream = new FileStream(file.Model.FilePath, FileMode.Open, FileAccess.Read);
                saveFileModel.File = stream;
                var fileId = await _fileStorageService.Save(saveFileModel);
                saveFileModel.FileInfo.Id = fileId;
            }

            // FileIds is taken from each attachment's Model.Id, skipping attachments that still
            // have no id.
            model.FileIds = attachments.Where(x => x.Model.Id.HasValue).Select(x => x.Model.Id.Value).ToList();
        }

        return await _brandOpportunityService.SendPriceSheet(model);
    }

    /// <summary>
    /// The offer group id comes in as the additional data; without it nothing is sent. Attachments
    /// are uploaded first, as for the brand price sheet.
    /// </summary>
    private async Task<bool> SendInventoryOfferEmail(string emailSubject, string emailBody,
        IList<BulkSendEmailOwnerContactsViewModel> ownerContacts, IList<AttachFileViewModel> attachments, object additionalData, DateTime? scheduleDate)
    {
        if (additionalData is not Guid offerGroupId)
        {
            return false;
        }

        var model = new CRMInventoryOfferSendPriceSheetModel
        {
            InventoryOfferGroupId = offerGroupId,
            EmailBody = emailBody,
            EmailSubject = emailSubject,
            ScheduleDate = scheduleDate,
            FileIds = [],
            Customers = MapOwner(ownerContacts),
        };

        if (attachments != null)
        {
            foreach (var file in attachments)
            {
                var saveFileModel = new FileStreamModel
                {
                    FileInfo = file.Model
                };
                // This is the same open, save and record-id sequence as the brand price-sheet
                // upload.
                using var stream = new FileStream(file.Model.FilePath, FileMode.Open, FileAccess.Read);
                saveFileModel.File = stream;
                var fileId = await _fileStorageService.Save(saveFileModel);
                saveFileModel.FileInfo.Id = fileId;
            }

            model.FileIds = attachments.Where(x => x.Model.Id.HasValue).Select(x => x.Model.Id.Value).ToList();
        }

        return await _crmInventoryService.SendPriceSheet(model);
    }

    private List<SendEmailCustomerModel> MapOwner(IList<BulkSendEmailOwnerContactsViewModel> ownerContacts)
    {
        var customers = new List<SendEmailCustomerModel>();
        foreach (var owner in ownerContacts)
        {
            // Contacts with no selected owner, or an owner without an Id, are skipped, so the
            // result can be shorter than the input.
            if (owner.SelectedOwner?.Id.HasValue is not true)
            {
                continue;
            }

            var model = new SendEmailCustomerModel
            {
                CustomerId = owner.SelectedOwner.Id.Value
            };

            // ContactCardTo is split on semicolons, empty pieces are dropped, and each piece is
            // trimmed; for example "a; b;" gives [a, b].
            var emails = owner.ContactCardTo.Split(new[] { ";" }, StringSplitOptions.RemoveEmptyEntries).Select(x => x.Trim()).ToList();

            // The first address becomes the main email and the rest become CCs. First throws if no
            // address remains. Any repeat of the first address is left out of CC, so "a;b;a" gives
            // main a and CC [b].
            var firstContact = emails.First();
            model.MainEmail = firstContact;
            model.CCEmails = emails.Where(x => x != firstContact).ToList();

            customers.Add(model);
        }

        return customers;
    }

}
