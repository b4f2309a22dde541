using OMS.DragDropFramework.Enums;
using System.Windows;

namespace OMS.DragDropFramework.Base.Interfaces
{
    /// <summary>
    /// Represents interface for data consumers.
    /// Implementation of this interface will process the data recieved from data provider.
    /// </summary>
    public interface IDataConsumer
    {
        /// <summary>
        /// Tells the drop target which of the four handlers below it may call; members missing from
        /// these flags are not routed.
        /// </summary>
        DataConsumerActions DataConsumerActions { get; }

        void DropTarget_DragEnter(object sender, DragEventArgs e);

        void DropTarget_DragOver(object sender, DragEventArgs e);

        void DropTarget_Drop(object sender, DragEventArgs e);

        void DropTarget_DragLeave(object sender, DragEventArgs e);
    }
}
