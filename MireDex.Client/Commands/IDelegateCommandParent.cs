namespace MireDex.Client.Commands
{
    /// <summary>
    /// Owner of lock commands: while one of its lock commands runs, none of its lock commands can
    /// execute.
    /// </summary>
    public interface IDelegateCommandParent
    {
        bool AnyLockCommandRunning();

        void AddRunningLockCommand(DelegateCommand command);

        void RemoveRunningLockCommand(DelegateCommand command);
    }
}
