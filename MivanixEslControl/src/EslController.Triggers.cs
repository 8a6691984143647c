using System;
using System.Collections.Generic;
using System.Data;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading;

namespace Mivanix.EslControl
{
    /// <summary>
    /// The part that fires the external triggers: when an event of an enabled trigger's source
    /// and kind happens and its condition holds, the trigger's script is started with its
    /// parameters, the %FIELD% tokens filled in from the event. The fields are those of
    /// Condition.GetColumns: ID (the label's linked product, or the station's name), VARIANT,
    /// MAC, EVENT (the event's name), VALUE (the input, the image id or error, the user's new
    /// value, or the station's IP), MESSAGE and USER (a user action), TIME (HH:mm:ss), DATE and DAY.
    /// </summary>
    public partial class EslController
    {
        private static readonly object triggerLock = new object();
        private static List<ExtTrigger> triggers = new List<ExtTrigger>();
        private static readonly HashSet<EslBaseStation> triggerStations = new HashSet<EslBaseStation>();
        private static readonly Dictionary<string, DateTime> scheduledFired = new Dictionary<string, DateTime>();
        private static Timer triggerTimer;

        // INPUT_EVENT data: the first byte is the input, a button number, or NFC when its top
        // bit is set, followed by the NFC data. This is this program's reading: the library holds
        // no description of these bytes.
        private const byte NfcInputFlag = 0x80;

        /// <summary>
        /// Loads the trigger table and starts firing: user actions, the stations in
        /// EslNetworkController.BaseStations (also those added later) and the time of day, checked
        /// every second. Called once at start-up.
        /// </summary>
        public static void StartTriggers()
        {
            try
            {
                DatabaseHelper.ReadTriggerTable();
            }
            catch (Exception ex)
            {
                LogException("External triggers: " + ex.Message);
            }
            lock (triggerLock)
            {
                if (triggerTimer != null)
                    return;
                UserActionLogged += OnTriggerUserAction;
                // A station logs "Base station added" before it starts, so it is attached before
                // its first event; the timer also attaches the stations and lets go of removed ones.
                EslNetworkController.MessageLogged += OnTriggerMessageLogged;
                triggerTimer = new Timer(OnTriggerTimer, null, 0, 1000);
            }
        }

        /// <summary>Stops firing the triggers.</summary>
        public static void StopTriggers()
        {
            lock (triggerLock)
            {
                if (triggerTimer == null)
                    return;
                triggerTimer.Dispose();
                triggerTimer = null;
                UserActionLogged -= OnTriggerUserAction;
                EslNetworkController.MessageLogged -= OnTriggerMessageLogged;
                foreach (var ebs in triggerStations.ToList())
                    DetachTriggerStation(ebs);
            }
        }

        /// <summary>
        /// Takes the triggers of the table as they are now; later edits of the table count only
        /// once it is saved or read again.
        /// </summary>
        internal static void LoadTriggers(DataTable table)
        {
            var list = table.Copy().Select().Select(row => new ExtTrigger(row)).ToList();
            lock (triggerLock)
                triggers = list;
        }

        #region Event sources
        private static void OnTriggerTimer(object state)
        {
            try
            {
                EslBaseStation[] stations;
                lock (EslNetworkController.BaseStations)
                    stations = EslNetworkController.BaseStations.ToArray();
                lock (triggerLock)
                {
                    if (triggerTimer == null)
                        return;
                    foreach (var ebs in stations.Except(triggerStations).ToList())
                        AttachTriggerStation(ebs);
                    foreach (var ebs in triggerStations.Except(stations).ToList())
                        DetachTriggerStation(ebs);
                }
                FireScheduledTriggers(DateTime.Now);
            }
            catch (Exception ex)
            {
                LogException("External triggers: " + ex.Message);
            }
        }

        private static void OnTriggerMessageLogged(object sender, EslLogEventArgs e)
        {
            if (e.Ebs == null)
                return;
            lock (EslNetworkController.BaseStations)
            {
                if (!EslNetworkController.BaseStations.Contains(e.Ebs))
                    return;
            }
            lock (triggerLock)
            {
                if (triggerTimer != null && !triggerStations.Contains(e.Ebs))
                    AttachTriggerStation(e.Ebs);
            }
        }

        private static void AttachTriggerStation(EslBaseStation ebs)
        {
            triggerStations.Add(ebs);
            ebs.BaseStationConnectionEvent += OnTriggerStationConnection;
            ebs.BaseStationTimeoutEvent += OnTriggerStationTimeout;
            ebs.EslAssociateEvent += OnTriggerEslAssociate;
            ebs.EslImageUpdateEvent += OnTriggerEslImageUpdate;
            ebs.EslInputEvent += OnTriggerEslInput;
        }

        private static void DetachTriggerStation(EslBaseStation ebs)
        {
            triggerStations.Remove(ebs);
            ebs.BaseStationConnectionEvent -= OnTriggerStationConnection;
            ebs.BaseStationTimeoutEvent -= OnTriggerStationTimeout;
            ebs.EslAssociateEvent -= OnTriggerEslAssociate;
            ebs.EslImageUpdateEvent -= OnTriggerEslImageUpdate;
            ebs.EslInputEvent -= OnTriggerEslInput;
        }

        private static void OnTriggerStationConnection(object sender, EslEventArgs e)
        {
            var ebs = (EslBaseStation)sender;
            FireStationTriggers(ebs, ebs.Connected ? ActionEvent.BaseStationConnected : ActionEvent.BaseStationDisconnected);
        }

        private static void OnTriggerStationTimeout(object sender, EslEventArgs e)
        {
            FireStationTriggers((EslBaseStation)sender, ActionEvent.BaseStationTimeout);
        }

        private static void OnTriggerEslAssociate(object sender, EslEventArgs e)
        {
            ActionEvent action = e.PollTimeout ? ActionEvent.EslPollTimeout
                : e.Disassociated ? ActionEvent.EslDisassociated : ActionEvent.EslAssociated;
            FireLabelTriggers(TriggerSource.EslEvent, action, e.esl, "");
        }

        private static void OnTriggerEslImageUpdate(object sender, EslEventArgs e)
        {
            if (e.ImageUpdateCompleted)
                FireLabelTriggers(TriggerSource.EslEvent, ActionEvent.EslImageUpdated, e.esl, e.data?.Length > 0 ? e.data[0].ToString() : "");
            else if (e.ImageUpdateFailed)
                FireLabelTriggers(TriggerSource.EslEvent, ActionEvent.EslImageUpdateFailed, e.esl, e.error.ToString());
        }

        private static void OnTriggerEslInput(object sender, EslEventArgs e)
        {
            // Encrypted input cannot be read here.
            if (e.error == EslCmdError.ENCRYPTED_CONTENT || e.data == null || e.data.Length == 0)
                return;
            if ((e.data[0] & NfcInputFlag) != 0)
                FireLabelTriggers(TriggerSource.NFCEvent, ActionEvent.NfcInput, e.esl, BitConverter.ToString(e.data, 1).Replace("-", ""));
            else
                FireLabelTriggers(TriggerSource.ButtonEvent, ActionEvent.ButtonPressed, e.esl, e.data[0].ToString());
        }

        private static void OnTriggerUserAction(object sender, EslLogEventArgs e)
        {
            var fields = TriggerFields(ActionEvent.UserActionLogged, e.TimeStamp);
            fields["USER"] = e.User ?? "";
            fields["MESSAGE"] = e.Message ?? "";
            fields["VALUE"] = e.To ?? "";
            FireTriggers(TriggerSource.UserAction, ActionEvent.UserActionLogged, fields);
        }
        #endregion Event sources

        #region Firing
        private static Dictionary<string, string> TriggerFields(ActionEvent action, DateTime time)
        {
            return new Dictionary<string, string>
            {
                ["ID"] = "", ["VARIANT"] = "", ["MAC"] = "", ["EVENT"] = action.ToString(), ["VALUE"] = "",
                ["MESSAGE"] = "", ["USER"] = "", ["TIME"] = time.ToString("HH:mm:ss", CultureInfo.InvariantCulture),
                ["DATE"] = time.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture), ["DAY"] = time.DayOfWeek.ToString()
            };
        }

        private static void FireStationTriggers(EslBaseStation ebs, ActionEvent action)
        {
            var fields = TriggerFields(action, DateTime.Now);
            fields["ID"] = ebs.Name ?? "";
            fields["VARIANT"] = ebs.Variant.ToString();
            fields["MAC"] = ebs.MAC?.ToString() ?? "";
            fields["VALUE"] = ebs.IpAddress?.ToString() ?? "";
            FireTriggers(TriggerSource.BaseStationEvent, action, fields);
        }

        private static void FireLabelTriggers(TriggerSource source, ActionEvent action, EslLabel esl, string value)
        {
            if (esl == null)
                return;
            var fields = TriggerFields(action, DateTime.Now);
            fields["ID"] = LinkedId(esl.MAC);
            // By name: a flag enum's ToString lists UNKNOWN too under Mono.
            EslVariant variant = esl.StatusInfo?.Variant ?? EslVariant.UNKNOWN;
            fields["VARIANT"] = Enum.GetName(typeof(EslVariant), variant) ?? variant.ToString();
            fields["MAC"] = esl.MAC.ToString();
            fields["VALUE"] = value;
            FireTriggers(source, action, fields);
        }

        private static string LinkedId(MAC_Address mac)
        {
            var links = DatabaseHelper.IndexedLinksByMac;
            if (links == null)
                return "";
            return links.TryGetValue(mac.Int64, out var list) && list.Count > 0 ? list[0].UniqueId ?? "" : "";
        }

        private static void FireTriggers(TriggerSource source, ActionEvent action, Dictionary<string, string> fields)
        {
            try
            {
                List<ExtTrigger> list;
                lock (triggerLock)
                    list = triggers;
                foreach (var trigger in list)
                {
                    if (trigger.Enabled && trigger.Trigger == source && trigger.TriggerEvent == action && Condition.Evaluate(trigger.Condition, fields))
                        RunTrigger(trigger, fields);
                }
            }
            catch (Exception ex)
            {
                LogException("External triggers, " + action + ": " + ex.Message);
            }
        }

        /// <summary>
        /// Fires the enabled time triggers whose condition holds at the given time, each at most
        /// once in a minute.
        /// </summary>
        internal static void FireScheduledTriggers(DateTime now)
        {
            var minute = new DateTime(now.Year, now.Month, now.Day, now.Hour, now.Minute, 0);
            var fields = TriggerFields(ActionEvent.ScheduledTime, now);
            List<ExtTrigger> list;
            lock (triggerLock)
                list = triggers;
            foreach (var trigger in list)
            {
                if (!trigger.Enabled || trigger.Trigger != TriggerSource.TimeEvent || trigger.TriggerEvent != ActionEvent.ScheduledTime)
                    continue;
                lock (triggerLock)
                {
                    if (scheduledFired.TryGetValue(trigger.ID ?? "", out DateTime fired) && fired == minute)
                        continue;
                    if (!Condition.Evaluate(trigger.Condition, fields))
                        continue;
                    scheduledFired[trigger.ID ?? ""] = minute;
                }
                RunTrigger(trigger, fields);
            }
        }

        /// <summary>
        /// Starts the trigger's script, without waiting for it, and logs it. A script that cannot
        /// be started is logged as an error.
        /// </summary>
        private static void RunTrigger(ExtTrigger trigger, IDictionary<string, string> fields)
        {
            string name = "External trigger " + trigger.ID + " (" + trigger.TriggerEvent + ")";
            string file = trigger.Action ?? "";
            try
            {
                if (file.Trim().Length == 0 || !File.Exists(file))
                {
                    LogException(name + ": script file not found: " + file);
                    return;
                }
                // A SQL script needs the database, which does not run scripts.
                if (String.Equals(Path.GetExtension(file), ".sql", StringComparison.OrdinalIgnoreCase))
                {
                    LogException(name + ": SQL scripts are not run: " + file);
                    return;
                }
                string path = Path.GetFullPath(file);
                string arguments = Condition.Fill(trigger.Parameters, fields, true).Trim();
                LogMessage(name + ": " + path + " " + arguments);
                using (Process.Start(new ProcessStartInfo(path, arguments)
                {
                    UseShellExecute = false,
                    CreateNoWindow = true,
                    WorkingDirectory = Path.GetDirectoryName(path)
                }))
                { }
            }
            catch (Exception ex)
            {
                LogException(name + ": " + file + ": " + ex.Message);
            }
        }
        #endregion Firing
    }
}
