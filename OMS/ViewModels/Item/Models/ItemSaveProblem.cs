/*
 * Immutable description of one problem found while saving an item, naming the tab it belongs to,
 * with an optional labelled async action.
 */
using OMS.Domain.Enums;

namespace OMS.ViewModels.Item.Models
{
    public class ItemSaveProblem
    {
        public ItemSaveProblem(ItemTab tab, string tabName, string message, string? actionLabel = null, Func<Task>? action = null, int count = 1)
        {
            Count = count;
            Tab = tab;
            TabName = tabName;
            Message = message;
            ActionLabel = actionLabel;
            Action = action;
        }

        public ItemTab Tab { get; }
        /// <summary>
        /// Defaults to 1 through the constructor when not given.
        /// </summary>
        public int Count { get; }
        public string TabName { get; }
        public string Message { get; }
        public string? ActionLabel { get; }
        public Func<Task>? Action { get; }
    }
}
