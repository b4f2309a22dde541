using System.Collections.Generic;
using System.Linq;
using OMS.Shared.Common.Enums;

namespace OMS.Models.Shared.ShipOrder;

/// <summary>
/// Outcome of cancelling shipments, with failed tracking numbers grouped by carrier.
/// </summary>
public class CancelShipmentResult
{
    /// <summary>
    /// Success when no errors were added, whether the list is null or empty.
    /// </summary>
    public bool IsSuccess => ErrorTrackingNumbers == null || !ErrorTrackingNumbers.Any();
    
    public List<CancelShipmentResultCarrierTrackingNumbers> ErrorTrackingNumbers { get; set; }

    /// <summary>
    /// The ship orders whose shipments were cancelled.
    /// </summary>
    public List<long> SuccessfulShipIds { get; set; } = [];

    /// <summary>
    /// The ship orders whose shipments could not be cancelled.
    /// </summary>
    public List<long> FailedCancelShipIds { get; set; } = [];

    /// <summary>
    /// The cancelled tracking numbers, by carrier.
    /// </summary>
    public CancelShipmentCarrierGroups Successes { get; set; } = new();

    /// <summary>
    /// The tracking numbers whose cancel failed, by carrier.
    /// </summary>
    public CancelShipmentCarrierGroups Errors { get; set; } = new();
    
    /// <summary>
    /// Records failed tracking numbers under their carrier, merging with an existing group for that
    /// carrier.
    /// </summary>
    public void AddError(CarrierType? carrierType, string message, params string[] trackingNumbers)
    {
        if (ErrorTrackingNumbers == null)
        {
            ErrorTrackingNumbers = [];
        }

        // A missing carrier is filed under the enum default, so all carrier-less errors share one
        // group.
        carrierType ??= default(CarrierType);

        var existedNumbers = ErrorTrackingNumbers.FirstOrDefault(x => x.CarrierType == carrierType)?.TrackingNumbers;

        if (existedNumbers == null)
        {
            // Only the first message per carrier is kept; later errors for the same carrier add
            // numbers only.
            ErrorTrackingNumbers.Add(new CancelShipmentResultCarrierTrackingNumbers
                { CarrierType = carrierType.Value, TrackingNumbers = trackingNumbers.ToList(), Message = message });
        }
        else
        {
            // Numbers are appended as given; duplicates are not removed.
            existedNumbers.AddRange(trackingNumbers);
        }
    }
}

/// <summary>
/// Outcome of cancelling one tracking number of a carrier: an entry per ship order with its message
/// and numbers.
/// </summary>
public class CarrierCancelShipmentResult
{
    public CarrierType CarrierType { get; set; }

    public List<CancelShipmentResultCarrierTrackingNumbers> CarrierTrackingNumbers { get; set; } = new();
}

/// <summary>
/// Tracking numbers grouped by their carrier.
/// </summary>
public class CancelShipmentCarrierGroups
{
    public Dictionary<CarrierType, List<string>> CarriersGroupedTrackingNumbers { get; set; } = new();
}

public class CancelShipmentResultCarrierTrackingNumbers
{
    public CarrierType CarrierType { get; set; }
    
    public List<string> TrackingNumbers { get; set; }
    
    public string Message { get; set; }
}
