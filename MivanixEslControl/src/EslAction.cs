/*
 * Turns an action chosen for a set of labels into calls on each label, collecting an error text
 * per MAC text and a count of the labels it reached. Action resolves each MAC to a label, first
 * through the image updater's list and then through the network controller's list, and hands it to
 * Run, which returns null on success or an error text. Reactivation instead goes once to a base
 * station for the whole MAC range. DisplayOptionsChanged stands apart and merges only the flipped
 * flag into a label's display options.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace Mivanix.EslControl
{
    /// <summary>
    /// Runs an action of the label list on labels given by MAC text. Most actions queue a command
    /// that the label gets at its next poll.
    /// </summary>
    public static class EslAction
    {
        /// <summary>Minutes a reactivation started here stays on.</summary>
        private const int ReactivateMinutes = 10;

        /// <summary>
        /// Parameters: MOVE_TO_BS and REACTIVATE {PAN id, LAN id (hex), channel, base station
        /// MAC}; PROGRAM_MAC {new MAC}; UPDATE_WAVEFORM {file}; CFG_CHANNELS {EslScanChannelType
        /// text}. Errors maps a MAC to what went wrong; Done counts the labels the action went to.
        /// </summary>
        public static (Dictionary<string, string> Errors, int Done) Action(ESL_ACTION action, string[] macs, string[] parameters)
        {
            var errors = new Dictionary<string, string>();
            int done = 0;
            // Reactivate builds its own result for the whole list, so the per-label loop below is
            // skipped.
            if (action == ESL_ACTION.ESL_ACTION_REACTIVATE)
                return Reactivate(macs, parameters);
            // A null MAC list gives no errors and a count of 0.
            foreach (string text in macs ?? new string[0])
            {
                try
                {
                    var mac = new MAC_Address(text);
                    var info = EslImageUpdater.EslList.GetItem(mac);
                    EslLabel esl = info?.Esl;
                    // The network controller's list is shared with other threads, so it is read
                    // under its own lock.
                    if (esl == null)
                        lock (EslNetworkController.EslList)
                            EslNetworkController.EslList.TryGetValue(mac.Int64, out esl);
                    // LINK and UNLINK reach Run even without a label because they work on the link
                    // by MAC; any other action on a label no list holds gets this error and is not
                    // run.
                    string error = esl == null && action != ESL_ACTION.ESL_ACTION_UNLINK && action != ESL_ACTION.ESL_ACTION_LINK ?
                        "not reported by any base station" : Run(action, esl, info, mac, parameters);
                    if (error != null)
                        errors[text] = error;
                    else
                        done++;
                }
                catch (Exception ex)
                {
                    // A MAC text that cannot be parsed, or a call that throws, is recorded under
                    // the text as given, and the loop goes on with the next label.
                    errors[text] = ex.Message;
                    EslNetworkController.LogException("EslAction " + action + " " + text + ": " + ex.Message);
                }
            }
            return (errors, done);
        }

        /// <summary>
        /// Returns null when the action was taken or queued and an error text otherwise; esl may be
        /// null only for LINK and UNLINK.
        /// </summary>
        private static string Run(ESL_ACTION action, EslLabel esl, EslImageInfo info, MAC_Address mac, string[] parameters)
        {
            switch (action)
            {
                case ESL_ACTION.ESL_ACTION_LINK:
                    // The link dialog has made the links already.
                    break;
                case ESL_ACTION.ESL_ACTION_UNLINK:
                    EslLink.LinkEsl(null, null, mac, null, true);
                    break;
                case ESL_ACTION.ESL_ACTION_RESET:
                    esl.RequestReset(EslResetType.RESET);
                    break;
                case ESL_ACTION.ESL_ACTION_DEFAULT_IMAGE:
                    esl.RequestReset(EslResetType.DEFAULT_IMAGE);
                    break;
                case ESL_ACTION.ESL_ACTION_DEACTIVATE:
                    esl.RequestReset(EslResetType.DEACTIVATE);
                    break;
                case ESL_ACTION.ESL_ACTION_FACTORY_DEFAULT:
                    esl.RequestReset(EslResetType.FACTORY_DEFAULT);
                    break;
                case ESL_ACTION.ESL_ACTION_REFRESH_IMAGE:
                    esl.RequestImageRefresh();
                    break;
                case ESL_ACTION.ESL_ACTION_RESEND_IMAGE:
                    if (info == null || string.IsNullOrEmpty(info.Id))
                        return "not linked";
                    EslImageUpdater.RefreshImage(info, true);
                    break;
                case ESL_ACTION.ESL_ACTION_STORE_IMAGE:
                    // The image the label shows is kept in its flash as the one it falls back to.
                    if (!(esl is RfEslLabel rf) || !(esl.ImageId > 0))
                        return "no image to store";
                    rf.RequestImageAction(new EslImage() { ImageId = (byte)esl.ImageId.Value }, EslCmdId.STORE_IMAGE);
                    break;
                case ESL_ACTION.ESL_ACTION_REQUEST_SETTINGS:
                    esl.RequestSettings();
                    break;
                case ESL_ACTION.ESL_ACTION_REASSOCIATE:
                    {
                        var ebs = esl.BaseStation;
                        // Reassociating reuses the label's current base station; if its channel,
                        // PAN id or LAN id is unknown, the label is left untouched.
                        if (ebs?.Channel == null || ebs.PanId == null || ebs.LanId == null)
                            return "base station channel, PAN id or LAN id unknown";
                        esl.Associate((byte)ebs.Channel.Value, ebs.PanId.Value, ebs.LanId.Value);
                        break;
                    }
                case ESL_ACTION.ESL_ACTION_KICK_FROM_BS:
                    esl.Disassociate();
                    break;
                case ESL_ACTION.ESL_ACTION_MOVE_TO_BS:
                    if (parameters == null || parameters.Length < 3)
                        return "no base station given";
                    // Parameter order is PAN id, LAN id, channel; the ids are hex and the channel
                    // is decimal, so {"0x1A2B", "10", "11"} gives PAN 0x1A2B, LAN 0x0010 and
                    // channel 11, and a malformed value throws into Action's catch.
                    esl.Associate(byte.Parse(parameters[2], CultureInfo.InvariantCulture), Hex(parameters[0]), Hex(parameters[1]));
                    break;
                case ESL_ACTION.ESL_ACTION_SET_LANID:
                    esl.SetLanId();
                    break;
                case ESL_ACTION.ESL_ACTION_CLEAR_LANID:
                    esl.ClearLanId();
                    break;
                case ESL_ACTION.ESL_ACTION_RF_TEST:
                    return "the RF test runs from its dialog";
                case ESL_ACTION.ESL_ACTION_PROGRAM_MAC:
                    {
                        // A missing parameter leaves newMac null, which gives the error below
                        // instead of a call.
                        var newMac = parameters != null && parameters.Length > 0 ? new MAC_Address(parameters[0]) : null;
                        if (newMac == null || !newMac.IsValid)
                            return "no valid new MAC";
                        esl.RequestAddressChange(newMac);
                        break;
                    }
                case ESL_ACTION.ESL_ACTION_DELETE:
                    // The label is forgotten until a base station reports it again.
                    esl.Purge();
                    esl.Status = EslStatus.DELETED;
                    // The entry is removed only if it is still this same object, so an entry that
                    // another label object has taken over for this MAC stays.
                    lock (EslNetworkController.EslList)
                    {
                        if (EslNetworkController.EslList.TryGetValue(mac.Int64, out EslLabel current) && current == esl)
                            EslNetworkController.EslList.Remove(mac.Int64);
                    }
                    EslImageUpdater.EslList.Remove(mac.Int64);
                    break;
                case ESL_ACTION.ESL_ACTION_UPDATE_WAVEFORM:
                    {
                        if (parameters == null || parameters.Length < 1)
                            return "no file given";
                        var state = esl.UpdateWaveForm(parameters[0]);
                        // Any state other than UploadProgress is returned by name as the error for
                        // this MAC.
                        if (state != FirmwareUpdateState.UploadProgress)
                            return state.ToString();
                        break;
                    }
                case ESL_ACTION.ESL_ACTION_FIRMWARE_UPDATE:
                    {
                        // A negative result means refused; a positive one marks the image entry
                        // Queued and 0 marks it Pending.
                        int result = esl.FirmwareUpdate();
                        if (result < 0)
                            return "firmware update refused (" + result + ")";
                        if (info != null)
                            info.FirmwareUpdateStatus = result > 0 ? UpdateFlags.Queued : UpdateFlags.Pending;
                        break;
                    }
                case ESL_ACTION.ESL_ACTION_CFG_CHANNELS:
                    {
                        // No channel at all would leave the label unable to find a base station.
                        var channels = parameters != null && parameters.Length > 0 ?
                            (EslScanChannelType)Enum.Parse(typeof(EslScanChannelType), parameters[0]) : EslScanChannelType.None;
                        if (channels != EslScanChannelType.None)
                            esl.ScanChannels = channels;
                        // Settings are applied even when the channels were left as they are.
                        esl.ApplySettings();
                        break;
                    }
                default:
                    // Each MAC given with an action not handled here gets this error.
                    return "unknown action";
            }
            return null;
        }

        /// <summary>
        /// Reactivates every label of the variant of the first one from the lowest to the highest
        /// MAC given, through the base station named by the parameters.
        /// </summary>
        private static (Dictionary<string, string>, int) Reactivate(string[] macs, string[] parameters)
        {
            var errors = new Dictionary<string, string>();
            // Sorting by the 64-bit value makes the first and last entries the lowest and highest
            // MAC of the range.
            var list = (macs ?? new string[0]).Select(m => new MAC_Address(m)).OrderBy(m => m.Int64).ToList();
            // The base station MAC is the fourth parameter; with fewer than four, every MAC gets
            // the error below.
            var ebs = parameters != null && parameters.Length > 3 ? EslNetworkController.FindBaseStation(new MAC_Address(parameters[3])) : null;
            if (list.Count == 0 || ebs == null)
            {
                foreach (string m in macs ?? new string[0])
                    errors[m] = "base station not found";
                return (errors, 0);
            }
            // The variant comes from the image list entry of the lowest MAC, or from its address
            // when the list has none.
            var variant = EslImageUpdater.EslList.GetItem(list[0])?.Variant ?? EslNetworkController.EslVariantByAddress(list[0]);
            // A single request covers everything from the lowest to the highest MAC for
            // ReactivateMinutes, so labels in between that were not given are reactivated too,
            // while the count returned includes only the MACs given.
            int result = ebs.ReactivateESLs(true, ReactivateMinutes, list[0], list[list.Count - 1], variant);
            if (result < 0)
            {
                foreach (string m in macs)
                    errors[m] = "reactivation refused by the base station (" + result + ")";
                return (errors, 0);
            }
            // Set only after the station accepted the request.
            ebs.Reactivating = true;
            return (errors, list.Count);
        }

        /// <summary>
        /// Surrounding spaces and a 0x prefix in either case are dropped, so " 0x00FF " gives 255;
        /// more than four significant hex digits overflow a ushort and throw.
        /// </summary>
        private static ushort Hex(string text)
        {
            text = text.Trim();
            if (text.StartsWith("0x", StringComparison.OrdinalIgnoreCase))
                text = text.Substring(2);
            return ushort.Parse(text, NumberStyles.HexNumber, CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Sets the label's orientation (Normal or Flipped; its other display flags stay) and
        /// tells whether it changed.
        /// </summary>
        public static bool DisplayOptionsChanged(EslLabel esl, EslDisplayOptionType options)
        {
            // A label with no display options yet is treated like UNKNOWN.
            var current = esl.DisplayOptions ?? EslDisplayOptionType.UNKNOWN;
            if (current == EslDisplayOptionType.UNKNOWN)
            {
                // Starting from UNKNOWN, only the flipped bit of options is kept, so any other
                // flags in options are dropped, and it counts as a change.
                esl.DisplayOptions = options & EslDisplayOptionType.FLIPPED;
                return true;
            }
            // Keeps every bit of current except FLIPPED and takes FLIPPED from options: if current
            // is some flag with FLIPPED and options lacks FLIPPED, the result is that flag alone.
            var wanted = (current & ~EslDisplayOptionType.FLIPPED) | (options & EslDisplayOptionType.FLIPPED);
            if (wanted == current)
                return false;
            esl.DisplayOptions = wanted;
            return true;
        }
    }
}
