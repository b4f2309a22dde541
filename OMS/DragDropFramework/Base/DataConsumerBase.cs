using OMS.DragDropFramework.Base.Interfaces;
using OMS.DragDropFramework.Enums;
using System.Linq;
using System.Windows;

namespace OMS.DragDropFramework.Base
{
    /// <summary>
    /// Common part of the drop targets: knows the data formats it accepts and refuses anything else.
    /// </summary>
    public abstract class DataConsumerBase : IDataConsumer
    {
        protected DataConsumerBase(string[] dataFormats)
        {
            DataFormats = dataFormats ?? new string[0];
        }

        /// <summary>
        /// Formats this consumer accepts, in order of preference.
        /// </summary>
        public string[] DataFormats { get; }

        public abstract DataConsumerActions DataConsumerActions { get; }

        public virtual void DropTarget_DragEnter(object sender, DragEventArgs e)
        {
            SetEffects(e);
        }

        public virtual void DropTarget_DragOver(object sender, DragEventArgs e)
        {
            SetEffects(e);
        }

        public virtual void DropTarget_Drop(object sender, DragEventArgs e)
        {
            SetEffects(e);
        }

        public virtual void DropTarget_DragLeave(object sender, DragEventArgs e)
        {
            e.Handled = true;
        }

        /// <summary>
        /// The dragged data in the first accepted format it carries, or null.
        /// </summary>
        protected object GetData(DragEventArgs e)
        {
            var format = DataFormats.FirstOrDefault(x => e.Data.GetDataPresent(x));

            return format == null ? null : e.Data.GetData(format);
        }

        private void SetEffects(DragEventArgs e)
        {
            e.Effects = GetData(e) == null ? DragDropEffects.None : e.AllowedEffects;
            e.Handled = true;
        }
    }
}
