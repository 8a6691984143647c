using System;

namespace Mivanix.EslControl
{
    public delegate void EslControllerEventHandler(EventArgs e);

    /// <summary>
    /// The program's controller: it brings up the data and the network layer, logs, and tells the
    /// screens when links, products or templates change.
    /// </summary>
    public partial class EslController
    {
        public static event EslControllerEventHandler LinkDataChangedEvent;
        public static event EslControllerEventHandler DatabaseChangedEvent;
        public static event EslControllerEventHandler DatabaseLockedEvent;
        public static event EslControllerEventHandler DatabaseUnlockedEvent;
        public static event EslControllerEventHandler TemplateChangedEvent;

        /// <summary>Raised for each user action logged (EslLogEventArgs with User, Message, From, To).</summary>
        public static event EventHandler<EslLogEventArgs> UserActionLogged;

        public static void LogMessage(string message) => EslNetworkController.LogMessage(message);

        public static void LogException(string message) => EslNetworkController.LogException(message);

        public static void LogException(EslBaseStation ebs, string message) => EslNetworkController.LogException(ebs, message);

        public static void LogUserAction(string user, string message) => LogUserAction(user, message, null, null);

        public static void LogUserAction(string user, string message, string from, string to)
        {
            EslNetworkController.LogMessage(user + ": " + message + (from != null || to != null ? " (" + from + " -> " + to + ")" : ""));
            UserActionLogged?.Invoke(null, new EslLogEventArgs() { User = user, Message = message, From = from, To = to, TimeStamp = DateTime.Now });
        }

        internal static void OnLinkDataChanged() => LinkDataChangedEvent?.Invoke(EventArgs.Empty);
        internal static void OnDatabaseChanged() => DatabaseChangedEvent?.Invoke(EventArgs.Empty);
        internal static void OnDatabaseLocked() => DatabaseLockedEvent?.Invoke(EventArgs.Empty);
        internal static void OnDatabaseUnlocked() => DatabaseUnlockedEvent?.Invoke(EventArgs.Empty);
        internal static void OnTemplateChanged() => TemplateChangedEvent?.Invoke(EventArgs.Empty);

        /// <summary>
        /// Stops every base station; their labels leave EslNetworkController.EslList, and so do
        /// labels of no listed station, since closing waits until that list is empty.
        /// </summary>
        public void Stop()
        {
            foreach (var ebs in EslNetworkController.BaseStations.ToArray())
                EslNetworkController.RemoveBaseStation(ebs);
            lock (EslNetworkController.EslList)
                EslNetworkController.EslList.Clear();
        }
    }
}
