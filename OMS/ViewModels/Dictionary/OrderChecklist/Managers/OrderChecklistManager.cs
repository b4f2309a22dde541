/*
 * Opens the order checklist window for one or many orders and passes the resulting checklist log
 * models to the checklist service for saving. Open stores an OrderChecklistInputParamDto under the
 * "ChecklistId" view parameter, which is the key OrderChecklistViewModel reads on initialization.
 * It then shows the checklist window and takes back a SaveOrderChecklistLogModel if the window
 * produced one. OpenForType and IsChecklistExist find a checklist through a one-row search by
 * business object type, brands and categories. BulkOpen runs Open for each order in turn.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using MireDex.Client.Utils;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.Dictionaries.Brand;
using OMS.Models.Shared.Dictionaries.OrderChecklist;
using OMS.Models.Shared.Filter;
using OMS.Models.Shared.Interfaces;
using OMS.Navigation;
using OMS.Remote.Services.Dictionaries;
using OMS.Shared.Common.Enums;
using OMS.View.Core.Models;

namespace OMS.ViewModels.Dictionary.OrderChecklist.Managers
{
    public class OrderChecklistManager
    {
        private readonly OrderChecklistService _orderChecklistService;
        private readonly NavigationExplorer _navigationExplorer;
        private readonly ViewParams _viewParams;

        public OrderChecklistManager(OrderChecklistService orderChecklistService,
                                     NavigationExplorer navigationExplorer, 
                                     ViewParams viewParams)
        {
            _orderChecklistService = orderChecklistService;
            _navigationExplorer = navigationExplorer;
            _viewParams = viewParams;
        }

        /// <summary>
        /// When no checklist is given, the first match by type, brands and categories is used. If
        /// nothing matches, null is returned.
        /// </summary>
        public async Task<SaveOrderChecklistLogModel> OpenForType(NameDto order, IList<BrandDto> brands, IList<NameDescriptionDto> categories, OrderChecklistDto orderChecklist = null)
        {
            // The service is searched only when the caller gives no checklist, and a search miss
            // returns null without opening any window.
            if (orderChecklist == null)
            {
                var checklist = await GetByTypeAndBrandAsync(order.BusinessObjectType, brands, categories);
                return checklist == null ? null : Open(order, checklist);
            }

            return Open(order, orderChecklist);
        }

        public async Task<bool> IsChecklistExist(BusinessObjectType type, IList<BrandDto> brands, IList<NameDescriptionDto> categories)
        {
            // A found checklist without an Id counts as missing, so the result is true only for a
            // match that has an Id.
            var checklist = await GetByTypeAndBrandAsync(type, brands, categories);
            return checklist != null && checklist.Id.HasValue;
        }

        /// <summary>
        /// Each order yields at most one entry. Orders with a checklist Id open the window one
        /// after another and are kept only when a non-empty model comes back. Orders without a
        /// checklist get an IsEmpty placeholder, so they still appear in the result. Whenever an
        /// entry is added, order.Id.Value is read, so those orders must have an Id.
        /// </summary>
        public IList<SaveOrderChecklistLogModel> BulkOpen(IList<IRequiredChecklist> orders, BusinessObjectType type)
        {
            var models = new List<SaveOrderChecklistLogModel>();

            foreach (var order in orders)
            {
                if (order.OrderChecklist?.Id != null)
                {
                    var model = Open(new NameDto(order.Id, order.Number, type), order.OrderChecklist);
                    if (model != null && !model.IsEmpty)
                    {
                        // The window's result is tied back to its order here, because the
                        // checklist view model's Save fills only Type and Checklist.
                        model.OrderId = order.Id.Value;
                        models.Add(model);
                    }
                }
                else
                {
                    models.Add(new SaveOrderChecklistLogModel 
                    { 
                        OrderId = order.Id.Value,
                        Type = type, 
                        IsEmpty = true 
                    });
                }
            }

            return models;
        }

        public async Task<bool> BulkSaveOrderChecklistLog(IList<SaveOrderChecklistLogModel> models)
        {
            return await _orderChecklistService.BulkSaveOrderChecklistLog(models);
        }

        public async Task<bool> SaveLog(SaveOrderChecklistLogModel model)
        {
            return await _orderChecklistService.SaveOrderChecklistLog(model);
        }

        public SaveOrderChecklistLogModel Open(NameDto order, OrderChecklistDto orderChecklist)
        {
            // This is written before ShowOrderChecklistMdi, so the parameter is already present
            // under the same "ChecklistId" key the checklist view model reads.
            _viewParams["ChecklistId"] = new OrderChecklistInputParamDto
            {
                Id = orderChecklist.Id,
                BusinessObjectType = order.BusinessObjectType,
                Order = order
            };

            var result = _navigationExplorer.ShowOrderChecklistMdi(orderChecklist.Name);

            // Null comes back whenever the window closes without a SaveOrderChecklistLogModel
            // output.
            if (result.HasOutputResult<SaveOrderChecklistLogModel>())
                return result.GetOutputResult<SaveOrderChecklistLogModel>();

            return null;
        }

        private async Task<OrderChecklistDto> GetByTypeAndBrandAsync(BusinessObjectType type, IList<BrandDto> brands, IList<NameDescriptionDto> categories)
        {
            // Both brand and category matching are marked required, and entries without an Id are
            // dropped: brands with Ids 3, null and 7 give BrandIds [3, 7]. A null brand or
            // category list leaves that Id list null. Skip 0 and Take 1 ask for one row, so when
            // several checklists match, the first one the service returns wins.
            return (await _orderChecklistService.Search(new OrderChecklistFilter
            {
                RequiredSearchByBrands = true,
                RequiredSearchByCategories = true,
                Type = type,
                BrandIds = brands?.Where(x => x.Id.HasValue).Select(x => x.Id.Value).ToList(),
                CategoryIds = categories?.Where(x => x.Id.HasValue).Select(x => x.Id.Value).ToList(),
                Skip = 0,
                Take = 1,
            })).FirstOrDefault();
        }
    }
}
