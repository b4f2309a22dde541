/*
 * Carries the state for editing descriptions: an internal identifier, the new description text,
 * the existing descriptions, a command held for after saving, and the business object type the
 * descriptions belong to.
 */
using System;
using System.Collections.Generic;
using System.Windows.Input;
using OMS.Domain.Models.OrderDescription;
using OMS.Shared.Common.Enums;

namespace OMS.Domain.Models
{
    public class EditDescriptionModel
    {
        public Guid InternalId { get; set; }

        public string NewDescription { get; set; }

        public IList<OrderDescriptionModel> Descriptions { get; set; }
        
        public ICommand PostSaveCommand { get; set; }

        /// <summary>
        ///     Business object type the descriptions belong to.
        /// </summary>
        public BusinessObjectType BusinessObjectType { get; set; }
    }
}
