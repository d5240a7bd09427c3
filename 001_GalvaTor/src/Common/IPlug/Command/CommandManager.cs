using System.Collections.Generic;
using GalvaTor.Common.IPlug.Interfaces;

namespace GalvaTor.Common.IPlug.Command
{
    /// <summary>
    /// The undo stack: every edit of a page pushes its command here, newest on top.
    /// </summary>
    public class CommandManager
    {
        private static readonly object m_Locker = new object();
        private static CommandManager m_Instance;
        private readonly Stack<ICommand> m_UndoStack = new Stack<ICommand>();

        public static CommandManager Instance
        {
            get
            {
                lock (m_Locker)
                {
                    return m_Instance ?? (m_Instance = new CommandManager());
                }
            }
        }

        private CommandManager()
        {
        }

        public void Push(ICommand command)
        {
            lock (m_UndoStack)
            {
                m_UndoStack.Push(command);
            }
        }
    }
}
