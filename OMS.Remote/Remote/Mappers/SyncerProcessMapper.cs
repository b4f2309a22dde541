/*
 * Turns syncer process models into dashboard process rows, one row per model in input order,
 * swapping null exception, balance-mismatch and resync lists for empty ones so the dashboard never
 * gets null lists.
 */
using System.Collections.Generic;
using OMS.Models.Shared.Dashboard.BlockModels;
using OMS.Models.Shared.QuickBooks;

namespace OMS.Remote.Mappers;

public class SyncerProcessMapper
{
	public IEnumerable<DashboadQuickbooksProcessModel> Map(IEnumerable<SyncerProcessModel> models)
	{
		var result = new List<DashboadQuickbooksProcessModel>();
		foreach (var m in models)
		{
			// A null Name stays null; otherwise each " Process" is removed, so "Invoice Process"
			// becomes "Invoice".
			var item = new DashboadQuickbooksProcessModel
			{
				Name = m.Name?.Replace(" Process", ""),
				Type = m.Type,
				LastQbToRemoteSync = m.LastQbToRemoteSync,
				LastRemoteToQbSync = m.LastRemoteToQbSync,
				IsActive = m.IsActive,
				Exceptions = m.Exceptions ?? new List<Models.Shared.SyncLogExceptionDto>(),
				BalanceMismatch = m.BalanceMismatch ?? new List<SyncerBalanceDto>(),
				NeedResyncFromQbtoOMS = m.NeedResyncFromQbtoOMS ?? new List<QbRecordModel>()
			};

			result.Add(item);
		}

		return result;
	}
}
