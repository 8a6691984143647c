using System;
using System.Collections.Generic;
using System.Linq;
using Mivanix.EslControl;

namespace MivanixEslControl.Tests
{
    /// <summary>The messages the library logs (EslNetworkController.MessageLogged, from any thread) until disposed.</summary>
    internal sealed class LoggedMessages : IDisposable
    {
        private readonly List<string> messages = new List<string>();

        public LoggedMessages() => EslNetworkController.MessageLogged += OnLogged;

        private void OnLogged(object sender, EslLogEventArgs e)
        {
            lock (messages) messages.Add(e.Message);
        }

        /// <summary>A copy of the messages logged so far.</summary>
        public List<string> ToList()
        {
            lock (messages) return messages.ToList();
        }

        public void Dispose() => EslNetworkController.MessageLogged -= OnLogged;
    }
}
