/*
 * Lists quote reject reasons, filtered by a name search. Each result DTO is wrapped in a row view
 * model whose Id, Name and Description read and write the DTO itself. Before each search, the list
 * view model copies Name into the filter's Search text. It deletes the selected reason through the
 * service and then reloads the list, and it opens the reason edit dialog through the navigation
 * explorer.
 */
using MireDex.Client.Utils;
using OMS.Domain.Models.Filter;
using OMS.Quoting.Models.QuoteRejectReason;
using OMS.Quoting.Navigation;
using OMS.Quoting.Services;
using OMS.Shared.Common.Models;
using OMS.Utils.Helpers.Messenger;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Locators;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Core.Validation;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace OMS.Quoting.ViewModels.QuoteRejectReason.List
{
    /// <summary>
    /// Row wrapper: every property goes straight to Model, so changes land in the wrapped DTO.
    /// </summary>
    public class QuoteRejectReasonListItemViewModel : EditViewModel<QuoteRejectReasonDto>, IBaseListItemModel
    {
        public QuoteRejectReasonListItemViewModel(IValidationManager validationManager,
                                                  ViewParams viewParams,
                                                  NavigationManager navigationManager,
                                                  Messenger messenger)
        : base(validationManager, viewParams, navigationManager, messenger)
        {
        }

        public long? Id
        {
            get
            {
                return Model.Id;
            }

            set
            {
                SetProperty(() => Id, () => Model.Id, Model, value);
            }
        }

        public string Name
        {
            get
            {
                return Model.Name;
            }
            set
            {
                SetProperty(() => Name, () => Model.Name, Model, value);
            }
        }

        public string Description
        {
            get
            {
                return Model.Description;
            }
            set
            {
                SetProperty(() => Description, () => Model.Description, Model, value);
            }
        }
    }

    /// <summary>
    /// The same QuotingService is passed to the base list as its search source and kept for
    /// deletes.
    /// </summary>
    public class QuoteRejectReasonListViewModel : ListViewModel<QuoteRejectReasonDto, SearchFilterModel, QuoteRejectReasonListItemViewModel>
    {
        private readonly QuotingService _service;
        private readonly QuotingNavigationExplorer _navigationExplorer;

        /// <summary>
        /// Free-text name filter, copied into Filter.Search by ApplySearchParams.
        /// </summary>
        private string _name;

        public QuoteRejectReasonListViewModel
            (
                   ViewParams viewParams,
                   QuotingService service,
                   QuotingNavigationExplorer navigationExplorer,
                   NavigationManager navigationManager,
                   Messenger messenger
            ) : base(viewParams, service, navigationManager, messenger)
        {
            _service = service;
            _navigationExplorer = navigationExplorer;
        }

        public string Name
        {
            get { return _name; }
            set
            {
                SetProperty(() => Name, ref _name, value);
            }
        }

        /// <summary>
        /// The field is cleared without SetProperty, so RaisePropertiesChanged is what tells the
        /// view. Only then does the search rerun with the cleared filter.
        /// </summary>
        protected override async Task ClearFilter()
        {
            _name = null;
            RaisePropertiesChanged();

            await Search(true);
        }
        protected override void ApplySearchParams()
        {
            base.ApplySearchParams();
            // The base step runs first. Name is then copied over Filter.Search, so a cleared
            // filter sends null.
            Filter.Search = Name;
        }

        protected override IEnumerable<QuoteRejectReasonListItemViewModel> MapSearchResultToItems(IEnumerable<QuoteRejectReasonDto> items)
        {
            // Select is lazy, so each enumeration resolves a fresh item view model for every DTO
            // and assigns the DTO as its Model.
            return items.Select(x =>
            {
                var model = DependencyLocatorBase.Initialize<QuoteRejectReasonListItemViewModel>();
                model.Model = x;
                return model;
            });
        }

        protected override async Task Delete()
        {
            // Does nothing when no row is selected or the row has no Id. After a delete, the list
            // is refreshed so the removed reason disappears.
            if (SelectedModel?.Id != null)
            {
                await _service.DeleteQuoteRejectReason(SelectedModel.Id.Value);
                await RefreshData();
            }
        }

        protected override void ShowEditDialog()
        {
            _navigationExplorer.ShowQuoteRejectReason();
        }
    }
}
