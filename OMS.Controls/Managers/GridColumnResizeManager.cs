using OMS.Controls.Behaviors;
using OMS.View.Core.Extensions;
using System;
using System.Collections.Generic;
using System.Linq;
using DxGrid = DevExpress.Xpf.Grid;

namespace OMS.Controls.Managers
{
    /// <summary>
    /// Switches the given columns between the star widths from InitStarRules and fixed widths,
    /// depending on whether the horizontal scrollbar is shown.
    /// </summary>
    public class GridColumnResizeManager
    {
        private readonly IList<DxGrid.GridColumnWidth> _starRules;
        private readonly IList<DxGrid.GridColumnWidth> _resizableRules;

        /// <summary>
        /// Null until the first change is processed, so the first comparison against the view
        /// always counts as a change.
        /// </summary>
        private bool? _isHorizontalScrollBarVisible;
        /// <summary>
        /// Scrollbar visibility as it was after the previous run, used to tell a real change from a
        /// plain focus or refresh.
        /// </summary>
        private bool? _hasScroll;

        public GridColumnResizeManager()
        {
            _starRules = new List<DxGrid.GridColumnWidth>();
            _resizableRules = new List<DxGrid.GridColumnWidth>();
        }

        /// <summary>
        /// Only the first call takes effect; later calls are ignored even with different rules.
        /// </summary>
        public void InitStarRules(params DxGrid.GridColumnWidth[] rules)
        {
            if (_starRules.Any()) return;
            if(rules == null || !rules.Any()) throw new ArgumentException("Empty rules");

            _starRules.AddRange(rules);
        }

        /// <summary>
        /// Must follow InitStarRules, since the counts have to match and the rules are paired by
        /// index with the columns.
        /// </summary>
        public void InitResizableRules(params DxGrid.GridColumnWidth[] rules)
        {
            if (_resizableRules.Any()) return;
            if (rules == null || !rules.Any()) throw new ArgumentException("Empty rules");
            if (rules.Length != _starRules.Count) throw new ArgumentException("Stars and Resizable rules count should be equal");

            _resizableRules.AddRange(rules);
        }

        /// <summary>
        /// Only column visibility, column width and size changes are handled; the sender must be a
        /// DxGridLayoutBehavior.
        /// </summary>
        public void Calculate(object sender, DxGridLayoutBehavior.MyEventArgs e, params DxGrid.GridColumn[] columns)
        {
            var allowedTypes = new[]
            {
                DxGridLayoutBehavior.LayoutChangedType.ColumnVisible,
                DxGridLayoutBehavior.LayoutChangedType.ColumnWidth,
                DxGridLayoutBehavior.LayoutChangedType.SizeChanged
            };
            if (!e.LayoutChangedTypes.Any(x => allowedTypes.Contains(x))) return;

            var tableView = ((DxGridLayoutBehavior)sender)?.Grid?.View;
            if (tableView == null) return;

            var columnsChanged = e.LayoutChangedTypes.Contains(DxGridLayoutBehavior.LayoutChangedType.ColumnVisible);

            
            ChangeGridColumnWidths((DxGrid.GridViewBase)tableView, columnsChanged, e.MouseButtonReleased, columns);
        }

        private void ChangeGridColumnWidths(DxGrid.GridViewBase tableView, bool columnsChanged, bool mouseButtonReleased, params DxGrid.GridColumn[] columns)
        {
            if (columns == null || !columns.Any()) throw new ArgumentException("Empty columns");
            if (columns.Length != _starRules.Count) throw new ArgumentException("Columns and rules count should be equal");

            var isFixedButtonColumns = false;

            for (int i = 0; i < columns.Length; i++)
            {
                var width = columns[i].Width;
                var value = width.Value;

                // A fixed column wider than its resizable rule means the user widened it, so the
                // fixed layout has to stay.
                if (!width.IsStar && value > _resizableRules[i].Value)
                {
                    isFixedButtonColumns = true;
                    break;
                }
            }

            var hasStarColumns = columns.Any(x => x.Width.IsStar);

            // Индик об отображении горизонтального скролла в предидущем запуске
            _hasScroll ??= tableView.IsHorizontalScrollBarVisible;

            if (!isFixedButtonColumns)
            {
                for (int i = 0; i < columns.Length; i++)
                {
                    var width = columns[i].Width;
                    var value = width.Value;

                    // A star weight above its rule also counts as widened, e.g. weight 3 against a
                    // rule of 2.
                    if (width.IsStar && value > _starRules[i].Value)
                    {
                        isFixedButtonColumns = true;
                        break;
                    }
                }
            }

            // Showing or hiding a column while there was no scrollbar restores all star widths and
            // skips the scrollbar tracking.
            if (columnsChanged && _hasScroll == false)
            {
                for (var i = 0; i < columns.Length; i++)
                {
                    columns[i].Width = _starRules[i];
                }

                return;
            }

            if (_isHorizontalScrollBarVisible != tableView.IsHorizontalScrollBarVisible || isFixedButtonColumns && _isHorizontalScrollBarVisible == false)
            {
                /*
                 * Если сейчас и до этого горизонтальный скролл есть или сейчас скрыт, до этого не было его появления
                 * Не меняем ключ Width с Star на GridColumnWidth объект при каждом ресайзинге
                 * Это нужно, чтобы при перемещении ползунка ресайзинга, не обновлялась ширина колонок
                 * А ширина колонок обновлялась только при появления скрола, при отпускании мыши, при изменении ширины колонок
                 * Для кнопочных колонок, чтобы не было горизонтального скролла
                 * Без этого, при ресайзнге, по бокам таблицы HoverOut произодился срабатывал
                 * Выделение было на Star колонку (если ее клацнуть, то ничего не изменится), а ширина меняется на Fixed
                 * При этом отображается горизонтальный скролл
                 * Также при фокусе другого окна и обратном переходе на окно с гридом, происходил срабатывание метода
                 */
                var isHorizontalScrollBarVisible = tableView.IsHorizontalScrollBarVisible;
                var isHorizontalScrollVisiblity = tableView.IsHorizontalScrollBarVisible || isFixedButtonColumns;

                // The scrollbar has just disappeared without a mouse release, as on a grid focus
                // change, so the widths stay as they are.
                if (isHorizontalScrollBarVisible == false && _hasScroll == true && mouseButtonReleased == false)
                {
                    // Обычный Фокус для Грида
                    return;
                }

                if (hasStarColumns && isHorizontalScrollVisiblity && !mouseButtonReleased)
                {
                    /*
                     * Показ горизонтального скролла сейчас и до этого
                     * После отпускания мыши ресайзнга, остальные фиксированно-ширновые расширяются
                     * что делает ресайзинг колонок бесполезным
                     * Для фиксированнных колонок становится GridColumnWidth по умолчанию
                     * Star колонки остаются
                     */

                    foreach (var column in columns)
                    {
                        // A default GridColumnWidth replaces the star width, so columns keep their
                        // size and the grid scrolls instead of squeezing them.
                        column.Width = new DxGrid.GridColumnWidth();
                    }
                }
                else
                {
                    // All columns are fixed and the scrollbar is gone, so proportional widths are
                    // restored.
                    if (!hasStarColumns && isHorizontalScrollBarVisible == false && _hasScroll == true)
                    {
                        for (var i = 0; i < columns.Length; i++)
                        {
                            columns[i].Width = _starRules[i];
                        }
                    }
                    else if (_isHorizontalScrollBarVisible != isHorizontalScrollVisiblity)
                    {
                        /*
                        * Если кликнули в грид, но не перемещили ресайзнг (для фиксированных колонок)
                        * Ничего дальше не меняем, не показывается/ не скрывается горизонтальный скролл
                        * Все так и остается, так как первоначально в конфиге Fixed(ширина колонок равна указанному значению,
                        * а не на звездообразную, что не позволяет показать горизонтальный скрол
                        */
                        for (var i = 0; i < columns.Length; i++)
                        {
                            if (isHorizontalScrollVisiblity)
                            {
                                columns[i].Width = new DxGrid.GridColumnWidth();
                            }
                            else
                            {
                                columns[i].Width = _starRules[i];
                            }
                        }
                    }
                }

                // Records the scrollbar state including widened columns, so a widened column
                // counts as scrolled on the next run.
                _isHorizontalScrollBarVisible = isHorizontalScrollVisiblity;
            }

            // Updated on every handled call, including the ones that change no width.
            _hasScroll = tableView.IsHorizontalScrollBarVisible;
        }
    }
}
