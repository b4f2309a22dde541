/*
 * Wraps one location-tag relation DTO as a row for the panel. Each getter reads the wrapped Model
 * on every access, and Model itself is exposed so the controller can pass the original DTOs on to
 * dialogs.
 */
using MireDex.Client.ViewModels;
using OMS.Models.Shared.Dictionaries.LocationTag;

namespace OMS.ViewModels.LocationTags
{
    public class LocationTagRowViewModel : NotificationObject
    {
        public LocationTagRowViewModel(LocationTagRelationDto model)
        {
            Model = model;
        }

        public LocationTagRelationDto Model { get; }

        public Guid? Id => Model.Id;

        public long DynamicDictionaryItemId => Model.DynamicDictionaryItemId;

        public string LocationTagName => Model.LocationTagName;

        public string LocationTagColor => Model.LocationTagColor;

        public decimal Qty => Model.Qty;

        public string Note => Model.Note;
    }
}
