/*
 * Ship check result for one ship order, where the blocking flags and the list of blocking objects
 * combine into CanShip. OnlyHoldOrder picks out the case where the hold-order flag is the only
 * blocker. The messages feed two outputs: the joined Message string and the bulleted
 * FormattedErrorMessage.
 */
using System.Collections.Generic;
using System.Linq;
using OMS.Models.Shared.Base;

namespace OMS.Models.Shared.ShipOrder;

public class CanShipShipOrderResult : NameDto
{
    public bool VendorPickupOrder { get; set; }

    /// <summary>
    /// The ship order the result is for: the result's Id.
    /// </summary>
    public long ShipOrderId => Id.GetValueOrDefault();
    public bool CanReceiveRelatedPickUpPurchaseOrders { get; set; }

    /// <summary>
    /// True only when every blocking flag is false and BlockingObjects is null or empty;
    /// ShippingPaymentRequired, VendorPickupOrder and CanReceiveRelatedPickUpPurchaseOrders do not
    /// affect it.
    /// </summary>
    public bool CanShip => !CanNotShipNotPickedSerializedItems && (BlockingObjects == null || BlockingObjects.Count == 0) && 
        !CanNotShipPartially && 
        !CanNotShipHoldOrder && 
        !NoAvailableInventories &&
        !CanNotShipOnHold &&
        !ShipOrderCannotShipWithoutTrackingNumber &&
        !ShipOrderCannotShipShipQtyZero &&
        !CanNotShipShippingLocked;

    /// <summary>
    /// Empty when shipping is allowed, and also when it is blocked but no messages exist. Example:
    /// messages A and B give the header line, then "- A" and "- B" on their own lines, with the
    /// last line break trimmed.
    /// </summary>
    public string FormattedErrorMessage
    {
        get
        {
            if (CanShip)
            {
                return string.Empty;
            }

            if (_messages == null || _messages.Count == 0)
            {
                return string.Empty;
            }

            var formattedMsg = "Order cannot be shipped by next reason(s): \r\n";

            foreach (var msg in _messages)
            {
                formattedMsg += $"- {msg}\r\n";
            }

            return formattedMsg.TrimEnd('\r', '\n');
        }
    }

    /// <summary>
    /// Same conditions as CanShip except that CanNotShipHoldOrder must be true, so this holds
    /// exactly when the hold-order flag is the one thing blocking shipment.
    /// </summary>
    public bool OnlyHoldOrder => !CanNotShipNotPickedSerializedItems && (BlockingObjects == null || BlockingObjects.Count == 0) && 
                                 !CanNotShipPartially && 
                                 CanNotShipHoldOrder &&
                                 !NoAvailableInventories &&
                                 !CanNotShipOnHold &&
                                 !ShipOrderCannotShipWithoutTrackingNumber &&
                                 !ShipOrderCannotShipShipQtyZero &&
                                 !CanNotShipShippingLocked;

    public IList<NameDto> BlockingObjects { get; set; }

    public bool CanNotShipPartially { get; set; }

    public bool CanNotShipHoldOrder { get; set; }

    public bool CanNotShipOnHold { get; set; }

    public bool CanNotShipNotPickedSerializedItems { get; set; }
    
    public bool ShipOrderCannotShipWithoutTrackingNumber { get; set; }

    public IList<string> SerializedItems { get; set; }

    public bool NoAvailableInventories { get; set; }
    
    public bool ShipOrderCannotShipShipQtyZero { get; set; }
    
    public bool CanNotShipShippingLocked { get; set; }
    public string ShippingLockMessage { get; set; }

    public bool ShippingPaymentRequired { get; set; }

    public string Message { get; set; }

    /// <summary>
    /// Starts as an empty list, and the setter swaps null for a new empty list.
    /// </summary>
    private IList<string> _messages = new List<string>();
    
    public IList<string> Messages
    {
        get => _messages;
        // Message is rebuilt only when the list is replaced; items added through the getter reach
        // FormattedErrorMessage but not Message.
        set
        {
            _messages = value ?? new List<string>();
            Message = string.Join("\r\n", _messages);
        }
    }
}
