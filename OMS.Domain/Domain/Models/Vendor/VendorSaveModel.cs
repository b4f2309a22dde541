/*
 * Bundles what is saved for one vendor in one object: the vendor record, its contact cards and
 * groups, per-card email settings and linked vendor items.
 */
using System.Collections.Generic;
using OMS.Domain.Models.Vendor.ContactCard;
using OMS.Domain.Models.VendorItems;

namespace OMS.Domain.Models.Vendor
{
	public class VendorSaveModel
	{
		public VendorModel Vendor { get; set; }
		public List<VendorContactCardModel> ContactCards { get; set; }
		public List<VendorContactGroupModel> ContactGroups { get; set; }
		public List<VendorContactCardEmailSettingModel> VendorContactCardEmailSettings { get; set; }
		public LinkedVendorItemsSaveModel VendorItemsSaveModel { get; set; }
	}
}
