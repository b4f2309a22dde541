/*
 * Exposes a replaceable asynchronous callback, a Func<Task> with get and set.
 */
using System;
using System.Threading.Tasks;

namespace OMS.Utils
{
    public interface IHasEditorFlush
    {
        Func<Task> EditorFlush { get; set; }
    }
}
