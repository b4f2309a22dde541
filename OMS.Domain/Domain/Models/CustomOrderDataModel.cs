/*
 * Groups the item custom fields and custom dictionaries with the name of the column where they
 * start.
 */
using System.Collections.Generic;
using OMS.Models.Shared.Base;

namespace OMS.Domain.Models
{
    public class CustomOrderDataModel
    {
        public IList<NameIndexDto> ItemsCustomFields { get; set; }
        
        public IList<NameIndexDto> ItemsCustomDictionaries { get; set; }
    
        public string StartColumnName { get; set; }
    }
}
