using System.Collections.Generic;

namespace Mivanix.EslControl
{
    /// <summary>
    /// The send queue of a base station. A command stays at the head (Peek) until its transmission
    /// is done and it is dequeued by instance. Callers lock the queue themselves.
    /// </summary>
    internal class CommandQueu
    {
        private readonly List<Cmd> commands = new List<Cmd>();

        internal int Count => commands.Count;

        internal void Clear() => commands.Clear();

        internal void Enqueue(Cmd cmd) => commands.Add(cmd);

        internal Cmd Peek() => commands.Count > 0 ? commands[0] : null;

        internal void Dequeue(Cmd cmd) => commands.Remove(cmd);

        /// <summary>
        /// Drops every queued label command for the label with this MAC.
        /// </summary>
        internal void Purge(MAC_Address mac) => commands.RemoveAll(c => c is EslCmd e && e.mac == mac.Int64);
    }
}
