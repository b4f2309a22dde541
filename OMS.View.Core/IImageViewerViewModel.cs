using OMS.Shared.Common.Enums.Storage;

namespace OMS.View.Core
{
    /// <summary>
    /// View model of the image viewer: the viewer hands it the owner (source type and id) and the image to show.
    /// </summary>
    public interface IImageViewerViewModel
    {
        void SetSourceType(StorageSourceType type);

        void SetSourceId(long? id);

        void SetImageId(long? id);
    }
}
