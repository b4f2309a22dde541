/*
 * Edits one category: the id is read from view parameters and, when present, the category is
 * fetched from the service during initialization. Its fields are exposed to attribute-driven
 * validation rules, and its questions are edited as a collection of row view models. Each Name
 * change starts a server uniqueness check without waiting for it; the result is stored in
 * IsNameUnique, which the ServerUniqueRule on Name reads, and Name is then revalidated. Saving
 * copies the row models back onto the category, stores it, and broadcasts AddedNewModel, which the
 * category list listens for to reload. Cancelling also cancels any pending image upload.
 */
using System.Threading.Tasks;
using Microsoft.VisualStudio.Threading;
using OMS.Attributes;
using OMS.Domain.Models.Filter;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.Dictionaries.Category;
using OMS.Remote.Services.Dictionaries;
using OMS.Utils;
using OMS.Utils.Helpers.Messenger;
using OMS.View;
using OMS.View.Core.UserControls.Base;
using OMS.ViewModels.Core.Attributes;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Core.Validation;
using MireDex.Client.Commands;
using MireDex.Client.Utils;
using OMS.Models.Shared;
using OMS.Resources;
using OMS.Core.Providers;
using OMS.Helpers;
using OMS.Models.Shared.Settings;

namespace OMS.ViewModels.Dictionary.Category;

public class CategoryEditViewModel : EditViewModel<CategoryDto>
{
    private readonly CategoryService _categoryService;
    private readonly CompanySettingsProvider _companySettingsProvider;
    /// <summary>
    /// Result of the last uniqueness check; an empty name counts as unique without asking the
    /// server.
    /// </summary>
    private bool _isNameUnique;
    private ObservableRangeCollection<QuestionEditViewModel> _questions;
    private ObservableRangeCollection<CategoryDto> _categories;

    public CategoryEditViewModel(IValidationManager validationManager, ViewParams viewParams, CategoryService categoryService, NavigationManager navigationManager, Messenger messenger, UploadImageViewModel uploadImageViewModel, CompanySettingsProvider companySettingsProvider) : base(validationManager, viewParams, navigationManager, messenger)
    {
        _categoryService = categoryService;
        UploadImageViewModel = uploadImageViewModel;
        _companySettingsProvider = companySettingsProvider;
    }

    public UploadImageViewModel UploadImageViewModel { get; set; }

    /// <summary>
    /// Paged search over categories: a filter with Skip of zero replaces Categories, and any later
    /// page is appended to it.
    /// </summary>
    public AsyncDelegateCommand<SearchFilterModel> SearchCategoriesCommand => GetAsyncCommand(() => SearchCategoriesCommand, SearchCategories);
    /// <summary>
    /// Enabled only once Questions has been built in InitializeInternal, because AddQuestion reads
    /// its count.
    /// </summary>
    public DelegateCommand AddQuestionCommand => GetCommand(() => AddQuestionCommand, AddQuestion, () => Questions != null);

    public ObservableRangeCollection<CategoryDto> Categories { get => _categories; private set => SetProperty(() => Categories, ref _categories, value); }
    public CategoryDto SelectedParent => Model.Parent;

    /// <summary>
    /// A plain field with no change notification; ServerUniqueRule reads it through
    /// IsUniqueProperty, so the rule only sees a new value after Validate runs again.
    /// </summary>
    public bool IsNameUnique { get => _isNameUnique; set => _isNameUnique = value; }

    /// <summary>
    /// The rules run in Order: required first, then the server uniqueness flag, then the
    /// 50-character limit.
    /// </summary>
    [RequiredRule(Order = 0)]
    [ServerUniqueRule(Order = 1, IsUniqueProperty = nameof(IsNameUnique), ErrorMessage = $"{nameof(Name)} is not unique.")]
    [StringLengthRule(50, Order = 2)]
    public string Name
    {
        get => Model.Name;
        set
        {
            SetProperty(() => Name, () => Model.Name, Model, value);
            // Not awaited, so the setter returns at once and a uniqueness error can show up later,
            // when the server answers.
            ValidateNameUniqueAsync().Forget();
        }
    }


    [StringLengthRule(1000, Order = 0)]
    public string Description { get => Model.Description; set => SetProperty(() => Description, () => Model.Description, Model, value); }

    public bool DoNotShowOnPointOfSale => Model.DoNotShowOnPointOfSale;

    public int? Priority => Model.Priority;

    public int? WeightPriority => Model.WeightPriority;

    /// <summary>
    /// Fixed upper bound that the LessThanOrEquals rule on MinMarginPercent compares against.
    /// </summary>
    public decimal MinMarginPercentMaxValue => 100m;


    /// <summary>
    /// Must be above zero and at most 100; for example, 120 passes the first two rules and fails
    /// the third.
    /// </summary>
    [NotNegativeRule(Order = 0)]
    [NotZeroQtyRule(Order = 1)]
    [LessThanOrEqualsNumericRule(OppositeProperty = nameof(MinMarginPercentMaxValue), SkipOnOppositePropertyNull = true, Order = 2)]
    public decimal? MinMarginPercent { get => Model.MinMarginPercent; set => SetProperty(() => MinMarginPercent, () => Model.MinMarginPercent, Model, value); }

    /// <summary>
    /// Compared against MinMarginPercent rather than against 100; with a minimum of 20, a maximum
    /// of 15 fails the third rule.
    /// </summary>
    [NotNegativeRule(Order = 0)]
    [NotZeroQtyRule(Order = 1)]
    [MoreThanOrEqualsNumericRule(OppositeProperty = nameof(MinMarginPercent), Order = 2)]
    public decimal? MaxMarginPercent { get => Model.MaxMarginPercent; set => SetProperty(() => MaxMarginPercent, () => Model.MaxMarginPercent, Model, value); }

    public bool ShowInKiosk => Model.ShowInKiosk;

    public bool ShowOnMarketplace => Model.ShowOnMarketplace;

    public bool DoNotShowOnDashboard => Model.DoNotShowOnDashboard;

    public bool DoNotShowOnCommissionReport => Model.DoNotShowOnCommissionReport;
    public ObservableRangeCollection<QuestionEditViewModel> Questions { get => _questions; private set => SetProperty(() => Questions, ref _questions, value); }

    public bool UseMarginForCommissions { get; set; }

    protected override void InitViewParamsInternal()
    {
        // A null Id means the category is new.
        Id = ViewParams.Get<long?>(nameof(Id));
    }

    protected override async Task<bool> InitializeInternal()
    {
        await base.InitializeInternal();

        // An existing category replaces the model with the server copy and checks its name at
        // once, so the uniqueness rule starts from a current value; otherwise Model stays as it
        // was after base initialization.
        if (Id.HasValue)
        {
            Model = await _categoryService.Get(Id.Value);
            await ValidateNameUniqueAsync();
        }

        // The category's questions are edited as rows built from its list.
        Questions = new ObservableRangeCollection<QuestionEditViewModel>((Model.Questions ?? []).Select(x => new QuestionEditViewModel { Model = x }));

        return true;
    }

    /// <summary>
    /// Stores the category, takes the stored id onto the model and tells the category list.
    /// </summary>
    protected override async Task<bool> SaveModelAsync(BaseChildControl window)
    {
        // Copies the rows back first, so added and removed questions reach the saved category.
        Model.Questions = Questions.Select(x => x.Model).ToList();
        // Takes the id returned by the service, so a new category carries its stored id in the
        // AddedNewModel message.
        Model.Id = (await _categoryService.Save(Model)).Id;
        Messenger.Send(EventMessageTypes.AddedNewModel, Model);

        return true;
    }

    private void ImageIdChanged(object sender, long? e)
    {
        // A null id clears the category's image.
        Model.ImageId = e;
    }

    protected override void Cancel(BaseChildControl window)
    {
        // Not awaited, so the base cancel runs while the upload cancellation is still in progress.
        UploadImageViewModel.CancelFileAsync().Forget();
        base.Cancel(window);
    }

    private async Task ValidateNameUniqueAsync()
    {
        // Empty names skip the server call and are not revalidated here; the RequiredRule covers
        // them.
        if (string.IsNullOrEmpty(Name))
        {
            IsNameUnique = true;
        }
        else
        {
            // The current Id is sent along with the name; afterwards, the rules on Name run again
            // with the new flag, and command states are refreshed.
            IsNameUnique = await _categoryService.NameUnique(Id, Name);
            Validate(() => Name);
            RaiseCanExecuteChanged();
        }
    }


    private async Task<bool> SearchCategories(SearchFilterModel filter)
    {
        var items = await _categoryService.Search(filter, Id);

        if (filter.Skip == 0)
        {
            Categories = new ObservableRangeCollection<CategoryDto>(items);
        }
        else
        {
            Categories.AddRange(items);
        }

        // True when this page returned anything, so an empty page yields false.
        return items.Count > 0;
    }

    private void AddQuestion()
    {
        // Indexes are 1-based; with three questions, the new one gets Index 4.
        var model = new QuestionEditViewModel
        {
            Model = new QuestionModel { Index = Questions.Count + 1 }
        };

        Questions.Add(model);
    }

    private void DeleteQuestion(QuestionEditViewModel model)
    {
        Questions.Remove(model);

        // Renumbers from 1 after a removal; deleting the second of three questions leaves indexes
        // 1 and 2.
        foreach (var question in Questions)
        {
            question.Index = Questions.IndexOf(question) + 1;
        }
    }
}
