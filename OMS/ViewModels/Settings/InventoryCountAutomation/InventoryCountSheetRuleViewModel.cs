/*
 * Presents one sheet rule as a list row. Every display value is computed on read from the wrapped
 * model: enum names, a schedule sentence, warehouse and user names, and the chosen values as a
 * comma-separated list.
 */
using OMS.Models.Shared.InventoryCount.SheetRules;
using OMS.Models.Shared.User;
using OMS.Shared.Common.Extensions;

namespace OMS.ViewModels.Settings.InventoryCountAutomation
{
	public class InventoryCountSheetRuleViewModel : MireDex.Client.ViewModels.NotificationObject<InventoryCountSheetRuleDto>
	{
		public InventoryCountSheetRuleViewModel(InventoryCountSheetRuleDto model)
		{
			Model = model;
		}

		/// <summary>
		/// The stored rule's id; null for a rule not saved yet.
		/// </summary>
		public Guid? Id => Model.Id;

		public string Name => Model.Name;

		public string DimensionName => Model.Dimension.GetEnumName();

		public string StateName => IsEnabled ? Shared.Common.Enums.InventoryCount.InventoryCountProgramState.Enabled.GetEnumName() : Shared.Common.Enums.InventoryCount.InventoryCountProgramState.Disabled.GetEnumName();

		/// <summary>
		/// Enabled only when the state is Enabled and the rule is not marked inactive. StateName
		/// follows this, so an Enabled but inactive rule shows as Disabled.
		/// </summary>
		public bool IsEnabled => Model.State == Shared.Common.Enums.InventoryCount.InventoryCountProgramState.Enabled && !Model.IsInactive;

		/// <summary>
		/// Built fresh on each read from frequency, time, weekday and day of month only. Repeat,
		/// interval and start date do not change this text.
		/// </summary>
		public string ScheduleSummary => new InventoryCountRuleScheduleText().Describe(Model.Frequency, Model.RunTime, Model.RunDayOfWeek, Model.RunDayOfMonth);

		public string WarehouseName => Model.Warehouse?.Name;

		public DateTime? LastRunAt => Model.LastRunAt;

		public string ValuesSummary
		{
			get
			{
				// A null list and an empty list both give empty text, not null.
				if (Model.Values == null || Model.Values.Count == 0)
				{
					return string.Empty;
				}

				return string.Join(", ", Model.Values.Select(x => x.Name));
			}
		}

		public bool IncludeNoValueAssigned => Model.IncludeNoValueAssigned;

		public int? MaxRowsPerOrder => Model.MaxRowsPerOrder;

		public string AssignedUserName => Model.AssignedUser?.Name;

		public int Index => Model.Index;

		/// <summary>
		/// Only the by-location dimension hides the option for items with no value assigned.
		/// </summary>
		public bool SupportsNoValueAssigned => Model.Dimension != Shared.Common.Enums.InventoryCount.InventoryCountSheetRuleDimension.ByLocation;
	}
}
