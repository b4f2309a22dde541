using System.Linq;
using System.Threading.Tasks;
using OMS.Utils;
using OMS.Domain.Models.Filter;
using OMS.Models.Shared.Base;
using OMS.Remote.Services.Dictionaries;
using OMS.ViewModels.Core.Locators;

namespace OMS.ViewModels.Settings
{
    /// <summary>
    /// Members the other pieces read that none of them declares.
    /// </summary>
    public partial class CompanySettingsEditViewModel
    {
        private ObservableRangeCollection<NameDto> _markets;

        public ObservableRangeCollection<NameDto> Markets
        {
            get => _markets;
            set
            {
                _markets = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// Same paging as the other lookups: Skip 0 replaces the list, later pages append.
        /// </summary>
        private async Task<bool> SearchMarketsByNameAsync(SearchFilterModel filter)
        {
            var items = await DependencyLocatorBase.Resolve<MarketService>().Search(filter.GetNameFilter());
            if (filter.Skip == 0)
            {
                Markets = new ObservableRangeCollection<NameDto>(items);
            }
            else
            {
                Markets.AddRange(items);
            }

            return items.Any();
        }
    }
}
