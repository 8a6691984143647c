/*
 * Event argument types. EslEventArgs reports a label event through independent flags, raw data and
 * an error code that stays UNKNOWN unless set. EslLogEventArgs carries one log entry with its
 * user, base station, label, message and time stamp.
 */
using System;

namespace Mivanix.EslControl
{
    public class EslEventArgs : EventArgs
    {
        /// <summary>
        /// EslLabel that fired this event.
        /// </summary>
        public EslLabel esl { set; get; }
        public byte[] data { set; get; }

        public EslCmdError error { set; get; } = EslCmdError.UNKNOWN;

        public bool PollReceived { get; set; }
        public bool InfoChanged { get; set; }

        public bool Associated { get; set; }
        public bool Disassociated { get; set; }
        public bool Reactivated { get; set; }
        public bool PollTimeout { get; set; }
        public bool CommandCompleted { get; set; }
        public bool CommandTimeout { get; set; }
        public bool CommandNotAccepted { get; set; }
        public bool ImageUpdateCompleted { get; set; }
        public bool ImageUpdateVerifying { get; set; }
        public bool ImageUpdateFailed { get; set; }
        public bool FirmwareUpdateCompleted { get; set; }
        public bool FirmwareUpdateFailed { get; set; }
        public bool FirmwareUpdateQueued { get; set; }
        public bool InputReceived { get; set; }
    }

    public class EslLogEventArgs : EventArgs
    {
        public string User { get; set; }
        public EslBaseStation Ebs { get; set; }
        public EslLabel Esl { get; set; }
        public string Message { get; set; }
        public DateTime TimeStamp { get; set; }
        public string From { get; set; }
        public string To { get; set; }
    }
}
