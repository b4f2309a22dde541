/*
 * Backs a dialog that assigns brands and/or categories to many items in a single request.
 * InitViewParamsInternal reads the target ids from the "Ids" view parameter, and CanSave checks
 * that at least one flag is set and at least one id is present. On save, the ids and both flags go
 * to the item service in one bulk call, and the window is closed only when that call returns true.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using OMS.Remote.Services.Item;
using OMS.Utils.Helpers.Messenger;
using OMS.View.Core.UserControls.Base;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Core.Validation;
using MireDex.Client.Utils;
using OMS.Models.Shared.Item.Item;
using OMS.Models.Shared.Item.Item.Params;
using OMS.Navigation;

namespace OMS.ViewModels.Item.ItemOverview
{
    public partial class BulkAssignBrandsCategoriesToOrdersItemsViewModel : EditViewModel
    {
        private readonly ItemService _itemService;

        #region Props

        private bool _isBrands;
        public bool IsBrands => _isBrands;

        private bool _isCategories;
        public bool IsCategories => _isCategories;

        /// <summary>
        /// Starts as an empty list so that CanSave's Count check has something to test even when no
        /// "Ids" parameter was passed.
        /// </summary>
        private IList<long> _ids = new List<long>();

        #endregion

        public BulkAssignBrandsCategoriesToOrdersItemsViewModel(IValidationManager validationManager, ItemService itemService,
            NavigationManager navigationManager, NavigationExplorer navigationExplorer, ViewParams viewParams, Messenger messenger) : base(validationManager,
            viewParams, navigationManager, messenger)
        {
            _itemService = itemService;
        }

        protected override void InitViewParamsInternal()
        {
            base.InitViewParamsInternal();

            // Replaces the default only when the parameter exists with this type; a stored null
            // falls back to a fresh empty list, so _ids is never null.
            if (ViewParams.HasValue<IList<long>>("Ids"))
            {
                _ids = ViewParams.Get<IList<long>>("Ids") ?? new List<long>();
            }
        }

        #region Save

        protected override async Task<bool> Save(BaseChildControl window)
        {
            // Passes SaveInternal's outcome back unchanged.
            return await SaveInternal(window);
        }

        /// <summary>
        /// Sends the chosen ids with the brands/categories flags in one bulk call and closes the
        /// window when the server accepts it.
        /// </summary>
        private async Task<bool> SaveInternal(BaseChildControl window)
        {
            var result = await _itemService.BulkAssignBrandsCategoriesToOrdersItems(new BulkAssignBrandCategoriesContract
            {
                IsBrands = IsBrands,
                IsCategories = IsCategories,
                Ids = _ids
            });

            // On false the window stays open with the same ids and flags in place.
            if (result)
            {
                NavigationManager.CloseWindow(window);
            }

            return result;
        }

        protected override bool CanSave(BaseChildControl window)
        {
            // Example: IsBrands true with two ids gives true; both flags false, or an empty id
            // list, gives false.
            return (IsBrands || IsCategories) && _ids.Count > 0;
        }
        #endregion
    }
}
