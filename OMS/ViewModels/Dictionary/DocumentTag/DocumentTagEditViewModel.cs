/*
 * Backs the add and edit window for a document tag. It loads the stored tag or seeds defaults for
 * a new one, shows its fields, next-tag chips, followers, task assignee and carry-forward settings
 * to bindings, and writes them all back into one DocumentTagDto. Most properties read or write
 * Model directly, so that DTO is the shared state, while collection properties are replaced whole
 * and raise their own notifications. InitViewParamsInternal must run before InitializeInternal,
 * which reads the Id and BusinessObjectType set there. Save builds the DTO with BuildSaveModel,
 * asks about existing usages, applies carry-forward conflict resolutions, saves, and closes the
 * window with the returned tag.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using System.Windows;
using MireDex.Client.Commands;
using MireDex.Client.Utils;
using OMS.Attributes;
using OMS.Domain.Models;
using OMS.Domain.Models.Dictionary;
using OMS.Domain.Models.Filter;
using OMS.Domain.Models.User;
using OMS.Helpers;
using OMS.Models.Shared;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.Base.Filter;
using OMS.Models.Shared.Dictionaries.DocumentTag;
using OMS.Models.Shared.Filter;
using OMS.Models.Shared.Filter.Dictionary;
using OMS.Navigation;
using OMS.Remote.Services.Dictionaries;
using OMS.Remote.Services.User;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Helpers;
using OMS.Utils;
using OMS.Utils.Extensions;
using OMS.Utils.Helpers.Messenger;
using OMS.View.Core.Helpers;
using OMS.View.Core.UserControls.Base;
using OMS.ViewModels.Core.Attributes;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Helpers;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Core.Validation;

namespace OMS.ViewModels.Dictionary.DocumentTag
{
    public class DocumentTagEditViewModel : EditViewModel<DocumentTagDto>
    {
        #region Event handlers

        /// <summary>
        /// Each command comes from the base helpers, given its own property expression and the
        /// handler it runs.
        /// </summary>
        public AsyncDelegateCommand<SearchFilterModel> SearchTaskUsersCommand
        {
            get { return GetAsyncCommand<AsyncDelegateCommand<SearchFilterModel>, SearchFilterModel>(() => SearchTaskUsersCommand, SearchTaskUsers); }
        }

        public DelegateCommand DeleteCommand
        {
            // CanDelete only checks for an Id, so deleting is unavailable while a new tag is being
            // added.
            get { return GetCommand<DelegateCommand, BaseChildControl>(() => DeleteCommand, Delete, CanDelete); }
        }

        public DelegateCommand ToggleNextTagCommand
        {
            // Flipping IsSelected on the chip reaches OnNextTagChipChanged, which refreshes
            // HasSelectedNextTags.
            get { return GetCommand(() => ToggleNextTagCommand, (NextTagChipModel chip) => ToggleNextTag(chip)); }
        }

        public DelegateCommand SelectNextStepModeCommand
        {
            get
            {
                // The options list holds only Optional and Required, so this command never picks
                // No. No is written only by BuildSaveModel when next steps are off.
                return GetCommand(() => SelectNextStepModeCommand,
                    (NextStepModeOption option) => { NextStepMode = option.Value; });
            }
        }

        public DelegateCommand AddFollowerCommand
        {
            get { return GetCommand(() => AddFollowerCommand, AddFollower); }
        }

        public DelegateCommand RemoveFollowerCommand
        {
            get { return GetCommand(() => RemoveFollowerCommand, (FollowerRowViewModel row) => RemoveFollower(row)); }
        }

        #endregion

        #region Members

        private readonly DocumentTagService _documentTagService;
        private readonly UserService _userService;
        private readonly NavigationExplorer _navigationExplorer;
        private readonly DocumentTagGroupService _documentTagGroupService;
        private readonly MessageDialog _messageDialog;
        private readonly CarryForwardLinkDescriber _carryForwardLinkDescriber;
        private readonly CarryForwardConflictResolver _carryForwardConflictResolver;
        private readonly CarryForwardTargetBuilder _carryForwardTargetBuilder;

        /// <summary>
        /// Stays Contact unless the view parameters give a type other than None. For an existing
        /// tag, the stored tag's type replaces it.
        /// </summary>
        private BusinessObjectType _businessObjectType = BusinessObjectType.Contact;
        /// <summary>
        /// Holds the result of the last server check. The ServerUniqueRule on Name reads it through
        /// IsUniqueProperty.
        /// </summary>
        private bool _isNameUnique;
        private ColorModel _selectedColor;
        /// <summary>
        /// Filled in InitializeInternal from ColorsHelper. The tag's own colour may be appended
        /// when it is not in that list.
        /// </summary>
        private List<ColorModel> _availableColors;
        private ObservableRangeCollection<UserModel> _taskUsers;
        private UserModel _selectedTaskUser;
        private ObservableRangeCollection<FollowerRowViewModel> _followerRows;
        /// <summary>
        /// Kept apart from Model.NextStepMode. Only BuildSaveModel folds it back, writing No when
        /// it is false.
        /// </summary>
        private bool _allowNextStep;
        private List<NextStepModeOption> _nextStepModeOptions;
        private ObservableRangeCollection<NextTagChipModel> _nextTagChips;
        private IList<DocumentTagGroupDto> _groups;
        private ObservableRangeCollection<CarryForwardTargetViewModel> _carryForwardTargets;
        private ObservableRangeCollection<CarryForwardLinkModel> _carryForwardLinks;

        #endregion

        #region Constructor

        public DocumentTagEditViewModel(IValidationManager validationManager,
            ViewParams viewParams,
            NavigationManager navigationManager,
            Messenger messenger,
            DocumentTagService documentTagService,
            UserService userService,
            NavigationExplorer navigationExplorer,
            DocumentTagGroupService documentTagGroupService,
            MessageDialog messageDialog,
            CarryForwardLinkDescriber carryForwardLinkDescriber,
            CarryForwardConflictResolver carryForwardConflictResolver,
            CarryForwardTargetBuilder carryForwardTargetBuilder)
            : base(validationManager, viewParams, navigationManager, messenger)
        {
            _documentTagService = documentTagService;
            _userService = userService;
            _navigationExplorer = navigationExplorer;
            _documentTagGroupService = documentTagGroupService;
            _messageDialog = messageDialog;
            _carryForwardLinkDescriber = carryForwardLinkDescriber;
            _carryForwardConflictResolver = carryForwardConflictResolver;
            _carryForwardTargetBuilder = carryForwardTargetBuilder;
        }

        #endregion

        #region PopupEditViewModel impl

        public bool IsNameUnique
        {
            get { return _isNameUnique; }
            private set
            {
                _isNameUnique = value;
                RaisePropertyChanged(() => IsNameUnique);
            }
        }

        /// <summary>
        /// The rules run in Order. The uniqueness rule is only as current as the last
        /// ValidateNameUnique call.
        /// </summary>
        [RequiredRule(Order = 0)]
        [ServerUniqueRule(Order = 1, ErrorMessage = @"Name is not unique.", IsUniqueProperty = @"IsNameUnique")]
        [StringLengthRule(255, null, Order = 2)]
        public string Name
        {
            get { return Model.Name; }
            set
            {
                SetProperty(() => Name, () => Model.Name, Model, value);
                // Every edit starts a server check. ValidateNameUnique is async void, so the
                // setter returns first and validation runs again when the answer arrives.
                ValidateNameUnique();
            }
        }

        [RequiredRule(Order = 0)]
        public ColorModel SelectedColor
        {
            get { return _selectedColor; }
            set
            {
                // Model keeps only the hex string. A null selection clears it, and RequiredRule
                // then flags SelectedColor.
                Model.Color = value?.ColorHex;
                SetProperty(() => SelectedColor, ref _selectedColor, value);
            }
        }

        public List<ColorModel> AvailableColors
        {
            get { return _availableColors; }
        }

        public bool HighlightInList
        {
            get { return Model.HighlightInList; }
        }

        public bool Inactive
        {
            get { return Model.Inactive; }
        }

        public ObservableRangeCollection<CarryForwardTargetViewModel> CarryForwardTargets
        {
            get { return _carryForwardTargets; }
            set
            {
                _carryForwardTargets = value;
                RaisePropertyChanged(() => CarryForwardTargets);
            }
        }

        public bool CanCarryForward
        {
            // Depends only on BusinessObjectType, so it can change only when _businessObjectType
            // does.
            get { return DocumentTagCarryForwardMatrix.CanCarryForward(BusinessObjectType); }
        }

        public ObservableRangeCollection<CarryForwardLinkModel> CarryForwardLinks
        {
            get { return _carryForwardLinks; }
            set
            {
                _carryForwardLinks = value;
                RaisePropertyChanged(() => CarryForwardLinks);
                // HasCarryForwardLinks is raised only when the collection is replaced, not when
                // items are added to or removed from it.
                RaisePropertyChanged(() => HasCarryForwardLinks);
            }
        }

        public bool HasCarryForwardLinks
        {
            // A null list gives null > 0, which is false.
            get { return CarryForwardLinks?.Count > 0; }
        }

        public BusinessObjectType BusinessObjectType
        {
            get { return _businessObjectType; }
        }

        public string DocumentTypeName
        {
            get { return AttributeHelper.GetName(BusinessObjectType); }
        }

        public bool CreateTaskOnTagAssign
        {
            get { return Model.CreateTaskOnTagAssign; }
        }

        /// <summary>
        /// The rule applies only while CreateTaskOnTagAssign is true. BuildSaveModel also fills a
        /// blank task name from Name.
        /// </summary>
        [RequiredIfPropertyTrue(RuleProperty = "CreateTaskOnTagAssign", Order = 0)]
        [StringLengthRule(255, null, Order = 1)]
        public string TaskName
        {
            get { return Model.TaskName; }
            set { SetProperty(() => TaskName, () => Model.TaskName, Model, value); }
        }

        public UserModel SelectedTaskUser
        {
            get { return _selectedTaskUser; }
            set
            {
                // The assignee id and name are copied into Model together, and a null user clears
                // both.
                _selectedTaskUser = value;
                Model.TaskAssignToUserId = value?.Id;
                Model.TaskAssignToUserName = value?.Name;
                RaisePropertyChanged(() => SelectedTaskUser);
            }
        }

        public ObservableRangeCollection<UserModel> TaskUsers
        {
            get { return _taskUsers; }
            set
            {
                _taskUsers = value;
                RaisePropertyChanged(() => TaskUsers);
            }
        }

        public ObservableRangeCollection<FollowerRowViewModel> FollowerRows
        {
            get { return _followerRows; }
            set
            {
                _followerRows = value;
                RaisePropertyChanged(() => FollowerRows);
            }
        }

        public int? TaskDueInDays
        {
            get { return Model.TaskDueInDays; }
        }

        public int Index
        {
            get { return Model.Index; }
        }

        public bool IsTerminal
        {
            get { return Model.IsTerminal; }
        }

        public bool AllowNextStep
        {
            get { return _allowNextStep; }
            set
            {
                _allowNextStep = value;
                // Turning next steps on while the mode is No moves it to Optional, so the details
                // show a real mode. Turning them off leaves the mode unchanged until
                // BuildSaveModel writes No.
                if (value && NextStepMode == NextStepMode.No)
                {
                    NextStepMode = NextStepMode.Optional;
                }
                RaisePropertyChanged(() => AllowNextStep);
            }
        }

        public NextStepMode NextStepMode
        {
            get { return Model.NextStepMode; }
            set
            {
                Model.NextStepMode = value;
                RaisePropertyChanged(() => NextStepMode);
            }
        }

        public bool ShowNextStepDetails
        {
            // A terminal tag never shows next-step details, even with AllowNextStep set.
            get { return AllowNextStep && !IsTerminal; }
        }

        public List<NextStepModeOption> NextStepModeOptions
        {
            get
            {
                // Built on first read and then reused.
                return _nextStepModeOptions ?? (_nextStepModeOptions = new List<NextStepModeOption>
                {
                    new NextStepModeOption
                        { Value = NextStepMode.Optional, Label = "Optional", Description = "User may pick a next tag, or Skip." },
                    new NextStepModeOption
                        { Value = NextStepMode.Required, Label = "Required", Description = "User must pick a next tag — no Skip." }
                });
            }
        }

        public ObservableRangeCollection<NextTagChipModel> NextTagChips
        {
            get { return _nextTagChips; }
            set
            {
                _nextTagChips = value;
                RaisePropertyChanged(() => NextTagChips);
                RaisePropertyChanged(() => HasSelectedNextTags);
            }
        }

        public bool HasSelectedNextTags
        {
            // The comparison with true turns a null result, before chips are loaded, into false.
            get { return NextTagChips?.Any(c => c.IsSelected) == true; }
        }

        public string WindowTitle
        {
            get { return Id.HasValue ? "Edit Tag" : "Add Tag"; }
        }

        #region Override virtual methods

        protected override void InitViewParamsInternal()
        {
            // Without an Id the window works as Add, and WindowTitle shows "Add Tag".
            if (ViewParams.HasValue<long?>("Id"))
            {
                Id = ViewParams.Get<long?>("Id");
            }

            if (ViewParams.HasValue<BusinessObjectType>("InputParameter"))
            {
                var input = ViewParams.Get<BusinessObjectType>("InputParameter");
                // None is ignored, so the Contact default or an earlier type is kept.
                if (input != BusinessObjectType.None)
                {
                    _businessObjectType = input;
                    RaisePropertyChanged(() => BusinessObjectType);
                }
            }
        }

        /// <summary>
        /// Load order matters. Groups must be present before the new-tag branch picks a default
        /// group. The stored tag is fetched before the chips are built, so the chips match its type
        /// and leave it out. Carry-forward lists are built last, from the final Model.
        /// </summary>
        protected override async Task<bool> InitializeInternal()
        {
            await base.InitializeInternal();

            // Groups are fetched with the type known at this point. For an existing tag that is
            // the view-parameter type or the default, and only the new-tag branch uses them.
            _groups = await _documentTagGroupService.GetAll(BusinessObjectType);

            _availableColors = ColorsHelper.GetAvailableDocumentTagColors();

            // This first check runs on the blank Model. The check inside the Id branch repeats it
            // for the loaded name and type.
            ValidateNameUnique();

            if (Id.HasValue)
            {
                // Replaces Model entirely, and the stored type overrides any view-parameter type.
                Model = await _documentTagService.Get(Id.Value);
                _businessObjectType = Model.BusinessObjectType;
            }

            // Load next-tag candidates for the picker.
            var dtos = await _documentTagService.Search(new DocumentTagFilter
            {
                BusinessObjectType = BusinessObjectType,
                ActiveState = ActiveState.Active,
                Skip = 0,
                Take = 5000
            }) ?? [];

            // Drops results without an Id and the edited tag itself. For example, if the search
            // returns ids 4, 7 and 9 while editing tag 7, the chips are 4 and 9.
            NextTagChips = new ObservableRangeCollection<NextTagChipModel>(dtos
                .Where(t => t.Id.HasValue && t.Id != Model.Id)
                .Select(t => new NextTagChipModel
                {
                    Id = t.Id.Value,
                    Name = t.Name,
                    Color = t.Color,
                    IsTerminal = t.IsTerminal
                })
                .ToList());

            foreach (var chip in NextTagChips)
            {
                // Removing the handler before adding it keeps it attached once per chip.
                chip.PropertyChanged -= OnNextTagChipChanged;
                chip.PropertyChanged += OnNextTagChipChanged;
            }

            if (Id.HasValue)
            {
                var tag = Model;
                ValidateNameUnique();

                // Backing fields are set directly, so the AllowNextStep setter's move to Optional
                // does not run. RaisePropertiesChanged at the end publishes these values.
                _allowNextStep = tag.NextStepMode != NextStepMode.No;
                _selectedTaskUser = tag.TaskAssignToUserId is null ? null : new UserModel { Id = tag.TaskAssignToUserId, Name = tag.TaskAssignToUserName };

                // A stored next-tag id with no chip, for example one for a tag that is no longer
                // active, gets no chip. BuildSaveModel rebuilds the list from chips only, so that
                // id is dropped on the next save.
                var selectedIds = tag.AllowedNextTagIds ?? [];
                foreach (var chip in NextTagChips)
                {
                    chip.IsSelected = selectedIds.Contains(chip.Id);
                }

                // A null follower list is read as empty. ToList gives a separate list for the
                // lookup and the rows.
                var followerIds = (tag.FollowerUserIds ?? new List<long>()).ToList();
                var users = await _userService.LoadByIds(followerIds);
                // Users without an Id are dropped. GroupBy keeps only the first user for a
                // duplicated id, so ToDictionary cannot throw on duplicate keys.
                var followerById = users
                    .Where(u => u.Id.HasValue)
                    .GroupBy(u => u.Id.Value)
                    .ToDictionary(g => g.Key, g => g.First());

                _followerRows = new ObservableRangeCollection<FollowerRowViewModel>(
                    followerIds.Select(followerId =>
                    {
                        var row = new FollowerRowViewModel();
                        // Rows keep the stored follower order. A follower the user service did not
                        // return still gets a row that holds only its Id.
                        row.SelectedUser = followerById.TryGetValue(followerId, out var user)
                            ? new UserModel { Id = user.Id, Name = user.Name, Email = user.Email }
                            : new UserModel { Id = followerId };
                        return row;
                    }));
            }
            else
            {
                // A new tag starts with next steps allowed, and Model.NextStepMode is set to
                // Optional further down.
                _allowNextStep = true;

                // The new tag prefers a seeded Sap group, then any Sap group, and takes that
                // group's color. With no such group it falls back to the fixed blue.
                var defaultGroup = _groups?.FirstOrDefault(g => g.Mode == DocumentTagGroupMode.Sap && g.IsSeeded)
                    ?? _groups?.FirstOrDefault(g => g.Mode == DocumentTagGroupMode.Sap);
                if (defaultGroup != null)
                {
                    Model.GroupId = defaultGroup.Id;
                    Model.Color = defaultGroup.Color;
                }
                else
                {
                    Model.Color = "#3F3FB8";
                }

                Model.NextStepMode = NextStepMode.Optional;
                _followerRows = new ObservableRangeCollection<FollowerRowViewModel>();
                // Empty lists rather than null, so later reads of these lists find a collection.
                Model.FollowerUserIds = new List<long>();
                Model.AllowedNextTagIds = new List<long>();
            }

            // The tag's own colour is offered beside the fixed blue when it is another, so it stays
            // selected.
            if (Model.Color != null && _availableColors.All(c => c.ColorHex != Model.Color))
            {
                _availableColors.Add(new ColorModel { ColorHex = Model.Color, Name = Model.Color });
            }

            // After the append above, any non-null Model.Color finds a match. A null colour leaves
            // the selection null, and RequiredRule fails.
            _selectedColor = _availableColors.FirstOrDefault(c => c.ColorHex == Model.Color);

            BuildCarryForwardTargets();
            BuildCarryForwardLinks();

            // Raised for all properties because many backing fields were set without
            // notifications.
            RaisePropertiesChanged();
            return true;
        }

        protected override async Task<bool> Save(BaseChildControl window)
        {
            var saveModel = BuildSaveModel();

            // Id > 0 is false for a null Id, so new tags skip the usage prompt.
            if (Id > 0)
            {
                var usagesInfo = (await _navigationExplorer.GetDictionaryUsageMessages(new List<long> { Id.Value })).ToList();
                if (usagesInfo.Count > 0)
                {
                    // The count and every usage message go into one Yes/No question. With three
                    // messages the text reads "… is used in 3 other items …", followed by the
                    // three lines. Any answer but Yes stops the save.
                    bool? result = _messageDialog.Show(
                        $"{Name} is used in {usagesInfo.Count} other items. Are you sure you want to change it?"
                        + Environment.NewLine + string.Join(Environment.NewLine, usagesInfo),
                        MessageType.Question, MessageBoxButton.YesNo) == MessageBoxResult.Yes;
                    if (!result.HasValue || !result.Value)
                    {
                        return false;
                    }
                }
            }

            // Conflicts are checked against the DTO already built by BuildSaveModel, only after
            // the user accepts the usage prompt.
            if (!await ResolveCarryForwardConflicts(saveModel))
            {
                return false;
            }

            var tag = await _documentTagService.Save(saveModel);
            // The saved tag from the service becomes the DataContext and is also passed as the
            // close result.
            window.DataContext = tag;
            NavigationManager.CloseWindow(window, new OMS.View.Core.Models.CloseParameter { IsCancel = false, Result = tag });
            return true;
        }

        private void BuildCarryForwardTargets()
        {
            // The builder combines the tag's type with its stored targets, and the result replaces
            // the whole collection.
            CarryForwardTargets = new ObservableRangeCollection<CarryForwardTargetViewModel>(
                _carryForwardTargetBuilder.BuildFor(BusinessObjectType, Model.CarryForwardTargets));
        }

        private void BuildCarryForwardLinks()
        {
            // Null links are treated as an empty list, so the collection is never null after
            // initialization.
            var links = Model.CarryForwardLinks ?? new List<DocumentTagCarryForwardLinkDto>();
            CarryForwardLinks = new ObservableRangeCollection<CarryForwardLinkModel>(
                links.Select(link => new CarryForwardLinkModel(link)));
        }

        private async Task<bool> ResolveCarryForwardConflicts(DocumentTagDto model)
        {
            var conflicts = await _documentTagService.CheckCarryForwardConflicts(model);
            if (conflicts == null || conflicts.Count == 0)
            {
                return true;
            }

            // The indexer below reads a resolution for each conflict's target type. Every conflict
            // type therefore needs an entry in the returned dictionary, otherwise a
            // KeyNotFoundException is thrown.
            model.CarryForwardConflictResolutions = _carryForwardConflictResolver.Resolve(conflicts);

            foreach (var conflict in conflicts)
            {
                var saveTarget = model.CarryForwardTargets?
                    .FirstOrDefault(t => t.TargetBusinessObjectType == conflict.TargetBusinessObjectType);
                var uiTarget = CarryForwardTargets?.FirstOrDefault(t => t.TargetType == conflict.TargetBusinessObjectType);
                var resolution = model.CarryForwardConflictResolutions[conflict.TargetBusinessObjectType];

                // On Replace, the saved target stays enabled, and the UI row is ticked only when
                // it has no linked tag. Any other resolution removes the target from the DTO and
                // unticks the row, so the window matches what is saved.
                if (resolution == DocumentTagCarryForwardConflictResolution.Replace)
                {
                    if (saveTarget != null)
                    {
                        saveTarget.Enabled = true;
                    }
                    if (uiTarget != null && uiTarget.LinkedTagId == null)
                    {
                        uiTarget.IsSelected = true;
                    }
                }
                else
                {
                    if (saveTarget != null)
                    {
                        model.CarryForwardTargets.Remove(saveTarget);
                    }
                    if (uiTarget != null)
                    {
                        uiTarget.IsSelected = false;
                    }
                }
            }

            return true;
        }

        public DocumentTagDto BuildSaveModel()
        {
            // Uses the same condition as ShowNextStepDetails. For example, with AllowNextStep true
            // and IsTerminal true, the mode saves as No with an empty next-tag list.
            var nextAllowed = AllowNextStep && !IsTerminal;
            Model.BusinessObjectType = BusinessObjectType;
            Model.NextStepMode = nextAllowed ? NextStepMode : NextStepMode.No;
            Model.AllowedNextTagIds = nextAllowed
                ? NextTagChips.Where(c => c.IsSelected).Select(c => c.Id).ToList()
                : new List<long>();

            if (Model.CreateTaskOnTagAssign && string.IsNullOrWhiteSpace(Model.TaskName))
            {
                Model.TaskName = Model.Name;
            }

            // Only rows with IsUserSelected are kept, and their ids are taken as non-null.
            // Distinct collapses repeats, so two rows for user 12 give [12].
            Model.FollowerUserIds = FollowerRows?
                .Where(r => r.IsUserSelected)
                .Select(r => r.SelectedUser!.Id!.Value)
                .Distinct()
                .ToList() ?? new List<long>();

            // Only ticked targets are written, each enabled and carrying its linked tag id and
            // name. A null collection saves as an empty list.
            Model.CarryForwardTargets = CarryForwardTargets?
                .Where(t => t.IsSelected)
                .Select(t => new DocumentTagCarryForwardTargetDto
                {
                    TargetBusinessObjectType = t.TargetType,
                    TargetDocumentTagId = t.LinkedTagId,
                    TargetTagName = t.LinkedTagName,
                    Enabled = true
                }).ToList() ?? new List<DocumentTagCarryForwardTargetDto>();

            // Returns the same Model instance, changed in place.
            return Model;
        }

        private bool CanDelete(BaseChildControl window)
        {
            return Id.HasValue;
        }

        private async void Delete(BaseChildControl window)
        {
            // The usage list is fetched before the confirmation. With usages present and
            // ForceDelete off, no dialog is shown and nothing is deleted.
            var usagesInfo = (await _navigationExplorer.GetDictionaryUsageMessages(new List<long> { Id.Value })).ToList();

            if (Id.HasValue
                && (usagesInfo.Count == 0 || NavigationManager.ForceDelete)
                && _messageDialog.Show($"Are you sure you want to delete {Name}?"
                    + Environment.NewLine + string.Join(Environment.NewLine, usagesInfo),
                    MessageType.Question, MessageBoxButton.YesNo) == MessageBoxResult.Yes)
            {
                var removed = await _documentTagService.Delete(Id.Value);
                // The result is reported either way, and the window closes whether or not the
                // delete succeeded.
                _messageDialog.Show(!removed ? "Unable to delete tag. Check consumers." : "Tag deleted.", "Delete tag", !removed ? MessageType.Error : MessageType.Info);
                NavigationManager.CloseWindow(window, new OMS.View.Core.Models.CloseParameter { IsCancel = false, Result = Model });
            }
        }

        #endregion

        #region Child actions

        private void ToggleNextTag(NextTagChipModel chip)
        {
            chip.IsSelected = !chip.IsSelected;
        }

        private void AddFollower()
        {
            // Creates the collection if initialization left it null, so adding a row always has a
            // target.
            FollowerRows ??= new ObservableRangeCollection<FollowerRowViewModel>();
            FollowerRows.Add(new FollowerRowViewModel());
        }

        private void RemoveFollower(FollowerRowViewModel row)
        {
            FollowerRows?.Remove(row);
        }

        #endregion

        #region Server-side user search

        private async Task<bool> SearchTaskUsers(SearchFilterModel filter)
        {
            // The name filter from the picker becomes a UserFilter for the server search.
            IList<UserModel> users = await _userService.Search(NameFilter.GetFilter<UserFilter>(filter.GetNameFilter()));

            // Skip 0 means a new search, so the list is replaced. Later pages are appended to it.
            if (filter.Skip == 0)
            {
                TaskUsers = new ObservableRangeCollection<UserModel>(users);
            }
            else
            {
                // Appending relies on an earlier call with Skip 0 having created TaskUsers.
                TaskUsers.AddRange(users);
            }

            // Reports whether this page returned any users.
            return users.Any();
        }

        #endregion

        #region NextTag / picker helpers

        private void OnNextTagChipChanged(object? sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            if (e.PropertyName == nameof(NextTagChipModel.IsSelected))
            {
                // Toggling a chip does not replace the collection, so this keeps
                // HasSelectedNextTags up to date.
                RaisePropertyChanged(nameof(HasSelectedNextTags));
            }
        }

        private void ClearSelectedChips()
        {
            if (NextTagChips == null)
            {
                return;
            }

            foreach (var chip in NextTagChips)
            {
                chip.IsSelected = false;
            }
        }

        /// <summary>
        /// async void, so callers do not wait for the result. An empty name counts as unique, which
        /// leaves RequiredRule to report it.
        /// </summary>
        private async void ValidateNameUnique()
        {
            if (string.IsNullOrEmpty(Name))
            {
                IsNameUnique = true;
                Validate(() => Name);
                // Commands re-evaluate whether they can run once validation has updated.
                RaiseCanExecuteChanged();
                return;
            }

            // Passes the tag's own Id, the name and the business object type to the server check.
            IsNameUnique = await _documentTagService.NameUnique(Model.Id, Name, BusinessObjectType);
            Validate(() => Name);
            RaiseCanExecuteChanged();
        }

        #endregion

        #endregion
    }
}
