/*
 * Holds one selected item's identity, the vendors the linking panel has flagged for it, and the
 * warning text built from that vendor list. The panel fills UnassignedVendors and sets
 * CanShowUnassigned, and WarningMessage rebuilds its text from the list on every read.
 */
using MireDex.Client.ViewModels;
using OMS.Domain.Base;
using OMS.Domain.Models.Filter;
using OMS.Resources;
using System.Collections.Generic;
using System.Linq;
using System.Windows;

namespace OMS.ViewModels.Item.ItemVendor
{
    public class ItemVendorsViewModel : NotificationObject
    {
        private const int One = 1;
        private const int Three = 3;
        private bool _canShowUnassigned;

        public ItemVendorsViewModel()
        {
            UnassignedVendors = new List<NameModel>();
        }

        public long? Id { get; set; }
        public string Name { get; set; }
        public string Description { get; set; }
        public IList<NameModel> UnassignedVendors { get; set; }

        public bool CanShowUnassigned
        {
            get => _canShowUnassigned;
            set => _canShowUnassigned = value;
        }

        public string WarningMessage
        {
            get
            {
                string message = null;
                // One vendor gives the singular pattern with that vendor's name, and two or three
                // give the plural pattern with the names joined by commas. Four or more give only
                // the count, so five vendors format the count pattern with 5. An empty list also
                // lands in the join branch, with an empty name list.
                if (UnassignedVendors.Count == One)
                {
                    message = string.Format(OMS.Resources.Dictionary.l_VendorDisconnectedPattern, UnassignedVendors.First().Name);
                }
                else if (UnassignedVendors.Count <= Three)
                {
                    IEnumerable<string> items = UnassignedVendors.Select(c => c.Name);
                    message = string.Format(OMS.Resources.Dictionary.l_VendorsDisconnectedPattern, string.Join(", ", items));
                }
                else
                {
                    message = string.Format(OMS.Resources.Dictionary.l_VendorsCountDisconnectedPattern, UnassignedVendors.Count);
                }

                return message;
            }
        }
    }
}
