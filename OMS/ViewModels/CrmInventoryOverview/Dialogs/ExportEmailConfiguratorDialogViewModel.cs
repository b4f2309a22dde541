/*
 * Sets up an emailed export. InitViewParamsInternal reads the input model, then InitializeInternal
 * sets the picture defaults, builds one selectable item per shown column and loads the default
 * email template. The items are built either straight from the source columns or through the
 * column selector when a table key is given. Selection state flows both ways: an item's Selected
 * setter calls ChildSelectionChanged to recompute SelectAll, and setting SelectAll pushes the
 * value into every item through SelectInternal, which skips that callback. Apply packs the options
 * and selected column keys into the dialog result, while SaveColumns separately stores column
 * visibility for the table and current user.
 */
using MireDex.Client.Commands;
using MireDex.Client.ViewModels;
using OMS.Remote.Services;
using OMS.Remote.Services.Dictionaries;
using OMS.Shared.Common;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Enums.EmailTemplate;
using OMS.Models.Shared.Crm.ExportFileConfigurator;
using OMS.Models.Shared.Dictionaries.EmailTemplate;
using OMS.Shared.Common.Models;
using OMS.View.Core.Controls.Dialog;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.ColumnPicker;
using OMS.ViewModels.Core.Locators;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Core.Validation;
using OMS.ViewModels.CrmInventoryOverview.Dialogs.Models;
using MireDex.Client.Utils;
using OMS.Domain.Models;
using OMS.Domain.Models.Filter;
using OMS.Navigation;
using OMS.Core.Base.Security;
using OMS.Utils;
using OMS.Utils.Helpers.Messenger;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using OMS.ViewModels.Core.Attributes;

namespace OMS.ViewModels.CrmInventoryOverview.Dialogs;
public class ExportEmailConfiguratorDialogViewModel : ValidationViewModel, ISelectableParentViewModel
{
    private readonly EmailTemplateService _emailTemplateService;
    private readonly SecurityManager _securityManager;
    private readonly NavigationExplorer _navigationExplorer;
    private readonly ColumnSelectorService _columnSelectorService;
    private bool _selectAll;
    /// <summary>
    /// Starts empty so SelectAll, Apply and ChildSelectionChanged can enumerate it before
    /// InitColumns runs.
    /// </summary>
    private ObservableCollection<ExportEmailConfiguratorItemViewModel> _items = new ObservableCollection<ExportEmailConfiguratorItemViewModel>();
    private ExportEmailConfiguratorItemViewModel _selectedModel;
    private int? _pictureHorizontalSizeInEmail;
    private int? _pictureVerticalSizeInEmail;
    private bool _originalSize;
    private bool _attachmentOnly;
    private bool _pictureInBodyOfTheEmailOnly;
    private bool _attachmentsAndPicturesInBodyOfTheEmail;
    private EmailTemplateDto _selectedEmailTemplate;
    private ObservableRangeCollection<EmailTemplateDto> _emailTemplates;
    private ColumnSelectorViewModel _columnSelector;

    public ExportEmailConfiguratorDialogViewModel(IValidationManager validationManager,
        NavigationManager navigationManager, Messenger messenger, ViewParams viewParams,
        EmailTemplateService emailTemplateService, NavigationExplorer navigationExplorer, 
        ColumnSelectorViewModel columnSelector, ColumnSelectorService columnSelectorService,
        SecurityManager securityManager) : base(
        validationManager, navigationManager, messenger, viewParams)
    {
        _emailTemplateService = emailTemplateService;
        _navigationExplorer = navigationExplorer;
        ColumnSelector = columnSelector;
        _columnSelectorService = columnSelectorService;
        _securityManager = securityManager;
    }

    public AsyncDelegateCommand<SearchFilterModel> SearchEmailTemplatesByNameCommand =>
        GetAsyncCommand(() => SearchEmailTemplatesByNameCommand, SearchEmailTemplatesByNameAsync);

    public DelegateCommand OpenEmailTemplateCommand =>
        GetCommand(() => OpenEmailTemplateCommand, OpenEmailTemplate);
    
    public DelegateCommand ApplyCommand => GetCommand<BaseDialogContent>(() => ApplyCommand, Apply, CanApply);

    public DelegateCommand CloseDialogCommand => GetCommand<BaseDialogContent>(() => CloseDialogCommand, CloseDialog);

    public ColumnSelectorViewModel ColumnSelector { get => _columnSelector; set => SetProperty(() => ColumnSelector, ref _columnSelector, value); }

    public bool SelectAll
    {
        get => _selectAll;
        set
        {
            // The change is pushed to the items only when the value actually changes.
            // SelectInternal bypasses each item's Selected setter, so the items do not call
            // ChildSelectionChanged back once per item.
            if (SetProperty(() => SelectAll, ref _selectAll, value))
            {
                foreach (var item in Items)
                {
                    item.SelectInternal(value);
                }
            }
        }
    }

    public ObservableCollection<ExportEmailConfiguratorItemViewModel> Items { get => _items; set => SetProperty(() => Items, ref _items, value); }

    public ExportEmailConfiguratorItemViewModel SelectedModel => _selectedModel;
    
    public int? PictureHorizontalSizeInEmail { get => _pictureHorizontalSizeInEmail; set => SetProperty(() => PictureHorizontalSizeInEmail, ref _pictureHorizontalSizeInEmail, value); }
    public int? PictureVerticalSizeInEmail { get => _pictureVerticalSizeInEmail; set => SetProperty(() => PictureVerticalSizeInEmail, ref _pictureVerticalSizeInEmail, value); }
    public bool AttachmentOnly { get => _attachmentOnly; set => SetProperty(() => AttachmentOnly, ref _attachmentOnly, value); }
    public bool PictureInBodyOfTheEmailOnly { get => _pictureInBodyOfTheEmailOnly; set => SetProperty(() => PictureInBodyOfTheEmailOnly, ref _pictureInBodyOfTheEmailOnly, value); }
    public bool AttachmentsAndPicturesInBodyOfTheEmail { get => _attachmentsAndPicturesInBodyOfTheEmail; set => SetProperty(() => AttachmentsAndPicturesInBodyOfTheEmail, ref _attachmentsAndPicturesInBodyOfTheEmail, value); }
    public bool OriginalSize { get => _originalSize; set => SetProperty(() => OriginalSize, ref _originalSize, value); }
    public ObservableRangeCollection<EmailTemplateDto> EmailTemplates { get => _emailTemplates; set => SetProperty(() => EmailTemplates, ref _emailTemplates, value); }

    [RequiredRule]
    public EmailTemplateDto SelectedEmailTemplate { get => _selectedEmailTemplate; set => SetProperty(() => SelectedEmailTemplate, ref _selectedEmailTemplate, value); }

    public ExportEmailConfiguratorDialogInputModel InputModel { get; set; }

    public void ChildSelectionChanged()
    {
        // Writes the field instead of the setter so the recomputed value is not pushed back down
        // into the items. All() on an empty Items gives true.
        _selectAll = Items.All(x => x.Selected);

        RaisePropertyChanged(() => SelectAll);
    }
    
    public async Task SaveColumns()
    {
        // Needs InputModel to be set. Without a table key there is nothing to save under, so the
        // method returns.
        if (string.IsNullOrWhiteSpace(InputModel.TableKey))
        {
            return;
        }

        // Columns without a key are left out, and each remaining column is turned into its model
        // before visibility is set.
        var columns = ColumnSelector.Columns.Where(x => !string.IsNullOrEmpty(x.ColumnKey))
            .Select(column => column.GetModel()).ToList();

        foreach (var column in columns)
        {
            var exportItem = Items.FirstOrDefault(x => x.ColumnKey == column.ColumnKey);
            // A column with no matching item, such as one dropped by InitColumns because ShowRow
            // was false, is saved as shown.
            column.Show = exportItem?.Selected ?? true;
        }

        await _columnSelectorService.SaveList(InputModel.TableKey, _securityManager.CurrentUser.Id, columns);
    }
    #region Map Methods

    protected override void InitViewParamsInternal()
    {
        if (ViewParams.HasValue<ExportEmailConfiguratorDialogInputModel>("InputModel"))
        {
            InputModel = ViewParams.Get<ExportEmailConfiguratorDialogInputModel>("InputModel");
        }
    }

    #endregion

    #region Init methods

    protected override async Task<bool> InitializeInternal()
    {
        await base.InitializeInternal();

        // The delivery option defaults to picture-in-body-only at original size. The field is
        // written directly and then announced by hand.
        OriginalSize = true;
        _pictureInBodyOfTheEmailOnly = true;
        RaisePropertyChanged(() => PictureInBodyOfTheEmailOnly);

        if (InputModel != null)
        {
            // Without a table key the source columns become items directly. With a key they are
            // wrapped as selector items, passed to ColumnSelector.Init with that key, and the
            // items are then built from ColumnSelector.Columns. With no source columns, Items
            // stays empty.
            if (InputModel.SourceColumns?.Count > 0 && string.IsNullOrWhiteSpace(InputModel.TableKey))
            {
                InitColumns(InputModel.SourceColumns.ToList());
            }
            else if (InputModel.SourceColumns?.Count > 0)
            {
                var columns = new List<ColumnSelectorItemViewModel>();

                foreach (var sourceColumn in InputModel.SourceColumns)
                {
                    var columnModel = DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
                    // Each lambda captures its own sourceColumn, because a foreach loop variable
                    // is fresh on every iteration in C#. This lets each selector item read its own
                    // column's Show and DisplayName.
                    columnModel.Map(sourceColumn.ColumnKey, true, () => sourceColumn.Show,
                        () => sourceColumn.DisplayName);

                    columns.Add(columnModel);
                }

                await ColumnSelector.Init(columns, InputModel.TableKey, true);
                
                InitColumns(ColumnSelector.Columns.ToList());
            }
        }

        // Runs even when InputModel is null, and replaces any earlier selection. It loads with
        // action type None, while SearchEmailTemplatesByNameAsync searches with DocumentAddEmail.
        SelectedEmailTemplate = await _emailTemplateService.LoadDefaultTemplate(BusinessObjectType.CrmInventoryOverview, EmailTemplateActionType.None);

        return true;
    }

    private void InitColumns(List<ColumnSelectorItemViewModel> columns)
    {
        var items = new List<ExportEmailConfiguratorItemViewModel>();

        foreach (var column in columns)
        {
            // Columns whose ShowRow is false get no item, so they never appear in VisibleColumns.
            if (!column.ShowRow)
            {
                continue;
            }

            var item = DependencyContainer.Resolve<ExportEmailConfiguratorItemViewModel>();

            item.ColumnKey = column.ColumnKey;
            item.ColumnName = column.DisplayName;
            // Selected is set before ParentViewModel, so while the items are being built the
            // setter finds no parent and ChildSelectionChanged is not called.
            item.Selected = column.IsVisible;
            item.ParentViewModel = this;

            items.Add(item);
        }

        Items = new ObservableCollection<ExportEmailConfiguratorItemViewModel>(items);
    }

    #endregion

    #region Command methods

    /// <summary>
    /// The result depends only on the validation state: HasErrors and HasUnhandledErrors as the
    /// base class reports them.
    /// </summary>
    private bool CanApply(BaseDialogContent dialog)
    {
        return !HasErrors && !HasUnhandledErrors;
    }

    private void Apply(BaseDialogContent dialog)
    {
        // VisibleColumns keeps the order of Items and holds only the keys of selected items.
        var result = new ExportEmailConfiguratorBaseModel
        {
            AttachmentOnly = AttachmentOnly,
            AttachmentsAndPicturesInBodyOfTheEmail = AttachmentsAndPicturesInBodyOfTheEmail,
            OriginalSize = OriginalSize,
            VisibleColumns = Items.Where(x => x.Selected).Select(x => x.ColumnKey).ToList(),
            PictureHorizontalSizeInEmail = PictureHorizontalSizeInEmail,
            PictureInBodyOfTheEmailOnly = PictureInBodyOfTheEmailOnly,
            PictureVerticalSizeInEmail = PictureVerticalSizeInEmail,
            EmailTemplate = SelectedEmailTemplate,
        };
        // Write back to the InputModel's ResultModel as well.
        if (InputModel?.ResultModel != null)
        {
            InputModel.ResultModel.AttachmentOnly = AttachmentOnly;
            InputModel.ResultModel.AttachmentsAndPicturesInBodyOfTheEmail = AttachmentsAndPicturesInBodyOfTheEmail;
            InputModel.ResultModel.OriginalSize = OriginalSize;
            // A second list is built here, so ResultModel and the returned result do not share one
            // list instance.
            InputModel.ResultModel.VisibleColumns = Items.Where(x => x.Selected).Select(x => x.ColumnKey).ToList();
            InputModel.ResultModel.PictureHorizontalSizeInEmail = PictureHorizontalSizeInEmail;
            InputModel.ResultModel.PictureInBodyOfTheEmailOnly = PictureInBodyOfTheEmailOnly;
            InputModel.ResultModel.PictureVerticalSizeInEmail = PictureVerticalSizeInEmail;
            InputModel.ResultModel.EmailTemplate = SelectedEmailTemplate;
        }

        dialog?.DialogContainer.SetResult(result);
    }

    private void CloseDialog(BaseDialogContent dialog)
    {
        dialog?.DialogContainer.SetResult(null);
    }

    private async Task<bool> SearchEmailTemplatesByNameAsync(SearchFilterModel filter)
    {
        var emailTemplates = await _emailTemplateService.Search(filter,
            OMS.Shared.Common.Enums.BusinessObjectType.CrmInventoryOverview,
            EmailTemplateActionType.DocumentAddEmail);

        // Skip 0 marks a first page, which replaces the collection. Later pages are appended to
        // the existing one.
        if (filter.Skip == 0)
        {
            EmailTemplates = new ObservableRangeCollection<EmailTemplateDto>(emailTemplates);
        }
        else
        {
            EmailTemplates.AddRange(emailTemplates);
        }

        // Returns false when a page comes back empty.
        return emailTemplates.Any();
    }

    private void OpenEmailTemplate()
    {
        // Arguments for the template editor go through this dialog's own ViewParams. With no
        // template selected, Id is cleared and the business object type is written under the
        // "InputModel" key, replacing the value stored there.
        if (SelectedEmailTemplate?.Id != null)
        {
            ViewParams["Id"] = SelectedEmailTemplate.Id;
        }
        else
        {
            ViewParams["Id"] = null;
            ViewParams["InputModel"] = OMS.Shared.Common.Enums.BusinessObjectType.CrmInventoryOverview;
        }

        _navigationExplorer.ShowEmailTemplateEditDialog();
    }

    #endregion
}
public class ExportEmailConfiguratorItemViewModel : NotificationObject, ISelectableChildViewModel<ExportEmailConfiguratorDialogViewModel>, ISelectableItemViewModel
{
    #region Fields
    /// <summary>
    /// Held weakly so an item does not keep its parent dialog alive. The getter returns null if the
    /// parent was never set or has been collected.
    /// </summary>
    private WeakReferenceEx<ExportEmailConfiguratorDialogViewModel> _parentViewModel;
    private bool _selected;
    private string _columnName;
    private string _columnKey;

    #endregion

    #region Properties

    public ExportEmailConfiguratorDialogViewModel ParentViewModel
    {
        get => _parentViewModel?.Target;
        set => _parentViewModel = new WeakReferenceEx<ExportEmailConfiguratorDialogViewModel>(value);
    }

    /// <summary>
    /// The parent callback runs on every set, even when the value is unchanged, because the result
    /// of SetProperty is not checked.
    /// </summary>
    public bool Selected { get => _selected; set { SetProperty(() => Selected, ref _selected, value); ParentViewModel?.ChildSelectionChanged(); } }

    public string ColumnName { get => _columnName; set => SetProperty(() => ColumnName, ref _columnName, value); }

    public string ColumnKey { get => _columnKey; set => SetProperty(() => ColumnKey, ref _columnKey, value); }
    #endregion

    #region Methods

    /// <summary>
    /// Used by the parent's SelectAll setter to change selection and notify the view without
    /// calling ChildSelectionChanged.
    /// </summary>
    public void SelectInternal(bool value)
    {
        _selected = value;

        RaisePropertyChanged(() => Selected);
    }

    #endregion
}
