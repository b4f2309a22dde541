/*
 * Lets the user pick whether an inventory adjustment is based on last cost or average cost, and
 * returns that pick as the window's close result. Initialize reads the company settings and
 * preselects the company's default, and Proceed closes the window with the chosen type.
 */
using System.Threading.Tasks;
using MireDex.Client.Commands;
using MireDex.Client.Utils;
using OMS.Core.Providers;
using OMS.Shared.Common.Enums;
using OMS.Utils.Helpers.Messenger;
using OMS.View.Core.Models;
using OMS.View.Core.UserControls.Base;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Navigation;

namespace OMS.ViewModels.InventoryAdjustment
{
	public class InventoryAdjustmentBasedCostViewModel : BaseViewModel
	{
		private readonly CompanySettingsProvider _companySettingsProvider;

		/// <summary>
		/// Initialize sets at most one of these flags, and Proceed reads only _useLastCost.
		/// </summary>
		private bool _useLastCost;
		private bool _useAvgCost;

		public InventoryAdjustmentBasedCostViewModel(NavigationManager navigationManager, Messenger messenger, ViewParams viewParams, CompanySettingsProvider companySettingsProvider) : base(navigationManager, messenger, viewParams)
		{
			_companySettingsProvider = companySettingsProvider;
		}
		
		public bool UseLastCost { get => _useLastCost; set => _useLastCost = value; }

		public bool UseAvgCost { get => _useAvgCost; set => _useAvgCost = value; }
		
		public override async Task Initialize()
		{
			await base.Initialize();
			
			var companySettings = await _companySettingsProvider.Get();
			
			// A default other than LastCost or AvgCost matches no case, so both flags stay false.
			switch (companySettings.InventoryAdjustmentBasedCostDefaultType)
			{
				case InventoryAdjustmentBasedCostType.LastCost:
					UseLastCost = true;
					break;
				case InventoryAdjustmentBasedCostType.AvgCost:
					UseAvgCost = true;
					break;
			}
		}

		public AsyncDelegateCommand<BaseChildControl> ProceedCommand => GetAsyncCommand<AsyncDelegateCommand<BaseChildControl>, BaseChildControl>(() => ProceedCommand, Proceed);

		private async Task<bool> Proceed(BaseChildControl window)
		{
			// AvgCost is the fallback: if both flags are false, or only UseAvgCost is set, the
			// result is AvgCost, while _useLastCost wins even when both are true.
			var result = _useLastCost ? InventoryAdjustmentBasedCostType.LastCost : InventoryAdjustmentBasedCostType.AvgCost;
			NavigationManager.CloseWindow(window, new CloseParameter { Result = result });
			return true;
		}
	}
}
