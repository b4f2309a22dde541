/*
 * Carries the panel's outcome: a vendor common to all items, plus each item's chosen vendor and
 * labels.
 */
using System.Collections.Generic;
using OMS.Models.Shared.VendorCredit.Create;
using OMS.Models.Shared.Vendor;

namespace OMS.ViewModels.CustomerCredit.Edit.Panels.CreateVendorCreditPanel.Models;

public class CreateVendorCreditPanelResult
{
    public VendorListDto CommonVendor { get; set; }

    public IList<CreateVendorCreditByCustomerCreditItemModel> Items { get; set; }
}
