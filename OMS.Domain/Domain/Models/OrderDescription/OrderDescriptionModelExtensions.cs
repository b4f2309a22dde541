/*
 * Makes sure an order line has its primary and secondary descriptions. An empty or missing list
 * becomes the pair Primary then Secondary, with ShowAsDefault set from the item's default type. A
 * single-entry list gets whichever of the two is missing, the primary in front and the secondary
 * at the end. Lists of two or more are returned unchanged.
 */
using System.Collections.Generic;
using System.Linq;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Enums.Item;

namespace OMS.Domain.Models.OrderDescription
{
    public static class OrderDescriptionModelExtensions
    {
        /// <summary>
        /// Returns the source's own list after any changes; objectType is stamped on each
        /// description it creates.
        /// </summary>
        public static List<OrderDescriptionModel> TryInitOrderDescriptions(
            this IOrderDescriptionSource orderDescriptionSource,
            BusinessObjectType objectType,
            string primaryDescription,
            string secondaryDescription,
            DefaultItemDescriptionType defaultItemDescriptionType)
        {
            if(orderDescriptionSource.Descriptions is null || !orderDescriptionSource.Descriptions.Any())
            {
                var descriptions = new List<OrderDescriptionModel>();
                var primary = GetNew(primaryDescription, DefaultItemDescriptionType.Primary, objectType);
                descriptions.Add(primary);

                var secondary = GetNew(secondaryDescription, DefaultItemDescriptionType.Secondary, objectType);
                descriptions.Add(secondary);

                // When the default type is neither Primary nor Secondary, neither new description
                // is marked as default.
                if (defaultItemDescriptionType == DefaultItemDescriptionType.Primary)
                    primary.ShowAsDefault = true;
                else if (defaultItemDescriptionType == DefaultItemDescriptionType.Secondary)
                    secondary.ShowAsDefault = true;

                orderDescriptionSource.Descriptions = descriptions;
            }
            else if(orderDescriptionSource.Descriptions.Count == 1)
            {
                if (orderDescriptionSource.Descriptions.FirstOrDefault(c => c.DescriptionType == DefaultItemDescriptionType.Primary) == null)
                {
                    var primary = GetNew(primaryDescription, DefaultItemDescriptionType.Primary, objectType);
                    orderDescriptionSource.Descriptions.Insert(0, primary);
                }

                if (orderDescriptionSource.Descriptions.FirstOrDefault(c => c.DescriptionType == DefaultItemDescriptionType.Secondary) == null)
                {
                    var secondary = GetNew(secondaryDescription, DefaultItemDescriptionType.Secondary, objectType);
                    orderDescriptionSource.Descriptions.Add(secondary);
                }
            }

            return orderDescriptionSource.Descriptions;
        }

        /// <summary>
        /// Creates an unsaved description with the given text, kind and document type; text may be
        /// null.
        /// </summary>
        private static OrderDescriptionModel GetNew(string text, DefaultItemDescriptionType defaultItemDescriptionType, BusinessObjectType objectType)
        {
            return new OrderDescriptionModel
            {
                Text = text,
                DescriptionType = defaultItemDescriptionType,
                Type = objectType
            };
        }
    }
}
