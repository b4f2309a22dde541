using MireDex.Client.ViewModels;
using OMS.Models.Shared.Crm.Inventory;
using OMS.Resources;
using System;
using System.Globalization;

namespace OMS.ViewModels.CrmInventoryOverview.Dialogs
{
	/// <summary>
	/// One purchase order offered in the incoming-PO selector, with the selection flag that the
	/// confirm button turns into the returned ids.
	/// </summary>
	public class IncomingPoOptionRowViewModel : NotificationObject
	{
		private bool _isChecked;

		public IncomingPoOptionRowViewModel(IncomingPoOptionDto option)
		{
			PoId = option.PoId;
			PoNumber = option.PoNumber;
			VendorName = option.VendorName;
			ExpectedDate = option.ExpectedDate;
		}

		public long PoId { get; }

		public string PoNumber { get; }

		public string VendorName { get; }

		public DateTime? ExpectedDate { get; }

		/// <summary>
		/// Fixed invariant format, so the date reads the same under every UI culture; a missing
		/// date shows a dash.
		/// </summary>
		public string ExpectedDateText =>
			ExpectedDate.HasValue
				? ExpectedDate.Value.ToString("MM/dd/yyyy", CultureInfo.InvariantCulture)
				: "—";

		/// <summary>
		/// Read-only here; the setter that raises CheckedChanged must keep doing so for the
		/// counters to stay current.
		/// </summary>
		public bool IsChecked { get => _isChecked; set { if (SetProperty(() => IsChecked, ref _isChecked, value)) CheckedChanged?.Invoke(); } }

		/// <summary>
		/// Lets the owner refresh its selection counters when the flag changes.
		/// </summary>
		public Action CheckedChanged { get; set; }
	}
}
