/*
 * Drives a touch-screen kiosk that builds a point-of-sale cart. The user picks an item class or a
 * category, an item search fills a list of item tiles, and setting a tile's quantity moves the
 * item into a cart made of separate cart view models. The parent point-of-sale view model supplies
 * the order, customer, warehouses and tax rate. InitData rebuilds the cart from the order's lines,
 * loads categories and item classes, and picks the starting screen. Cart changes made here end in
 * UpdateTotalAmount, and AddItems hands the cart back to the parent, optionally for an immediate
 * charge.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.VisualStudio.Threading;
using MireDex.Client.Commands;
using MireDex.Client.Utils;
using OMS.Core.Providers;
using OMS.Domain.Models.Discount;
using OMS.Managers.Sound;
using OMS.Models.Shared.Customer;
using OMS.Models.Shared.Dictionaries.Category;
using OMS.Models.Shared.Dictionaries.ItemClass;
using OMS.Models.Shared.Filter;
using OMS.Models.Shared.Item.SellingItem;
using OMS.Remote.Services;
using OMS.Remote.Services.Dictionaries;
using OMS.Remote.Services.Item;
using OMS.Shared.Common.Discount.Interfaces;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Enums.Dictionaries;
using OMS.Shared.Common.Extensions;
using OMS.UnitOfMeasure.Models.Enums;
using OMS.Utils;
using OMS.Utils.Helpers.Messenger;
using OMS.View.Core.Controls.Dialog;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Base.Enums;
using OMS.ViewModels.Core.Locators;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Core.Validation;
using OMS.ViewModels.SaleOrder.Managers;
using OMS.ViewModels.SaleOrder.Managers.Models;
using OMS.Shared.Common;
using OMS.Shared.Common.Helpers;
using OMS.UserControls.Orders.SaleOrder.PointOfSale.Dialogs;
using OMS.Shared.Common.Discount.Data.Models;
using OMS.Resources;

namespace OMS.ViewModels.SaleOrder.PointOfSale.Kiosk
{
    public class PointOfSaleKioskViewModel : DetailedPanelViewModel
    {
        private readonly CategoryService _categoryService;
        private readonly ItemClassService _itemClassService;
        private readonly ItemService _itemService;
        private readonly FileStorageService _fileStorageService;
        private readonly IDiscountManager _discountManager;
        private readonly SoundManager _soundManager;
        /// <summary>
        /// Company settings are fetched again at each use (startup, each tile load and each scan)
        /// rather than kept in a field.
        /// </summary>
        private readonly CompanySettingsProvider _companySettingsProvider;

        #region Private Variables

        /// <summary>
        /// Held through WeakReferenceEx; ParentViewModel returns null while this has never been
        /// set.
        /// </summary>
        private WeakReferenceEx<PointOfSaleGeneralViewModel> _parentViewModel;

        private PointOfSaleKioskScreen _selectedKioskScreen;
        /// <summary>
        /// Written only in InitData; its change notification is raised from LoadCategories.
        /// </summary>
        private bool _canShowNavigation;
        private bool _isCartVisible;
        private decimal _subTotalAmount;
        private decimal? _discountAmount;
        private decimal _taxAmount;
        private decimal _totalAmount;
        private decimal? _discountRate;
        private bool _discountTaxable;

        private ObservableRangeCollection<ItemClassDto> _itemClasses;
        private ItemClassDto _selectedItemClass;
        /// <summary>
        /// True when the item class load returned null or an empty list; it decides whether home
        /// and reset lead to the categories screen or the item classes screen.
        /// </summary>
        private bool _isEmptyItemClassesList;

        private ObservableCollection<CategoryDto> _categoriesList;
        private CategoryDto _selectedCategory;

        /// <summary>
        /// Tiles for the current category or item class; a tile and its cart line share an
        /// InternalUniqueId, and lookups in both directions match on it.
        /// </summary>
        private ObservableCollection<PointOfSaleKioskItemViewModel> _categoryItemsList;
        private ObservableCollection<PointOfSaleKioskCartItemViewModel> _cartItemsList;

        private string _searchQuery;

        #endregion

        #region Commands
        
        public DelegateCommand BackCommand =>
            GetCommand(() => BackCommand, MoveBack);
        
        public DelegateCommand HomeCommand =>
            GetCommand(() => HomeCommand, MoveHome);
        
        /// <summary>
        /// Enabled whenever the cart has at least one line, even if some lines report errors.
        /// </summary>
        public SimpleAsyncDelegateCommand AddItemsCommand =>
            GetAsyncCommand(() => AddItemsCommand, AddItems, CanAddItems);
        
        /// <summary>
        /// Same hand-off as AddItemsCommand with isCharge set to true, but it also requires that no
        /// cart line has errors.
        /// </summary>
        public SimpleAsyncDelegateCommand AcceptAndChargeCommand =>
            GetAsyncCommand(() => AcceptAndChargeCommand, () => AddItems(true), CanAcceptAndCharge);
        
        public SimpleAsyncDelegateCommand OpenOrderDiscountDialogCommand =>
            GetAsyncCommand(() => OpenOrderDiscountDialogCommand, OpenOrderDiscountDialog);

        #endregion

        #region Public Properties
        
        public PointOfSaleGeneralViewModel ParentViewModel
        {
            // Null-conditional, so callers must expect null before the parent is assigned.
            get => _parentViewModel?.Target;
            set => _parentViewModel = new WeakReferenceEx<PointOfSaleGeneralViewModel>(value);
        }

        public PointOfSaleKioskScreen SelectedKioskScreen { get => _selectedKioskScreen; set => SetProperty(() => SelectedKioskScreen, ref _selectedKioskScreen, value); }

        public bool CanShowNavigation => _canShowNavigation;

        public bool IsCartVisible { get => _isCartVisible; set => SetProperty(() => IsCartVisible, ref _isCartVisible, value); }
        
        public ObservableRangeCollection<ItemClassDto> ItemClasses => _itemClasses;
        
        /// <summary>
        /// The tile reload starts only when SetProperty reports a change, and it runs without being
        /// awaited.
        /// </summary>
        public ItemClassDto SelectedItemClass { get => _selectedItemClass; set { if (SetProperty(() => SelectedItemClass, ref _selectedItemClass, value)) LoadCategoryItems().Forget(); } }
        
        public bool IsEmptyItemClassesList => _isEmptyItemClassesList;
        
        public ObservableCollection<CategoryDto> CategoriesList => _categoriesList;
        
        public CategoryDto SelectedCategory { get => _selectedCategory; set { if (SetProperty(() => SelectedCategory, ref _selectedCategory, value)) LoadCategoryItems().Forget(); } }

        public decimal SubTotalAmount { get => _subTotalAmount; set => SetProperty(() => SubTotalAmount, ref _subTotalAmount, value); }

        public decimal TaxAmount { get => _taxAmount; set => SetProperty(() => TaxAmount, ref _taxAmount, value); }

        public decimal TotalAmount { get => _totalAmount; set => SetProperty(() => TotalAmount, ref _totalAmount, value); }

        public decimal? DiscountRate { get => _discountRate; set => SetProperty(() => DiscountRate, ref _discountRate, value); }

        public decimal? DiscountAmount { get => _discountAmount; set => SetProperty(() => DiscountAmount, ref _discountAmount, value); }

        public bool DiscountTaxable { get => _discountTaxable; set => SetProperty(() => DiscountTaxable, ref _discountTaxable, value); }

        /// <summary>
        /// The rate is shown with grouping and at most two decimals: 10 gives "Discount (-10%)" and
        /// 12.5 gives "Discount (-12.5%)". Nothing raises a change for this property when
        /// DiscountRate is set, so callers raise it themselves.
        /// </summary>
        public string DiscountInfo => DiscountRate == null ? "Discount" : $"Discount (-{DiscountRate:#,0.##}%)";

        public ObservableCollection<PointOfSaleKioskItemViewModel> CategoryItemsList { get => _categoryItemsList; set => SetProperty(() => CategoryItemsList, ref _categoryItemsList, value); }
        
        public ObservableCollection<PointOfSaleKioskCartItemViewModel> CartItemsList { get => _cartItemsList; set => SetProperty(() => CartItemsList, ref _cartItemsList, value); }

        public string SearchQuery { get => _searchQuery; set => SetProperty(() => SearchQuery, ref _searchQuery, value); }

        /// <summary>
        /// Looks up the text scanned or typed in the search box when Enter is pressed, and clears the box.
        /// </summary>
        public AsyncDelegateCommand<string> SearchItemCommand => GetAsyncCommand(() => SearchItemCommand, SearchItem);

        /// <summary>
        /// Filled in InitializeInternal from the company setting for the virtual keyboard.
        /// </summary>
        public bool CanOpenVirtualKeyboard { get; set; }

        /// <summary>
        /// Description set by the opener of the kiosk. When it is shown as default, the kiosk
        /// starts on the category whose name is its Description.
        /// </summary>
        public OMS.Models.Shared.OrderDescriptionDto DefaultDescription { get; set; }
        #endregion

        public PointOfSaleKioskViewModel(IValidationManager validationManager, ViewParams viewParams,
            NavigationManager navigationManager, Messenger messenger, 
            CategoryService categoryService, ItemClassService itemClassService, ItemService itemService, 
            FileStorageService fileStorageService, IDiscountManager discountManager, 
            SoundManager soundManager, CompanySettingsProvider companySettingsProvider) 
            : base(validationManager, viewParams, navigationManager, messenger)
        {
            _categoryService = categoryService;
            _itemClassService = itemClassService;
            _itemService = itemService;
            _fileStorageService = fileStorageService;
            _discountManager = discountManager;
            _soundManager = soundManager;
            _companySettingsProvider = companySettingsProvider;
        }

        #region Action Methods
        
        /// <summary>
        /// Returns the kiosk to its starting screen with an empty cart and no discount, keeping the
        /// loaded categories and item classes.
        /// </summary>
        public void Reset()
        {
            // Clearing the selections triggers LoadCategoryItems through the setters, which
            // empties the tile list when both selections are null.
            SelectedItemClass = null;
            SelectedCategory = null;

            CategoryItemsList = new ObservableCollection<PointOfSaleKioskItemViewModel>();
            
            IsCartVisible = false;
            CartItemsList = new ObservableCollection<PointOfSaleKioskCartItemViewModel>();
            DiscountAmount = 0;
            DiscountRate = null;
            RaisePropertyChanged(() => DiscountInfo);
            // Written to the field directly, so no change notification is raised for
            // DiscountTaxable here.
            _discountTaxable = false;
            SubTotalAmount = 0;
            TaxAmount = 0;
            TotalAmount = 0;

            // Uses the same starting-screen choice as InitData's fallback and ignores
            // DefaultDescription.
            SelectedKioskScreen = IsEmptyItemClassesList ? PointOfSaleKioskScreen.Categories : PointOfSaleKioskScreen.ItemClasses;
        }

        /// <summary>
        /// Recomputes subtotal, tax, discount and total from the current cart. Example with tax
        /// rate 8: a taxable line of 20 and a non-taxable line of 5 give subtotal 25 and tax 20 /
        /// 100 * 8 = 1.6 before rounding. If the discount manager returns 2.50, the total is 25 -
        /// 2.50 + 1.60 = 24.10.
        /// </summary>
        public void UpdateTotalAmount()
        {
            decimal totalAmount = 0;
            decimal taxAmount = 0;

            foreach (var item in CartItemsList)
            {
                totalAmount += item.Amount;
                // A line with no tax code, or with a NonTaxable code, adds nothing to tax. Tax is
                // taken on the undiscounted amount, and DiscountTaxable is not consulted.
                if (item.SelectedTaxCode is not null && item.SelectedTaxCode.Type != TaxCodeType.NonTaxable)
                {
                    taxAmount += (item.Amount / 100) * ParentViewModel.PointOfSale.TaxRate;
                }
            }

            SubTotalAmount = totalAmount;
            // Only the tax total is rounded, by RoundHelper.RoundTotal; the subtotal keeps the
            // plain sum of line amounts.
            TaxAmount = RoundHelper.RoundTotal(taxAmount);

            // Must follow the subtotal update, since a rate-based discount is taken from
            // SubTotalAmount. With no rate, a fixed DiscountAmount stays as it was.
            RecalculateDiscount();
            var total = SubTotalAmount;
            // A null discount subtracts nothing.
            if (DiscountAmount != null)
            {
                total -= DiscountAmount.Value;
            }
            total += TaxAmount;
            TotalAmount = total;
        }

        /// <summary>
        /// Called with a tile; it either creates the matching cart line or updates the one that
        /// shares the tile's InternalUniqueId.
        /// </summary>
        public async Task AddItemToCart(PointOfSaleKioskItemViewModel item)
        {
            var existItem = CartItemsList.FirstOrDefault(x => x.InternalUniqueId == item.InternalUniqueId);
            if (existItem is null)
            {
                var vm = DependencyLocatorBase.DependencyContainer.Resolve<PointOfSaleKioskCartItemViewModel>();
                // The cart line gets the result of DeepClone rather than the tile's own model
                // reference.
                vm.Model = item.Model.DeepClone();
                vm.Id = item.Id;
                vm.ParentViewModel = this;
                vm.SelectedTaxCode = item.SelectedTaxCode;
                vm.Qty = item.Qty;
                
                // If the new line's Initialize ends cancelled, the tile goes back to zero and
                // unselected, and the cart and totals are left unchanged.
                await vm.Initialize();
                
                if (vm.IsCanceled)
                {
                    var selectedItem = CategoryItemsList.FirstOrDefault(x => x.InternalUniqueId == item.InternalUniqueId);
                    if (selectedItem is not null)
                    {
                        selectedItem.Qty = 0;
                        selectedItem.Selected = false;
                    }
                    
                    return;
                }
                
                CartItemsList.Add(vm);
            }
            else
            {
                existItem.Qty = item.Qty;
            }
            
            CheckCartVisibility();
            UpdateTotalAmount();
        }

        /// <summary>
        /// Called with a cart line's id. When the matching tile is shown, only the tile's quantity
        /// and selection change. The tile counts as selected only for a quantity above zero, so
        /// null or 0 clears it.
        /// </summary>
        public void ChangeCartItemQty(Guid? kioskId, decimal? qty)
        {
            var selectedItem = CategoryItemsList?.FirstOrDefault(x => x.InternalUniqueId == kioskId);
            if (selectedItem is not null)
            {
                selectedItem.Qty = qty;
                selectedItem.Selected = qty > 0;
            }

            // The cart line is removed here only when no tile is shown for it and the new quantity
            // is exactly 0.
            if (selectedItem == null && qty == 0)
            {
                var cartItem = CartItemsList?.FirstOrDefault(x => x.InternalUniqueId == kioskId);
                CartItemsList?.Remove(cartItem);
                CheckCartVisibility();
            }
            
            UpdateTotalAmount();
        }

        /// <summary>
        /// Clears both the cart line and its shown tile, if present, then refreshes totals before
        /// cart visibility.
        /// </summary>
        public void RemoveItemFromCart(Guid? kioskId)
        {
            var cartItem = CartItemsList.FirstOrDefault(x => x.InternalUniqueId == kioskId);
            var selectedItem = CategoryItemsList?.FirstOrDefault(x => x.InternalUniqueId == kioskId);
            
            if (cartItem is not null)
            {
                CartItemsList.Remove(cartItem);
            }

            if (selectedItem is not null)
            {
                selectedItem.Qty = 0;
                selectedItem.Selected = false;
            }

            UpdateTotalAmount();
            CheckCartVisibility();
        }
        #endregion
        
        #region Protected and Private Methods
        
        /// <summary>
        /// Rebuilds the kiosk from the parent's sale order and loads the lists, then chooses the
        /// first screen. A parent with an order should be set before this runs.
        /// </summary>
        protected override async Task InitData(object param)
        {
            // Replaces any existing cart, so the order's lines are the only starting content.
            CartItemsList = new ObservableCollection<PointOfSaleKioskCartItemViewModel>();
            if (ParentViewModel?.PointOfSale?.Model?.OrderItems != null)
            {
                foreach (var item in ParentViewModel.PointOfSale.Model.OrderItems)
                {
                    // Each order line becomes a cart line given only the item id and quantity
                    // before Initialize. It gets a fresh InternalUniqueId, matched later to tiles
                    // by item Id in InitKioskItemViewModel.
                    var cart = DependencyLocatorBase.DependencyContainer.Resolve<PointOfSaleKioskCartItemViewModel>();

                    cart.ParentViewModel = this;
                    cart.Id = item.Item.Id;
                    cart.Qty = item.Qty;
                    cart.Selected = false;
                    await cart.Initialize();
                    
                    CartItemsList.Add(cart);
                }
            }

            // The order's discount is read here with no null check on ParentViewModel or its
            // order, unlike the lines above, so a parent with a sale order must be set before
            // this runs.
            _discountRate = ParentViewModel.PointOfSale.Model.DiscountRate;
            _discountAmount = ParentViewModel.PointOfSale.Model.DiscountAmount;
            // These discount fields are written directly, without notifications, and the order's
            // taxable flag is not read.
            _discountTaxable = false;

            // Uses the order's discount rate, which RecalculateDiscount reapplies to the rebuilt
            // subtotal.
            UpdateTotalAmount();

            // Categories must be loaded before the checks below, which read CategoriesList.
            await LoadCategories();
            
            CheckCartVisibility();

            // The service reads the server every time, so newly added item classes appear.
            var itemClassesResult = await _itemClassService.GetAll();

            if (itemClassesResult != null)
            {
                _itemClasses = new ObservableRangeCollection<ItemClassDto>(itemClassesResult);
                RaisePropertyChanged(() => ItemClasses);
            }

            // The flag is set only after the item class load, so screen choices made before this
            // point see its earlier value.
            _isEmptyItemClassesList = _itemClasses is null || _itemClasses.Count == 0;

            // With neither categories nor item classes, the kiosk shows the cart if the order had
            // lines, otherwise the empty-list notice, and hides navigation.
            if (CategoriesList.Count == 0 && _isEmptyItemClassesList)
            {
                SelectedKioskScreen = CartItemsList.Count > 0 ? PointOfSaleKioskScreen.Cart : PointOfSaleKioskScreen.EmptyListNotification;
                _canShowNavigation = false;
            }
            else
            {
                // Navigation shows for more than one category or for none. With exactly one
                // category, it is hidden.
                _canShowNavigation = _categoriesList.Count > 1 || _categoriesList.Count == 0;
                if (DefaultDescription?.ShowAsDefault == true)
                {
                    // The default category is chosen by exact name match against the description
                    // text.
                    SelectedCategory = CategoriesList.First(x => x.Name == DefaultDescription.Description);
                    SelectedKioskScreen = PointOfSaleKioskScreen.Categories;
                }
                else
                {
                    SelectedKioskScreen = _isEmptyItemClassesList ? PointOfSaleKioskScreen.Categories : PointOfSaleKioskScreen.ItemClasses;
                }
            }
        }
        
        /// <summary>
        /// Creates an empty cart and reads the virtual keyboard setting before the base
        /// initialization.
        /// </summary>
        protected override async Task<bool> InitializeInternal()
        {
            CartItemsList = new ObservableCollection<PointOfSaleKioskCartItemViewModel>();
            
            var setting = await _companySettingsProvider.Get();
            CanOpenVirtualKeyboard = setting.SupportWindowsVirtualKeyboardOnPosKiosk;
            
            return await base.InitializeInternal();
        }

        /// <summary>
        /// Leaves all state in place; Reset is the method that clears the kiosk.
        /// </summary>
        protected override void ClearDataInternal()
        {
                        
        }
        
        /// <summary>
        /// A null result keeps the previous category list, but change notifications are raised
        /// either way.
        /// </summary>
        private async Task LoadCategories()
        {
            var categoriesResult =
                await _categoryService.GetAll();

            if (categoriesResult != null)
            {
                _categoriesList = new ObservableCollection<CategoryDto>(categoriesResult);
            }

            RaisePropertyChanged(() => CategoriesList);
            RaisePropertyChanged(() => CanShowNavigation);
        }

        /// <summary>
        /// Replaces the tile list with items for the selected category and/or item class, priced
        /// for the current customer and warehouse.
        /// </summary>
        private async Task LoadCategoryItems()
        {
            // The old tiles are dropped first, so the list is empty while the search runs.
            CategoryItemsList = new ObservableCollection<PointOfSaleKioskItemViewModel>();

            var customer = ParentViewModel?.PointOfSale?.CurrentCustomer;
            var warehouse = ParentViewModel?.PointOfSale?.Warehouse;
            var settings = await _companySettingsProvider.Get();

            // Without a selected category or item class there is no filter to search by, so the
            // list stays empty.
            if (SelectedCategory?.Id == null && SelectedItemClass?.Id == null)
            {
                return;
            }

            // Each selection becomes a one-element id list, or null when unset, so both filters
            // can apply at once. Groups and assembly items are included, and rates and price
            // levels are computed.
            var itemsResult =
                await _itemService.Search(new SellingItemFilter()
                {
                    CategoryIds = SelectedCategory?.Id is long categoryId ? new List<long> { categoryId } : null,
                    ItemClassIds = SelectedItemClass?.Id is long itemClassId ? new List<long> { itemClassId } : null,
                    IncludeGroups = true,
                    IncludeAssemblyItems = true,
                    SearchOnlyByBarcode = false,
                    UomType = UnitOfMeasureBusinessObjectType.Item,
                    LoadAdditionalInfo = true,
                    CalculateRate = true,
                    CalculatePriceLevelsWithDiscount = true,
                    CustomerId = customer?.Id,
                    WarehouseId = warehouse?.Id,
                    AllocationWarehouseId = ParentViewModel?.PointOfSale?.AllocationWarehouse?.Id,
                    ExcludeStorageLocations = settings.DontAutomaticallyAllocateFromStorageLocation,
                });

            if (itemsResult != null)
            {
                foreach (var item in itemsResult)
                {
                    // Tiles are built and awaited one at a time, so they appear in the order the
                    // search returned them.
                    CategoryItemsList.Add(await InitKioskItemViewModel(item));
                }
            }
        }

        /// <summary>
        /// Builds a tile for a found item and ties it to any cart line for the same item so both
        /// share an identity and quantity.
        /// </summary>
        private async Task<PointOfSaleKioskItemViewModel> InitKioskItemViewModel(SellingItemModel item)
        {
            var customer = ParentViewModel?.PointOfSale?.CurrentCustomer;
            // Matches the cart by item Id, not InternalUniqueId, and takes the last line if
            // several share the item.
            var existCartItem = CartItemsList?.LastOrDefault(x => x.Id == item.Id);
            var vm = DependencyLocatorBase.DependencyContainer.Resolve<PointOfSaleKioskItemViewModel>();

            vm.Model = item;
            vm.Id = item.Id;
            vm.Rate = item.Rate;
            vm.ParentViewModel = this;
            vm.Selected = existCartItem is not null;
            // Adopting the cart line's InternalUniqueId lets later tile changes find that line;
            // otherwise the tile keeps its own id.
            vm.InternalUniqueId = existCartItem?.InternalUniqueId ?? vm.InternalUniqueId;
            vm.Qty = existCartItem?.Qty ?? 0;

            // The customer's tax code replaces the item's unless the customer has none or it is
            // Taxable. For a customer with a NonTaxable code, every tile gets that code, and
            // UpdateTotalAmount then adds no tax for those lines.
            if (customer?.AdditionalInfo?.TaxCode == null || customer.AdditionalInfo?.TaxCode?.Type == TaxCodeType.Taxable)
            {
                vm.SelectedTaxCode = item.AdditionalInfo?.TaxCode;
            }
            else
            {
                vm.SelectedTaxCode = customer?.AdditionalInfo?.TaxCode;
            }

            await vm.Initialize();
            
            return vm;
        }

        /// <summary>
        /// From a category it goes back to the categories screen; otherwise it drops the item class
        /// and shows the item classes screen.
        /// </summary>
        private void MoveBack()
        {
            if (SelectedCategory is not null)
            {
                SelectedCategory = null;
                SelectedKioskScreen = PointOfSaleKioskScreen.Categories;
            }
            else
            {
                SelectedItemClass = null;
                SelectedKioskScreen = PointOfSaleKioskScreen.ItemClasses;
            }
            
            CheckCartVisibility();
        }

        /// <summary>
        /// The item class is cleared only when item classes exist, and that is also when the item
        /// classes screen is shown.
        /// </summary>
        private void MoveHome()
        {
            SelectedCategory = null;
            if (IsEmptyItemClassesList)
            {
                SelectedKioskScreen = PointOfSaleKioskScreen.Categories;
            }
            else
            {
                SelectedItemClass = null;
                SelectedKioskScreen = PointOfSaleKioskScreen.ItemClasses;
            }
            
            CheckCartVisibility();
        }

        private bool CanAddItems()
        {
            // Null-safe check; an empty or null cart disables adding.
            return CartItemsList != null && CartItemsList.Count > 0;
        }
        
        private bool CanAcceptAndCharge()
        {
            if (CartItemsList != null && CartItemsList.Count > 0)
            {
                // All() over a non-empty cart, so one line with errors disables charging.
                return CartItemsList.All(x => !x.HasErrors);
            }
            
            return false;
        }

        /// <summary>
        /// Wraps the overload so the command can call it with no argument.
        /// </summary>
        private async Task AddItems()
        {
            await AddItems(false);
        }

        private async Task AddItems(bool isCharge)
        {
            // Lines whose model has no Id are left out of the hand-off.
            var cartItems = CartItemsList.Where(x => x.Model.Id != null).ToList();
            
            // Doesn't allow add items that were not found on search.
            if (cartItems.Count == 0)
            {
                return;
            }
            
            foreach (var item in cartItems)
            {
                if (item.Model.AdditionalInfo != null)
                {
                    // Each sent item's model is marked as having no variations before the parent
                    // receives it.
                    item.Model.AdditionalInfo.HasVariations = false;
                }
            }

            if (ParentViewModel != null)
            {
                // The order discount goes with the items. Without a parent, nothing is sent.
                await ParentViewModel.AddItemsFromKiosk(cartItems, isCharge, DiscountRate, DiscountAmount);
            }
        }
        
        /// <summary>
        /// The cart shows when it has lines or when the cart screen is selected, even if that
        /// screen has no lines.
        /// </summary>
        private void CheckCartVisibility()
        {
            IsCartVisible = CartItemsList.Count > 0 || SelectedKioskScreen == PointOfSaleKioskScreen.Cart;
        }

        /// <summary>
        /// Only a rate-based discount is recomputed. A fixed amount with a null rate is kept as the
        /// dialog or the order left it.
        /// </summary>
        private void RecalculateDiscount()
        {
            if (DiscountRate != null)
            {
                var result = _discountManager.ApplyDiscount(new ApplyDiscountModel { Rate = DiscountRate.Value, OriginalAmount = SubTotalAmount });

                DiscountAmount = result.DiscountAmount;
            }
        }

        private async Task OpenOrderDiscountDialog()
        {
            // The dialog's starting values are stored in ViewParams under this key before the
            // dialog opens. Delete is offered only when a rate is set.
            ViewParams["DiscountPriceInitParam"] = new DiscountPriceInitParam
            {
                IsView = false,
                Amount = SubTotalAmount,
                CanDelete = DiscountRate != null,
                DiscountAmount = DiscountAmount,
                DiscountRate = DiscountRate,
                DiscountTaxable = DiscountTaxable,
                BusinessObjectType = BusinessObjectType.SaleOrder,
            };

            var dialog = new DialogControl<object>(typeof(PosItemDiscountDialog));

            var result = await dialog.ShowDialog<object>(null, Resources.Dictionary.t_Discount);

            // Any result other than DiscountPriceResult, for example a closed dialog, leaves the
            // discount unchanged.
            if (result is not DiscountPriceResult dialogResult)
            {
                return;
            }

            // Deleting, or entering a zero rate, clears the rate, the amount and the taxable flag
            // together.
            if (dialogResult.Delete == true || dialogResult.DiscountRate == 0.0m)
            {
                DiscountAmount = null;
                DiscountRate = null;
                DiscountTaxable = false;
            }
            else
            {
                DiscountAmount = dialogResult.DiscountAmount;
                DiscountRate = dialogResult.DiscountRate;
                DiscountTaxable = dialogResult.DiscountTaxable;
            }

            // Totals are recomputed before DiscountInfo is raised, so a set rate is reapplied to
            // the subtotal through RecalculateDiscount.
            UpdateTotalAmount();

            RaisePropertyChanged(() => DiscountInfo);
        }

        private async Task SearchItem(string value)
        {
            // Blank input is ignored and leaves the search box as it was.
            if (string.IsNullOrWhiteSpace(value))
            {
                return;
            }

            await SearchItemInternal(new PosItemScanModel
            {
                ScanValue = value
            });
            // The box is cleared after each search, whether or not an item was found.
            SearchQuery = null;
        }

        /// <summary>
        /// Looks up the scanned value by barcode only, fetching at most 10 matches. Exactly one
        /// match counts as a hit with a success beep and true; no match or several matches give the
        /// error beep and false.
        /// </summary>
        private async Task<bool> SearchItemInternal(PosItemScanModel search)
        {
            if (search is not null)
            {
                var customer = ParentViewModel?.PointOfSale?.CurrentCustomer;
                var warehouse = ParentViewModel?.PointOfSale?.Warehouse;
                var settings = await _companySettingsProvider.Get();

                var filter = new SellingItemFilter()
                {
                    Name = search.ScanValue,
                    SearchOnlyByBarcode = true,
                    IncludeGroups = true,
                    IncludeAssemblyItems = true,
                    UomType = UnitOfMeasureBusinessObjectType.Item,
                    LoadAdditionalInfo = true,
                    CalculateRate = true,
                    CalculatePriceLevelsWithDiscount = true,
                    CustomerId = customer?.Id,
                    WarehouseId = warehouse?.Id,
                    AllocationWarehouseId = ParentViewModel?.PointOfSale?.AllocationWarehouse?.Id,
                    ExcludeStorageLocations = settings.DontAutomaticallyAllocateFromStorageLocation,
                    Skip = 0,
                    Take = 10,
                };

                // At most 10 results come back, and any count other than 1 gives the error beep.
                var items = (await _itemService.Search(filter)).ToList();
                
                if(items.Count == 1)
                {
                    // An item already shown as a tile gets its quantity raised by one on the tile,
                    // whose setter puts it in the cart.
                    var existing = CategoryItemsList?.LastOrDefault(x => x.Id == items.First().Id);
                    if (existing is not null)
                    {
                        existing.Qty = existing.Qty + 1;
                    }
                    else
                    {
                        // The started tile's Qty setter puts it in the cart.
                        var add = await InitKioskItemViewModel(items.First());
                        // The new tile starts at its cart quantity or 0, so an item already in the
                        // cart at quantity 2 goes to 3, and a new item goes to 1. The tile is not
                        // added to CategoryItemsList.
                        add.Qty = add.Qty + 1;
                    }
                    
                    // The success beep plays for both the shown-tile and the new-tile case.
                    _soundManager.PlayPosBeepSound();
                    
                    return true;
                }
                
                _soundManager.PlayPosErrorBeepSound();

                return false;
            }

            // A null search model returns false without any sound.
            return false;
        }
        #endregion
    }
}
