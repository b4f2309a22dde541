/*
 * Backs the carrier group edit form: it loads a CarrierGroupDto by a Guid passed as the Id view
 * param, wraps each member carrier in a CarrierGroupMemberRowViewModel row, and tracks which
 * member is the primary carrier. Users add blank rows, pick carriers for them through the paged
 * carrier search, and remove rows, which also clears the primary choice when it was the removed
 * carrier. Save folds the rows and primary carrier back into the model, stores it through
 * CarrierGroupService and posts AddedCarrierGroup. The group name is checked for server uniqueness
 * on load and on each edit.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using MireDex.Client.Commands;
using MireDex.Client.Utils;
using OMS.Attributes;
using OMS.Domain.Models.Filter;
using OMS.Models.Shared.Dictionaries.Carrier;
using OMS.Models.Shared.Filter;
using OMS.Remote.Services.Dictionaries;
using OMS.Shared.Common.Enums;
using OMS.Utils;
using OMS.Utils.Helpers.Messenger;
using OMS.Validation;
using OMS.View.Core.UserControls.Base;
using OMS.ViewModels.Core.Attributes;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Helpers;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Core.Validation;

namespace OMS.ViewModels.Dictionary.CarrierGroup
{
    public class CarrierGroupEditViewModel : EditViewModel<CarrierGroupDto>
    {
        private readonly CarrierGroupService _carrierGroupService;
        private readonly CarrierService _carrierService;
        private readonly MessageDialog _messageDialog;

        private bool _isNameUnique;
        private ObservableRangeCollection<CarrierDto> _availableCarriers;
        private ObservableRangeCollection<CarrierGroupMemberRowViewModel> _memberRows;
        private CarrierDto _primaryCarrier;
        /// <summary>
        /// The group key is a Guid read from the Id view param; NameUnique and the carrier search
        /// compare against it, and it is null for a new group.
        /// </summary>
        private Guid? _groupId;

        public CarrierGroupEditViewModel(IValidationManager validationManager, ViewParams viewParams,
            NavigationManager navigationManager, Messenger messenger, CarrierGroupService carrierGroupService,
            CarrierService carrierService, MessageDialog messageDialog)
            : base(validationManager, viewParams, navigationManager, messenger)
        {
            _carrierGroupService = carrierGroupService;
            _carrierService = carrierService;
            _messageDialog = messageDialog;
        }

        public DelegateCommand AddMemberCommand
        {
            get => GetCommand(() => AddMemberCommand, AddMember);
        }

        public DelegateCommand RemoveMemberCommand
        {
            get => GetCommand<DelegateCommand, CarrierGroupMemberRowViewModel>(() => RemoveMemberCommand, RemoveMember);
        }

        public AsyncDelegateCommand<SearchFilterModel> SearchCarriersByNameCommand
        {
            get => GetAsyncCommand(() => SearchCarriersByNameCommand, SearchCarriersByName);
        }

        public bool IsNameUnique { get => _isNameUnique; set { _isNameUnique = value; RaisePropertyChanged(); } }

        /// <summary>
        /// Same rule order as the carrier name: required, server uniqueness, then length, here up
        /// to 255 characters.
        /// </summary>
        [RequiredRule(Order = 0)]
        [ServerUniqueRule(Order = 1, ErrorMessage = "Name is not unique.", IsUniqueProperty = nameof(IsNameUnique))]
        [StringLengthRule(255, Order = 2)]
        public string Name
        {
            get => Model.Name;
            set
            {
                SetProperty(() => Name, () => Model.Name, Model, value);
                ValidateNameUnique();
            }
        }

        public int Index => Model.Index;
        public bool IsPrimaryGroup => Model.IsPrimaryGroup;
        public bool IsInactive => Model.IsInactive;
        public bool AutoTagEnabled => Model.AutoTagEnabled;
        public string DocumentTagName => Model.DocumentTagName;

        /// <summary>Drives the read-only tag-name label's visibility in the view.</summary>
        public bool HasLinkedTag => Model.AutoTagEnabled && !string.IsNullOrEmpty(Model.DocumentTagName);

        /// <summary>Translates the group's alternate sales rep mode to/from the boolean checkbox.</summary>
        public bool RemoveAlternateSalesRep
        {
            // True only when the mode is Remove; any other stored mode shows as unticked, and
            // unticking writes Keep.
            get => Model.AlternateSalesRepMode == CarrierGroupAlternateSalesRepMode.Remove;
            set
            {
                var newMode = value
                    ? CarrierGroupAlternateSalesRepMode.Remove
                    : CarrierGroupAlternateSalesRepMode.Keep;
                // PropertyChanged is raised only on a real change, so setting the same value again
                // does nothing.
                if (Model.AlternateSalesRepMode != newMode)
                {
                    Model.AlternateSalesRepMode = newMode;
                    RaisePropertyChanged();
                }
            }
        }

        public bool IncludeItemsWithoutSplitCarrier => Model.IncludeItemsWithoutSplitCarrier;

        public ObservableRangeCollection<CarrierGroupMemberRowViewModel> MemberRows { get => _memberRows; set { _memberRows = value; RaisePropertyChanged(); } }

        public ObservableRangeCollection<CarrierDto> AvailableCarriers { get => _availableCarriers; set { _availableCarriers = value; RaisePropertyChanged(); } }

        public CarrierDto PrimaryCarrier { get => _primaryCarrier; set { _primaryCarrier = value; RaisePropertyChanged(); } }

        protected override void InitViewParamsInternal()
        {
            _groupId = ViewParams.Get<Guid?>(nameof(Id));
        }

        protected override async Task<bool> InitializeInternal()
        {
            if (_groupId.HasValue)
                Model = await _carrierGroupService.Get(_groupId.Value);

            var result = await base.InitializeInternal();

            // The backing field is set directly; Initialize raises every property once the start
            // is done. One row per member carrier of the group.
            _memberRows = new ObservableRangeCollection<CarrierGroupMemberRowViewModel>(Model.Carriers.Select(carrier => new CarrierGroupMemberRowViewModel { Carrier = carrier }));

            // existing primary carrier, mirrors the stored PrimaryCarrierId
            _primaryCarrier = _memberRows.FirstOrDefault(x => x.Carrier?.Id == Model.PrimaryCarrierId)?.Carrier;
            // If no member row holds a carrier whose Id equals PrimaryCarrierId, PrimaryCarrier
            // stays null. The name check comes after loading so it uses the stored name and
            // _groupId.
            ValidateNameUnique();

            return result;
        }

        protected override async Task<bool> Save(BaseChildControl window)
        {
            // The members and the primary carrier go back into the model the server stores.
            Model.Carriers = MemberRows.Where(row => row.Carrier != null).Select(row => row.Carrier).ToList();
            // Rows still blank from AddMember were dropped above, and Id!.Value relies on each
            // picked carrier having an Id; e.g. three rows with one empty give two Carriers and
            // two CarrierIds.
            Model.CarrierIds = Model.Carriers.Select(carrier => carrier.Id!.Value).ToList();
            // With no primary chosen, both the primary id and name are written as null.
            Model.PrimaryCarrierId = PrimaryCarrier?.Id;
            Model.PrimaryCarrierName = PrimaryCarrier?.Name;

            CarrierGroupSaveResult result = await _carrierGroupService.Save(Model);
             
            // Only the saved group from the result is kept, and it replaces Model.
            Model = result.CarrierGroup;
            // The carrier group list reloads when it receives this message.
            Messenger.Send(EventMessageTypes.AddedCarrierGroup, Model);

            return true;
        }
        
        private void AddMember()
        {
            // Builds the list on first use, then appends an empty row for the user to fill from
            // the carrier picker.
            MemberRows ??= new ObservableRangeCollection<CarrierGroupMemberRowViewModel>();
            MemberRows.Add(new CarrierGroupMemberRowViewModel());
        }
        
        private void RemoveMember(CarrierGroupMemberRowViewModel row)
        {
            // A null row, e.g. the command fired without a parameter, is ignored.
            if (row is null)
            {
                return;
            }

            MemberRows.Remove(row);

            // The primary carrier has to be a member, so removing its row clears it; matching is
            // by carrier Id, e.g. removing the row holding carrier 7 clears a primary whose Id is
            // 7.
            if (PrimaryCarrier != null && row.Carrier?.Id == PrimaryCarrier.Id)
            {
                PrimaryCarrier = null;
            }
        }

        private async void ValidateNameUnique()
        {
            // Empty names count as unique so only RequiredRule reports them; otherwise the server
            // is asked with _groupId, which is null for a new group.
            if (string.IsNullOrEmpty(Name))
            {
                IsNameUnique = true;
            }
            else
            {
                IsNameUnique = await _carrierGroupService.NameUnique(_groupId, Name);
            }

            // Rerun validation so the uniqueness rule sees the new flag, then let commands requery
            // whether they can run.
            Validate(() => Name);
            RaiseCanExecuteChanged();
        }

        /// <summary>Search Carrier library entries by name (used by element combo boxes).</summary>
        private async Task<bool> SearchCarriersByName(SearchFilterModel filter)
        {
            // ActiveState.All includes inactive carriers in the results.
            var carriers = await _carrierService.Search(new CarrierFilter
            {
                Name = filter.Search,
                Skip = filter.Skip,
                Take = filter.Take,
                ActiveState = ActiveState.All
            });

            // Flag any carrier that is already an element of a DIFFERENT group.
            // A carrier already in THIS group (or in none) stays available.
            foreach (var carrier in carriers)
            {
                // E.g. while editing group G, a carrier in G or in no group is not flagged and one
                // in group H is; for a new group, where _groupId is null, every carrier that has
                // any group is flagged.
                carrier.IsAssignedToAnotherGroup = carrier.CarrierGroupId != null && carrier.CarrierGroupId != _groupId;
            }

            // Paging works as in the carrier screen's searches: Skip 0 replaces AvailableCarriers,
            // later pages append, and the return value tells whether this page had any carriers.
            if (filter.Skip == 0)
            {
                AvailableCarriers = new ObservableRangeCollection<CarrierDto>(carriers);
            }
            else
            {
                AvailableCarriers.AddRange(carriers);
            }

            return carriers.Any();
        }
    }
}
