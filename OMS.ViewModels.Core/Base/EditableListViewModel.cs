using System.ComponentModel;

using MireDex.Client.Commands;
using MireDex.Client.Utils;

using MoreLinq;

using OMS.Core.Base;

using OMS.Models.Shared.Base.Filter;

using OMS.Remote.Services.Interfaces;

using OMS.Resources;

using OMS.Shared.Common.Models;
using OMS.Shared.Common.Weak;

using OMS.Utils;
using OMS.Utils.Helpers.Messenger;

using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Core.Validation;

namespace OMS.ViewModels.Core.Base;

/// <summary>
/// Базовая модель представления для списка<br />
/// С аннотациями к модели<br />
/// <br />
/// Вынес пагинацию, поиска и сортировки на сервер<br />
/// <see cref="CanLoad"/><br />
/// <see cref="LoadMore"/><br />
/// <see cref="LoadInternal"/><br />
/// <see cref="ApplySearchParams"/><br />
/// <br />
/// Все действия с данными возвращают TEditViewModel, а не TModel, т.к. нужно уметь редактировать данные и реализовано через него
/// Автомаппера нет ввиду невозможности работать с моделями TEditViewModel, т.к. нужно уметь поддерживать связь и реализовано через MapSearchResultToItems
/// Модель достаётся только для работы по ней в EditViewModel через SelectedModel.Model
/// </summary>
/// <typeparam name="TModel">Тип модели сервера</typeparam>
/// <typeparam name="TFilter">Тип фильтра поиска</typeparam>
public abstract class EditableListViewModel<TModel, TFilter, TEditViewModel> : ValidationViewModel where
    TModel : IIdModel where
    TFilter : BaseFilter where
    TEditViewModel : EditViewModel<TModel>

{
    #region Инициализация

    /// <summary>
    /// Items is created here so it is never null once the list exists.
    /// </summary>
    protected EditableListViewModel(IValidationManager validationManager,
        ViewParams viewParams,
        ISearchService<TModel, TFilter> service,
        NavigationManager navigationManager,
        Messenger messenger) : base(
        validationManager,
        navigationManager,
        messenger,
        viewParams)
    {
        Service = service;

        Items = new ObservableRangeCollection<TEditViewModel>();
    }

    protected readonly ISearchService<TModel, TFilter> Service;

    #endregion Инициализация

    #region Свойства

    public SimpleAsyncDelegateCommand DeleteCommand
        => GetAsyncCommand(() => DeleteCommand, Delete, CanDelete);

    public DelegateCommand EditCommand
        => GetCommand(() => EditCommand, EditModel, CanEditModel);

    public DelegateCommand NewCommand
        => GetCommand(() => NewCommand, NewModel);

    public DelegateCommand ClearFilterCommand
        => GetCommand(() => ClearFilterCommand, ClearFilter);

    public SimpleAsyncDelegateCommand LoadMoreCommand
        => GetAsyncCommand(() => LoadMoreCommand, LoadMore);

    public DelegateCommand AddUserTaskCommand
        => GetCommand(() => AddUserTaskCommand, AddUserTask);

    /// <summary>
    /// Коллекция данных
    /// </summary>
    public virtual ObservableRangeCollection<TEditViewModel> Items { get; }

    private EditViewModel<TModel>? _selectedModel;

    /// <summary>
    /// Выбранная модель из таблицы
    /// </summary>
    public virtual EditViewModel<TModel>? SelectedModel
    {
        get => _selectedModel;
        set
        {
            if (!SetProperty(() => SelectedModel, ref _selectedModel, value))
            {
                return;
            }

            RaisePropertyChanged(() => HasSelected);
            OnSelectedModelChanged();
        }
    }

    public FastSmartWeakEvent<EventHandler<EventArgs>> SelectedModelChanged { get; } = new();

    private TFilter? _filter;

    /// <summary>
    /// Фильтр поиска
    /// </summary>
    public virtual TFilter? Filter
    {
        get => _filter;
        set => SetProperty(() => Filter, ref _filter, value);
    }

    private bool _noItems;

    /// <summary>
    /// Нет данных для отображения
    /// </summary>
    public virtual bool NoItems
    {
        get => _noItems;
        set => SetProperty(() => NoItems, ref _noItems, value);
    }

    /// <summary>
    /// Сообщение, когда нет данных для отображения
    /// </summary>
    public virtual string NoItemsMessage => Dictionary.l_noItems;

    /// <summary>
    /// Выбрана ли модель из таблицы
    /// </summary>
    public virtual bool HasSelected => SelectedModel != null;

    /// <summary>
    /// Можно ли добавлять новые данные
    /// </summary>
    public virtual bool CanAddNew => true;

    /// <summary>
    /// Можно ли редактировать данные
    /// </summary>
    public virtual bool CanEdit => true;

    #endregion Свойства

    #region Переменные

    /// <summary>
    /// Можно ли загружать дополнительные данные из-за infinity scroll
    /// </summary>
    protected bool CanLoad { get; set; }

    /// <summary>
    /// Клиентский лимит взятия данных
    /// </summary>
    protected virtual long Take => 50L;

    #endregion Переменные

    #region Поддержка актуальности

    protected override async Task RefreshDataInternal(bool externalRefresh = false)
    {
        await Search();
    }

    protected override Task RefreshViewParamsInternal()
    {
        InitViewParams();

        return Task.CompletedTask;
    }

    /// <summary>
    /// Validation runs before the notifications so bindings read fresh error state.
    /// </summary>
    public override void RaisePropertiesChanged()
    {
        ValidationManager.Validate(this, false);

        base.RaisePropertiesChanged();
    }

    #endregion Поддержка актуальности

    #region Infrastructure

    /// <summary>
    /// Filter must exist before LoadInternal, which dereferences it with the null-forgiving
    /// operator.
    /// </summary>
    protected override async Task<bool> InitializeInternal()
    {
        await base.InitializeInternal();

        CanLoad = true;

        Filter = (TFilter)Activator.CreateInstance(typeof(TFilter))!;
        RefreshCounters();

        await LoadInternal();

        return true;
    }

    /// <summary>
    /// Загрузка данных по фильтру
    /// </summary>
    /// <param name="concat">Присоединить или перезаписать данные</param>
    protected virtual async Task LoadInternal(bool concat = false)
    {
        if (!CanLoad)
        {
            return;
        }

        CanLoad = false;

        // Paging offset comes from the current item count, so with Take 50 and 100 loaded, the
        // next page asks for Skip 100, Take 50.
        Filter!.Skip = concat ? Items.Count : 0L;
        Filter.Take = Take;

        ApplySearchParams();

        RefreshCounters();

        Wait(true);
        IEnumerable<TModel> result;
        try
        {
            result = await Service.Search(Filter);
        }
        catch
        {
            Wait(false);
            CanLoad = true;
            throw;
        }

        // Old items are unhooked before the replace so their change events no longer trigger
        // validation on this list.
        if (!concat)
        {
            foreach (var item in Items)
            {
                PropertyChangedEventManager.RemoveHandler(item, Item_PropertyChanged, string.Empty);
            }
        }

        // Mapping runs on a thread-pool thread; MapSearchResultToItems must not touch UI-bound
        // state.
        var items = (await MapSearchResults(result)).ToList();

        Wait(false);

        if (!concat)
        {
            // Old edit models are destroyed before being replaced; in concat mode the existing
            // ones are kept alive.
            DestroyItems();
            Items.ReplaceRange(items);
        }
        else
        {
            Items.AddRange(items);
        }

        LoadAdditionalData();

        // Only the newly loaded items are hooked, so earlier pages are not subscribed twice.
        foreach (var item in items)
        {
            PropertyChangedEventManager.AddHandler(item, Item_PropertyChanged, string.Empty);
        }

        NoItems = Items.Count == 0;

        // Further loads are allowed again once this one has completed.
        CanLoad = true;
    }

    protected virtual void LoadAdditionalData() { }

    /// <summary>
    /// Применить фильтр поиска
    /// </summary>
    protected virtual void ApplySearchParams() { }

    protected async Task<IEnumerable<TEditViewModel>> MapSearchResults(IEnumerable<TModel> items)
    {
        return await Task.Run(() => MapSearchResultToItems(items));
    }

    /// <summary>
    /// Получение данных из DTO в табличные
    /// </summary>
    /// <param name="items">DTO данные</param>
    /// <returns>Данные для таблицы</returns>
    protected abstract IEnumerable<TEditViewModel> MapSearchResultToItems(IEnumerable<TModel> items);

    protected void OnSelectedModelChanged()
    {
        SelectedModelChanged.Raise(this, EventArgs.Empty);
    }

    /// <summary>
    /// Действие перед закрытием с сохранением
    /// </summary>
    protected override void DestroyInternal()
    {
        DestroyItems();
        foreach (var item in Items)
        {
            PropertyChangedEventManager.RemoveHandler(item, Item_PropertyChanged, string.Empty);
        }

        base.DestroyInternal();
    }

    #endregion Infrastructure

    #region Actions

    #region Delete

    /// <summary>
    ///     Команда удаления
    /// </summary>
    protected virtual async Task Delete()
    {
        // Reloads from the first page; derived classes perform the actual removal before calling
        // this.
        await LoadInternal();
    }

    protected virtual bool CanDelete()
    {
        return SelectedModel != null;
    }

    #endregion Delete

    #region Edit

    /// <summary>
    ///     Команда редактирования
    /// </summary>
    protected virtual void EditModel()
    {
        // The selected row must have a loaded Model with an Id; CanEditModel only checks the row.
        ViewParams["Id"] = SelectedModel!.Model!.Id;

        ShowEditDialog();
    }

    protected virtual bool CanEditModel()
    {
        return SelectedModel != null;
    }

    #endregion Edit

    #region New

    /// <summary>
    ///     Команда добавления
    /// </summary>
    protected virtual void NewModel()
    {
        ShowEditDialog();
    }

    #endregion New

    protected virtual void ShowEditDialog() { }

    #endregion Actions

    #region Filter

    /// <summary>
    /// Команда поиска данных
    /// </summary>
    protected virtual async Task Search()
    {
        await LoadInternal();
    }

    /// <summary>
    /// Команда вызова загрузки дополнительных данных
    /// </summary>
    protected virtual async Task LoadMore()
    {
        if (!CanLoad)
        {
            return;
        }

        await LoadInternal(true);
    }

    /// <summary>
    /// Команда очищения фильтра
    /// </summary>
    protected virtual void ClearFilter()
    {
        // Derived lists must override this or the command throws.
        throw new NotImplementedException(Dictionary.e_clearFilterNotImplemented);
    }

    #endregion Filter

    protected virtual void RefreshCounters() { }
    protected virtual void DestroyItems()
    {
        // Destroy is called only when the edit view model type implements IBaseViewModel.
        if (typeof(IBaseViewModel).IsAssignableFrom(typeof(TEditViewModel)))
        {
            foreach (TEditViewModel item in Items)
            {
                ((IBaseViewModel)item).Destroy();
            }
        }
    }

    #region Права пользователя

    protected virtual void AddUserTask()
    {
    }

    #endregion

    /// <summary>
    /// Any item property change revalidates and refreshes the whole list.
    /// </summary>
    private void Item_PropertyChanged(object? sender, PropertyChangedEventArgs e)
    {
        RaisePropertiesChanged();
    }
}
