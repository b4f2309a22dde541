/*
 * Suggests a shipping zone for a new document. It uses the vendor's billing address zone, or else
 * a zone looked up by billing zip. TryResolve reads the document through a callback before and
 * after its awaits, and gives up if the vendor changed or someone else set the zone in between. It
 * remembers the zone it last suggested, so that zone may be replaced later while other zones are
 * kept. The vendor's zone is cached per vendor id, and Reset clears both the cache and the
 * remembered zone.
 */
using System;
using System.Threading.Tasks;
using OMS.Core.Providers;
using OMS.Models.Shared.Base;
using OMS.Remote.Services;
using OMS.Remote.Services.Dictionaries;


namespace OMS.Helpers
{
    /// <summary>
    /// A snapshot of the document fields read on each attempt.
    /// </summary>
    public class VendorRoutingZoneContext
    {
        public bool IsNew { get; set; }
        public long? VendorId { get; set; }
        public string OrderBillingZip { get; set; }
        public string VendorBillingZip { get; set; }
        public long? CurrentShippingZoneId { get; set; }
    }

    public class VendorRoutingZonePrefill
    {
        private readonly VendorService _vendorService;
        private readonly ZoneService _zoneService;
        private readonly CompanySettingsProvider _companySettingsProvider;

        private long? _autoResolvedShippingZoneId;
        /// <summary>
        /// A null zone is cached as well, so a vendor without a billing zone is not fetched again.
        /// </summary>
        private long? _cachedVendorId;
        private NameDto _cachedVendorZone;

        public VendorRoutingZonePrefill(
            VendorService vendorService,
            ZoneService zoneService,
            CompanySettingsProvider companySettingsProvider)
        {
            _vendorService = vendorService;
            _zoneService = zoneService;
            _companySettingsProvider = companySettingsProvider;
        }

        /// <summary>
        /// After Reset, any zone already on the document counts as not set by this class and is
        /// kept.
        /// </summary>
        public void Reset()
        {
            _autoResolvedShippingZoneId = null;
            _cachedVendorId = null;
            _cachedVendorZone = null;
        }

        public async Task<NameDto> TryResolve(Func<VendorRoutingZoneContext> readContext)
        {
            var context = readContext();
            if (context == null || !context.IsNew)
            {
                return null;
            }

            if (!CanAutoResolve(context.CurrentShippingZoneId))
            {
                return null;
            }

            // The order's zip is used first, and the vendor's zip only when the order's zip is
            // blank.
            var billingZip = string.IsNullOrWhiteSpace(context.OrderBillingZip)
                ? context.VendorBillingZip
                : context.OrderBillingZip;

            var vendorBillingZone = await LoadVendorBillingAddressZone(context.VendorId);
            if (vendorBillingZone == null && string.IsNullOrWhiteSpace(billingZip))
            {
                return null;
            }

            // When this company setting is on, nothing is suggested.
            if (await IsZonePinnedBySetting())
            {
                return null;
            }

            var zone = await ResolveZone(vendorBillingZone, billingZip);

            // The document is read again because it may have changed during the awaits above.
            var refreshed = readContext();
            if (refreshed == null
                || refreshed.VendorId != context.VendorId
                || !CanAutoResolve(refreshed.CurrentShippingZoneId))
            {
                return null;
            }

            if (zone == null)
            {
                return null;
            }

            // Remembered so that a later call may replace this zone.
            _autoResolvedShippingZoneId = zone.Id;
            return zone;
        }

        private bool CanAutoResolve(long? currentShippingZoneId)
        {
            // Example: current zone null gives true. Current zone 7 with remembered zone 7 gives
            // true. Current zone 9 with remembered zone 7 gives false.
            return currentShippingZoneId == null || currentShippingZoneId == _autoResolvedShippingZoneId;
        }

        private async Task<bool> IsZonePinnedBySetting()
        {
            var companySettings = await _companySettingsProvider.Get();
            return companySettings?.DontChangeShippingZoneAfterAddressChangingOnPickupDocuments ?? false;
        }

        private async Task<NameDto> ResolveZone(NameDto vendorBillingAddressZone, string billingZip)
        {
            // The vendor's billing zone is used even when a zip is present.
            if (vendorBillingAddressZone != null)
            {
                return vendorBillingAddressZone;
            }

            if (string.IsNullOrWhiteSpace(billingZip))
            {
                return null;
            }

            return await _zoneService.GetByZip(billingZip);
        }

        private async Task<NameDto> LoadVendorBillingAddressZone(long? vendorId)
        {
            if (vendorId == null)
            {
                return null;
            }

            if (_cachedVendorId == vendorId)
            {
                return _cachedVendorZone;
            }

            // A missing vendor caches a null zone for that id.
            var resolved = (await _vendorService.Get(vendorId.Value))?.BillingAddressZone;
            _cachedVendorId = vendorId;
            _cachedVendorZone = resolved;
            return resolved;
        }
    }
}
