using System.Collections;

namespace OMS.DragDropFramework.Model
{
    /// <summary>
    /// used to add a product
    /// </summary>
    public class MoveObjectParam
    {
        public IEnumerable OriginalSource { get; set; } // for a "Left"

        public IEnumerable DestinationSource { get; set; } // for a "Right"

        /// <summary>
        /// Nullable, so a move can carry no target position.
        /// </summary>
        public int? Index { get; set; }

        public object SelectedItem { get; set; } // for a "Left"
    }
}
