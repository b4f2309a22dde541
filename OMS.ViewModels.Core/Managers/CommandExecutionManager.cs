/*
 * Tracks, for each string tag, whether a command is running, so callers can block a command from
 * starting again while it runs. A tag counts as running between SetCommandRunning and
 * SetCommandFinished, and tags never seen count as executable.
 */
using System.Collections.Concurrent;

namespace OMS.ViewModels.Core.Managers
{
    public class CommandExecutionManager
    {
        #region Fields
        private readonly ConcurrentDictionary<string, bool> _commands;
        #endregion

        #region Constructors
        public CommandExecutionManager()
        {
            _commands = new ConcurrentDictionary<string, bool>();
        }
        #endregion

        #region Public methods
        public void SetCommandRunning(string commandTag)
        {
            // The indexer write below sets the tag to true whether or not this TryAdd succeeded.
            if (!_commands.ContainsKey(commandTag))
            {
                _commands.TryAdd(commandTag, false);
            }

            _commands[commandTag] = true;
        }

        public void SetCommandFinished(string commandTag)
        {
            // Finishing a tag that was never started is ignored and adds no entry.
            if (!_commands.ContainsKey(commandTag))
            {
                return;
            }

            _commands[commandTag] = false;
        }
        
        public bool CheckCommandCanExecute(string commandTag)
        {
            if (!_commands.TryGetValue(commandTag, out bool running))
            {
                return true;
            }

            return !running;
        }

        public void SetAllCommandsFinished()
        {
            // Removes every tag, so every command reports executable again.
            _commands.Clear();
        }
        #endregion
    }
}
