/*
 * Looks up a barcode and shows the product's title, description and images. The user can pick one
 * image. The query comes from the view parameters and is searched during initialization, after
 * company settings are loaded. Those settings decide whether the title and description are used.
 * Save closes the window with a result built from the looked-up model and the choices made.
 */
using System.Linq.Expressions;
using System.Threading.Tasks;
using MireDex.Client.Commands;
using MireDex.Client.Utils;
using OMS.Core.Providers;
using OMS.Models.Shared.Settings;
using OMS.Shared.Common;
using OMS.Shared.Common.Managers.Barcode;
using OMS.Shared.Common.Managers.Barcode.Models;
using OMS.Utils;
using OMS.Utils.Helpers.Messenger;
using OMS.View.Core.Models;
using OMS.View.Core.UserControls.Base;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Base.Enums;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Core.Validation;

namespace OMS.ViewModels.Item.ScanLogHistory
{
    public class SearchBarcodeViewModel : EditViewModel
    {
        private readonly BarcodeManager _barcodeManager;
        private readonly CompanySettingsProvider _companySettingsProvider;
        private string _query;
        private bool _useDescription;
        private bool _useTitle;
        /// <summary>
        /// Filled by Search and cleared at the start of each search, so images from an earlier
        /// query never remain.
        /// </summary>
        private ObservableRangeCollection<ImageListItemModel> _images;

        public SearchBarcodeViewModel(
            IValidationManager validationManager,
            ViewParams viewParams,
            NavigationManager navigationManager,
            Messenger messenger,
            BarcodeManager barcodeManager,
            CompanySettingsProvider companySettingsProvider
        )
            : base(validationManager, viewParams, navigationManager, messenger)
        {
            this._barcodeManager = barcodeManager;
            this._images = new ObservableRangeCollection<ImageListItemModel>();
            this._companySettingsProvider = companySettingsProvider;
        }


        /// <summary>
        /// Can-execute checks the stored Query, not the command parameter, yet the parameter is
        /// what gets searched.
        /// </summary>
        public AsyncDelegateCommand<string> SearchCommand => GetAsyncCommand(() => SearchCommand, Search,
            s => !string.IsNullOrEmpty(Query));

        public string Query => _query;

        public string Name => Model?.Title;

        public string Description => Model?.Description;

        public ObservableRangeCollection<ImageListItemModel> Images => _images;

        public bool UseDescription => _useDescription;

        public bool UseTitle => _useTitle;

        public ProductItemDetail Model { get; set; }
        protected CompanySettingsDto CompanySettings { get; set; }


        /// <summary>
        /// Clears every image except current, so with current at most one image stays selected.
        /// </summary>
        public void Uncheck(ImageListItemModel current)
        {
            foreach (var image in Images.Where(x => x != current))
            {
                image.SetSelected(false);
            }
        }

        protected override void InitViewParamsInternal()
        {
            // Query is set only when the view parameters carry a string; otherwise no search runs
            // on initialization.
            if (ViewParams.HasValue<string>("InputParameter"))
            {
                this._query = ViewParams.Get<string>("InputParameter");
            }
        }

        protected override async Task<bool> InitializeInternal()
        {
            await base.InitializeInternal();

            Wait(true);

            // Loaded before the search because Search reads CompanySettings to set UseTitle and
            // UseDescription; with null settings both stay false.
            CompanySettings = await _companySettingsProvider.Get();

            if (!string.IsNullOrEmpty(Query))
            {
                await Search(Query);
            }

            if (ViewParams.HasValue<ViewMode>("ViewMode"))
            {
                ViewMode = ViewParams.Get<ViewMode>("ViewMode");
            }

            Wait(false);

            // Refreshes bindings such as Query and ViewMode, which have no notification of their
            // own.
            RaisePropertiesChanged();

            return true;
        }

        protected override bool CanSave(BaseChildControl window)
        {
            // Saving needs a lookup result in Model.
            return base.CanSave(window) && Model != null;
        }

        protected override Task<bool> Save(BaseChildControl window)
        {
            // Name and Description are passed only when their flags are set, and Image is null
            // when no image is selected; the barcode always comes from Model.
            this.NavigationManager.CloseWindow(window, new CloseParameter
            {
                Result = new ProductItemResult
                {
                    Barcode = this.Model.Barcode,
                    Name = UseTitle ? Name : null,
                    Description = UseDescription ? Description : null,
                    Image = Images.FirstOrDefault(x => x.Selected)?.ImageSource
                }
            });
            return Task.FromResult(true);
        }

        private async Task<bool> Search(string arg)
        {
            this._images.Clear();
            var result = await this._barcodeManager.GetAsync(arg, true);
            this.Model = result;
            // For example, a non-empty description with the setting ItemDescriptionByBarcode gives
            // true; an empty description gives false whatever the setting is.
            this._useDescription = !string.IsNullOrEmpty(result.Description) &&
                                   CompanySettings?.ItemBcDescriptionToDescriptionType ==
                                   ItemBcDescriptionToDescriptionType.ItemDescriptionByBarcode;
            this._useTitle = !string.IsNullOrEmpty(result.Title) &&
                             CompanySettings?.ItemBcTitleToNameType == ItemBcTitleToNameType.VendorItemNumberByBarcode;
            if (result.Image != null)
            {
                foreach (var image in result.Image)
                {
                    // Each entry is read at indexes 0 and 1, and every new item starts unselected.
                    _images.Add(new ImageListItemModel(false, image[0], image[1], this));
                }
            }

            RaisePropertiesChanged();


            return true;
        }
    }
}
