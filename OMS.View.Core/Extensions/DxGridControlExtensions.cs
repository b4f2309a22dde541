/*
 * Attached properties that add three behaviours to a DevExpress GridControl: a command run when
 * the user scrolls down past a fraction of the scrollable height, a header-click sort command that
 * cycles a per-header sort order, and columns built at runtime for order custom fields and
 * dictionaries. Each behaviour starts in a property-changed callback. When the visual tree is not
 * ready yet, the callback hands its work to the grid's Loaded event, and for scrolling also to
 * IsVisibleChanged. Event handlers are kept single by removing them before adding them. All
 * generated columns carry the Name "CustomColumn", and both the editable and the read-only
 * generators use that Name to find and remove earlier columns before rebuilding.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using DevExpress.Mvvm.Xpf;
using DevExpress.Xpf.Grid;
using OMS.Domain.Base;
using OMS.Domain.Models;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.Orders;
using OMS.Shared.Common.Enums;
using DevExpress.Xpf.Core.Native;

namespace OMS.View.Core.Extensions
{
    /// <summary>
    /// Расширения для DxGridControl
    /// </summary>
    public class DxGridControlExtensions
    {
        #region ScrollChangedCommand
        /// <summary>
        /// Holds the command run on downward scrolling; the command receives the
        /// ScrollChangedEventArgs as its parameter. It can be set on a GridControl, whose inner
        /// ScrollViewer is then used, or directly on a ScrollViewer.
        /// </summary>
        public static readonly DependencyProperty ScrollChangedCommandProperty =
            DependencyProperty.RegisterAttached("ScrollChangedCommand", typeof(ICommand), typeof(DxGridControlExtensions),
                                                new PropertyMetadata(default(ICommand), OnScrollChangedCommandChanged));

        public static void SetInfiniteScrollDiffCoefficient(DependencyObject element, double value)
        {
            element.SetValue(InfiniteScrollDiffCoefficientProperty, value);
        }

        public static double GetInfiniteScrollDiffCoefficient(DependencyObject element)
        {
            return (double)element.GetValue(InfiniteScrollDiffCoefficientProperty);
        }

        /// <summary>
        /// Threshold for the fraction VerticalOffset / ScrollableHeight above which the scroll
        /// command runs; the default 0.6 means the command fires once the user is past 60% of the
        /// scrollable range. It is read from the enclosing grid when there is one, otherwise from
        /// the ScrollViewer.
        /// </summary>
        public static readonly DependencyProperty InfiniteScrollDiffCoefficientProperty =
            DependencyProperty.RegisterAttached("InfiniteScrollDiffCoefficient", typeof(double),
                                                typeof(DxGridControlExtensions), new PropertyMetadata(0.6));

        public static void SetScrollChangedCommand(DependencyObject element, ICommand value)
        {
            element.SetValue(ScrollChangedCommandProperty, value);
        }

        public static ICommand GetScrollChangedCommand(DependencyObject element)
        {
            return (ICommand)element.GetValue(ScrollChangedCommandProperty);
        }

        /// <summary>
        /// Attaches ScrollViewerOnScrollChanged to a ScrollViewer; for a grid whose ScrollViewer
        /// does not exist yet, the work is handed to the grid's lifecycle events instead.
        /// </summary>
        private static void OnScrollChangedCommandChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ScrollViewer scrollViewer = null;
            if (d is GridControl grid)
            {
                // The ScrollViewer only exists after the grid's template is applied, so on a grid
                // that is not yet loaded this finds nothing and attachment is postponed.
                scrollViewer = grid.FindVisualChildren<ScrollViewer>().FirstOrDefault();
                if (scrollViewer == null)
                {
                    // These grid subscriptions do not depend on the command value; the handlers
                    // attach to the ScrollViewer each time the grid loads or changes visibility,
                    // and the method returns without looking at NewValue.
                    grid.Loaded += GridControl_Loaded;
                    grid.Unloaded += GridControl_Unloaded;
                    grid.IsVisibleChanged += GridControl_IsVisibleChanged;;
                    return;
                }
            }
            
            // Lets the property be set on a ScrollViewer itself; a grid that already has its
            // ScrollViewer also reaches the subscribe/unsubscribe step below.
            if (d is ScrollViewer viewer)
            {
                scrollViewer = viewer;
            }

            if (scrollViewer == null)
            {
                return;
            }
            
            // A non-null command subscribes the handler; setting null after a command unsubscribes
            // it.
            if (e.NewValue != null)
            {
                scrollViewer.ScrollChanged += ScrollViewerOnScrollChanged;
            }
            else
            {
                if (e.OldValue != null)
                {
                    scrollViewer.ScrollChanged -= ScrollViewerOnScrollChanged;
                }
            }
        }
        #endregion

        /// <summary>
        /// Detaches the scroll handler when the grid leaves the visual tree; a later Loaded
        /// attaches it again.
        /// </summary>
        private static void GridControl_Unloaded(object sender, RoutedEventArgs e)
        {
            var scrollViewer = (sender as GridControl)?.FindVisualChildren<ScrollViewer>().FirstOrDefault();
            if (scrollViewer == null) return;
            scrollViewer.ScrollChanged -= ScrollViewerOnScrollChanged;
        }

        private static void GridControl_Loaded(object sender, RoutedEventArgs e)
        {
            var scrollViewer = (sender as GridControl)?.FindVisualChildren<ScrollViewer>().FirstOrDefault();
            if (scrollViewer == null) return;
                
            // Removing first keeps exactly one subscription when Loaded fires several times for
            // the same grid.
            scrollViewer.ScrollChanged -= ScrollViewerOnScrollChanged;
            scrollViewer.ScrollChanged += ScrollViewerOnScrollChanged; 
        }

        /// <summary>
        /// An async void event handler; the await resumes on the UI thread through WPF's
        /// synchronization context, so the continuation can touch the visual tree.
        /// </summary>
        private static async void GridControl_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            var gridControl = sender as GridControl;

            // Waits 50 ms before searching, so that a ScrollViewer created after the visibility
            // change has time to appear; if it is still absent, nothing is attached.
            await Task.Delay(50);
            
            var scrollViewer = (gridControl)?.FindVisualChildren<ScrollViewer>().FirstOrDefault();
            if (scrollViewer == null) return;
                
            scrollViewer.ScrollChanged -= ScrollViewerOnScrollChanged;
            scrollViewer.ScrollChanged += ScrollViewerOnScrollChanged; 
        }

        /// <summary>
        /// Runs the scroll command only for downward movement, only in a ScrollViewer that can
        /// scroll, and only while the position is past the threshold.
        /// </summary>
        private static void ScrollViewerOnScrollChanged(object sender, ScrollChangedEventArgs e)
        {
            // Upward scrolls and purely horizontal changes (VerticalChange 0) are ignored.
            if (e.VerticalChange <= 0)
            {
                return;
            }
            
            var scrollViewer = sender as ScrollViewer;
            // The enclosing grid, if any, is where the command and the coefficient were set; for a
            // handler attached to a standalone ScrollViewer this is null and the ScrollViewer
            // itself is used.
            var grid = scrollViewer?.FindParent<GridControl>();

            if (scrollViewer == null)
            {
                return;
            }
            
            // Content that fits without scrolling has ScrollableHeight 0, which would make the
            // division below meaningless.
            if(scrollViewer.ScrollableHeight <= 0)
            {
                return;
            }

            // Fraction of the way down the scrollable range; for example, an offset of 450 with a
            // scrollable height of 600 gives 0.75.
            double f = Math.Abs(scrollViewer.VerticalOffset / (scrollViewer.ScrollableHeight));

            var diffValue = GetInfiniteScrollDiffCoefficient((DependencyObject)grid ?? scrollViewer);

            // With the default 0.6, the 0.75 from the example passes. The check repeats on every
            // further downward scroll event, so the command runs again each time while the
            // position stays past the threshold.
            if (f > diffValue)
            {
                GetScrollChangedCommand((DependencyObject)grid ?? scrollViewer).Execute(e);
            }
        }

        #region SortCommand
        /// <summary>
        /// Команда для сортировки данных в таблице
        /// Вешается на GridControl
        /// </summary>
        public static readonly DependencyProperty SortCommandProperty =
            DependencyProperty.RegisterAttached("SortCommand", typeof(ICommand), typeof(DxGridControlExtensions),
                new PropertyMetadata(OnSortCommandChanged));

        public static void SetSortCommand(DependencyObject element, ICommand value)
        {
            element.SetValue(SortCommandProperty, value);
        }

        public static ICommand GetSortCommand(DependencyObject element)
        {
            return (ICommand)element.GetValue(SortCommandProperty);
        }

        /// <summary>
        /// Модель с параметрами для сортировки
        /// </summary>
        public static readonly DependencyProperty CurrentSortingProperty =
            DependencyProperty.RegisterAttached("CurrentSorting", typeof(SortModel), typeof(DxGridControlExtensions),
                new PropertyMetadata(null));

        public static SortModel GetCurrentSorting(DependencyObject element)
        {
            return (SortModel)element.GetValue(CurrentSortingProperty);
        }

        public static void SetCurrentSorting(DependencyObject element, SortModel value)
        {
            element.SetValue(CurrentSortingProperty, value);
        }
        /// <summary>
        /// Direction - направление сортировки для данного заголовка
        /// </summary>

        public static readonly DependencyProperty SortOrderProperty =
            DependencyProperty.RegisterAttached("SortOrder", typeof(SortOrder), typeof(DxGridControlExtensions),
                new PropertyMetadata(SortOrder.None));

        public static SortOrder GetSortOrder(DependencyObject element)
        {
            return (SortOrder)element.GetValue(SortOrderProperty);
        }

        public static void SetSortOrder(DependencyObject element, SortOrder value)
        {
            element.SetValue(SortOrderProperty, value);
        }
        /// <summary>
        /// Разрешить или запретить сортировку по столбцу
        /// </summary>
        public static readonly DependencyProperty AllowSortingProperty =
            DependencyProperty.RegisterAttached("AllowSorting", typeof(bool), typeof(DxGridControlExtensions),
                new PropertyMetadata(false));

        public static bool GetAllowSorting(DependencyObject element)
        {
            return (bool)element.GetValue(AllowSortingProperty);
        }

        public static void SetAllowSorting(DependencyObject element, bool value)
        {
            element.SetValue(AllowSortingProperty, value);
        }

        /// <summary>
        /// Есть ли сортировка по данному заголовку
        /// </summary>
        public static readonly DependencyProperty IsSortedProperty =
            DependencyProperty.RegisterAttached("IsSorted", typeof(bool), typeof(DxGridControlExtensions),
                                                new PropertyMetadata(true));

        public static bool GetIsSorted(DependencyObject element)
        {
            return (bool)element.GetValue(IsSortedProperty);
        }

        public static void SetIsSorted(DependencyObject element, bool value)
        {
            element.SetValue(IsSortedProperty, value);
        }

        /// <summary>
        /// При установке команды - подписываемся на клики по представлению таблицы
        /// </summary>
        private static void OnSortCommandChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            // Only a GridControl is handled, and the new value is not inspected: the mouse handler
            // is attached whether the command is set or cleared, and the click handler skips a
            // null command through its null-conditional call.
            var dataGrid = d as GridControl;
            if (dataGrid == null)
            {
                return;
            }

            // On a loaded grid, View is available now; otherwise attachment waits for Loaded.
            // Removing before adding keeps one subscription even if the command is set several
            // times.
            if (dataGrid.IsLoaded)
            {
                dataGrid.View.PreviewMouseDown -= ViewOnPreviewMouseDown;
                dataGrid.View.PreviewMouseDown += ViewOnPreviewMouseDown;
            }
            else
            {
                // Each change made before loading adds another Loaded lambda, and all of them run
                // on every Loaded, but remove-then-add still leaves a single handler.
                dataGrid.Loaded += (sender, args) =>
                {
                    dataGrid.View.PreviewMouseDown -= ViewOnPreviewMouseDown;
                    dataGrid.View.PreviewMouseDown += ViewOnPreviewMouseDown;
                };
            }
        }

        /// <summary>
        /// Turns a left click on a sortable column's header sort glyph into a SortModel for the
        /// grid's SortCommand, and keeps the per-header SortOrder state in step.
        /// </summary>
        private static void ViewOnPreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            //если клик не левой кнопкой - выходим
            if (e.ChangedButton != MouseButton.Left)
            {
                return;
            }

            // sender is the grid's View; only a TableView is handled, so other view kinds are
            // ignored.
            var view = sender as TableView;
            var dataGrid = view?.FindParent<GridControl>();

            if (view == null || dataGrid == null)
            {
                return;
            }

            // Hit-testing the click position gives both the column and the kind of element under
            // the pointer.
            var hitInfo = view.CalcHitInfo(e.GetPosition(view));
            // AllowSorting is read from the column, not from the grid, and defaults to false, so
            // each sortable column has to opt in.
            if (hitInfo.Column == null || !GetAllowSorting(hitInfo.Column))
            {
                return;
            }
            // Only clicks on the header sort glyph count; clicks elsewhere on the header are left
            // alone.
            if (hitInfo.HitTest != TableViewHitTest.HeaderGlyph)
            {
                return;
            }

            // GridSortGlyphExtensions can veto the click; when it returns true, no command runs
            // and no header state changes.
            if (GridSortGlyphExtensions.ShouldSuppressSort(dataGrid, e.OriginalSource))
            {
                return;
            }

            // SortOrder is stored on the header visual, so the handler searches the grid's header
            // visuals for the one whose DataContext is the clicked column.
            var headers = dataGrid.FindVisualChildren<GridColumnHeaderBase>().ToList();
            var columnHeader =
                headers.FirstOrDefault(x =>
                {
                    if (!(x.DataContext is ColumnBase s))
                        return false;

                    return s == hitInfo.Column;
                });
            //обрабатываем состояние сортировки для данного заголовка
            var curState = GetSortOrder(columnHeader);
            // State cycle: None or Descending becomes Ascending, and Ascending becomes Descending;
            // clicking never returns a header to None. Example: the first click gives Ascending,
            // the second Descending, and the third Ascending again.
            if (curState == SortOrder.None || curState == SortOrder.Descending)
            {
                curState = SortOrder.Ascending;
            }
            else
            {
                curState = SortOrder.Descending;
            }

            // OrderBy uses FieldName and falls back to the header text when FieldName is null.
            var sortModel = new SortModel()
                            {
                                OrderBy = hitInfo.Column.FieldName ?? hitInfo.Column.Header?.ToString(),
                                OrderDirection = curState == SortOrder.Ascending ? OrderDirection.Ascending : OrderDirection.Descending
                            };
            // The command runs before the header states change; a null command is skipped, but the
            // headers are still updated.
            var command = GetSortCommand(dataGrid);
            command?.Execute(sortModel);

            //выставляем выбранную сортировку текущему столбцу
            SetSortOrder(columnHeader, curState);

            //сбрасываем состояния сортировки для остальных заголовков
            foreach (var header in headers.Where(x => x != columnHeader))
            {
                // At most one header keeps a non-None order; every other header, including those
                // of columns that cannot be sorted, is reset.
                SetSortOrder(header, SortOrder.None);
            }
        }
        #endregion

        #region Custom Fields and Dictionaries

        /// <summary>
        /// Кастомная информация по данному заказу
        /// ["Name": "Kind", "Index": 520, "Group": "Order" "ExportPropName": "CustomData.Fields[520]"]
        /// </summary>
        public static readonly DependencyProperty OrderCustomDataProperty = DependencyProperty.RegisterAttached(
            "OrderCustomData", typeof(CustomOrderDataModel), typeof(DxGridControlExtensions),
            new PropertyMetadata(null, OnCustomColumnsChanged));

        /// <summary>
        /// Только для чтения, чтобы не переписать сам <see cref="OrderCustomDataProperty"/> при любых действиях
        /// </summary>
        public static readonly DependencyProperty ReadonlyOrderCustomDataProperty = DependencyProperty.RegisterAttached(
            "ReadonlyOrderCustomData", typeof(CustomOrderDataModel), typeof(DxGridControlExtensions),
            new PropertyMetadata(null, OnReadonlyCustomColumnsChanged));

        public static void SetOrderCustomData(DependencyObject element, OrderCustomDataInfoModel value)
        {
            element.SetValue(OrderCustomDataProperty, value);
        }

        public static CustomOrderDataModel GetOrderCustomData(DependencyObject element)
        {
            return (CustomOrderDataModel)element.GetValue(OrderCustomDataProperty);
        }

        public static void SetReadonlyOrderCustomData(DependencyObject element, OrderCustomDataInfoModel value)
        {
            element.SetValue(ReadonlyOrderCustomDataProperty, value);
        }

        public static CustomOrderDataModel GetReadonlyOrderCustomData(DependencyObject element)
        {
            return (CustomOrderDataModel)element.GetValue(ReadonlyOrderCustomDataProperty);
        }

        /// <summary>
        /// Шаблон для создания столбцов для пользовательских данных
        /// </summary>
        public static readonly DependencyProperty CustomFieldColumnsGeneratorTemplateProperty =
            DependencyProperty.RegisterAttached(
                "CustomFieldColumnsGeneratorTemplate", typeof(DataTemplate), typeof(DxGridControlExtensions));

        public static void SetCustomFieldColumnsGeneratorTemplate(DependencyObject element, DataTemplate value)
        {
            element.SetValue(CustomFieldColumnsGeneratorTemplateProperty, value);
        }

        public static DataTemplate GetCustomFieldColumnsGeneratorTemplate(DependencyObject element)
        {
            return (DataTemplate)element.GetValue(CustomFieldColumnsGeneratorTemplateProperty);
        }

        /// <summary>
        /// Шаблон для создания столбцов для пользовательских справочников
        /// </summary>
        public static readonly DependencyProperty CustomDictionaryColumnsGeneratorTemplateProperty =
            DependencyProperty.RegisterAttached(
                "CustomDictionaryColumnsGeneratorTemplate", typeof(DataTemplate), typeof(DxGridControlExtensions));

        public static void SetCustomDictionaryColumnsGeneratorTemplate(DependencyObject element, DataTemplate value)
        {
            element.SetValue(CustomDictionaryColumnsGeneratorTemplateProperty, value);
        }

        public static DataTemplate GetCustomDictionaryColumnsGeneratorTemplate(DependencyObject element)
        {
            return (DataTemplate)element.GetValue(CustomDictionaryColumnsGeneratorTemplateProperty);
        }

        /// <summary>
        /// Runs on every change of OrderCustomData, including a change to null, which leaves the
        /// grid with its custom columns removed and none added.
        /// </summary>
        private static void OnCustomColumnsChanged(DependencyObject d,
                                                   DependencyPropertyChangedEventArgs args)
        {
            var grid = d as GridControl;
            if (grid == null)
            {
                return;
            }

            if (grid.IsLoaded)
            {
                AddCustomColumns(grid);
            }
            else
            {
                // One lambda is added for each change made before loading, and each runs on every
                // later Loaded, so the columns are rebuilt from the current value whenever the
                // grid loads again.
                grid.Loaded += (sender, eventArgs) => AddCustomColumns(grid);
            }
        }

        private static void OnReadonlyCustomColumnsChanged(DependencyObject d,
                                                           DependencyPropertyChangedEventArgs args)
        {
            var grid = d as GridControl;
            if (grid == null)
            {
                return;
            }

            if (grid.IsLoaded)
            {
                AddReadonlyCustomColumns(grid);
            }
            else
            {
                grid.Loaded += (sender, eventArgs) => AddReadonlyCustomColumns(grid);
            }
        }

        /// <summary>
        /// Retries because the anchor column named by StartColumnName may not be present yet.
        /// Trace: the attempts with counter 0 and 1 may fail, each followed by a 100 ms wait. The
        /// third attempt runs with force true, which cannot return false, so by then the columns
        /// are always added, at the end if the anchor is still missing.
        /// </summary>
        private static async void AddCustomColumns(GridControl grid)
        {
            var counter = 0;
            bool result;
            do
            {
                result = AddCustomColumnsInternal(grid, counter == 2);
                if (!result)
                {
                    counter++;
                    await Task.Delay(100);
                }
            } while (!result && counter < 3);
        }

        /// <summary>
        /// Rebuilds the template-generated custom columns. It returns false only when the anchor
        /// column is missing and force is false; in that case the earlier custom columns have
        /// already been removed and nothing new is added.
        /// </summary>
        private static bool AddCustomColumnsInternal(GridControl grid, bool force = false)
        {
            //Убираем все добавленные ранее данные
            var oldColumns = grid.Columns.Where(x => x.Name == "CustomColumn").ToList();
            // This also removes columns made by AddReadonlyCustomColumns, since both generators
            // use the same Name.
            if (oldColumns.Count > 0)
            {
                foreach (var item in oldColumns)
                {
                    grid.Columns.Remove(item);
                }

                // Renumbers visible positions to match the order of the Columns collection, so the
                // remaining columns get 0, 1, 2, … with no gaps left by the removed ones.
                for (var n = 0; n < grid.Columns.Count; n++)
                {
                    grid.Columns[n].VisibleIndex = n;
                }
            }

            var orderCustomData = GetOrderCustomData(grid);

            if (orderCustomData == null)
            {
                return true;
            }

            // A null list counts as empty.
            var fieldsCount = orderCustomData.ItemsCustomFields?.Count ?? 0;
            var dictionairesCount = orderCustomData.ItemsCustomDictionaries?.Count ?? 0;

            //Если нет свойств для добавления - выходим
            if (fieldsCount == 0 && dictionairesCount == 0)
            {
                return true;
            }

            GridColumn newColumn;
            /*Нахоим колонку, ПОСЛЕ которой будем выводить эту информацию*/
            int indexOfColumn;
            if (string.IsNullOrEmpty(orderCustomData.StartColumnName))
            {
                // 1000 marks "no anchor": AddRange appends the columns and their VisibleIndex is
                // left unset.
                indexOfColumn = 1000;
            }
            else
            {
                // The anchor is matched by Header equality with StartColumnName, so a header that
                // is not that exact string never matches.
                newColumn = grid.Columns.FirstOrDefault(x => x.Header?.Equals(orderCustomData.StartColumnName) ?? false);
                if (newColumn == null && !force)
                {
                    return false;
                }

                // With force and no anchor this gives -1, which also skips positioning.
                indexOfColumn = newColumn?.VisibleIndex ?? -1;
            }

            // The number of columns being inserted, used as the shift for columns after the
            // anchor.
            var totalCount = fieldsCount + dictionairesCount;

            var itemsToAdd = new List<GridColumn>();
            //Добавляем динамические поля
            if (fieldsCount > 0)
            {
                foreach (var nameId in orderCustomData.ItemsCustomFields)
                {
                    // Each custom field gets a new column built from the field template, with the
                    // field item as its DataContext for the template's bindings.
                    newColumn = ((DataTemplate)grid.GetValue(CustomFieldColumnsGeneratorTemplateProperty)).LoadFromTemplate<GridColumn>();
                    newColumn.DataContext = nameId;
                    // This shared Name is the marker the next rebuild uses to remove these
                    // columns.
                    newColumn.Name = "CustomColumn";

                    itemsToAdd.Add(newColumn);
                }
            }

            //Добавляем справочные данные
            if (dictionairesCount > 0)
            {
                foreach (var item in orderCustomData.ItemsCustomDictionaries)
                {
                    // Dictionary items get their columns from the separate dictionary template, in
                    // the same way.
                    newColumn = ((DataTemplate)grid.GetValue(CustomDictionaryColumnsGeneratorTemplateProperty)).LoadFromTemplate<GridColumn>();
                    newColumn.DataContext = item;
                    newColumn.Name = "CustomColumn";

                    itemsToAdd.Add(newColumn);
                }
            }

            //Вставляем столбцы в нужное положение
            if (itemsToAdd.Count > 0)
            {
                // The new columns are added first and positioned afterwards.
                grid.Columns.AddRange(itemsToAdd);
                if (indexOfColumn > -1)
                {
                    //сначала раздвигаем остальные колонки
                    if (indexOfColumn < 1000)
                    {
                        // Columns sitting after the anchor are pushed right by the number of new
                        // columns, including the column directly after the anchor.
                        foreach (var item in grid.Columns.Where(x =>
                                                                    x.Name != "CustomColumn" && x.VisibleIndex >
                                                                    indexOfColumn))
                        {
                            item.VisibleIndex = item.VisibleIndex + totalCount;
                        }
                        //потом добавляем наши
                        foreach (var item in itemsToAdd)
                        {
                            // Example: an anchor at VisibleIndex 3 with two fields and one
                            // dictionary (totalCount 3) moves the other columns at 4 and 5 to 7
                            // and 8; the new columns take 4, 5 and 6, fields first.
                            item.VisibleIndex = ++indexOfColumn;
                        }
                    }
                }
            }

            return true;
        }

        /// <summary>
        /// Builds read-only custom columns in code instead of from templates, each with a value
        /// binding and a visibility binding. Unlike the editable variant it makes a single attempt
        /// with no retry, so a missing anchor places the columns at the end.
        /// </summary>
        private static void AddReadonlyCustomColumns(GridControl grid)
        {
            var itemsToAdd = new List<GridColumn>();
            //Убираем все добавленные ранее данные
            var oldColumns = grid.Columns.Where(x => x.Name == "CustomColumn").ToList();
            if (oldColumns.Count > 0)
            {
                foreach (var item in oldColumns)
                {
                    grid.Columns.Remove(item);
                }

                for (var n = 0; n < grid.Columns.Count; n++)
                {
                    grid.Columns[n].VisibleIndex = n;
                }
            }

            var orderCustomData = GetReadonlyOrderCustomData(grid);

            if (orderCustomData == null)
            {
                return;
            }

            var fieldsCount = orderCustomData.ItemsCustomFields?.Count ?? 0;
            var dictionairesCount = orderCustomData.ItemsCustomDictionaries?.Count ?? 0;

            //Если нет свойств для добавления - выходим
            if (fieldsCount == 0 && dictionairesCount == 0)
            {
                return;
            }

            /*Нахоим колонку, ПОСЛЕ которой будем выводить эту информацию*/
            var indexOfColumn = string.IsNullOrEmpty(orderCustomData.StartColumnName) ? 1000 : grid.Columns.FirstOrDefault(x => x.Header?.Equals(orderCustomData.StartColumnName) ?? false)?.VisibleIndex ?? -1;

            // The anchor position computed above is 1000 when there is no StartColumnName, the
            // anchor's VisibleIndex when it is found, and -1 when it is not; totalCount is the
            // shift for columns after it.
            var totalCount = fieldsCount + dictionairesCount;

            //Добавляем динамические поля
            if (fieldsCount > 0)
            {
                foreach (var item in orderCustomData.ItemsCustomFields)
                {
                    // Binds to the row item; for example, field Id 520 reads
                    // CustomData.Fields[520]. The binding is OneWay because the column is
                    // read-only.
                    var binding = new Binding($"CustomData.Fields[{item.Id}]")
                                  {
                                      Mode = BindingMode.OneWay,
                                      UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged
                                  };

                    // Visibility follows a ColumnSelector entry keyed "{Id}-CustomField", for
                    // example "520-CustomField"; FallbackValue true keeps the column visible when
                    // that path cannot be resolved.
                    var columnVisibilityBinding = new Binding($"ColumnSelector[{item.Id}-CustomField].IsVisible")
                                  {
                                      Mode = BindingMode.OneWay,
                                      FallbackValue = true
                                  };

                    var newColumn = new GridColumn()
                                    {
                                        Name = "CustomColumn",
                                        Header = item.Name,
                                        Binding = binding,
                                        ReadOnly = true,
                                    };


                    // Visible is bound rather than fixed, so showing or hiding the column follows
                    // the selector entry.
                    BindingOperations.SetBinding(newColumn, BaseColumn.VisibleProperty, columnVisibilityBinding);

                    itemsToAdd.Add(newColumn);
                }
            }

            //Добавляем справочные данные
            if (dictionairesCount > 0)
            {
                foreach (var item in orderCustomData.ItemsCustomDictionaries)
                {
                    // Dictionary columns show the referenced entry's Name; TargetNullValue turns a
                    // null result into an empty string.
                    var binding = new Binding($"CustomData.Dictionaries[{item.Id}].Name")
                                  {
                                      Mode = BindingMode.OneWay,
                                      UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged,
                                      TargetNullValue = String.Empty
                                  };

                    // Uses the same visibility rule with the key suffix "-CustomDictionary", so a
                    // field and a dictionary with the same Id do not share a selector entry.
                    var visibilityBinding = new Binding($"ColumnSelector[{item.Id}-CustomDictionary].IsVisible")
                                  {
                                      Mode = BindingMode.OneWay,
                                      FallbackValue = true
                                  };

                    var newColumn = new GridColumn()
                                    {
                                        Name = "CustomColumn",
                                        Header = item.Name,
                                        Binding = binding,
                                        ReadOnly = true,
                                    };

                    BindingOperations.SetBinding(newColumn, BaseColumn.VisibleProperty, visibilityBinding);

                    itemsToAdd.Add(newColumn);
                }
            }

            //Вставляем столбцы в нужное положение
            if (itemsToAdd.Count > 0)
            {
                grid.Columns.AddRange(itemsToAdd);
                // Placement works as in the editable variant: -1 (anchor not found) and 1000 (no
                // anchor name) both leave the appended columns where AddRange put them.
                if (indexOfColumn > -1)
                {
                    //сначала раздвигаем остальные колонки
                    if (indexOfColumn < 1000)
                    {
                        foreach (var item in grid.Columns.Where(x =>
                                                                    x.Name != "CustomColumn" && x.VisibleIndex >
                                                                    indexOfColumn))
                        {
                            item.VisibleIndex = item.VisibleIndex + totalCount;
                        }
                        //потом добавляем наши
                        foreach (var item in itemsToAdd)
                        {
                            item.VisibleIndex = ++indexOfColumn;
                        }
                    }
                }
            }
        }

        #endregion
    }
}
