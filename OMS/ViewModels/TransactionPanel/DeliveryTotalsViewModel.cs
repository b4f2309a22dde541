/*
 * Holds the figures for a delivery's totals panel: quantity, SKU count, amount, weight, cases,
 * pallets, CBM and the outbound handling unit type. Each total is assigned from outside through
 * its setter, which raises its own change notification. The weight unit is the one value the view
 * model fetches itself, reading it from company settings once during initialization. The parent
 * panel is referenced weakly, and the Show and Hide flags only control which totals the view
 * displays.
 */
using OMS.Domain.Base;
using OMS.Domain.Models.Customer;
using OMS.Remote.Services;
using OMS.Resources;
using OMS.Shared.Common;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Enums.Customer;
using OMS.Shared.Common.Extensions;
using OMS.UnitOfMeasure.Models;
using OMS.Utils.Helpers.Messenger;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Navigation;
using OMS.Core.Providers;
using OMS.Domain.Extensions;
using OMS.ViewModels.Core.Validation;
using MireDex.Client.Utils;
using OMS.Shared.Common.Enums.FreightPacking;
using OMS.Models.Shared.Base;
using System.Threading.Tasks;

namespace OMS.ViewModels.TransactionPanel
{
    /// <summary>
    /// Delivery totals panel: quantity, SKU count, amount, weight, cases, pallets and CBM.
    /// </summary>
    public class DeliveryTotalsViewModel : BaseViewModel
    {
        private readonly CompanySettingsProvider _companySettingsProvider;
        /// <summary>
        /// Weak link to the owning panel; assigning null stores a wrapper around null, so the
        /// getter then returns null.
        /// </summary>
        private WeakReferenceEx<TransactionPanelViewModel>? _parentViewModel;
        private bool _isExpanded;
        private decimal? _totalQty;
        private int _totalSku;
        private decimal? _totalAmount;
        private decimal? _totalWeight;
        /// <summary>
        /// Stays null until InitializeInternal has run, so bindings must tolerate a missing unit
        /// before that.
        /// </summary>
        private UnitOfMeasureDto _weightUnitOfMeasure;
        private decimal? _totalCases;
        private decimal? _totalPallets;
        private decimal? _totalCBM;
        private OutboundHandlingUnitType? _outboundHandlingUnitType;

        /// <summary>
        /// Only stores the settings provider; nothing is read from it until InitializeInternal
        /// runs.
        /// </summary>
        public DeliveryTotalsViewModel(NavigationManager navigationManager, Messenger messenger, ViewParams viewParams, CompanySettingsProvider companySettingsProvider) : base(navigationManager, messenger, viewParams)
        {
            _companySettingsProvider = companySettingsProvider;
        }

        public TransactionPanelViewModel? ParentViewModel
        {
            get => _parentViewModel?.Target;
            set => _parentViewModel = new(value);
        }

        public bool IsExpanded
        {
            get => _isExpanded;
            set
            {
                _isExpanded = value;
                RaisePropertyChanged("IsExpanded");
            }
        }

        /// <summary>
        /// Like the other total setters, this one has no equality check, so assigning the same
        /// value still raises a notification.
        /// </summary>
        public decimal? TotalQty
        {
            get => _totalQty;
            set
            {
                _totalQty = value;
                RaisePropertyChanged("TotalQty");
            }
        }

        public int TotalSku
        {
            get => _totalSku;
            set
            {
                _totalSku = value;
                RaisePropertyChanged("TotalSku");
            }
        }

        public decimal? TotalAmount
        {
            get => _totalAmount;
            set
            {
                _totalAmount = value;
                RaisePropertyChanged("TotalAmount");
            }
        }

        /// <summary>
        /// The Show and Hide flags are plain auto-properties with no change notification, so they
        /// must be set before the view binds.
        /// </summary>
        public bool HideTotalAmount { get; set; }

        public decimal? TotalWeight
        {
            get => _totalWeight;
            set
            {
                _totalWeight = value;
                RaisePropertyChanged("TotalWeight");
            }
        }

        /// <summary>
        /// Has no setter and is never announced, so a view that binds before InitializeInternal
        /// finishes sees null here until it rereads the property.
        /// </summary>
        public UnitOfMeasureDto WeightUnitOfMeasure => _weightUnitOfMeasure;

        public decimal? TotalCases
        {
            get => _totalCases;
            set
            {
                _totalCases = value;
                RaisePropertyChanged("TotalCases");
            }
        }

        public bool ShowTotalCases { get; set; }

        public decimal? TotalPallets
        {
            get => _totalPallets;
            set
            {
                _totalPallets = value;
                RaisePropertyChanged("TotalPallets");
            }
        }

        /// <summary>
        /// The property has the same name as its enum type; inside this class the name still
        /// resolves to the type where one is expected.
        /// </summary>
        public OutboundHandlingUnitType? OutboundHandlingUnitType
        {
            get => _outboundHandlingUnitType;
            set
            {
                _outboundHandlingUnitType = value;
                RaisePropertyChanged("OutboundHandlingUnitType");
            }
        }

        public bool ShowTotalPallets { get; set; }
        
        public bool ShowTotalCBM { get; set; }
        
        public decimal? TotalCBM
        {
            get => _totalCBM;
            set
            {
                _totalCBM = value;
                RaisePropertyChanged("TotalCBM");
            }
        }

        /// <summary>
        /// The base initialization is awaited first, then company settings are fetched.
        /// </summary>
        protected override async Task<bool> InitializeInternal()
        {
            await base.InitializeInternal();

            var companySettings = await _companySettingsProvider.Get();

            // The weight unit comes from the company package-weight setting, not from the delivery
            // lines.
            _weightUnitOfMeasure = companySettings.PackageWeightUnitOfMeasure;

            // Returns true whenever the settings call completes; an exception from it propagates
            // instead.
            return true;
        }

    }
}
