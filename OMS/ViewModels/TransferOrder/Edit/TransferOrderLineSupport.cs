using System;
using System.Collections.Generic;
using System.Linq;
using OMS.Domain.Models.TransferOrder;
using OMS.Domain.Models.User;
using OMS.Models.Shared.Item.SellingItem;
using OMS.Models.Shared.TransferOrder;
using OMS.Shared.Common.Enums.TransferOrder;
using OMS.Utils.Helpers.Messenger;

namespace OMS.ViewModels.TransferOrder.Edit;

/// <summary>
/// What kind of change of an order another user's session is asked about.
/// </summary>
public enum OrderInstanceChangeType
{
    Delete = 0,
}

/// <summary>
/// The kinds of inputs on an order line that are logged.
/// </summary>
public enum InputLogEventTypeEnum
{
    Transfer = 0,
}

/// <summary>
/// The kinds of values a dynamic dictionary field takes.
/// </summary>
public enum FieldValueType
{
    Text = 0,
    Note = 1,
}

/// <summary>
/// A message about a value created on the fly from a quick-create button.
/// </summary>
public class QuickModel<T>
{
    public T Value { get; set; }
}

/// <summary>
/// The definition of a dynamic dictionary field: the kind of value it takes.
/// </summary>
public class DynamicDictionaryFieldDefinition
{
    public FieldValueType InputType { get; set; }
}

/// <summary>
/// A dynamic dictionary field of an order line: its definition and value.
/// </summary>
public class DynamicDictionaryFieldValue
{
    public DynamicDictionaryFieldDefinition Definition { get; set; } = new();

    public ItemDynamicDictionaryDto Value { get; set; }
}

/// <summary>
/// Builds the input log events of order lines.
/// </summary>
public static class InputLoggerHelper
{
    /// <summary>
    /// The kind of document inputs are logged under: the transfer kind on the screen they come from.
    /// </summary>
    public static string GetEntityType(TransferType transferType, LoggerListenerType listenerType)
    {
        return $"{listenerType}.{transferType}";
    }

    public static InputLogEventDto CreateInputLogEvent(long orderId, TransferType transferType, InputLogEventTypeEnum eventType, LoggerListenerType listenerType)
    {
        return new InputLogEventDto
        {
            OrderId = orderId,
            EntityType = GetEntityType(transferType, listenerType),
            EventType = eventType.ToString(),
            Date = DateTime.Now
        };
    }
}

/// <summary>
/// The amounts of an order line; it tells when the warranty of the line changes.
/// </summary>
public class OrderItemAmountSummary
{
    public event EventHandler WarrantyValueChanged;

    private int? _warrantyMonths;

    public int? WarrantyMonths
    {
        get => _warrantyMonths;
        set
        {
            if (_warrantyMonths == value)
            {
                return;
            }

            _warrantyMonths = value;
            WarrantyValueChanged?.Invoke(this, EventArgs.Empty);
        }
    }
}

/// <summary>
/// The dynamic dictionary values of one order line: they follow the messages of the dictionaries'
/// quick-create buttons, the product marker of the line's item and the defaults of the fields.
/// </summary>
public class ItemDynamicDictionariesViewModel
{
    private readonly Messenger _messenger;
    private readonly TransferOrderItemModel _model;

    public ItemDynamicDictionariesViewModel(Messenger messenger, TransferOrderItemModel model)
    {
        _messenger = messenger;
        _model = model;
    }

    public IList<DynamicDictionaryFieldValue> Fields { get; } = new List<DynamicDictionaryFieldValue>();

    /// <summary>
    /// The line's warranty months, when its amounts hold one.
    /// </summary>
    public int? WarrantyMonths { get; private set; }

    /// <summary>
    /// Handles the messages of the given type while the line lives; the handler says whether the
    /// message was taken.
    /// </summary>
    public void ListenToMessage<TMessage>(EventMessageTypes type, Func<TMessage, bool> handler)
    {
        _messenger.Register<TMessage>(type, message => handler(message), this);
    }

    /// <summary>
    /// Takes the warranty of the line's amounts over.
    /// </summary>
    public void WarrantyMonthsChanged(object sender, EventArgs e)
    {
        WarrantyMonths = (sender as OrderItemAmountSummary)?.WarrantyMonths;
    }

    /// <summary>
    /// The line takes the product features of the item as its marker values.
    /// </summary>
    public void AssignProductMarker(SellingItemModel item)
    {
        _model.ProductCommonFeatures = item?.ProductCommonFeatures;
    }

    /// <summary>
    /// Fields the predicate keeps and that have no value yet get the line's first dictionary value.
    /// The quick-create message and the user name where the defaults come from; the defaults here are
    /// the line's own values, so they take no part.
    /// </summary>
    public void AssignDefaultValueToDictionaryFieldValue(EventMessageTypes quickCreateMessage, Func<DynamicDictionaryFieldValue, bool> predicate, CurrentUserModel user)
    {
        foreach (var field in Fields.Where(predicate).Where(x => x.Value == null))
        {
            field.Value = _model.ItemDynamicDictionaries.FirstOrDefault();
        }
    }
}
