/*
 * Turns related-transaction and action-log DTOs into view models. Map(RelatedTransactionInfoDto)
 * copies audit and permission fields and maps nested documents and transactions with Map and logs
 * with MapLog; null document and transaction lists become empty lists, while null logs stay null.
 * MapLog deserializes the JSON log payloads into AdditionalLogInfo lists and shifts their event
 * dates to local time. It then joins the text that ParseMessage renders for each entry, by filling
 * the tags in the entry's message pattern, into ParsedFullMessage.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Newtonsoft.Json;
using OMS.Domain.Models.ActionLog;
using OMS.Domain.Models.RecentTransaction;
using OMS.Models.Shared;
using OMS.Models.Shared.RecentTransaction;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Helpers;
using OMS.Utils.Helpers;

namespace OMS.Remote.Mappers;

public class RecentTransactionMapper
{
    public RelatedTransactionInfoModel Map(RelatedTransactionInfoDto contract)
    {
        return new RelatedTransactionInfoModel
        {
            CreatedBy = contract.CreatedBy,
            CreatedById = contract.CreatedById,
            CreatedDate = contract.CreatedDate,
            LastModifiedBy = contract.LastModifiedBy,
            LastModifiedById = contract.LastModifiedById,
            UpdateDate = contract.UpdateDate,
            AdditionalOrderDate = contract.AdditionalOrderDate,
            RelatedDocuments = contract.RelatedDocuments?.Select(Map).ToList() ?? [],
            RelatedTransactions = contract.RelatedTransactions?.Select(Map).ToList() ?? [],
            Logs = contract.Logs?.Select(MapLog).ToList(),
            InventorySourcedCustomerCount = contract.InventorySourcedCustomerCount,
            CanViewProfitAndLoss = contract.CanViewProfitAndLoss,
        };
    }

    public RecentTransactionItemModel Map(RecentTransactionItemDto contract)
    {
        return new RecentTransactionItemModel
        {
            Id = contract.Id,
            TransactionDocumentType = contract.TransactionDocumentType,
            CanView = contract.CanView,
            Date = contract.Date,
            Amount = contract.Amount,
            Name = contract.Name,
            GroupId = contract.GroupId,
            GroupName = contract.GroupName,
            ParentId = contract.ParentId,
            RelatedQuotes = contract.RelatedQuotes?.Select(MapQuoteInfo).ToList() ?? [],
        };
    }

    public RecentTransactionQuoteModel MapQuoteInfo(VendorQuotePanelInfoDto model)
    {
        // Zero counts of unavailable items and of delivery-date changes become null, so the model
        // does not tell zero from absent; e.g. ItemsUnAvailable 0 maps to null, while 2 stays 2.
        return new RecentTransactionQuoteModel
        {
            Id = model.Id,
            VendorName = model.VendorName,
            ConfirmedDeliveryDateTime = model.ConfirmedDeliveryDateTime,
            ConfirmedDeliveryDateTimeFrom = model.ConfirmedDeliveryDateTimeFrom,
            ConfirmedDeliveryDateTimeTo = model.ConfirmedDeliveryDateTimeTo,
            ConfirmedDeliveryDateMessage = model.ConfirmedDeliveryDateMessage,
            ConfirmedDeliveryDateTimeFrameType = model.ConfirmedDeliveryDateTimeFrameType,
            Amount = model.Amount,
            ItemsUnAvailable = model.ItemsUnAvailable == 0 ? null : model.ItemsUnAvailable,
            DeliveryDateChangedCount = model.DeliveryDateChangedCount == 0 ? null : model.DeliveryDateChangedCount,
            TruckType = model.TruckType,
            IsSameTruck = model.IsSameTruck,
            IsSameShippingDateTime = model.IsSameShippingDateTime,
        };
    }

    public ActionLogModel MapLog(ActionLogDto dto)
    {
        // MainLogInfo is deserialized unconditionally, so it must hold a JSON string, since
        // Json.NET throws on a null string; the JSON literal null gives a null list, which the
        // date conversion and message loops skip.
        ActionLogModel model = new ActionLogModel
        {
            BusinessObjectId = dto.BusinessObjectId,
            BusinessObjectType = dto.BusinessObjectType,
            UserId = dto.UserId,
            UserName = dto.UserName,
            Reason = dto.Reason,
            CreateDate = dto.CreateDate,
            MainLogInfo = JsonConvert.DeserializeObject<List<AdditionalLogInfo>>(dto.MainLogInfo),
            SubType = dto.SubType,
            ParsedFullMessage = string.Empty,
        };

        // Order-checklist logs keep a differently shaped payload in AdditionalLogInfo, so for them
        // the list stays unset and the same JSON is read below as a SaveOrderChecklistLogModel; an
        // empty payload is never deserialized.
        if (!string.IsNullOrEmpty(dto.AdditionalLogInfo) && dto.ActionLogType != ActionLogType.OrderChecklist)
        {
            model.AdditionalLogInfo = JsonConvert.DeserializeObject<List<AdditionalLogInfo>>(dto.AdditionalLogInfo);
        }

        // Dates are shifted in place on the deserialized entries; a null list is ignored, so both
        // calls can always be made.
        ConvertNestedDatesToLocal(model.MainLogInfo);
        ConvertNestedDatesToLocal(model.AdditionalLogInfo);

        if (!string.IsNullOrEmpty(dto.AdditionalLogInfo) && dto.ActionLogType == ActionLogType.OrderChecklist)
        {
            model.OrderChecklist = JsonConvert.DeserializeObject<Models.Shared.Dictionaries.OrderChecklist.SaveOrderChecklistLogModel>(dto.AdditionalLogInfo);
        }

        // Each non-null entry whose rendered text is non-empty adds one line, main entries first;
        // AppendLine also ends the last line with a newline, and with nothing rendered the message
        // is an empty string.
        StringBuilder sb = new StringBuilder();
        if (model.MainLogInfo != null)
        {
            foreach (AdditionalLogInfo logInfo in model.MainLogInfo)
            {
                if (logInfo != null)
                {
                    string parsedString = ParseMessage(logInfo);
                    if (!string.IsNullOrEmpty(parsedString))
                    {
                        sb.AppendLine(parsedString);
                    }
                }
            }
        }

        if (model.AdditionalLogInfo != null)
        {
            foreach (AdditionalLogInfo logInfo in model.AdditionalLogInfo)
            {
                if (logInfo != null)
                {
                    string parsedString = ParseMessage(logInfo);
                    if (!string.IsNullOrEmpty(parsedString))
                    {
                        sb.AppendLine(parsedString);
                    }
                }
            }
        }

        model.ParsedFullMessage = sb.ToString();

        return model;
    }

    /// <summary>
    /// Null entries and entries without RemoteEventDate are skipped. A Local-kind date is converted
    /// back to UTC first; Utc and Unspecified dates go to GetLocalTime unchanged. One helper
    /// instance serves the whole list.
    /// </summary>
    private static void ConvertNestedDatesToLocal(IList<AdditionalLogInfo> logInfos)
    {
        if (logInfos == null) return;
        var timeZoneHelper = new TimeZoneHelper();
        foreach (var info in logInfos)
        {
            if (info?.RemoteEventDate.HasValue != true) continue;

            var utc = info.RemoteEventDate.Value;
            if (utc.Kind == DateTimeKind.Local) utc = utc.ToUniversalTime();

            info.RemoteEventDate = timeZoneHelper.GetLocalTime(utc);
        }
    }

    /// <summary>
    /// Splits MessagePattern into tokens with TagMatchPattern, replaces each recognised tag with
    /// the matching entry field and appends every other token, including unrecognised tags,
    /// unchanged; null field values append nothing.
    /// </summary>
    private string ParseMessage(AdditionalLogInfo logInfo)
    {
        StringBuilder sb = new StringBuilder();

        IEnumerable<string> actionLogMatch = ActionLogParseHelper.Split(logInfo.MessagePattern, ActionLogParseHelper.TagMatchPattern);

        foreach (var match in actionLogMatch)
        {
            switch (match)
            {
                // A non-empty description follows the name between spaces, e.g. name Bolt with
                // description M8 renders as "Bolt M8 " with a trailing space.
                case "<ItemName>":
                    sb.Append(logInfo.ItemName);
                    if (!string.IsNullOrEmpty(logInfo.ItemDescription))
                    {
                        sb.Append($" {logInfo.ItemDescription} ");
                    }

                    break;

                case "<ChildItemName>":
                    sb.Append(logInfo.ChildItemName);
                    if (!string.IsNullOrEmpty(logInfo.ChildItemNameDescription))
                    {
                        sb.Append($" {logInfo.ChildItemNameDescription} ");
                    }

                    break;
                // #,0.##### gives group separators, at least one integer digit and up to five
                // decimals without trailing zeros, e.g. 1234.5 renders as 1,234.5 under a culture
                // using commas; a null quantity renders nothing.
                case "<NewQty>":
                    if (logInfo.NewQty.HasValue)
                    {
                        sb.Append($"{logInfo.NewQty.Value:#,0.#####}");
                    }

                    break;
                case "<OldQty>":
                    if (logInfo.OldQty.HasValue)
                    {
                        sb.Append($"{logInfo.OldQty.Value:#,0.#####}");
                    }

                    break;
                // The <Qty> tag is filled from OldQty, formatted the same way.
                case "<Qty>":
                    if (logInfo.OldQty.HasValue)
                    {
                        sb.Append($"{logInfo.OldQty.Value:#,0.#####}");
                    }

                    break;
                case "<OldFieldValue>":
                    sb.Append(logInfo.OldFieldValue);
                    break;
                case "<NewFieldValue>":
                    sb.Append(logInfo.NewFieldValue);
                    break;
                case "<Place>":
                    sb.Append(logInfo.Place);
                    break;
                default:
                    sb.Append(match);
                    break;
            }
        }

        return sb.ToString();
    }
}
