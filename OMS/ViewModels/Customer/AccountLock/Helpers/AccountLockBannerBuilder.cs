/*
 * Fills an AccountLockBannerViewModel from the lock DTOs the program receives: account locks on an
 * order, a customer's account lock, account locks at shipping, and order locks on an order or at
 * shipping. Each Populate method first calls Reset on the banner and returns early when there is
 * nothing to show. Otherwise it sets the title, scope label and inline reason, then appends
 * label/value fields in display order, and sets the override button state and IsVisible last.
 * Overridden and still-locked states get different field sets. The private helpers build a scope
 * label from whichever documents were overridden, and format dates with the current culture's "g"
 * pattern.
 */
using OMS.Resources;
using OMS.Shared.Common.Extensions;
using OMS.Shared.Common.Enums;
using OMS.ViewModels.Customer.AccountLock.Models;

namespace OMS.ViewModels.Customer.AccountLock.Helpers;

/// <summary>
/// Static helper that populates an <see cref="AccountLockBannerViewModel"/> from a lock DTO.
/// </summary>
public static class AccountLockBannerBuilder
{
    /// <summary>
    /// Populates a banner from an <see cref="OMS.Models.Shared.SaleOrder.Restriction.AccountLockDetailDto"/>.
    /// </summary>
    public static void PopulateOrderLevel(
        AccountLockBannerViewModel banner,
        OMS.Models.Shared.SaleOrder.Restriction.AccountLockDetailDto? al,
        bool showOverrideButton,
        string overrideButtonLabel,
        System.Windows.Input.ICommand? overrideCommand)
    {
        // Reset comes first so that a banner reused between calls drops what an earlier call put
        // in it; the early return below then leaves it with no fields added and IsVisible not set
        // by this call.
        banner.Reset();

        if (al == null) return;

        // The order entry document takes priority, and shipping is used only when there is no
        // order entry status. For example, with OrderEntry present but not overridden and Shipping
        // overridden, doc is OrderEntry, isOverridden is false, and the locked layout is shown.
        var doc = al.OrderEntry ?? al.Shipping;
        // doc can be null, so this flag guards every later use of doc: both the admin-approval
        // check and the overridden branch read doc only when it is true.
        bool isOverridden = doc != null && doc.IsOverridden;
        // Decides whether the origin customer row is labelled as inherited from that customer or
        // as originating there.
        bool isInherited = al.IsAffectedRelated;

        banner.IsOverridden = isOverridden;
        banner.IsOverrideAdminApproved = isOverridden && doc.AdminApproved;
        banner.Title = isOverridden ? Resources.Dictionary.t_accountLockOverridden : Resources.Dictionary.t_accountLocked;

        // Overridden layout: a state row for each document, then the override details, then the
        // details of the original lock.
        if (isOverridden)
        {
            // The scope label names only the documents that are overridden, and falls back to the
            // whole lock type when neither one is.
            banner.ScopeLabel = BuildOverriddenScopeLabel(al);
            banner.InlineReasonLabel = Resources.Dictionary.l_overriddenBy;
            banner.InlineReasonValue = doc.OverriddenByUserName;

            // Each document gets its own row showing whether it individually is overridden or
            // still locked, so a partly overridden lock shows one row of each kind.
            if (al.OrderEntry != null)
                banner.Fields.Add(new AccountLockBannerField(Resources.Dictionary.l_saleOrderOrderEntry,
                    al.OrderEntry.IsOverridden ? Resources.Dictionary.l_overridden : Resources.Dictionary.l_locked));

            if (al.Shipping != null)
                banner.Fields.Add(new AccountLockBannerField(Resources.Dictionary.l_shipOrderShipping,
                    al.Shipping.IsOverridden ? Resources.Dictionary.l_overridden : Resources.Dictionary.l_locked));

            banner.Fields.Add(new AccountLockBannerField(Resources.Dictionary.l_overriddenBy, doc.OverriddenByUserName));
            banner.Fields.Add(new AccountLockBannerField(Resources.Dictionary.l_overrideDate, FormatDate(doc.OverriddenAt)));
            // The override reason row appears only when there is non-whitespace text; the other
            // rows are added even when their values are null.
            if (!string.IsNullOrWhiteSpace(doc.OverrideReason))
                banner.Fields.Add(new AccountLockBannerField(Resources.Dictionary.l_overrideReason, doc.OverrideReason));

            // Shows the full lock type, while the scope label above shows only the overridden
            // part.
            banner.Fields.Add(new AccountLockBannerField(Resources.Dictionary.l_originalLockScope, al.LockType.GetEnumFlagDescription()));
            banner.Fields.Add(new AccountLockBannerField(Resources.Dictionary.l_originalReason, al.Reason));
            banner.Fields.Add(new AccountLockBannerField(Resources.Dictionary.l_lockedByLabel, al.LockedByUserName));
            banner.Fields.Add(isInherited
                ? new AccountLockBannerField(Resources.Dictionary.l_inheritedFrom, al.OriginCustomerName)
                : new AccountLockBannerField(Resources.Dictionary.l_originatedAt, al.OriginCustomerName));
        }
        else
        {
            // Locked layout: the scope comes from the full lock type and the lock reason is shown
            // inline, followed by who locked it, when, and where it originated.
            banner.ScopeLabel = al.LockType.GetEnumFlagDescription();
            banner.InlineReasonLabel = Resources.Dictionary.l_reasonWithColon;
            banner.InlineReasonValue = al.Reason;
            banner.Fields.Add(new AccountLockBannerField(Resources.Dictionary.l_lockedByLabel, al.LockedByUserName));
            banner.Fields.Add(new AccountLockBannerField(Resources.Dictionary.l_dateAndTime, FormatDate(al.LockedAt)));
            banner.Fields.Add(isInherited
                ? new AccountLockBannerField(Resources.Dictionary.l_inheritedFrom, al.OriginCustomerName)
                : new AccountLockBannerField(Resources.Dictionary.l_originatedAt, al.OriginCustomerName));
        }

        // The button settings are copied exactly as the caller passed them. The shipping-level
        // methods instead also require that the lock is still blocked.
        banner.ShowOverrideButton = showOverrideButton;
        banner.OverrideButtonLabel = overrideButtonLabel;
        banner.OverrideCommand = overrideCommand;
        // Visibility is set only after every field has been filled in.
        banner.IsVisible = true;
    }

    /// <summary>
    /// Populates a banner from a customer's account lock. Only the first active lock is shown; a
    /// lock applied at another customer is shown as inherited from it. There is no override here.
    /// </summary>
    public static void PopulateCustomerLevel(
        AccountLockBannerViewModel banner,
        OMS.Models.Shared.Customer.Hold.AccountLock.CustomerAccountLockDto? dto,
        long customerId)
    {
        banner.Reset();

        // Only the first entry of ActiveLocks is used; a null or empty list gives null here and
        // the method returns without showing anything.
        var activeLock = dto?.ActiveLocks != null && dto.ActiveLocks.Count > 0 ? dto.ActiveLocks[0] : null;
        // A missing, unlocked or empty result leaves the banner reset and hidden.
        if (dto == null || !dto.IsLocked || activeLock == null)
            return;

        // The lock counts as inherited when it was applied at a different customer. For example,
        // customerId 42 with OriginCustomerId 7 gives the inherited-from row, while 42 and 42
        // gives originated-at.
        bool isInherited = activeLock.OriginCustomerId != customerId;
        // The leaf display name is preferred, and the full origin customer name is used when the
        // leaf name is blank.
        var originName = string.IsNullOrWhiteSpace(activeLock.OriginDisplayLeafName)
            ? activeLock.OriginCustomerName
            : activeLock.OriginDisplayLeafName;

        banner.Title = Resources.Dictionary.t_accountLocked;
        // The DTO's own label is preferred, and the flag description of LockType is the fallback.
        banner.ScopeLabel = string.IsNullOrWhiteSpace(activeLock.LockTypeLabel)
            ? activeLock.LockType.GetEnumFlagDescription()
            : activeLock.LockTypeLabel;
        banner.InlineReasonLabel = Resources.Dictionary.l_reasonWithColon;
        banner.InlineReasonValue = activeLock.Reason;

        banner.Fields.Add(new AccountLockBannerField(Resources.Dictionary.l_lockedByLabel, activeLock.AppliedByUserName));
        banner.Fields.Add(new AccountLockBannerField(Resources.Dictionary.l_dateAndTime, FormatDate(activeLock.AppliedAt)));
        banner.Fields.Add(isInherited
            ? new AccountLockBannerField(Resources.Dictionary.l_inheritedFrom, originName)
            : new AccountLockBannerField(Resources.Dictionary.l_originatedAt, originName));

        // Customer-level banners never offer an override; OverrideButtonLabel and OverrideCommand
        // are left as Reset set them.
        banner.ShowOverrideButton = false;
        banner.IsVisible = true;
    }

    /// <summary>
    /// Populates a banner from a <see cref="OMS.Models.Shared.Customer.Hold.AccountLock.ShipOrderShippingLockDto"/>.
    /// </summary>
    public static void PopulateShippingLevel(
        AccountLockBannerViewModel banner,
        OMS.Models.Shared.Customer.Hold.AccountLock.ShipOrderShippingLockDto? dto,
        bool showOverrideButton,
        System.Windows.Input.ICommand? overrideCommand)
    {
        banner.Reset();

        // The banner is shown when the lock is either blocked or overridden. A DTO that is neither
        // shows nothing.
        if (dto == null || (!dto.IsBlocked && !dto.IsOverridden))
            return;

        // The inherited flag arrives precomputed on the DTO rather than being compared with a
        // customer id.
        bool isInherited = dto.OriginIsInherited;
        banner.IsOverridden = dto.IsOverridden;
        // Admin approval counts only while the lock is overridden.
        banner.IsOverrideAdminApproved = dto.IsOverridden && dto.IsOverrideAdminApproved;

        banner.Title = dto.IsOverridden
            ? Resources.Dictionary.t_accountLockOverridden
            : Resources.Dictionary.t_accountLocked;

        // A blank label falls back to the generic shipping label.
        banner.ScopeLabel = string.IsNullOrWhiteSpace(dto.LockTypeLabel)
            ? Resources.Dictionary.l_shipping
            : dto.LockTypeLabel;

        if (dto.IsOverridden)
        {
            banner.InlineReasonLabel = Resources.Dictionary.l_overriddenBy;
            banner.InlineReasonValue = dto.OverriddenByUserName;

            // There is only one document here, so its row always reads as overridden in this
            // branch.
            banner.Fields.Add(new AccountLockBannerField(Resources.Dictionary.l_shipOrderShipping, Resources.Dictionary.l_overridden));
            banner.Fields.Add(new AccountLockBannerField(Resources.Dictionary.l_overriddenBy, dto.OverriddenByUserName));
            banner.Fields.Add(new AccountLockBannerField(Resources.Dictionary.l_overrideDate, FormatDate(dto.OverriddenAt)));
            if (!string.IsNullOrWhiteSpace(dto.OverrideReason))
                banner.Fields.Add(new AccountLockBannerField(Resources.Dictionary.l_overrideReason, dto.OverrideReason));
            // Unlike the order-level layout, there is no original lock scope row.
            banner.Fields.Add(new AccountLockBannerField(Resources.Dictionary.l_originalReason, dto.Reason));
            banner.Fields.Add(new AccountLockBannerField(Resources.Dictionary.l_lockedByLabel, dto.AppliedByUserName));
            banner.Fields.Add(isInherited
                ? new AccountLockBannerField(Resources.Dictionary.l_inheritedFrom, dto.OriginCustomerName)
                : new AccountLockBannerField(Resources.Dictionary.l_originatedAt, dto.OriginCustomerName));
        }
        else
        {
            banner.InlineReasonLabel = Resources.Dictionary.l_reasonWithColon;
            banner.InlineReasonValue = dto.Reason;

            banner.Fields.Add(new AccountLockBannerField(Resources.Dictionary.l_lockedByLabel, dto.AppliedByUserName));
            banner.Fields.Add(new AccountLockBannerField(Resources.Dictionary.l_dateAndTime, FormatDate(dto.AppliedAt)));
            banner.Fields.Add(isInherited
                ? new AccountLockBannerField(Resources.Dictionary.l_inheritedFrom, dto.OriginCustomerName)
                : new AccountLockBannerField(Resources.Dictionary.l_originatedAt, dto.OriginCustomerName));
        }

        // The button needs both the caller's permission and a lock that is still blocked. For
        // example, IsBlocked false with IsOverridden true hides it, even though the label and
        // command below are still set. The label is fixed rather than passed in.
        banner.ShowOverrideButton = showOverrideButton && dto.IsBlocked;
        banner.OverrideButtonLabel = Resources.Dictionary.l_overrideShipping;
        banner.OverrideCommand = overrideCommand;
        banner.IsVisible = true;
    }

    /// <summary>
    /// Order-lock counterpart of PopulateOrderLevel, using the same document priority and the same
    /// overridden/locked layouts. Here the title depends on whether the lock covers order entry,
    /// and an applies-to-this-order-only row replaces the origin customer row.
    /// </summary>
    public static void PopulateOrderLockLevel(
        AccountLockBannerViewModel banner,
        OMS.Models.Shared.SaleOrder.Restriction.OrderLockDetailDto? ol,
        bool showOverrideButton,
        string overrideButtonLabel,
        System.Windows.Input.ICommand? overrideCommand)
    {
        banner.Reset();
        if (ol == null) return;

        var doc = ol.OrderEntry ?? ol.Shipping;
        bool isOverridden = doc != null && doc.IsOverridden;

        banner.IsOverridden = isOverridden;
        banner.IsOverrideAdminApproved = isOverridden && doc.AdminApproved;

        // CoversOrderEntry chooses between the order-lock titles and the shipping-lock titles; the
        // overridden state then picks within that pair.
        if (ol.CoversOrderEntry)
            banner.Title = isOverridden
                ? Resources.Dictionary.t_orderLockOverridden
                : Resources.Dictionary.t_lockedOrder;
        else
            banner.Title = isOverridden
                ? Resources.Dictionary.t_shippingLockOverridden
                : Resources.Dictionary.t_shippingLocked;

        if (isOverridden)
        {
            // The documents and lock type are passed separately because this DTO is not an
            // AccountLockDetailDto.
            banner.ScopeLabel = BuildOverriddenScopeLabelFromDocs(ol.OrderEntry, ol.Shipping, ol.LockType);
            banner.InlineReasonLabel = Resources.Dictionary.l_overriddenBy;
            banner.InlineReasonValue = doc.OverriddenByUserName;

            if (ol.OrderEntry != null)
                banner.Fields.Add(new AccountLockBannerField(Resources.Dictionary.l_saleOrderOrderEntry,
                    ol.OrderEntry.IsOverridden ? Resources.Dictionary.l_overridden : Resources.Dictionary.l_locked));

            if (ol.Shipping != null)
                banner.Fields.Add(new AccountLockBannerField(Resources.Dictionary.l_shipOrderShipping,
                    ol.Shipping.IsOverridden ? Resources.Dictionary.l_overridden : Resources.Dictionary.l_locked));
            banner.Fields.Add(new AccountLockBannerField(Resources.Dictionary.l_overriddenBy, doc.OverriddenByUserName));
            banner.Fields.Add(new AccountLockBannerField(Resources.Dictionary.l_overrideDate, FormatDate(doc.OverriddenAt)));
            if (!string.IsNullOrWhiteSpace(doc.OverrideReason))
                banner.Fields.Add(new AccountLockBannerField(Resources.Dictionary.l_overrideReason, doc.OverrideReason));
            banner.Fields.Add(new AccountLockBannerField(Resources.Dictionary.l_originalLockScope, ol.LockType.GetEnumFlagDescription()));
            banner.Fields.Add(new AccountLockBannerField(Resources.Dictionary.l_originalReason, ol.Reason));
            banner.Fields.Add(new AccountLockBannerField(Resources.Dictionary.l_lockedByLabel, ol.LockedByUserName));
            // Order locks carry no origin customer, so this row closes both layouts instead.
            banner.Fields.Add(new AccountLockBannerField(Resources.Dictionary.l_appliesTo, Resources.Dictionary.l_thisOrderOnly));
        }
        else
        {
            banner.ScopeLabel = ol.LockType.GetEnumFlagDescription();
            banner.InlineReasonLabel = Resources.Dictionary.l_reasonWithColon;
            banner.InlineReasonValue = ol.Reason;
            banner.Fields.Add(new AccountLockBannerField(Resources.Dictionary.l_lockedByLabel, ol.LockedByUserName));
            banner.Fields.Add(new AccountLockBannerField(Resources.Dictionary.l_dateAndTime, FormatDate(ol.LockedAt)));
            banner.Fields.Add(new AccountLockBannerField(Resources.Dictionary.l_appliesTo, Resources.Dictionary.l_thisOrderOnly));
        }

        banner.ShowOverrideButton = showOverrideButton;
        banner.OverrideButtonLabel = overrideButtonLabel;
        banner.OverrideCommand = overrideCommand;
        banner.IsVisible = true;
    }


    /// <summary>
    /// Populates a banner from the order lock part of a <see cref="OMS.Models.Shared.Customer.Hold.AccountLock.ShipOrderShippingLockDto"/>.
    /// </summary>
    public static void PopulateOrderLockShippingLevel(
        AccountLockBannerViewModel banner,
        OMS.Models.Shared.Customer.Hold.AccountLock.ShipOrderShippingLockDto? dto,
        bool showOverrideButton,
        System.Windows.Input.ICommand? overrideCommand)
    {
        banner.Reset();

        // Reads only the OrderLock-prefixed members of the shipping DTO, while
        // PopulateShippingLevel reads the account-lock members, so the same DTO can feed both
        // methods. The banner is shown when the order lock is blocked or overridden.
        if (dto == null || (!dto.OrderLockIsBlocked && !dto.OrderLockIsOverridden))
            return;

        banner.IsOverridden = dto.OrderLockIsOverridden;
        banner.IsOverrideAdminApproved = dto.OrderLockIsOverridden && dto.OrderLockIsOverrideAdminApproved;

        banner.Title = dto.OrderLockIsOverridden
            ? Resources.Dictionary.t_shippingLockOverridden
            : Resources.Dictionary.t_shippingLocked;

        // The scope is always shipping, regardless of the order lock's contents.
        banner.ScopeLabel = Resources.Dictionary.l_shipping;

        if (dto.OrderLockIsOverridden)
        {
            banner.InlineReasonLabel = Resources.Dictionary.l_overriddenBy;
            banner.InlineReasonValue = dto.OrderLockOverriddenByUserName;

            banner.Fields.Add(new AccountLockBannerField(Resources.Dictionary.l_shipOrderShipping, Resources.Dictionary.l_overridden));
            banner.Fields.Add(new AccountLockBannerField(Resources.Dictionary.l_overriddenBy, dto.OrderLockOverriddenByUserName));
            banner.Fields.Add(new AccountLockBannerField(Resources.Dictionary.l_overrideDate, FormatDate(dto.OrderLockOverriddenAt)));
            if (!string.IsNullOrWhiteSpace(dto.OrderLockOverrideReason))
                banner.Fields.Add(new AccountLockBannerField(Resources.Dictionary.l_overrideReason, dto.OrderLockOverrideReason));
            banner.Fields.Add(new AccountLockBannerField(Resources.Dictionary.l_originalReason, dto.OrderLockReason));
            banner.Fields.Add(new AccountLockBannerField(Resources.Dictionary.l_lockedByLabel, dto.OrderLockAppliedByUserName));
            banner.Fields.Add(new AccountLockBannerField(Resources.Dictionary.l_appliesTo, Resources.Dictionary.l_thisOrderOnly));
        }
        else
        {
            banner.InlineReasonLabel = Resources.Dictionary.l_reasonWithColon;
            banner.InlineReasonValue = dto.OrderLockReason;

            banner.Fields.Add(new AccountLockBannerField(Resources.Dictionary.l_lockedByLabel, dto.OrderLockAppliedByUserName));
            banner.Fields.Add(new AccountLockBannerField(Resources.Dictionary.l_dateAndTime, FormatDate(dto.OrderLockAppliedAt)));
            banner.Fields.Add(new AccountLockBannerField(Resources.Dictionary.l_appliesTo, Resources.Dictionary.l_thisOrderOnly));
        }

        // As at shipping level, the button also needs the order lock to still be blocked.
        banner.ShowOverrideButton = showOverrideButton && dto.OrderLockIsBlocked;
        banner.OverrideButtonLabel = Resources.Dictionary.l_overrideShipping;
        banner.OverrideCommand = overrideCommand;
        banner.IsVisible = true;
    }

    /// <summary>
    /// Builds the scope label from which documents are overridden. For example, an overridden
    /// orderEntry with a non-overridden shipping gives the description of
    /// AccountLockFlags.OrderEntry. When neither is overridden, it returns the description of
    /// lockType.
    /// </summary>
    private static string BuildOverriddenScopeLabelFromDocs(
        OMS.Models.Shared.SaleOrder.Restriction.DocumentLockStatusDto? orderEntry,
        OMS.Models.Shared.SaleOrder.Restriction.DocumentLockStatusDto? shipping,
        OMS.Shared.Common.Enums.OrderLockFlags lockType)
    {
        bool e = orderEntry != null && orderEntry.IsOverridden;
        bool s = shipping != null && shipping.IsOverridden;
        if (!e && !s)
            return lockType.GetEnumFlagDescription();
        return OverriddenFlags(e, s).GetEnumFlagDescription();
    }

    /// <summary>
    /// Same rule as BuildOverriddenScopeLabelFromDocs, reading the documents and lock type from an
    /// account lock DTO.
    /// </summary>
    private static string BuildOverriddenScopeLabel(OMS.Models.Shared.SaleOrder.Restriction.AccountLockDetailDto al)
    {
        bool e = al.OrderEntry != null && al.OrderEntry.IsOverridden;
        bool s = al.Shipping != null && al.Shipping.IsOverridden;
        if (!e && !s)
            return al.LockType.GetEnumFlagDescription();
        return OverriddenFlags(e, s).GetEnumFlagDescription();
    }

    /// <summary>
    /// Combines the two booleans into flags: both true gives OrderEntry | Shipping, one true gives
    /// that single flag, and both false gives None. Both callers return earlier in that last case.
    /// </summary>
    private static AccountLockFlags OverriddenFlags(bool orderEntryOverridden, bool shippingOverridden)
    {
        return (orderEntryOverridden ? AccountLockFlags.OrderEntry : AccountLockFlags.None)
               | (shippingOverridden ? AccountLockFlags.Shipping : AccountLockFlags.None);
    }

    /// <summary>
    /// A null date becomes an empty string, so the field shows blank. Otherwise "g" gives the short
    /// date and short time in the current culture.
    /// </summary>
    private static string FormatDate(System.DateTime? value)
        => value.HasValue ? value.Value.ToString("g") : string.Empty;
}
