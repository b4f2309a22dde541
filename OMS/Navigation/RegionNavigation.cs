using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using MireDex.Client.Utils;
using OMS.ViewModels.Core.Locators;
using OMS.ViewModels.Core.Navigation;

namespace OMS.Navigation
{
    // Navigation to a view of a region by a description of the view (as the open purchase order
    // list opens the item receipt).

    /// <summary>
    /// The regions of the main window views are shown in.
    /// </summary>
    public static class NameRegions
    {
        public const string Content = "Content";
    }

    /// <summary>
    /// The keys and values that describe a view.
    /// </summary>
    public static class ViewModelConstants
    {
        public const string ViewType = "ViewType";

        public const string ItemReceiptDetailedViewModel = "ItemReceiptDetailedViewModel";
    }

    public static class RegionNavigationExtensions
    {
        /// <summary>
        /// The views a region can show, each with its description and how it opens.
        /// </summary>
        private static readonly IList<(string Region, IReadOnlyDictionary<string, string> View, Action<NavigationExplorer> Open)> Views =
            new List<(string, IReadOnlyDictionary<string, string>, Action<NavigationExplorer>)>
            {
                (NameRegions.Content,
                 new Dictionary<string, string> { [ViewModelConstants.ViewType] = ViewModelConstants.ItemReceiptDetailedViewModel },
                 explorer => explorer.ShowItemReceipt())
            };

        /// <summary>
        /// Opens, in the region, the first view whose description the filter accepts, with the
        /// given parameters in the view parameters; nothing opens when no view matches.
        /// </summary>
        public static Task Navigate(this NavigationManager navigationManager, string region,
            Func<IReadOnlyDictionary<string, string>, bool> viewFilter, IDictionary<string, object> parameters)
        {
            var view = Views.FirstOrDefault(x => x.Region == region && viewFilter(x.View));
            if (view.Open == null)
            {
                return Task.CompletedTask;
            }

            var viewParams = DependencyLocatorBase.DependencyContainer.Resolve<ViewParams>();
            foreach (var parameter in parameters ?? new Dictionary<string, object>())
            {
                viewParams[parameter.Key] = parameter.Value;
            }

            view.Open(DependencyLocatorBase.DependencyContainer.Resolve<NavigationExplorer>());

            return Task.CompletedTask;
        }
    }
}
