/*
 * Holds one row of a vendor's transaction list: identity, business object type, amounts, linked
 * documents and email state. Sync status and last sync date can be read by anyone but set only
 * through ISyncEntityViewModel.
 */
using System;
using System.Collections.Generic;
using MireDex.Client.ViewModels;
using OMS.Domain.Base.Interfaces;
using OMS.Models.Shared.Base;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Models;

namespace OMS.ViewModels.Vendor.List
{
	public class VendorTransactionItemViewModel : NotificationObject, IBaseListItemModel, ISyncEntityViewModel
	{
		#region Поля
		private EntitySyncStatus _syncStatus;
		private DateTime? _lastSyncDate;
		#endregion

		#region IIdModel

		public long? Id { get; set; }

		#endregion

		#region IBaseListItemModel

		public string Name { get; set; }

		public BusinessObjectType BusinessObjectType { get; set; }

		#endregion

		#region ISyncEntityViewModel

		/// <summary>
		/// Синхронизированно ли физически с бд бух. системы
		/// </summary>
		public EntitySyncStatus SyncStatus => _syncStatus;
		/// <summary>
		/// An explicit interface setter, so only code holding an ISyncEntityViewModel can change
		/// the status; it raises change notification for the public read-only SyncStatus.
		/// </summary>
		EntitySyncStatus ISyncEntityViewModel.SyncStatus { get => _syncStatus; set { _syncStatus = value; RaisePropertyChanged(() => SyncStatus); } }

		/// <summary>
		/// Дата синхронизации с бух. системой
		/// </summary>
		public DateTime? LastSyncDate => _lastSyncDate;
		/// <summary>
		/// Works like SyncStatus: set through the interface, notifying on the public read-only
		/// LastSyncDate.
		/// </summary>
		DateTime? ISyncEntityViewModel.LastSyncDate { get => _lastSyncDate; set { _lastSyncDate = value; RaisePropertyChanged(() => LastSyncDate); } }

		#endregion

		public string ReferenceNumber { get; set; }
		/// <summary>
		/// Every transaction row can be viewed.
		/// </summary>
		public bool CanView => true;

		public DateTime? Date { get; set; }
		public string Memo { get; set; }

		public decimal? Total { get; set; }
		public decimal? OpenBalance { get; set; }
		public decimal? DepositDue { get; set; }

		public IList<NameDto> LinkedSlt { get; set; }
		public IList<NameDto> LinkedPurchaseOrders { get; set; }

		public string Status { get; set; }

		public DateTime? LastEmailDate { get; set; }

		public DateTime? EmailScheduleDate { get; set; }

		public bool IsFailedEmail { get; set; }
	}
}
