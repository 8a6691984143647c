using System;
using System.Data;

namespace Mivanix.EslControl
{
    /// <summary>
    /// Where an external trigger's event comes from. ExtTriggerRow lists these names in
    /// declaration order and reads the list index back as the value, so the values must stay
    /// 0..n-1 in this order.
    /// </summary>
    public enum TriggerSource
    {
        BaseStationEvent,
        ButtonEvent,
        EslEvent,
        NFCEvent,
        UserAction,
        TimeEvent
    }

    /// <summary>Events of a base station (source BaseStationEvent).</summary>
    public enum BaseStationEvent
    {
        BaseStationConnected,
        BaseStationDisconnected,
        BaseStationTimeout
    }

    /// <summary>A button input of a label (source ButtonEvent).</summary>
    public enum ButtonEvent
    {
        ButtonPressed
    }

    /// <summary>Events of a label (source EslEvent).</summary>
    public enum EslEvent
    {
        EslAssociated,
        EslDisassociated,
        EslPollTimeout,
        EslImageUpdated,
        EslImageUpdateFailed
    }

    /// <summary>An NFC input of a label (source NFCEvent).</summary>
    public enum NFCEvent
    {
        NfcInput
    }

    /// <summary>Events of the program (source UserAction).</summary>
    public enum ApplicationEvent
    {
        UserActionLogged
    }

    /// <summary>The time of day (source TimeEvent); the condition holds the time.</summary>
    public enum ScheduledEvent
    {
        ScheduledTime
    }

    /// <summary>
    /// The event of a trigger, whatever its source: every name of the six event enums above,
    /// because ExtTriggerRow parses the chosen name as an ActionEvent.
    /// </summary>
    public enum ActionEvent
    {
        BaseStationConnected,
        BaseStationDisconnected,
        BaseStationTimeout,
        ButtonPressed,
        EslAssociated,
        EslDisassociated,
        EslPollTimeout,
        EslImageUpdated,
        EslImageUpdateFailed,
        NfcInput,
        UserActionLogged,
        ScheduledTime
    }

    /// <summary>
    /// One external trigger: a row of DatabaseHelper.TriggerTable. The properties read and write
    /// the row, so saving the table keeps what was edited. Source and event are kept by name.
    /// </summary>
    public class ExtTrigger
    {
        private readonly DataRow Row;

        public ExtTrigger(DataRow row)
        {
            Row = row;
        }

        public TriggerSource Trigger
        {
            get { return Enum.TryParse(Row["Trigger"] as string, out TriggerSource source) ? source : TriggerSource.BaseStationEvent; }
            set { Row["Trigger"] = value.ToString(); }
        }

        public ActionEvent TriggerEvent
        {
            get { return Enum.TryParse(Row["TriggerEvent"] as string, out ActionEvent action) ? action : ActionEvent.BaseStationConnected; }
            set { Row["TriggerEvent"] = value.ToString(); }
        }

        public string ID
        {
            get { return Row["ID"] as string; }
        }

        public bool Enabled
        {
            get { return Row["Enabled"] as bool? ?? false; }
            set { Row["Enabled"] = value; }
        }

        public string Condition
        {
            get { return Row["Condition"] as string; }
            set { Row["Condition"] = value; }
        }

        /// <summary>The script file that is started.</summary>
        public string Action
        {
            get { return Row["Action"] as string; }
            set { Row["Action"] = value; }
        }

        /// <summary>The script's arguments; %FIELD% tokens are filled in from the event.</summary>
        public string Parameters
        {
            get { return Row["Parameters"] as string; }
            set { Row["Parameters"] = value; }
        }
    }
}
