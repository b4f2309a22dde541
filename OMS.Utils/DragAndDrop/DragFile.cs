/*
 * Base for readers of dropped data: Initialize stores the drop's event args, then runs the
 * subclass hook that IsApplied and GetFiles rely on.
 */
using System.Windows;

namespace OMS.Utils.DragAndDrop;

public abstract class DragFile
{
    protected DragEventArgs EventArgs;

    protected DragFile()
    {
    }

    public void Initialize(DragEventArgs eventArgs)
    {
        EventArgs = eventArgs;

        InitializeInternal();
    }

    public abstract string[] GetFiles();

    public abstract bool IsApplied();

    protected abstract void InitializeInternal();
}
