/*
 * A single method a parent implements to delete its image link.
 */
using MireDex.Client.Commands;

namespace OMS.View.Interfaces
{
  
    public interface IUploadImageParent
    {
        void DeleteImageLink();
    }
}
