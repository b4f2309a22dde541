/*
 * Backs a searchable list of email templates. It holds the filter inputs (name, subject, action
 * type, template type and a checklist of business object types) and copies them into Filter in
 * ApplySearchParams. InitializeInternal must run before the other members. It reads the company
 * setting, builds the TemplateTypes checklist and subscribes to the list refresh message before
 * calling the base initialization, so later calls such as NewModel, ApplySearchParams and
 * CheckSelection find a non-null TemplateTypes. Creating and editing go through shared ViewParams
 * and the navigation explorer's edit dialog. Deleting first asks the service whether the template
 * is in use, then asks the user, and only then deletes.
 */
using MireDex.Client.Utils;
using Microsoft.VisualStudio.Threading;
using OMS.Core.Providers;
using OMS.Models.Shared.Base.Filter;
using OMS.Models.Shared.Dictionaries.EmailTemplate;
using OMS.Models.Shared.Filter;
using OMS.Navigation;
using OMS.Remote.Services.Dictionaries;
using OMS.Resources;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Enums.EmailTemplate;
using OMS.Utils;
using OMS.Utils.Helpers.Messenger;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Base.Interfaces;
using OMS.ViewModels.Core.Helpers;
using OMS.ViewModels.Core.Navigation;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;

namespace OMS.ViewModels.Dictionary.EmailTemplate
{
    using Dictionary = OMS.Resources.Dictionary;
    /// <summary>
    /// Implements IListViewModelWithStatuses and passes itself as ParentViewModel to every
    /// checklist item built in InitTemplateTypes.
    /// </summary>
    public class EmailTemplateListViewModel : ListViewModel<EmailTemplateDto, EmailTemplateFilter, EmailTemplateDto>, IListViewModelWithStatuses
    {
        #region Filter Params

        private string _name;
        private string _subject;
        private EmailTemplateActionType? _selectedActionType;
        private bool _supportAvailableOrder;
        private EmailTemplateType? _selectedType;
        /// <summary>
        /// Starts true, which matches CheckSelection's rule that an empty selection counts as all.
        /// CheckSelection is the only code that changes it.
        /// </summary>
        private bool _allTemplateTypesSelected = true;
        /// <summary>
        /// Set once by InitTemplateTypes. It stays null until InitializeInternal has run, and
        /// members that read it without a null check would throw before then.
        /// </summary>
        private ObservableRangeCollection<StatusViewModel<BusinessObjectType>> _templateTypes;

        #endregion Filter Params

        private readonly NavigationExplorer _navigationExplorer;
        private readonly MessageDialog _messageDialog;
        private readonly EmailTemplateService _emailTemplateService;
        private readonly CompanySettingsProvider _companySettingsProvider;

        public EmailTemplateListViewModel(
            ViewParams viewParams,
            EmailTemplateService emailTemplateService,
            NavigationExplorer navigationExplorer,
            MessageDialog messageDialog,
            Messenger messenger,
            NavigationManager navigationManager,
            CompanySettingsProvider companySettingsProvider)
            : base(viewParams, emailTemplateService, navigationManager, messenger)
        {
            _navigationExplorer = navigationExplorer;
            _messageDialog = messageDialog;
            _emailTemplateService = emailTemplateService;
            _companySettingsProvider = companySettingsProvider;
        }
           
        public string Name
        {
            get => _name;
            set
            {
                _name = value;
                RaisePropertyChanged(() => Name);
            }
        }

        public string Subject
        {
            get => _subject;
            set
            {
                _subject = value;
                RaisePropertyChanged(() => Subject);
            }
        }

        public EmailTemplateActionType? SelectedActionType
        {
            get => _selectedActionType;
            set
            {
                _selectedActionType = value;
                RaisePropertyChanged(() => SelectedActionType);
            }
        }

        public EmailTemplateType? SelectedType
        {
            get => _selectedType;
            set
            {
                _selectedType = value;
                RaisePropertyChanged(() => SelectedType);
            }
        }

        public bool SupportAvailableOrder
        {
            get => _supportAvailableOrder;
            set
            {
                _supportAvailableOrder = value;
                RaisePropertyChanged(() => SupportAvailableOrder);
            }
        }

        /// <summary>
        /// The null-conditional operator and the comparison with true make this false both when
        /// TemplateTypes is null and when no item is selected.
        /// </summary>
        public bool CanUnselectAllTemplateTypes => TemplateTypes?.Any(x => x.Selected) == true;

        /// <summary>
        /// Has no setter, so the view is told of changes only through the notification raised in
        /// CheckSelection.
        /// </summary>
        public bool AllTemplateTypesSelected => _allTemplateTypesSelected;

        public ObservableRangeCollection<StatusViewModel<BusinessObjectType>> TemplateTypes
        {
            get => _templateTypes;
            set
            {
                _templateTypes = value;
                RaisePropertyChanged(() => TemplateTypes);
            }
        }

        public override string NoItemsMessage => Dictionary.l_emailTemplatesNotFound;

        /// <summary>
        /// With the 28 built-in items, 28 selected or 0 selected both give true, while 3 selected
        /// gives false. It raises notifications for both dependent properties, because
        /// CanUnselectAllTemplateTypes has no backing field of its own to notify from.
        /// </summary>
        public void CheckSelection()
        {
            _allTemplateTypesSelected = TemplateTypes.All(x => x.Selected) ||
                TemplateTypes.Count(x => x.Selected) == 0;

            RaisePropertyChanged(() => AllTemplateTypesSelected);
            RaisePropertyChanged(() => CanUnselectAllTemplateTypes);
        }

        protected override async Task<bool> InitializeInternal()
        {
            // Awaited first. If the settings call fails, the checklist is never built and the
            // refresh message is never subscribed.
            SupportAvailableOrder = (await _companySettingsProvider.Get()).SupportAvailableOrder;

            // Built before the base initialization runs, so the checklist already exists by the
            // time the base code is reached.
            InitTemplateTypes();

            // Registered with this as the owner. Any RefreshEmailTemplateList message carrying an
            // EmailTemplateDto then reloads the list.
            Messenger.Register<EmailTemplateDto>(
                EventMessageTypes.RefreshEmailTemplateList,
                AddedNewModel,
                this
            );

            await base.InitializeInternal();

            return true;
        }

        #region Model List Methods

        /// <summary>
        /// The payload is ignored. The whole list is reloaded rather than the received template
        /// being merged in.
        /// </summary>
        protected void AddedNewModel(EmailTemplateDto value)
        {
            // Forget starts the refresh without awaiting it, so the message handler returns at
            // once and does not wait for the reload to finish.
            RefreshData().Forget();
        }


        protected override Task NewModel()
        {
            // Exactly one selected type is passed on as a preset. For example, if only Order is
            // ticked, InputModel becomes BusinessObjectType.Order. With zero or several ticked, no
            // preset is passed.
            if (TemplateTypes.Count(x => x.Selected) == 1)
            {
                ViewParams["InputModel"] = TemplateTypes.First(x => x.Selected).Value;
            }
            else
            {
                ViewParams["InputModel"] = null;
            }

            // ViewParams is shared with the edit dialog, so Id is cleared here and a value left
            // over from an earlier edit cannot be passed on.
            ViewParams["Id"] = null;

            ShowEditDialog();

            return Task.CompletedTask;
        }

        /// <summary>
        /// Задать параметры поиска (не обджательно, если нет параметров поиска) 
        /// </summary>
        protected override void ApplySearchParams()
        {
            // Runs the base step first, then overwrites the template-specific filter fields.
            base.ApplySearchParams();
            Filter.Name = Name;
            Filter.Subject = Subject;
            // Only the ticked values are sent. With nothing ticked this is an empty list, which
            // the UI treats as "all" in CheckSelection.
            Filter.OrderTypes = TemplateTypes
                .Where(x => x.Selected)
                .Select(x => x.Value)
                .ToList();
            Filter.ActionType = SelectedActionType;
            Filter.Type = SelectedType;

        }

        /// <summary>
        /// Search results and list items are the same DTO type, so they pass through unchanged.
        /// </summary>
        protected override IEnumerable<EmailTemplateDto> MapSearchResultToItems(IEnumerable<EmailTemplateDto> items)
        {
            return items;
        }

        /// <summary>
        /// Opens the dialog without arguments. It depends on the values NewModel has already placed
        /// in ViewParams.
        /// </summary>
        protected override void ShowEditDialog()
        {
            _navigationExplorer.ShowEmailTemplateEdit();
        }

        /// <summary>
        /// Only the four text and enum filters are reset. The ticked template types and
        /// SupportAvailableOrder are kept, so the refresh still filters by the current checklist.
        /// </summary>
        protected override async Task ClearFilter()
        {
            Name = null;
            Subject = null;
            SelectedActionType = null;
            SelectedType = null;
            await RefreshData();
        }

        protected override async Task Delete()
        {
            // Does nothing when no row is selected or the selected template has no Id.
            if (SelectedModel?.Id == null)
                return;

            // The usage check runs before the confirmation prompt, so a template that is in use is
            // refused without asking the user.
            if (await _emailTemplateService.IsInUse(SelectedModel.Id.Value))
            {
                _messageDialog.Show(Dictionary.m_EmailTemplateIsUsed, MessageType.Error);
                return;
            }

            var result = _messageDialog.Show(Dictionary.m_ShureWantToDelete, MessageType.Question, MessageBoxButton.YesNo);
            // Closing the dialog (None) is treated the same as answering No.
            if (result == MessageBoxResult.None || result == MessageBoxResult.No)
                return;

            // Items is changed only when the service reports success. The row is removed locally
            // and no reload is triggered.
            var del = await _emailTemplateService.DeleteById(SelectedModel.Id.Value);
            if (del)
                Items.Remove(SelectedModel);
        }

        #endregion Model List Methods

        private void InitTemplateTypes()
        {
            // Builds 28 items, and the array order is the order they appear in the collection.
            // None of them sets Selected, so each item starts with StatusViewModel's default
            // selection state.
            var types = new[]
            {
                    new StatusViewModel<BusinessObjectType>
                {
                    ParentViewModel=this,
                    Value = BusinessObjectType.EmailTemplateTranslation,
                },
                new StatusViewModel<BusinessObjectType>
                {
                    ParentViewModel=this,
                    Value = BusinessObjectType.Order,
                },
                 new StatusViewModel<BusinessObjectType>
                {
                    ParentViewModel=this,
                    Value = BusinessObjectType.ScheduledTask,
                },
                  new StatusViewModel<BusinessObjectType>
                {
                    ParentViewModel=this,
                    Value = BusinessObjectType.OrderAddress,
                },
                  new StatusViewModel<BusinessObjectType>
                {
                    ParentViewModel=this,
                    Value = BusinessObjectType.OrderUserTask,
                },
                  new StatusViewModel<BusinessObjectType>
                {
                    ParentViewModel=this,
                    Value = BusinessObjectType.Undefined,
                },
                new StatusViewModel<BusinessObjectType>
                {
                    ParentViewModel=this,
                    Value = BusinessObjectType.User,
                },
                 new StatusViewModel<BusinessObjectType>
                {
                    ParentViewModel=this,
                    Value = BusinessObjectType.StorageEntry,
                },
                 new StatusViewModel<BusinessObjectType>
                {
                    ParentViewModel=this,
                    Value = BusinessObjectType.Payment,
                },
                 new StatusViewModel<BusinessObjectType>
                {
                    ParentViewModel=this,
                    Value = BusinessObjectType.Session,
                },
                 new StatusViewModel<BusinessObjectType>
                {
                    ParentViewModel=this,
                    Value = BusinessObjectType.Particle,
                },
                 new StatusViewModel<BusinessObjectType>
                {
                    ParentViewModel=this,
                    Value = BusinessObjectType.Reduction,
                },
                  new StatusViewModel<BusinessObjectType>
                {
                    ParentViewModel=this,
                    Value = BusinessObjectType.Invoice,
                },
                   new StatusViewModel<BusinessObjectType>
                {
                    ParentViewModel=this,
                    Value =  BusinessObjectType.InvoicePosition,
                },
                new StatusViewModel<BusinessObjectType>
                {
                    ParentViewModel=this,
                    Value =  BusinessObjectType.Quote,
                },
                  new StatusViewModel<BusinessObjectType>
                {
                    ParentViewModel=this,
                    Value =  BusinessObjectType.QuoteItem,
                },
                new StatusViewModel<BusinessObjectType>
                {
                    ParentViewModel=this,
                    Value =  BusinessObjectType.Recipe,
                },
                new StatusViewModel<BusinessObjectType>
                {
                    ParentViewModel=this,
                    Value =  BusinessObjectType.RecipeSource,
                },
                new StatusViewModel<BusinessObjectType>
                {
                    ParentViewModel=this,
                    Value =  BusinessObjectType.StorageMoveJob,
                },
                new StatusViewModel<BusinessObjectType>
                {
                    ParentViewModel=this,
                    Value =  BusinessObjectType.CooPost,
                },
                new StatusViewModel<BusinessObjectType>
                {
                    ParentViewModel=this,
                    Value =  BusinessObjectType.CooPostCellsStatus,
                },
                 new StatusViewModel<BusinessObjectType>
                {
                    ParentViewModel=this,
                    Value =  BusinessObjectType.Location,
                },
                  new StatusViewModel<BusinessObjectType>
                {
                    ParentViewModel=this,
                    Value =  BusinessObjectType.UOM
                },
                new StatusViewModel<BusinessObjectType>
                {
                    ParentViewModel=this,
                    Value =  BusinessObjectType.Customer,
                },
                new StatusViewModel<BusinessObjectType>
                {
                    ParentViewModel=this,
                    Value =  BusinessObjectType.Supplier,
                },
                new StatusViewModel<BusinessObjectType>
                {
                    ParentViewModel=this,
                    Value =  BusinessObjectType.Product,
                },
                new StatusViewModel<BusinessObjectType>
                {
                    ParentViewModel=this,
                    Value =  BusinessObjectType.Employee,
                },
                   new StatusViewModel<BusinessObjectType>
                {
                    ParentViewModel=this,
                    Value = BusinessObjectType.OrderUnitOfMeasure,
                },
            };

            // Assigned through the property setter, so the view receives a change notification for
            // the new collection.
            TemplateTypes = new ObservableRangeCollection<StatusViewModel<BusinessObjectType>>(types);
        }
    }
}
