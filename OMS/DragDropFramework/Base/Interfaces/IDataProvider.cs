using OMS.DragDropFramework.Enums;
using System.Windows;

namespace OMS.DragDropFramework.Base.Interfaces
{
    /// <summary>
    /// Represens interface for classes that start Drag and Drop.
    /// Provides captured data to Drag and Drop services.
    /// </summary>
    public interface IDataProvider
    {
        /// <summary>
        /// Called before a drag starts so the provider can prepare its state.
        /// </summary>
        void Init();

        /// <summary>
        /// You need mouse capture in drag container for correct dragging.
        /// </summary>
        bool NeedsCaptureMouse { get; }

        /// <summary>
        /// The effects.
        /// Default set All drag drop effects.
        /// </summary>
        DragDropEffects AllowedEffects { get; }

        /// <summary>
        /// Which actions from the <see cref="OMS.DragDropFramework.Base.Interfaces.IDataConsumer"/> should DropTarget decorator provocate. Default is DataProviderActions.All.
        /// </summary>
        DataProviderActions DataProviderActions { get; }

        /// <summary>
        /// The is supported container.
        /// </summary>
        /// <param name="dragSourceContainer">
        /// The drag source container.
        /// We can initiate dragging from the drag container or right object - for example from the TreeView.
        /// </param>
        /// <param name="dragSourceObject">
        /// The drag source object.
        /// </param>
        /// <param name="dragOriginalSourceObject">
        /// The drag original source object.
        /// </param>
        /// <returns>
        /// The <see cref="bool"/>.
        /// True if drag container is supported.
        /// </returns>
        bool IsSupportedContainerAndObject(bool initFlag, object dragSourceContainer, object dragSourceObject, object dragOriginalSourceObject);

        /// <summary>
        /// Pointer position where the drag began, kept to compare against later movement.
        /// </summary>
        Point StartPosition { get; set; }

        /// <summary>
        /// Set once a container passes IsSupportedContainerAndObject, then read when the drag is
        /// started.
        /// </summary>
        object SourceContainer { get; set; }

        object SourceObject { get; set; }

        object OriginalSourceObject { get; set; }

        /// <summary>
        /// Set imlementation specific data for drag and drop.
        /// You have to create format to make sure that all data consumers will definitely recognize this.
        /// Don't change actual data format, i.e. left data format as is and add new format into DataObject which are a part of all consumers.
        /// </summary>
        /// <param name="data">
        /// The data.
        /// </param>
        void SetData(ref DataObject data);

        /// <summary>
        /// Reached only when DataProviderActions includes QueryContinueDrag.
        /// </summary>
        void DragSource_QueryContinueDrag(object sender, QueryContinueDragEventArgs e);

        /// <summary>
        /// Reached only when DataProviderActions includes GiveFeedback.
        /// </summary>
        void DragSource_GiveFeedback(object sender, GiveFeedbackEventArgs e);

        /// <summary>
        /// Receives the effect the drop target reported, so the source can react to a move or copy.
        /// </summary>
        void DoDragDrop_Done(DragDropEffects resultEffects);
    }
}
