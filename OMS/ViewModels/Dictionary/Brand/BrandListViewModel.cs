/*
 * List screen view model for brands, filtered by name and an only-excluded flag. The flag can be
 * preset from a ShowOnlyExcluded view parameter. Both filter values are copied onto the
 * BrandsFilter before each search, and results are shown as returned. It listens for AddedBrand,
 * so a brand saved from the edit screen reloads the list. Delete first asks the service whether
 * the selected brand is in use, which picks the confirmation text. On yes it deletes by id,
 * removes the row when the service reports success, and then runs the base delete.
 */
using OMS.Models.Shared.Dictionaries.Brand;
using OMS.Models.Shared.Filter;
using OMS.Navigation;
using OMS.Remote.Services.Dictionaries;
using OMS.Utils.Helpers.Messenger;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Helpers;
using OMS.ViewModels.Core.Navigation;
using MireDex.Client.Utils;
using Microsoft.VisualStudio.Threading;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace OMS.ViewModels.Dictionary.Brand
{
    public class BrandListViewModel : ListViewModel<BrandDto, BrandsFilter, BrandDto>
    {
        #region Fields

        private string _name;
        private readonly NavigationExplorer _navigationExplorer;
        private readonly MessageDialog _messageDialog;
        private readonly BrandService _brandService;

        #endregion

        #region Constructors

        public BrandListViewModel(ViewParams viewParams, BrandService brandService, NavigationExplorer navigationExplorer, MessageDialog messageDialog, Messenger messenger, NavigationManager navigationManager) :
            base(viewParams, brandService, navigationManager, messenger)
        {
            _navigationExplorer = navigationExplorer;
            _messageDialog = messageDialog;
            _brandService = brandService;
        }

        #endregion

        #region Properties

        public string Name { get => _name; set => SetProperty(ref _name, value); }

        private bool _onlyExcluded;

        public bool OnlyExcluded { get => _onlyExcluded; set => SetProperty(ref _onlyExcluded, value); }

        #endregion

        #region Methods

        protected override void InitFilterParams()
        {
            // Without this parameter the flag keeps its current value.
            if (ViewParams.HasValue<bool>("ShowOnlyExcluded"))
            {
                _onlyExcluded = ViewParams.Get<bool>("ShowOnlyExcluded");
            }
            // Raised explicitly because the field is written directly, not through the setter.
            this.RaisePropertyChanged(nameof(OnlyExcluded), false);
        }

        protected override Task<bool> InitializeInternal()
        {
            // Registered with this instance as owner before the base initialization runs.
            Messenger.Register<BrandDto>(EventMessageTypes.AddedBrand, AddedNewModel, this);

            return base.InitializeInternal();
        }

        protected void AddedNewModel(BrandDto value)
        {
            // Reloads the whole list rather than inserting the received brand, and does not wait
            // for the reload.
            RefreshData().Forget();
        }

        public override string NoItemsMessage => Resources.Dictionary.l_brandsNotFound;

        protected override void ApplySearchParams()
        {
            base.ApplySearchParams();

            // Copied on each search, so changes to Name or OnlyExcluded take effect on the next
            // refresh.
            Filter.Name = Name;
            Filter.OnlyExcluded = OnlyExcluded;
        }

        /// <summary>
        /// Search results are already BrandDto, so they pass through unchanged.
        /// </summary>
        protected override IEnumerable<BrandDto> MapSearchResultToItems(IEnumerable<BrandDto> items)
        {
            return items;
        }

        protected override void ShowEditDialog()
        {
            _navigationExplorer.ShowBrandEdit();
        }

        protected override Task ClearFilter()
        {
            // The properties are reset through their setters so bound controls update; the reload
            // is not awaited, so the returned task is already complete.
            Name = null;
            OnlyExcluded = false;
            RefreshData().Forget();
            return Task.CompletedTask;
        }

        protected override async Task Delete()
        {
            // Returns without a prompt when nothing is selected or the brand has no id.
            if (SelectedModel?.Id is null)
            {
                return;
            }

            // The in-use answer only chooses the confirmation text; both branches then delete the
            // same way.
            if (await _brandService.AreInUse(new List<long> { SelectedModel.Id.Value }))
            {
                //brand is in use: ask for confirmation with a warning
                if (_messageDialog.Show(Resources.Dictionary.m_BrandUsedDeletionConfirm,
                        System.Windows.MessageBoxButton.YesNo) == System.Windows.MessageBoxResult.Yes)
                {
                    // The row is removed only when the service reports success, while base.Delete
                    // runs after either outcome.
                    if (await _brandService.DeleteByIds(new List<long> { SelectedModel.Id.Value }))
                    {
                        Items.Remove(SelectedModel);
                    }

                    await base.Delete();
                }
            }
            else
            {
                //brand is not in use: ask for a plain confirmation
                if (_messageDialog.Show(Resources.Dictionary.m_ShureWantToDelete,
                        System.Windows.MessageBoxButton.YesNo) == System.Windows.MessageBoxResult.Yes)
                {
                    if (await _brandService.DeleteByIds(new List<long> { SelectedModel.Id.Value }))
                    {
                        Items.Remove(SelectedModel);
                    }

                    await base.Delete();
                }
            }
        }
        #endregion
    }
}
