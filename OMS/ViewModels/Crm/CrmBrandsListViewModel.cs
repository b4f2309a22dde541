/*
 * Shows the brands that match a CrmFilter and turns the user's choice into the brand set of the
 * parent's BrandCustomers panel. Search copies an incoming filter into this list's own Filter and
 * reloads. Each row view model is taken from DependencyLocator and given this list as parent, so
 * its Selected setter calls SelectionChanged. That recomputes SelectAll and pushes the checked
 * brands to the parent, or falls back to the current row when none are checked. AttachEvents and
 * DestroyInternal add and remove the SelectedModelChanged handler as a pair.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using MireDex.Client.Commands;
using MireDex.Client.Utils;
using OMS.Locators;
using OMS.Models.Shared.Crm;
using OMS.Models.Shared.Filter;
using OMS.Navigation;
using OMS.Remote.Services.Crm;
using OMS.Shared.Common;
using OMS.Utils.Helpers.Messenger;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Navigation;

namespace OMS.ViewModels.Crm;

[OMS.Shared.Common.Attributes.RoleAccess(OMS.Shared.Common.Enums.UserRoles.CrmView)]
public class CrmBrandsListViewModel : ListViewModel<CrmBrandDto, CrmFilter, CrmBrandItemViewModel>
{
  private readonly NavigationExplorer _explorer;
  /// <summary>
  /// Parent is held weakly; the getter yields null if it was never assigned.
  /// </summary>
  private WeakReferenceEx<CrmViewModel> _parentViewModel;
  private bool _selectAll;


  public DelegateCommand ShowPurchaseScheduleCommand => GetCommand(() => ShowPurchaseScheduleCommand, () =>
  {
    _explorer.ShowPurchaseSchedule();
  });


  public CrmBrandsListViewModel(
    ViewParams viewParams,
    CrmBrandService crmBrandService,
    NavigationManager navigationManager,
    Messenger messenger,
    NavigationExplorer navigationExplorer
  ) : base(viewParams, crmBrandService, navigationManager, messenger)
  {
    _explorer = navigationExplorer;
  }


  public CrmViewModel ParentViewModel
  {
    get => _parentViewModel?.Target;
    set => _parentViewModel = new WeakReferenceEx<CrmViewModel>(value);
  }

  /// <summary>
  /// True only when every row is checked; because Enumerable.All returns true for an empty
  /// sequence, an empty list also reports true.
  /// </summary>
  public bool SelectAll => _selectAll;


  /// <summary>
  /// Copies the filter field by field, paging included, into the existing Filter object rather than
  /// replacing it. The values are then applied and announced before Search(true) reloads the rows.
  /// </summary>
  public void Search(CrmFilter filter)
  {
    Filter.Description = filter.Description;
    Filter.BrandIds = filter.BrandIds;
    Filter.CategoryIds = filter.CategoryIds;
    Filter.DepartmentId = filter.DepartmentId;
    Filter.OnlyInStock = filter.OnlyInStock;
    Filter.IncludeIncomingPO = filter.IncludeIncomingPO;
    Filter.CutOfDateToday = filter.CutOfDateToday;
    Filter.CutOfDateTomorrow = filter.CutOfDateTomorrow;
    Filter.CutOfDateWeek = filter.CutOfDateWeek;
    Filter.CutOfDateMonth = filter.CutOfDateMonth;
    Filter.CutOfDateRangeFrom = filter.CutOfDateRangeFrom;
    Filter.CutOfDateRangeTo = filter.CutOfDateRangeTo;
    Filter.SalesRepIds = filter.SalesRepIds;

    Filter.Skip = filter.Skip;
    Filter.Take = filter.Take;

    ApplySearchParams();

    this.RaisePropertiesChanged();

    Search(true);
  }

  /// <summary>
  /// После того как произошло изменение в списке Items
  /// </summary>
  public void SelectionChanged()
  {
    _selectAll = Items.All(x => x.Selected);
    RaisePropertyChanged(() => SelectAll);

    // Runs on every checkbox change, so the parent's brand set always follows the current check
    // state.
    BrandSelected();
  }


  protected override void AttachEvents()
  {
    base.AttachEvents();

    SelectedModelChanged += SelectedModel_Changed;
  }

  protected override IEnumerable<CrmBrandItemViewModel> MapSearchResultToItems(
    IEnumerable<CrmBrandDto> items
  ) => items.Select(item =>
    {
      // ToList below materializes the rows once; without it, each enumeration would pull new view
      // models from the locator and lose their Selected state.
      var itemViewModel = DependencyLocator.CrmBrandItem;
      itemViewModel.Model = item;
      itemViewModel.ParentViewModel = this;

      return itemViewModel;
    })
    .ToList();

  protected override void DestroyInternal()
  {
    base.DestroyInternal();

    SelectedModelChanged -= SelectedModel_Changed;
  }

  /// <summary>
  /// При выборе новой или сброса бренда
  /// </summary>
  private void SelectedModel_Changed(object sender, EventArgs e)
  {
    var model = SelectedModel;
    // Nothing is pushed without a current row that has a BrandId, or without a parent that has a
    // BrandCustomers panel.
    if (model is not { BrandId: { } } || ParentViewModel?.BrandCustomers == null)
    {
      return;
    }

    // Checked rows take precedence over the current row, so moving the cursor does not override a
    // checkbox selection.
    if (Items.Any(x => x.Selected))
    {
      return;
    }

    // A single brand: a current row with id 42 and name "Acme" gives BrandIds [42] and BrandName
    // "Acme".
    ParentViewModel.BrandCustomers.BrandIds = new List<long> {SelectedModel.BrandId.Value};
    ParentViewModel.BrandCustomers.BrandName = SelectedModel?.Name;
  }

  private void BrandSelected()
  {
    // Lazy query, evaluated again by Any and by each Select below. Rows without a BrandId are
    // ignored even when checked.
    var selectedItems = Items.Where(x => x.Selected && x.BrandId.HasValue);
    if (!selectedItems.Any())
    {
      // With nothing checked, the current row decides, reusing the change handler with no sender
      // or arguments.
      SelectedModel_Changed(null, null);
      return;
    }

    ParentViewModel.BrandCustomers.BrandIds = selectedItems.Select(x => x.BrandId.Value).ToList();
    // Example: checked rows Alpha (5) and Beta (7) give BrandIds [5, 7] and BrandName "Alpha,
    // Beta".
    ParentViewModel.BrandCustomers.BrandName = string.Join(", ", selectedItems.Select(x => x.Name).ToList());
  }
}
