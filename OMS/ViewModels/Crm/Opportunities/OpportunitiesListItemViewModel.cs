/*
 * Wraps one BrandOpportunityListItemDto as a list row: most properties read straight from Model,
 * and the row's busy state is passed up to its parent. Model must be assigned before
 * initialization, because InitializeInternal builds one AttachFileViewModel per entry in
 * Model.Files. OpenLinkedOrderCommand hands a chosen linked order to the transaction navigation
 * helper.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using MireDex.Client.Commands;
using MireDex.Client.Utils;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.BrandOpportunity;
using OMS.Models.Shared.Filter;
using OMS.Models.Shared.Storage;
using OMS.Remote.Services;
using OMS.Remote.Services.Crm;
using OMS.Resources;
using OMS.Shared.Common;
using OMS.Shared.Common.Constants;
using OMS.Shared.Common.DateRange;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Models;
using OMS.Utils;
using OMS.Utils.Helpers.Messenger;
using OMS.ViewModels.Core.AttachFiles;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Locators;
using OMS.ViewModels.Core.Navigation;
using System;
using System.Linq.Expressions;
using MireDex.Client.Extensions;
using OMS.Models.Shared.Base.Filter;

namespace OMS.ViewModels.Crm.Opportunities;

public class OpportunitiesListItemViewModel : BaseViewModel, IBaseListItemModel
{
	private readonly ITransactionNavigationHelper _transactionNavigationHelper;

	public OpportunitiesListItemViewModel(NavigationManager navigationManager,
		Messenger messenger,
		ViewParams viewParams,
		ITransactionNavigationHelper transactionNavigationHelper) : base(navigationManager, messenger, viewParams)
	{
		_transactionNavigationHelper = transactionNavigationHelper;
	}

	/// <summary>
	/// The parent is kept through WeakReferenceEx, and the getter returns its Target; it returns
	/// null when no parent has been assigned.
	/// </summary>
	public BaseViewModel ParentViewModel
	{
		get => _parentViewModel?.Target;
		set => _parentViewModel = new WeakReferenceEx<BaseViewModel>(value);
	}
	private WeakReferenceEx<BaseViewModel> _parentViewModel;

	public BrandOpportunityListItemDto Model { get; set; }

	/// <summary>
	/// The getter reads Model without a null check, so Model must be set. The setter passes the
	/// value to SetProperty together with Model and an expression for Model.Id.
	/// </summary>
	public long? Id
	{
		get => Model.Id;
		set => SetProperty(() => Id, () => Model.Id, Model, value);
	}

	/// <summary>
	/// Unlike Date or Customer, this reads Model without a null check, so it needs Model to be set.
	/// BrandImageId below works the same way.
	/// </summary>
	public Guid OpportunityGroupId => Model.OpportunityGroupId;

	public DateTime? Date => Model?.Date;

	public string Customer => Model?.CustomerName;

	public string CustomerDisplayName => Model?.CustomerDisplayName;

	public IList<NameDto> Orders => Model?.Orders;

	public string Brand => Model?.BrandName;

	public long? BrandImageId => Model.BrandImageId;

	public ObservableCollection<AttachFileViewModel> Files
	{
		get => _files;
		set
		{
			_files = value;
			RaisePropertyChanged(nameof(Files));
		}
	}

	/// <summary>
	/// The command takes an INameModel parameter, normally one of the entries in Orders, and passes
	/// it to OpenLinkedOrder.
	/// </summary>
	public DelegateCommand OpenLinkedOrderCommand => GetCommand<INameModel>(() => OpenLinkedOrderCommand, OpenLinkedOrder);

	private ObservableCollection<AttachFileViewModel> _files;

	/// <summary>
	/// This row keeps no busy state of its own. With no parent assigned the call does nothing.
	/// </summary>
	public override void Wait(bool state)
	{
		ParentViewModel?.Wait(state);
	}

	protected override async Task<bool> InitializeInternal()
	{
		await base.InitializeInternal();

		// Each file gets its own resolved AttachFileViewModel. Initialize runs before
		// ParentViewModel and Model are assigned on it.
		var files = Model.Files.Select(file =>
		{
			var outputFileViewModel = DependencyLocatorBase.DependencyContainer
				.Resolve<AttachFileViewModel>();
			outputFileViewModel.Initialize();
			outputFileViewModel.ParentViewModel = this;
			outputFileViewModel.Model = file;

			return outputFileViewModel;
		}).ToList();

		// ToList has already run the projection once, so the collection holds a fixed set of file
		// rows; the Files setter raises the change notice.
		Files = new ObservableCollection<AttachFileViewModel>(files);

		return true;
	}

	private void OpenLinkedOrder(INameModel model)
	{
		// A null command parameter is ignored.
		if (model == null)
		{
			return;
		}

		// The business object type and id come from the clicked order entry, so the helper chooses
		// which screen to open.
		_transactionNavigationHelper.OpenTransaction(model.BusinessObjectType, model.Id);
	}
}
