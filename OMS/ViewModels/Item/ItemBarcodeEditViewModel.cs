/*
 * Edits one barcode row of an item that owns a list of barcodes, reached through a weakly held
 * parent implementing IBarcodesOwner. Initialization and every change to Barcode start an
 * asynchronous uniqueness check. It asks the server, then compares against the sibling rows in the
 * parent, and stores the outcome in IsBarcodeUnique, which both the server-unique validation rule
 * and CanPrint read. The four print commands differ only in the label type they pass to
 * PrintInternal, which builds label data from the parent item and company settings.
 * OpenBarcodeLookup opens a scanner lookup dialog for users holding the lookup role and copies the
 * returned name, description, brand, category and image back onto the parent.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using NLog;
using OMS.Core.Base.Security;
using OMS.Core.Providers;
using OMS.Domain.Models.Storage;
using OMS.Domain.Models.Filter;
using OMS.ViewModels.Core.Helpers;
using MireDex.Client.Utils;
using OMS.Remote.Services;
using MireDex.Client.Commands;
using OMS.Domain;
using OMS.Shared.Common;
using OMS.Shared.Common.Managers.Barcode.Models;
using OMS.Models.Shared.Item.Barcode;
using OMS.Navigation;
using OMS.Remote.Services.Item;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Enums.Item;
using OMS.ViewModels.Core.Attributes;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Core.Validation;
using OMS.ViewModels.SaleOrder.Managers;
using OMS.Reports.DataSources.Label.ItemLabel;
using OMS.Shared.Common.Helpers;
using OMS.Attributes;
using System.ComponentModel;
using OMS.Models.Shared.Dictionaries.Brand;
using OMS.Models.Shared.Settings;
using OMS.Utils.Helpers.Messenger;
using OMS.Shared.Common.Managers.Barcode;
using OMS.Remote;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Item.Interfaces;
using OMS.Remote.Services.Dictionaries;
using OMS.ViewModels.Core.Locators;
using OMS.Models.Shared.Storage;
using CoreScanner;

namespace OMS.ViewModels.Item
{
    /// <summary>
    /// Remove, the print methods and the lookup result handling call members of ParentViewModel
    /// directly, so they expect the parent to be set and still alive.
    /// </summary>
    public class ItemBarcodeEditViewModel : EditViewModel<ItemBarcodeDto>
    {
        #region Services

        private readonly MessageDialog _messageDialog;
        private readonly ItemBarcodeService _itemBarcodeService;
        private readonly NavigationExplorer _navigationExplorer;
        private readonly BarcodeManager _barcodeManager;
        private readonly FileStorageService _fileStorageService;
        private readonly SecurityManager _securityManager;
        private readonly LabelPrintManager _labelPrintManager;
        private readonly CompanySettingsProvider _companySettingsProvider;

        #endregion

        #region Private Fields
        
        /// <summary>
        /// Number of label copies to print: null prints one copy, while zero or a negative value
        /// prints nothing (see PrintInternal).
        /// </summary>
        private int? _printQty;
        private bool _itemQtyEditing;
        /// <summary>
        /// Starts as true so a row counts as unique until its first asynchronous check completes.
        /// </summary>
        private bool _isBarcodeUnique = true;
        /// <summary>
        /// Held weakly so this row does not keep its parent alive; the getter yields null once the
        /// parent has been collected.
        /// </summary>
        private WeakReferenceEx<IBarcodesOwner> _parentViewModel;
        private bool _lockSku;
        
        #endregion
        
        #region Constructors

        public ItemBarcodeEditViewModel(IValidationManager validationManager, ViewParams viewParams, NavigationManager navigationManager, Messenger messenger, 
            MessageDialog messageDialog, ItemBarcodeService itemBarcodeService, NavigationExplorer navigationExplorer, BarcodeManager barcodeManager, 
            FileStorageService fileStorageService, SecurityManager securityManager, LabelPrintManager labelPrintManager, CompanySettingsProvider companySettingsProvider) : base(validationManager, viewParams, navigationManager, messenger)
        {
            _messageDialog = messageDialog;
            _itemBarcodeService = itemBarcodeService;
            _navigationExplorer = navigationExplorer;
            _barcodeManager = barcodeManager;
            _fileStorageService = fileStorageService;
            _securityManager = securityManager;
            _labelPrintManager = labelPrintManager;
            _companySettingsProvider = companySettingsProvider;
        }

        #endregion
        
        #region Commands

        /// <summary>
        /// Remove asks for confirmation only for rows that are already saved.
        /// </summary>
        public DelegateCommand RemoveCommand => GetCommand(() => RemoveCommand, Remove);

        /// <summary>
        /// All four print commands share CanPrint, so they are enabled only while the barcode is
        /// non-empty and the last uniqueness check passed.
        /// </summary>
        public MireDex.Client.Commands.SimpleAsyncDelegateCommand PrintCommand => GetAsyncCommand(() => PrintCommand, Print, CanPrint);

        public SimpleAsyncDelegateCommand PrintWithPriceCommand => GetAsyncCommand(() => PrintWithPriceCommand, PrintWithPrice, CanPrint);

        public SimpleAsyncDelegateCommand PrintWithDateCommand => GetAsyncCommand(() => PrintWithDateCommand, PrintWithDate, CanPrint);

        public SimpleAsyncDelegateCommand PrintWithAmountAndDateCommand => GetAsyncCommand(() => PrintWithAmountAndDateCommand, PrintWithAmountAndDate, CanPrint);

        /// <summary>
        /// This command and the next one only toggle the editing flag; ItemQty itself is bound
        /// through its own property.
        /// </summary>
        public DelegateCommand EditItemQtyCommand => GetCommand(() => EditItemQtyCommand, () => ItemQtyEditing = true);

        public DelegateCommand ApplyItemQtyCommand => GetCommand(() => ApplyItemQtyCommand, () => ItemQtyEditing = false);
        
        public SimpleAsyncDelegateCommand OpenBarcodeLookupCommand => GetAsyncCommand(() => OpenBarcodeLookupCommand, OpenBarcodeLookup);
        
        #endregion
        
        #region Command Action
        
        /// <summary>
        /// Reads the cached uniqueness result instead of querying the server, so a barcode that a
        /// sibling row also holds disables printing until the text changes.
        /// </summary>
        private bool CanPrint()
        {
            if (IsBarcodeUnique && !string.IsNullOrEmpty(Barcode))
            {
                return true;
            }

            return false;
        }
        
        #endregion
        
        #region Public Properties

        public IBarcodesOwner ParentViewModel
        {
            get => _parentViewModel?.Target;
            // Each assignment wraps the value in a new weak reference, so assigning null leaves a
            // reference whose Target is null.
            set => _parentViewModel = new WeakReferenceEx<IBarcodesOwner>(value);
        }

        public bool IsDefault => Model.IsDefault;
        
        /// <summary>
        /// Only rows without an Id, that is rows never saved, can be edited.
        /// </summary>
        public bool CanEdit => !Model.Id.HasValue;
        
        /// <summary>
        /// ServerUniqueRule reads IsBarcodeUnique rather than calling the server itself, and
        /// ValidateSkuBarcode also runs when the value is null.
        /// </summary>
        [ServerUniqueRule(Order = 0, IsUniqueProperty = nameof(IsBarcodeUnique), ErrorMessage = "Barcode must be unique"),
         StringLengthRule(20, ErrorMessage = "Max count of characters is 20"),
         ActionRule(Action = nameof(ValidateSkuBarcode), ErrorMessageCode = "v_skuBarcodeMessage", ValidateNullValue = true)]
        public string Barcode
        {
            get => Model.Barcode;
            set
            {
                SetProperty(() => Barcode, () => Model.Barcode, Model, value);
                // ValidateBarcodeUnique is async void, so the setter returns before the check
                // finishes, and the validation state and parent status update later.
                ValidateBarcodeUnique();
            }
        }

        public decimal? Qty => Model.Qty;

        public int? PrintQty { get => _printQty; set => SetProperty(() => PrintQty, ref _printQty, value); }

        public bool ItemQtyEditing
        {
            get => _itemQtyEditing;
            set
            {
                _itemQtyEditing = value;
                RaisePropertyChanged(() => ItemQtyEditing);
            }
        }

        public decimal? ItemQty { get => Model.ItemQty; set => SetProperty(() => ItemQty, () => Model.ItemQty, Model, value); }

        public bool LockSku { get => _lockSku; set => SetProperty(() => LockSku, ref _lockSku, value); }

        public bool IsSku { get => Model.IsSku; set => SetProperty(() => IsSku, () => Model.IsSku, Model, value); }

        public bool DefaultForPrint => Model.DefaultForPrint;

        public bool CreateInOtherSystems
        {
            get => Model.CreateInOtherSystems;
            set
            {
                Model.CreateInOtherSystems = value;
                RaisePropertyChanged(() => CreateInOtherSystems);
            }
        }

        /// <summary>
        /// Within this class only SetDefaultForPrint sets this flag.
        /// </summary>
        public bool IsDirty { get; set; }

        public bool IsBarcodeUnique
        {
            get => _isBarcodeUnique;
            set
            {
                _isBarcodeUnique = value;
                RaisePropertyChanged(() => IsBarcodeUnique);
            }
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Updates the model flag directly, marks the row dirty and raises change notification for
        /// the read-only DefaultForPrint property.
        /// </summary>
        public void SetDefaultForPrint(bool value)
        {
            Model.DefaultForPrint = value;
            IsDirty = true;
            RaisePropertyChanged(() => DefaultForPrint);
        }
        
        #endregion

        #region Private Methods

        protected override async Task<bool> InitializeInternal()
        {
            await base.InitializeInternal();
            
            // New non-SKU barcodes default to being created in other systems; saved rows keep
            // their stored value.
            if (!Model.Id.HasValue && !IsSku)
            {
                CreateInOtherSystems = true;
            }

            // Runs the uniqueness check once so a loaded row has a uniqueness state before any
            // edit.
            ValidateBarcodeUnique();
            
            return true;
        }

        private void Remove()
        {
            var result = true;
            
            // New, unsaved rows are removed without a prompt; saved rows are removed only when the
            // user answers Yes.
            if (Model.Id.HasValue)
            {
                result = _messageDialog.Show("Are you sure you want to remove this barcode", MessageBoxButton.YesNo) == MessageBoxResult.Yes;
            }

            if (result == true)
            {
                ParentViewModel.RemoveBarcode(this);
            }
        }
        
        /// <summary>
        /// Fire-and-forget check whose results arrive asynchronously. An empty barcode counts as
        /// unique with no server call. Otherwise the server answer is taken first, and only if it
        /// is true are the sibling rows compared, excluding this row. For example, if the server
        /// reports unique but another row also holds "12345", the result is false. Without a
        /// parent, the sibling comparison yields true.
        /// </summary>
        private async void ValidateBarcodeUnique()
        {
            if (string.IsNullOrEmpty(Barcode))
            {
                IsBarcodeUnique = true;
                
                Validate(() => Barcode);

                return;
            }

            var result = await _itemBarcodeService.BarcodeUnique(Model.Id, Barcode);

            if (result)
            {
                // The parent's collection is copied with ToList before filtering, so the
                // comparison runs over a snapshot of the sibling rows.
                result = ParentViewModel?.Barcodes.ToList()
                    .Where(x => x != this).ToList()
                    .All(x => x.Barcode != Barcode) ?? true;
            }
            
            IsBarcodeUnique = result;
            
            Validate(() => Barcode);

            // Lets the parent recompute its overall validation state after this row's state
            // changes.
            ParentViewModel?.CheckValidationStatus();

        }
        
        private async Task Print()
        {
            await PrintInternal(LabelPrintType.WithoutAmountAndDate);
        }
        
        private async Task PrintWithPrice()
        {
            await PrintInternal(LabelPrintType.WithAmount);
        }
        
        private async Task PrintWithDate()
        {
            await PrintInternal(LabelPrintType.WithDate);
        }
        
        private async Task PrintWithAmountAndDate()
        {
            await PrintInternal(LabelPrintType.WithAmountAndDate);
        }
        
        private async Task PrintInternal(LabelPrintType printType)
        {
            var companySettings = await _companySettingsProvider.Get();
            
            // The pattern is false for null, so a null quantity goes on to print one copy through
            // "?? 1". A value of 0 or -3 returns here, after the settings have already been
            // fetched.
            if (PrintQty is <= 0)
            {
                return;
            }
            
            // The description follows the parent's DefaultDescriptionType, and Amount is the
            // selling price of price level A, or 0 when the parent has no such level.
            ItemLabelDataSource labelDataSource = new ItemLabelDataSource()
            {
                Id = ParentViewModel.Id,
                Barcode = Barcode,
                Name = ParentViewModel.Name,
                Description = ParentViewModel.DefaultDescriptionType == DefaultItemDescriptionType.Primary
                    ? ParentViewModel.Description
                    : ParentViewModel.SecondaryDescription,
                CopiesCount = PrintQty ?? 1,
                Amount = ParentViewModel.ItemPriceLevels.FirstOrDefault(x => x.PriceLevelType == PriceLevelType.PriceLevelA)?.SellingPrice ?? 0,
                Date = DateTime.Now,
                CompanyName = companySettings.CompanyName,
                ManufacturerPartNumber = ParentViewModel?.ManufacturerPartNumber
            };

            // Brand stays unset when the parent has no selected brands; otherwise the names are
            // joined, so brands "A" and "B" give "A, B".
            if (ParentViewModel?.SelectedBrands != null)
            {
                labelDataSource.Brand = string.Join(", ", ParentViewModel.SelectedBrands.Select(x => x.Name));
            }
            
            await _labelPrintManager.PrintLabelAsync(labelDataSource, printType);
        }

        private async Task OpenBarcodeLookup()
        {
            // SKU rows need a barcode that is not blank, and whitespace only counts as blank.
            if (IsSku && string.IsNullOrEmpty(Barcode?.Trim()))
            {
                throw new WarningException(Exceptions.SKUCannotBeEmpty);
            }
            
            // SKU rows search by their own barcode; other rows search by the parent's manufacturer
            // part number.
            var searchString = IsSku && !string.IsNullOrEmpty(Barcode?.Trim()) ? Barcode : ParentViewModel?.ManufacturerPartNumber;
            
            var searchFilter = new CoreBarcodeSearchFilter(false, true);
            
            searchFilter.EnableExteranlBarcodeLookup = true;
            
            // Users without the PublicBarcodeLookup role get an access-denied message instead of
            // the dialog.
            if (_securityManager.CurrentUser.Roles.Contains(UserRoles.PublicBarcodeLookup))
                {
                    var result = await _navigationExplorer.ShowDialogAsync<CoreScanner_ViewModel, ProductItemResult>(new ViewParams
                    {
                        {"filter", searchFilter},
                        {"search", searchString},
                        {"skuPrefix", IsSku ? DependencyLocatorBase.DependencyContainer.Resolve<ServerConfiguration>().SkuPrefix : ""},
                        {"Sku", IsSku},
                        {"LookupType", BarcodeLookupType.Item}, 
                        {"ManufacturerPartNumber", ParentViewModel?.ManufacturerPartNumber}
                    });

                    // A null result leaves the parent untouched.
                    if (result != null)
                    {
                        // Only non-empty fields from the result overwrite the parent's name and
                        // description.
                        if (!string.IsNullOrEmpty(result.Name))
                        {
                            ParentViewModel.Name = result.Name;
                        }

                        if (!string.IsNullOrEmpty(result.Description))
                        {
                            ParentViewModel.Description = result.Description;
                        }
                        
                        if (!string.IsNullOrEmpty(result.Brand?.Trim()))
                        {
                            var description = result.Brand;
                            
                            // Each setting of the OmsItemBrandCoefGenerator app flag cuts the
                            // brand text at the first ordinal occurrence of its text, then trims
                            // it. For example, "Acme Tools" with setting text "Tools" gives
                            // IndexOf 5, then Substring(0, 5) gives "Acme ", and trimming leaves
                            // "Acme". When the flag is absent, the text is unchanged.
                            DependencyLocatorBase.DependencyContainer.Resolve<global::OMS.Models.Shared.Settings.Settings>().AppFlags.FirstOrDefault(x => x.Key == AppFlagKey.OmsItemBrandCoefGenerator)?.Settings.ForEach(x =>
                            {
                                var indexCut = description.IndexOf(x.Settings.Text, StringComparison.Ordinal);

                                if (indexCut != -1)
                                {
                                    description = description.Substring(0, indexCut);
                                    description = description.Trim();
                                }
                            });

                            // A brand that matches by description in the parent's list is left as
                            // it is. Only when none matches is the server asked.
                            var brand = ParentViewModel.Brands.FirstOrDefault(x => x.DescriptionEquals(description));
                            if (brand == null)
                            {
                                await _itemBarcodeService.ExecuteForSupportedServiceAsync<BrandService>(async (service) =>
                                {
                                    brand = await service.ByDescription(description);
                                });

                                // When the server has no such brand, the user is told. When it
                                // does, the brand is added to the parent's list, all brands are
                                // selected and the parent is notified.
                                if (brand == null)
                                {
                                    await _messageDialog.ShowAsync(string.Format("{0} is missing in Brand", description));
                                }
                                else
                                {
                                    ParentViewModel.Brands.Add(brand);
                                    ParentViewModel.SelectAllBrands();
                                
                                    ParentViewModel?.OnBrandCreated(brand, EventArgs.Empty);
                                }
                            }
                        }

                        if (!string.IsNullOrEmpty(result.Category))
                        {
                            // Takes only the first server match. A new group-category row is added
                            // only when no existing row's category has the same description.
                            await _itemBarcodeService.ExecuteForSupportedServiceAsync<CategoryService>(async (service) =>
                            {
                                var categories = await service.Search(new SearchFilterModel() { Search = result.Category, Take = 1 });

                                if (categories != null && categories.Count > 0)
                                {
                                    if (ParentViewModel.GroupCategories != null)
                                    {
                                        if (ParentViewModel.GroupCategories.Any(x => x.SelectedCategory.DescriptionEquals(categories[0].Description)) == false)
                                        {
                                            // The row is built without services, and its parent is
                                            // the current parent cast to ItemEditViewModel, which
                                            // is null for any other owner type.
                                            ParentViewModel.GroupCategories.Add(new ItemGroupCategoryViewModel(null, null, null, null, null)
                                            {
                                                ParentViewModel = ParentViewModel as ItemEditViewModel,
                                                Model = new global::OMS.Models.Shared.Item.ItemGroup.ItemGroupCategoryDto()
                                                {
                                                    Category = categories[0]
                                                }
                                            });
                                            
                                            await _messageDialog.ShowAsync(string.Format("Category {0} was created", result.Category));
                                        }
                                    }
                                    else 
                                    {
                                        // Reached when the parent's GroupCategories collection is
                                        // null.
                                        await _messageDialog.ShowAsync(string.Format("Category {0} cannot be fetched from server, please try again later", result.Category));
                                    }
                                }
                            });
                        }

                        // Both values stay null when the result has no image URL, so the
                        // assignments below then clear the parent's image and default image.
                        System.Drawing.Image image = null;
                        FileModel storageFile = null;
                        
                        if (!string.IsNullOrEmpty(result.Image))
                        {
                            // Downloads the image bytes through the remote HTTP client, then looks
                            // up any stored file whose source is that URL.
                            var imageData = await DependencyLocatorBase.DependencyContainer.Resolve<HttpClientFactory>().GetClient<OmsRemoteClient>().GetByteArrayAsync(result.Image);
                            
                            // The stream stays open for the image's lifetime, as FromStream
                            // requires.
                            var memoryStream = new System.IO.MemoryStream(imageData);

                            image = System.Drawing.Image.FromStream(memoryStream);
                            
                            storageFile = await _fileStorageService.FirstOrDefault(new StorageFileFilter()
                            {
                                Source = result.Image,
                                SourceType = FileStorageSourceType.Url
                            });
                        }

                        // The parent's Barcode is cleared after every non-null lookup result.
                        ParentViewModel.Barcode = null;

                        ParentViewModel.Image = image;
                        
                        ParentViewModel.DefaultImage = storageFile;
                    }
                }
                else
                {
                    await _messageDialog.ShowAsync(Exceptions.AccessDeniedException);
                }
        }
        
        /// <summary>
        /// SKU barcodes need at least four characters and fail when null, so "ABC" fails and "ABCD"
        /// passes; non-SKU rows always pass.
        /// </summary>
        private bool ValidateSkuBarcode()
        {
            if (IsSku)
            {
                return !(Barcode == null || Barcode.Length < 4);
            }

            return true;
        }
        
        #endregion
    }
}
