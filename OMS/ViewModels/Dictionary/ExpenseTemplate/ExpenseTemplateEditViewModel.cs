/*
 * Edits one expense template and its lines. Initialization reads the company's unit-of-measure
 * setting and loads the template when an id is given. It then wraps each stored line in an
 * ExpenseTemplateItemViewModel row and adds one empty row at the end for new input. Every change
 * to the name asks the service whether the name is unique and then revalidates it. Saving copies
 * the filled rows back into the model, sends the model to the service, gives the returned id to
 * the window and announces the template through the messenger.
 */
using MireDex.Client.Commands;
using OMS.Attributes;
using OMS.Core.Providers;
using OMS.Models.Shared.Item.ExpenseTemplate;
using OMS.Remote.Services.Item;
using OMS.View.Core.UserControls.Base;
using OMS.ViewModels.Core.Attributes;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Helpers;
using OMS.ViewModels.Core.Locators;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Core.Validation;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.VisualStudio.Threading;
using OMS.Utils.Extensions;
using MireDex.Client.Utils;
using OMS.Utils;
using OMS.Utils.Helpers.Messenger;

namespace OMS.ViewModels.Dictionary.ExpenseTemplate
{
    public partial class ExpenseTemplateEditViewModel : EditViewModel<ExpenseTemplateDto>
    {
        private readonly ItemExpenseTemplateService _expenseTemplateService;
        private readonly CompanySettingsProvider _companySettingsProvider;
        private readonly MessageDialog _messageDialog;

        public ExpenseTemplateEditViewModel(
            IValidationManager validationManager,
            ViewParams viewParams,
            ItemExpenseTemplateService expenseTemplateService,
            NavigationManager navigationManager,
            MessageDialog messageDialog,
            CompanySettingsProvider companySettingsProvider,
            Messenger messenger) : base(validationManager, viewParams, navigationManager, messenger)
        {
            _expenseTemplateService = expenseTemplateService;
            _companySettingsProvider = companySettingsProvider;
            _messageDialog = messageDialog;
        }

        #region Properties

        /// <summary>
        /// Enabled through CanDeleteTemplateItem, so it is available only while a filled row is
        /// selected.
        /// </summary>
        public DelegateCommand DeleteTemplateItemCommand => GetCommand(() => DeleteTemplateItemCommand, DeleteTemplateItem, CanDeleteTemplateItem);

        /// <summary>
        /// Set by ValidateNameUnique and read by the ServerUniqueRule on Name. A null or empty name
        /// counts as unique, which leaves that case to the required rule.
        /// </summary>
        private bool _isNameUnique;
        public bool IsNameUnique { get => _isNameUnique; private set => _isNameUnique = value; }

        private ExpenseTemplateItemViewModel _selectedModel;
        public ExpenseTemplateItemViewModel SelectedModel { get => _selectedModel; set => SetProperty(() => SelectedModel, ref _selectedModel, value); }

        [RequiredRule(Order = 0)]
        [ServerUniqueRule(Order = 1, IsUniqueProperty = nameof(IsNameUnique), ErrorMessage = "Name is not unique.")]
        [StringLengthRule(50, Order = 2)]
        public string Name
        {
            get => Model.Name;
            set
            {
                // The model is updated first so that the uniqueness check sends the new name. The
                // check is not awaited, and Name is revalidated only when the answer arrives.
                SetProperty(() => Name, () => Model.Name, Model, value);
                ValidateNameUnique();
            }
        }

        [StringLengthRule(1000)]
        public string Description { get => Model.Description; set => SetProperty(() => Description, () => Model.Description, Model, value); }

        public bool IsDefault => Model.IsDefault;
        /// <summary>
        /// Null until InitializeInternal builds it, which is why CanSave checks Items for null.
        /// </summary>
        private ObservableRangeCollection<ExpenseTemplateItemViewModel> _items;

        public ObservableRangeCollection<ExpenseTemplateItemViewModel> Items => _items;

        /// <summary>
        /// Filled from the company settings during initialization.
        /// </summary>
        public bool SupportUnitOfMeasure { get; set; }

        #endregion
        #region Methods

        /// <summary>
        /// Appends an empty row only when the list holds none, so a call never adds a second empty
        /// row.
        /// </summary>
        public void CheckAddNewEmptyOrderItem()
        {
            if (Items.Count(x => x.IsEmptyItem) == 0)
                AddNewEmptyItem(true);
        }

        /// <summary>
        /// The empty line gets this view model as parent and starts initializing without waiting;
        /// with needAdd false it is returned but not added to Items.
        /// </summary>
        /// <summary>
        /// Wraps a template line in its row, with this view model as parent; the row starts
        /// initializing without waiting.
        /// </summary>
        private ExpenseTemplateItemViewModel CreatedItem(ExpenseTemplateItemDto model, bool isEmptyItem)
        {
            var item = DependencyLocatorBase.DependencyContainer.Resolve<ExpenseTemplateItemViewModel>();
            item.ParentViewModel = this;
            item.Model = model;
            item.IsEmptyItem = isEmptyItem;
            item.Initialize().Forget();
            return item;
        }

        /// <summary>
        /// True while the template keeps its lines in its model, so a save can take them in.
        /// </summary>
        private bool SupportSave => Model?.ExpenseTemplateItems != null;

        /// <summary>
        /// Takes the filled rows into the model as the template's lines.
        /// </summary>
        private void CommitChanges()
        {
            Model.ExpenseTemplateItems = Items.Where(x => !x.IsEmptyItem).Select(x => x.Model).ToList();
        }

        /// <summary>
        /// Unlike CreatedItem, this sets no model on the row, and it adds the row to Items only
        /// when needAdd is true.
        /// </summary>
        public ExpenseTemplateItemViewModel AddNewEmptyItem(bool needAdd)
        {
            var emptyItem = DependencyLocatorBase.DependencyContainer.Resolve<ExpenseTemplateItemViewModel>();

            emptyItem.ParentViewModel = this;
            emptyItem.IsEmptyItem = true;
            emptyItem.Initialize().Forget();

            if (needAdd)
                Items.Add(emptyItem);

            return emptyItem;
        }

        #endregion

        protected override void InitViewParamsInternal()
        {
            // A null id means a new template.
            Id = ViewParams.Get<long?>("Id");
        }

        protected override async Task<bool> InitializeInternal()
        {
            var settings = await _companySettingsProvider.Get();
            SupportUnitOfMeasure = settings.IsSystemUsesUom;

            if (Id.HasValue)
                Model = await _expenseTemplateService.Get(Id.Value);

            var result = await base.InitializeInternal();
            // Runs after base initialization because the Name getter reads Model.Name. It is not
            // awaited.
            ValidateNameUnique();

            if (Id is null)
            {
                // A new template starts with one empty row on a fresh line DTO and an empty line
                // list, so SupportSave is true for it.
                _items = new(new[] { CreatedItem(new(), true) });

                Model.ExpenseTemplateItems = new List<ExpenseTemplateItemDto>();
            }
            else
            {
                // Stored lines become filled rows, and one empty row follows them. For example,
                // two stored lines give three rows.
                _items = new(Model.ExpenseTemplateItems.Select(x => CreatedItem(x, false)));
                AddNewEmptyItem(true);
            }

            return result;
        }

        protected override bool CanSave(BaseChildControl window)
        {
            // Empty rows are skipped. With a valid filled row, an invalid filled row and an empty
            // row, All returns false and saving stays disabled.
            return base.CanSave(window) && Items is not null && Items.Where(x => !x.IsEmptyItem).All(x => x.IsValid());
        }

        protected override async Task<bool> Save(BaseChildControl window)
        {
            // The filled rows are taken into the model before it is sent, new or existing.
            if (SupportSave)
                CommitChanges();
            long? savedId = await _expenseTemplateService.Save(Model);

            // The id reaches the window before the null check, so after a failed save the window
            // receives null.
            window.SetGuiParameters("saved-id", savedId);

            // A missing id counts as a failed save.
            if (!savedId.HasValue)
                return false;

            // The expense template list reloads on the saved template.
            Messenger.Send(EventMessageTypes.ExpenseTemplateAdded, Model);
            return true;
        }

        /// <summary>
        /// This is async void, so callers cannot await it. IsNameUnique and the Name validation
        /// change only after the service answers.
        /// </summary>
        private async void ValidateNameUnique()
        {
            if (string.IsNullOrEmpty(Name))
            {
                IsNameUnique = true;
            }
            else
            {
                // The template's Id and the model's ItemId are sent with the name. Id is null for
                // a new template.
                IsNameUnique = await _expenseTemplateService.IsNameUnique(Name, Id, Model.ItemId);
            }

            Validate(() => Name);
            // Lets commands such as save recheck their state against the new validation result.
            RaiseCanExecuteChanged();
        }

        public void DeleteTemplateItem()
        {
            // The selected row is removed, and an empty row is appended every time.
            Items.Remove(SelectedModel);
            AddNewEmptyItem(true);
        }

        protected virtual bool CanDeleteTemplateItem()
        {
            // Requires a selection that is not the empty input row.
            return SelectedModel is not null && !SelectedModel.IsEmptyItem;
        }
    }
}
