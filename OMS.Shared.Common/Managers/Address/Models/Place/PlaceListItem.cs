/*
 * Display item for a place suggestion, copied from an autocomplete response item. A null source
 * leaves Name and PlaceId null.
 */
namespace OMS.Shared.Common.Managers.Address.Models.Place
{
    public class PlaceListItem
    {
        public PlaceListItem()
        {
        }

        public PlaceListItem(PlaceListResponseItem responseItem)
        {
            Name = responseItem?.Name;
            PlaceId = responseItem?.PlaceId;
        }


        public string Name { get; set; }
        public string PlaceId { get; set; }

        /// <summary>
        /// Returns Name so the item prints as its label.
        /// </summary>
        public override string ToString()
        {
            return Name;
        }
    }
}
