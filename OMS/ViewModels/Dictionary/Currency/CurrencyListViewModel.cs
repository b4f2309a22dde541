/*
 * Lists currencies through the base ListViewModel with a single Name filter and opens the edit
 * form through NavigationExplorer. On initialization it subscribes to CurrencyAdded, which the
 * edit form sends after a successful save, and starts an unawaited load. Each later message
 * triggers another unawaited refresh. ApplySearchParams copies Name into the filter before the
 * base search runs.
 */
namespace OMS.ViewModels.Dictionary.Currency
{
    #region << Using >>

    #region << Using .NET >>
    
    using System.Collections.Generic;
    using System.Threading.Tasks;
    
    #endregion

    #region << Using ANY >>
    
    using MireDex.Client.Utils;
    using Microsoft.VisualStudio.Threading; 
    
    #endregion

    #region << Using OMS >>

    using OMS.Models.Shared.Base.Filter;
    using OMS.Models.Shared.Dictionaries.Currency;
    using OMS.Navigation;
    using OMS.Remote.Services.Dictionaries;
    using OMS.Utils.Helpers.Messenger;
    using OMS.ViewModels.Core.Base;
    using OMS.ViewModels.Core.Navigation;
    
    #endregion
    
    #endregion

    public class CurrencyListViewModel : ListViewModel<CurrencyDto, NameFilter, CurrencyDto>
    {
        private readonly NavigationExplorer _navigationExplorer;

        public CurrencyListViewModel(
            ViewParams viewParams,
            CurrencyService service,
            NavigationManager navigationManager,
            Messenger messenger,
            NavigationExplorer navigationExplorer)
            : base(viewParams, service, navigationManager, messenger)
        {
            this._navigationExplorer = navigationExplorer;
        }

        #region Properties

        private string _name;

        public string Name { get => _name; set => SetProperty(ref _name, value); }

        #endregion

        protected override Task<bool> InitializeInternal()
        {
            var result = base.InitializeInternal();
            Messenger.Register<CurrencyDto>(EventMessageTypes.CurrencyAdded, this.CurrencyAdded, this);
            // Forget discards the task, so initialization returns before the first load has
            // finished.
            RefreshData().Forget();
            return result;
        }

        private void CurrencyAdded(CurrencyDto model)
        {
            RefreshData().Forget();
        }

        /// <summary>
        /// Search results are already the item type and are shown unchanged.
        /// </summary>
        protected override IEnumerable<CurrencyDto> MapSearchResultToItems(IEnumerable<CurrencyDto> items) => items;

        protected override void ApplySearchParams()
        {
            Filter.Name = Name;
        }

        protected override Task ClearFilter()
        {
            // Clearing Name alone leaves the list as it is; the refresh reloads it with no name
            // filter, and this method completes before that reload does.
            Name = null;

            RefreshData().Forget();
            return Task.CompletedTask;
        }

        protected override void ShowEditDialog() => _navigationExplorer.ShowCurrencyEdit();
    }
}
