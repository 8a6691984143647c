using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace Mivanix.EslControl
{
    /// <summary>
    /// A label reached through an ET350 base station. Label frames are the same EslCmd frames as
    /// for an RfEslLabel and go out through the station's send queue. Images do not: the image
    /// folder is uploaded by SFTP through the station, and only when the upload is complete is the
    /// label told to verify (and show) it.
    /// </summary>
    internal class ET350_Label : EslLabel, IDisposable
    {
        #region Attributes

        private ET350_BaseStation _BaseStation;
        private readonly MAC_Address _MAC;
        private readonly object _lock = new object();

        /// <summary>
        /// Bit set of responses still expected from the label. The station's timeout check reads
        /// it together with CmdStart, and its image error handler clears it.
        /// </summary>
        private EslCmdFlag _WaitResponse;
        private DateTime _CmdStart;
        private bool _IsFirmwareDirty;
        private bool _ForwardPolls = true;
        private bool _Synchronised;
        private byte? _WhiteListCount;

        /// <summary>
        /// Set once the station has been told about the label. The station creates the label on
        /// its first frame but raises no association event itself.
        /// </summary>
        private bool _Associated;

        /// <summary>
        /// The image of the current update. AddImage replaces it, so only one update is tracked at
        /// a time.
        /// </summary>
        private EslImage _Image;

        internal EslSettings Settings = new EslSettings();
        internal EslStatusses Statusses = new EslStatusses();

        /// <summary>
        /// Peripheral commands awaiting acknowledgement, one per command id. Access it under
        /// lock(PeripheralCmds).
        /// </summary>
        internal Dictionary<EslCmdId, EslCmd> PeripheralCmds = new Dictionary<EslCmdId, EslCmd>();

        /// <summary>
        /// Rolling ids from 1 to 255 per kind of peripheral command. A reply is matched to its
        /// request through byte 0.
        /// </summary>
        internal byte SoundId;
        internal byte NfcId;
        internal byte LedId;

        #endregion

        #region Constructor

        public ET350_Label(ET350_BaseStation base_station, MAC_Address address)
        {
            _BaseStation = base_station;
            _MAC = address;
            Statusses.Variant = EslNetworkController.EslVariantByAddress(address);
            Statusses.BaseStation = base_station;
            Statusses.Status = EslStatus.UNKNOWN;
        }

        #endregion

        #region Command state

        /// <summary>
        /// Adds PeripheralCmd while any peripheral command is outstanding. Setting None abandons
        /// everything, and each outstanding peripheral command is marked COMMAND_TIMEOUT.
        /// </summary>
        internal EslCmdFlag WaitResponse
        {
            get
            {
                lock (_lock)
                {
                    return _WaitResponse | ((PeripheralCmds.Count > 0) ? EslCmdFlag.PeripheralCmd : EslCmdFlag.None);
                }
            }
            set
            {
                lock (_lock)
                {
                    // The peripheral bit is derived from the table and never stored.
                    _WaitResponse = value & ~EslCmdFlag.PeripheralCmd;
                    if (value == EslCmdFlag.None)
                    {
                        lock (PeripheralCmds)
                        {
                            foreach (EslCmdId CmdId in PeripheralCmds.Keys)
                            {
                                Statusses.CommandStatus[(EslCmdType)CmdId] = EslStatus.COMMAND_TIMEOUT;
                            }
                            PeripheralCmds.Clear();
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Start of the current command or upload. The station's timeout check measures from here.
        /// </summary>
        internal DateTime CmdStart
        {
            get
            {
                lock (_lock)
                {
                    return _CmdStart;
                }
            }
            private set
            {
                lock (_lock)
                {
                    _CmdStart = value;
                }
            }
        }

        private bool HasWait(EslCmdFlag flag)
        {
            lock (_lock)
            {
                return (_WaitResponse & flag) != EslCmdFlag.None;
            }
        }

        private void SetWait(EslCmdFlag flag)
        {
            lock (_lock)
            {
                _WaitResponse |= (flag & ~EslCmdFlag.PeripheralCmd);
            }
        }

        private void ClearWait(EslCmdFlag flag)
        {
            lock (_lock)
            {
                _WaitResponse &= ~flag;
            }
        }

        /// <summary>
        /// True from StartImageUpdate until the label confirms the image or the update fails. The
        /// station's OnImageUpdateError clears WaitResponse, which ends it.
        /// </summary>
        public bool IsBusy
        {
            get { return HasWait(EslCmdFlag.SendImage | EslCmdFlag.VerifyImage); }
        }

        /// <summary>
        /// An ET350 update starts uploading at once, so a released image is never left waiting
        /// for a poll: pending and busy are the same state.
        /// </summary>
        public bool IsPending
        {
            get { return IsBusy; }
        }

        /// <summary>
        /// True only while a firmware-update response is expected.
        /// </summary>
        internal bool IsFirmwareBusy
        {
            get { return HasWait(EslCmdFlag.FirmwareUpdateRequest); }
        }

        public bool IsFirmwareDirty
        {
            get
            {
                return _IsFirmwareDirty;
            }
            internal set
            {
                _IsFirmwareDirty = value;
            }
        }

        #endregion

        #region Received frames

        /// <summary>
        /// Entry point for every frame the base station receives from this label. It updates the
        /// state and then calls the station's event methods.
        /// </summary>
        public void ProcessEslCommand(Cmd cmd, ET350_BaseStation ebs)
        {
            _BaseStation = ebs;
            Statusses.BaseStation = ebs;
            byte[] data = cmd.Data ?? new byte[0];

            LastPoll = DateTime.UtcNow;

            // The first frame announces the label. As for an RfEslLabel, any command id above 3
            // counts as proof of association; POLL and INFO announce it below.
            bool first = !_Associated;
            if (first && cmd.CmdId > 3)
                OnAssociateEvent();

            switch ((EslCmdId)cmd.CmdId)
            {
                default:
                    break;

                case EslCmdId.POLL:
                    if (data.Length > 0)
                        Statusses.LQI = data[0];
                    if (first)
                        OnAssociateEvent();
                    else
                        OnPollEvent();
                    break;

                case EslCmdId.ASSOCIATE:
                    // Event 0x02 clears the association and 0x03 only ends the pending request.
                    // Anything else is an association. The station keeps no channel or PAN of its
                    // own to check the request against.
                    ClearWait(EslCmdFlag.DisAssosiate | EslCmdFlag.UpdateLanId);
                    if (data.Length > 0 && data[0] == 0x02)
                        OnDisassociateEvent();
                    else if (data.Length == 0 || data[0] != 0x03)
                        OnAssociateEvent();
                    break;

                case EslCmdId.INFO:
                    ProcessInfo(data);
                    if (first)
                        OnAssociateEvent();
                    else
                    {
                        Status = EslStatus.INFO_RECEIVED;
                        OnPollEvent();
                    }

                    // The settings request completes only after all fields are parsed, so
                    // listeners see the new values.
                    if (HasWait(EslCmdFlag.RequestSetting))
                    {
                        ClearWait(EslCmdFlag.RequestSetting);
                        Status = EslStatus.INFO_RECEIVED;
                        _BaseStation.OnCommandCompleteEvent(this, EslCmdId.INFO, data);
                    }

                    // The station knows the uploaded firmware only by its file name, which is
                    // expected to carry the version string the label reports afterwards.
                    if (IsFirmwareBusy && !string.IsNullOrEmpty(Version) && _BaseStation.HasFirmwareLoaded &&
                        _BaseStation.FirmwareLoaded.ToUpper().Contains(Version.ToUpper()))
                    {
                        OnFirmwareUpdateComplete();
                    }
                    break;

                case EslCmdId.RESET:
                    if (data.Length > 0 && data[0] == (byte)EslResetType.DEACTIVATE)
                        Status = EslStatus.DEACTIVATED;
                    else
                        Status = EslStatus.DISASSOCIATED;
                    if (HasWait(EslCmdFlag.Reset))
                    {
                        ClearWait(EslCmdFlag.Reset);
                        _BaseStation.OnCommandCompleteEvent(this, EslCmdId.RESET, data);
                    }
                    OnDisassociateEvent();
                    break;

                case EslCmdId.ACTIVE_POLL_INTERVAL:
                    if (data.Length >= 2)
                    {
                        int pos = 0;
                        Settings.ActivePollInterval = BinArray.ReadUInt16(data, ref pos);
                        if (data.Length >= 4)
                            Settings.ActiveFastPollInterval = (ushort)((BinArray.ReadUInt16(data, ref pos) + 9) / 10);
                    }
                    break;

                case EslCmdId.IMAGE_CLEAR:
                    ClearWait(EslCmdFlag.ClearImage);
                    break;

                case EslCmdId.IMAGE_REFRESH:
                case EslCmdId.VERIFY_IMAGE:
                case EslCmdId.VERIFY_N_REFRESH:
                    OnImageResponse((EslCmdId)cmd.CmdId, data);
                    break;

                case EslCmdId.FIRMWARE_UPDATE_REQ_OLD:
                case EslCmdId.FIRMWARE_UPDATE_REQ:
                    CmdStart = DateTime.UtcNow;
                    break;

                case EslCmdId.FIRMWARE_UPDATE_DONE:
                    // The label restarts with the new firmware and associates again.
                    OnFirmwareUpdateComplete();
                    OnDisassociateEvent();
                    break;

                case EslCmdId.RF_TEST:
                    ClearWait(EslCmdFlag.RfTransmitTest);
                    _BaseStation.OnRfTestCommand(this, (byte[])data.Clone());
                    break;

                case EslCmdId.ERROR_REPORT:
                    OnErrorReport(data);
                    break;

                case EslCmdId.ADDR_CHANGE:
                    if (HasWait(EslCmdFlag.RequestAddrChange))
                    {
                        ClearWait(EslCmdFlag.RequestAddrChange);
                        // An 8-byte reply echoes the new address and counts as accepted. Either
                        // way, the label leaves the network under its old address.
                        Status = (data.Length == 8) ? EslStatus.ADDRESS_CHANGED : EslStatus.ADDRESS_REJECTED;
                        _BaseStation.OnCommandCompleteEvent(this, EslCmdId.ADDR_CHANGE, data);
                    }
                    OnDisassociateEvent();
                    break;

                case EslCmdId.REACTIVATE_EVENT:
                    _BaseStation.OnReactivateEvent(this);
                    break;

                case EslCmdId.INPUT_EVENT:
                    _BaseStation.OnInputEvent(this, data);
                    break;

                case EslCmdId.SYNC_REQUEST_CMD:
                    _BaseStation.OnCommandCompleteEvent(this, EslCmdId.SYNC_REQUEST_CMD, data);
                    break;

                case EslCmdId.LED_CONTROL_CMD:
                case EslCmdId.SOUND_CONTROL_CMD:
                case EslCmdId.VIBRATE_CONTROL_CMD:
                case EslCmdId.MIDI_SOUND_CMD:
                case EslCmdId.NFC_WRITE_CMD:
                case EslCmdId.NFC_SETTINGS_CMD:
                    {
                        EslCmdId id = (EslCmdId)cmd.CmdId;
                        // A reply counts only if byte 0 matches the id of the latest request of
                        // that kind. Replies to replaced commands are dropped without an event.
                        lock (PeripheralCmds)
                        {
                            if (data.Length == 0 || !PeripheralCmds.ContainsKey(id))
                                break;
                            byte[] request = PeripheralCmds[id].Data;
                            if (request == null || request.Length < 1 || request[0] != data[0])
                                break;
                            Statusses.CommandStatus[(EslCmdType)id] = EslStatus.COMMAND_COMPLETED;
                            PeripheralCmds.Remove(id);
                        }
                        _BaseStation.OnCommandCompleteEvent(this, id, data);
                    }
                    break;

                case EslCmdId.PURGE_CMD:
                    _BaseStation.OnCommandCompleteEvent(this, EslCmdId.PURGE_CMD, data);
                    break;
            }
        }

        /// <summary>
        /// INFO is a sequence of tagged fields: a one-byte id, then a value whose size depends on
        /// the id. An unknown id ends parsing, since its length cannot be known.
        /// </summary>
        private void ProcessInfo(byte[] data)
        {
            int pos = 0;
            while (pos < data.Length - 1)
            {
                EslInfoIds info = (EslInfoIds)data[pos++];
                switch (info)
                {
                    case EslInfoIds.DISPLAY_VARIANT:
                        HasInfo = true;
                        LastInfo = DateTime.UtcNow;
                        // TFT labels have no colour planes, so only the model number is kept.
                        Variant = (EslVariant)BinArray.ReadByte(data, ref pos) & EslVariant.VARIANT_MASK;
                        break;
                    case EslInfoIds.ESL_VERSION:
                        // "I", colour code 'B', variant letter, "V", 4-digit revision.
                        Version = string.Format("IB{0}V{1:d04}", Variant.ToShortString(), BinArray.ReadUInt16(data, ref pos));
                        break;
                    case EslInfoIds.BATT_VOLTAGE:
                        {
                            // 0 and 1 are status codes, anything else hundredths of a volt.
                            ushort value = BinArray.ReadUInt16(data, ref pos);
                            if (value == 0 || value == 1)
                            {
                                BatteryStatus = (value == 1) ? BatteryLevels.OK : BatteryLevels.Node_Failure;
                            }
                            else
                            {
                                BatteryVoltage = value / 100.0f;
                                BatteryStatus = Battery.GetBatteryStatus(this);
                            }
                        }
                        break;
                    case EslInfoIds.ASSOCIATE_INTERVAL:
                        Settings.AssociateInterval = BinArray.ReadUInt16(data, ref pos);
                        break;
                    case EslInfoIds.POLLING_INTERVAL:
                        Settings.PollInterval = BinArray.ReadUInt16(data, ref pos);
                        // The active interval is never below the normal poll interval.
                        if (Settings.PollInterval > Settings.ActivePollInterval)
                        {
                            Settings.ActivePollInterval = Settings.PollInterval.Value;
                            Settings.ActiveFastPollInterval = (ushort)((Settings.PollInterval + 9) / 10);
                        }
                        break;
                    case EslInfoIds.POLLING_TIMEOUT:
                        Settings.PollTimeout = BinArray.ReadByte(data, ref pos);
                        break;
                    case EslInfoIds.RX_LQI:
                        {
                            byte value = BinArray.ReadByte(data, ref pos);
                            Statusses.LQI_RX = value;
                            if (Statusses.LQI == null)
                                Statusses.LQI = value;
                        }
                        break;
                    case EslInfoIds.IMAGE_ID:
                        ImageId = BinArray.ReadByte(data, ref pos);
                        break;
                    case EslInfoIds.REPORT_RATIO:
                        Settings.PollInfoRatio = BinArray.ReadUInt16(data, ref pos);
                        break;
                    case EslInfoIds.BOOT_COUNTER:
                        BootCounter = BinArray.ReadUInt16(data, ref pos);
                        break;
                    case EslInfoIds.TEMPERATURE_FACT:
                        Temperature = (sbyte)BinArray.ReadByte(data, ref pos);
                        break;
                    case EslInfoIds.CHANNEL_LIST:
                        // A 16-bit mask stored 11 bits higher, as ApplySettings expects it.
                        Settings.ScanChannels = (EslScanChannelType)(BinArray.ReadUInt16(data, ref pos) << 11);
                        break;
                    case EslInfoIds.DISPLAY_OPTIONS:
                        Settings.DisplayOptions = (EslDisplayOptionType)BinArray.ReadByte(data, ref pos);
                        break;
                    case EslInfoIds.BACKLIGHT:
                        Settings.BackLight = BinArray.ReadByte(data, ref pos);
                        break;
                    case EslInfoIds.SUBPROCESSOR_VERSION:
                        {
                            ushort revision = BinArray.ReadUInt16(data, ref pos);
                            if (Variant == EslVariant.ET1002)
                                SubVersion = string.Format("IBNV{0:d02}{1:d02}", revision / 100, revision % 100);
                            else
                                SubVersion = string.Format("{0:X04}", revision);
                        }
                        break;
                    case EslInfoIds.CHANNEL_LIST_EXT:
                        Settings.ScanChannels = (EslScanChannelType)(int)BinArray.ReadUInt32(data, ref pos);
                        break;
                    case EslInfoIds.ACTIVE_POLL_INTERVALS:
                        Settings.ActivePollInterval = BinArray.ReadUInt16(data, ref pos);
                        Settings.ActiveFastPollInterval = (ushort)((BinArray.ReadUInt16(data, ref pos) + 9) / 10);
                        break;
                    case EslInfoIds.BOOTLOADER_VERSION:
                        Version = string.Format("IA{0}V{1:d04}", Variant.ToShortString(), BinArray.ReadUInt16(data, ref pos));
                        break;
                    case EslInfoIds.SEC_SINCE_LAST_POLL:
                        LastPoll = DateTime.UtcNow - TimeSpan.FromSeconds(BinArray.ReadUInt16(data, ref pos));
                        break;
                    case EslInfoIds.WHITE_LIST_LAN_ID:
                        WhiteListedLanId = BinArray.ReadUInt16(data, ref pos);
                        break;
                    case EslInfoIds.WHITE_LIST_CNT:
                        _WhiteListCount = BinArray.ReadByte(data, ref pos);
                        break;
                    case EslInfoIds.TEMPERATURE_RANGE:
                        {
                            // The range goes in the upper nibble of an earlier temperature.
                            byte value = BinArray.ReadByte(data, ref pos);
                            if (Temperature != null)
                                Temperature = (sbyte)((sbyte)Temperature | (sbyte)(value << 4));
                            else
                                Temperature = (sbyte)value;
                        }
                        break;
                    case EslInfoIds.POWER_SAVING_MODE:
                        Settings.PowerSaving = (EslPowerSavingType)(BinArray.ReadByte(data, ref pos) & 0x03);
                        break;
                    case EslInfoIds.CARD_OPTIONS:
                        Settings.NfcOptions = (EslNfcOptionType)BinArray.ReadByte(data, ref pos);
                        break;
                    case EslInfoIds.WHITE_LIST_CRC_H:
                    case EslInfoIds.WHITE_LIST_CRC_L:
                    case EslInfoIds.NORDIC_OPTIONS:
                        // Read only to keep the parser aligned.
                        BinArray.ReadByte(data, ref pos);
                        break;
                    default:
                        pos = data.Length;
                        break;
                }
            }
        }

        /// <summary>
        /// Reply to the verify frame sent after the upload, or to a refresh request. Byte 0 is the
        /// image id; a 4-byte reply carries backlight (ET1002) or temperature in byte 3.
        /// </summary>
        private void OnImageResponse(EslCmdId CmdId, byte[] data)
        {
            if (data.Length == 0)
            {
                EslNetworkController.LogException(this, "Invalid image response (" + CmdId + ")");
                return;
            }
            byte imageId = data[0];
            if (data.Length >= 4)
            {
                if (Variant == EslVariant.ET1002)
                    Settings.BackLight = data[3];
                else
                    Temperature = (sbyte)data[3];
            }

            ImageId = imageId;
            if (HasWait(EslCmdFlag.VerifyImage | EslCmdFlag.ImageForceRefresh))
            {
                ClearWait(EslCmdFlag.SendImage | EslCmdFlag.VerifyImage | EslCmdFlag.ImageForceRefresh);
                lock (_lock)
                {
                    if (_Image != null)
                    {
                        _Image.IsPending = false;
                        _Image.IsQueued = false;
                    }
                }
                LastImage = DateTime.UtcNow;
                _BaseStation.OnImageUpdateEvent(this);
            }
            else if (CmdId != EslCmdId.IMAGE_REFRESH && imageId != 0)
            {
                // An unexpected verify of id 0 is taken as the built-in image and stays silent.
                EslNetworkController.LogMessage(this, "Unexpected Image Update Complete (" + imageId + ")");
                LastImage = DateTime.UtcNow;
                _BaseStation.OnImageUpdateEvent(this);
            }
        }

        /// <summary>
        /// Byte 0 is the error code. Software errors fail the firmware update; other errors fail
        /// a running image update, or are reported as they are.
        /// </summary>
        private void OnErrorReport(byte[] data)
        {
            if (data.Length == 0)
            {
                EslNetworkController.LogException(this, "Invalid error response");
                return;
            }
            EslCmdError Error = (EslCmdError)data[0];
            if (Error == EslCmdError.SOFTWARE_UPDATE_ERROR)
            {
                OnFirmwareUpdateError(Error);
                HasInfo = false;
            }
            else if (IsBusy)
                _BaseStation.OnImageUpdateError(this, Error, data);
            else
                _BaseStation.OnEslErrorReport(this, Error, data);
        }

        #endregion

        #region Station events

        private void OnAssociateEvent()
        {
            _Associated = true;
            _BaseStation.OnAssociateEvent(this);
        }

        /// <summary>
        /// Forwards the poll (the station checks ForwardPolls) and starts a requested firmware
        /// update once the label is awake.
        /// </summary>
        private void OnPollEvent()
        {
            _BaseStation.OnPollEvent(this);

            if (IsFirmwareDirty && !IsFirmwareBusy)
            {
                if (FirmwareUpdateVariantCheck())
                    _BaseStation.FirmwareUpdateRequest(this);
                else
                    OnFirmwareUpdateError(EslCmdError.IMAGE_CONTENT_ERROR);
            }
        }

        /// <summary>
        /// Pending peripheral commands are marked DISASSOCIATED. The station fails any running
        /// image or firmware update, removes the label and keeps the DEACTIVATED, ADDRESS_CHANGED
        /// and REACTIVATED statuses.
        /// </summary>
        private void OnDisassociateEvent()
        {
            lock (PeripheralCmds)
            {
                foreach (EslCmdId CmdId in PeripheralCmds.Keys)
                {
                    Statusses.CommandStatus[(EslCmdType)CmdId] = EslStatus.DISASSOCIATED;
                }
                PeripheralCmds.Clear();
            }
            _BaseStation.OnDisassociateEvent(this);
        }

        private void OnFirmwareUpdateComplete()
        {
            IsFirmwareDirty = false;
            ClearWait(EslCmdFlag.FirmwareUpdateRequest);
            _BaseStation.OnEslFirmwareUpdateCompleteEvent(this);
        }

        private void OnFirmwareUpdateError(EslCmdError error)
        {
            IsFirmwareDirty = false;
            ClearWait(EslCmdFlag.FirmwareUpdateRequest);
            _BaseStation.OnEslFirmwareUpdateError(this, error);
        }

        /// <summary>
        /// Raised by the station when all files of a label have been uploaded. The label then asks
        /// for the image to be verified, and refreshed if the update asked for it. The count is the
        /// number of files in the uploaded folder.
        /// </summary>
        private void OnUploadComplete(string path, EslLabel esl)
        {
            if (!ReferenceEquals(esl, this))
                return;
            _BaseStation.UploadCompleteEvent -= OnUploadComplete;

            EslImage image;
            lock (_lock)
            {
                image = _Image;
            }
            // A failed, purged or replaced update has cleared the flag meanwhile.
            if (image == null || !HasWait(EslCmdFlag.SendImage))
                return;

            int files = 0;
            try
            {
                files = Directory.GetFiles(image.ImagePath).Length;
            }
            catch (Exception ex)
            {
                EslNetworkController.LogException(this, "Image folder: " + ex.Message);
            }

            EslCmd cmd = new EslCmd(MAC, image.DoRefresh ? EslCmdId.VERIFY_N_REFRESH : EslCmdId.VERIFY_IMAGE)
            {
                Data = new byte[3]
            };
            int pos = 0;
            BinArray.WriteByte(cmd.Data, image.ImageId, ref pos);
            BinArray.WriteUInt16(cmd.Data, (ushort)files, ref pos);
            ClearWait(EslCmdFlag.SendImage);
            SendCommandToBaseStation(cmd, EslCmdFlag.VerifyImage);
        }

        /// <summary>
        /// CmdStart is reset on every send, so the timeout is measured from the latest command.
        /// </summary>
        private void SendCommandToBaseStation(EslCmd cmd, EslCmdFlag eslCmdFlag = EslCmdFlag.None)
        {
            CmdStart = DateTime.UtcNow;
            SetWait(eslCmdFlag);
            _BaseStation.EnqueueCmd(cmd);
        }

        private void AddToPendingPeripheralCmds(EslCmd cmd)
        {
            lock (PeripheralCmds)
            {
                PeripheralCmds[cmd.CmdId] = cmd;
                Statusses.CommandStatus[(EslCmdType)cmd.CmdId] = EslStatus.COMMAND_PENDING;
            }
        }

        #endregion

        #region Images

        /// <summary>
        /// Replaces the image of the current update. ImagePath names the folder that is uploaded
        /// to the station; it must hold slshow.txt. Id 0 is reserved for the built-in image.
        /// </summary>
        public void AddImage(EslImage image)
        {
            if (image == null || image.ImageId == 0)
            {
                EslNetworkController.LogException(this, "AddImage() Error: ImageId = 0");
                return;
            }
            image.IsPending = true;
            image.IsReleased = false;
            image.IsQueued = false;
            lock (_lock)
            {
                _Image = image;
            }
        }

        /// <summary>
        /// Uploads the image folder by SFTP through the station. When the upload completes the
        /// label is sent a verify frame (OnUploadComplete). Returns false if there is no image or
        /// the station rejected the folder, in which case it has already raised the error.
        /// </summary>
        public bool StartImageUpdate(bool DoRefresh)
        {
            EslImage image;
            lock (_lock)
            {
                image = _Image;
            }
            if (image == null || !image.IsPending)
                return false;

            EslNetworkController.LogMessage(this, "StartImageUpdate(" + image.ImageId + ")");
            image.IsReleased = true;
            image.IsQueued = true;
            image.DoRefresh = DoRefresh;

            _BaseStation.UploadCompleteEvent -= OnUploadComplete;
            _BaseStation.UploadCompleteEvent += OnUploadComplete;
            CmdStart = DateTime.UtcNow;
            SetWait(EslCmdFlag.SendImage);
            _BaseStation.UploadDirectory(image.ImagePath, this);

            if (!IsBusy)
            {
                _BaseStation.UploadCompleteEvent -= OnUploadComplete;
                return false;
            }
            return true;
        }

        public void RemoveImage()
        {
            RemoveImage(0);
        }

        /// <summary>
        /// Id 0 removes the image whatever its id.
        /// </summary>
        public void RemoveImage(byte ImageId)
        {
            EslNetworkController.LogMessage(this, "RemoveImage(" + ImageId + ")");
            lock (_lock)
            {
                if (_Image != null && (ImageId == 0 || _Image.ImageId == ImageId))
                    _Image = null;
            }
        }

        public void RequestImageRefresh()
        {
            EslNetworkController.LogMessage(this, "RequestImageRefresh()");
            // Image id 0 with option bits 0x07 forces a refresh of the current image.
            EslCmd cmd = new EslCmd(MAC, EslCmdId.IMAGE_REFRESH)
            {
                Data = new byte[] { 0, 0x07 }
            };
            SendCommandToBaseStation(cmd, EslCmdFlag.ImageForceRefresh);
        }

        public void RequestSynchronizedImageUpdate(byte ImageId, byte SeqNr, ushort SyncTime)
        {
            EslCmd cmd = new EslCmd(MAC, EslCmdId.SYNC_REQUEST_CMD)
            {
                Data = new byte[4]
            };
            int pos = 0;
            BinArray.WriteByte(cmd.Data, ImageId, ref pos);
            BinArray.WriteByte(cmd.Data, SeqNr, ref pos);
            BinArray.WriteUInt16(cmd.Data, SyncTime, ref pos);
            _BaseStation.EnqueueCmd(cmd);
        }

        /// <summary>
        /// Payload: image id, colour, then x, y, width and height as 16-bit values.
        /// </summary>
        public void RequestErase(EslColors color, int x, int y, int width, int height, byte ImageId)
        {
            EslNetworkController.LogMessage(this, "RequestErase()");
            EslCmd cmd = new EslCmd(MAC, EslCmdId.IMAGE_CLEAR)
            {
                Data = new byte[10]
            };
            int pos = 0;
            BinArray.WriteByte(cmd.Data, ImageId, ref pos);
            BinArray.WriteByte(cmd.Data, (byte)color, ref pos);
            BinArray.WriteUInt16(cmd.Data, (ushort)x, ref pos);
            BinArray.WriteUInt16(cmd.Data, (ushort)y, ref pos);
            BinArray.WriteUInt16(cmd.Data, (ushort)width, ref pos);
            BinArray.WriteUInt16(cmd.Data, (ushort)height, ref pos);
            SendCommandToBaseStation(cmd, EslCmdFlag.ClearImage);
        }

        /// <summary>
        /// TFT labels have no display waveform.
        /// </summary>
        public FirmwareUpdateState UpdateWaveForm(string FileName)
        {
            EslNetworkController.LogMessage(this, "UpdateWaveForm(" + FileName + ")");
            return FirmwareUpdateState.FilewareFileNotValid;
        }

        #endregion

        #region Firmware

        /// <summary>
        /// The firmware uploaded to the station must be for this label's model.
        /// </summary>
        public bool FirmwareUpdateVariantCheck()
        {
            if (!_BaseStation.HasFirmwareLoaded)
                return false;
            return (Variant & EslVariant.VARIANT_MASK) == (_BaseStation.FirmwareVariantLoaded & EslVariant.VARIANT_MASK);
        }

        /// <summary>
        /// Returns 1 if the update started, 0 if it is deferred to the next poll, -1 with no
        /// firmware on the station and -2 on a variant mismatch.
        /// </summary>
        public int FirmwareUpdate()
        {
            if (!_BaseStation.HasFirmwareLoaded)
                return -1;
            if (!FirmwareUpdateVariantCheck())
                return -2;
            if (IsFirmwareBusy && !IsBusy)
                Purge();
            IsFirmwareDirty = true;
            // Starts at once only if the label polled within two active intervals. Otherwise
            // OnPollEvent starts it.
            if (ActivePollInterval != 0 && (DateTime.UtcNow - LastPoll) < TimeSpan.FromSeconds(ActivePollInterval * 2))
            {
                if (_BaseStation.FirmwareUpdateRequest(this))
                    return 1;
            }
            return 0;
        }

        /// <summary>
        /// Called through the station's FirmwareUpdateRequest, which reports the update as queued.
        /// </summary>
        public bool RequestFirmwareUpdate()
        {
            if (!IsFirmwareDirty || IsFirmwareBusy)
                return false;
            EslNetworkController.LogMessage(this, "RequestFirmwareUpdate()");
            EslCmd cmd = new EslCmd(MAC, EslCmdId.FIRMWARE_UPDATE_REQ)
            {
                Data = new byte[0]
            };
            SendCommandToBaseStation(cmd, EslCmdFlag.FirmwareUpdateRequest);
            return true;
        }

        #endregion

        #region Requests

        public void RequestSettings()
        {
            EslNetworkController.LogMessage(this, "RequestSettings()");
            EslCmd cmd = new EslCmd(MAC, EslCmdId.INFO)
            {
                Data = new byte[0]
            };
            SendCommandToBaseStation(cmd, EslCmdFlag.RequestSetting);
        }

        public void RequestStatus()
        {
            RequestSettings();
        }

        /// <summary>
        /// Sends every setting that is known as a tagged INFO field.
        /// </summary>
        public void ApplySettings()
        {
            EslNetworkController.LogMessage(this, "ApplySettings()");
            EslCmd cmd = new EslCmd(MAC, EslCmdId.INFO)
            {
                Data = new byte[22]
            };
            int pos = 0;
            if (Settings.AssociateInterval != null)
            {
                BinArray.WriteByte(cmd.Data, (byte)EslInfoIds.ASSOCIATE_INTERVAL, ref pos);
                BinArray.WriteUInt16(cmd.Data, Settings.AssociateInterval.Value, ref pos);
            }
            if (Settings.PollInterval != null)
            {
                BinArray.WriteByte(cmd.Data, (byte)EslInfoIds.POLLING_INTERVAL, ref pos);
                BinArray.WriteUInt16(cmd.Data, Settings.PollInterval.Value, ref pos);
            }
            if (Settings.PollTimeout != null)
            {
                BinArray.WriteByte(cmd.Data, (byte)EslInfoIds.POLLING_TIMEOUT, ref pos);
                BinArray.WriteByte(cmd.Data, (byte)Settings.PollTimeout.Value, ref pos);
            }
            if (Settings.PollInfoRatio != null)
            {
                BinArray.WriteByte(cmd.Data, (byte)EslInfoIds.REPORT_RATIO, ref pos);
                BinArray.WriteUInt16(cmd.Data, Settings.PollInfoRatio.Value, ref pos);
            }
            if (Settings.ScanChannels != null)
            {
                if ((Settings.ScanChannels & (EslScanChannelType.CH27 | EslScanChannelType.CH28)) != 0)
                {
                    BinArray.WriteByte(cmd.Data, (byte)EslInfoIds.CHANNEL_LIST_EXT, ref pos);
                    BinArray.WriteUInt32(cmd.Data, (uint)Settings.ScanChannels.Value, ref pos);
                }
                else
                {
                    BinArray.WriteByte(cmd.Data, (byte)EslInfoIds.CHANNEL_LIST, ref pos);
                    BinArray.WriteUInt16(cmd.Data, (ushort)((uint)Settings.ScanChannels.Value >> 11), ref pos);
                }
            }
            if (Settings.TemperatureSetting != null)
            {
                BinArray.WriteByte(cmd.Data, (byte)EslInfoIds.TEMPERATURE_FACT, ref pos);
                BinArray.WriteByte(cmd.Data, Settings.TemperatureSetting.Value, ref pos);
            }
            if (Settings.DisplayOptions != null)
            {
                BinArray.WriteByte(cmd.Data, (byte)EslInfoIds.DISPLAY_OPTIONS, ref pos);
                BinArray.WriteByte(cmd.Data, (byte)Settings.DisplayOptions.Value, ref pos);
            }
            if (Variant == EslVariant.ET1002 && Settings.BackLight != null)
            {
                BinArray.WriteByte(cmd.Data, (byte)EslInfoIds.BACKLIGHT, ref pos);
                BinArray.WriteByte(cmd.Data, Settings.BackLight.Value, ref pos);
            }
            if (Settings.PowerSaving != null)
            {
                BinArray.WriteByte(cmd.Data, (byte)EslInfoIds.POWER_SAVING_MODE, ref pos);
                BinArray.WriteByte(cmd.Data, (byte)Settings.PowerSaving.Value, ref pos);
            }
            // Only the fields written are sent; a zero tail would read as DISPLAY_VARIANT 0.
            Array.Resize(ref cmd.Data, pos);

            HasInfo = false;
            SendCommandToBaseStation(cmd, EslCmdFlag.RequestSetting);
        }

        public void RequestReset(EslResetType Type)
        {
            EslNetworkController.LogMessage(this, "RequestReset(" + Type + ")");
            // Labels without a battery cannot be deactivated, so the request is dropped.
            if (Type == EslResetType.DEACTIVATE &&
                EslVariantInfo.Info(Variant).BatteryType == BatteryType.None)
                return;
            EslCmd cmd = new EslCmd(MAC, EslCmdId.RESET)
            {
                Data = new byte[] { (byte)Type }
            };
            // These resets make the label's image unknown until it reports again.
            if (Type == EslResetType.DEFAULT_IMAGE || Type == EslResetType.FACTORY_DEFAULT)
                ImageId = null;
            SendCommandToBaseStation(cmd, EslCmdFlag.Reset);
        }

        public void RequestAddressChange(MAC_Address Address)
        {
            if (Address == null)
                return;
            EslNetworkController.LogMessage(this, "RequestAddressChange(" + Address + ")");
            EslCmd cmd = new EslCmd(MAC, EslCmdId.ADDR_CHANGE)
            {
                Data = new byte[8]
            };
            int pos = 0;
            Address.CopyToRev(cmd.Data, ref pos);
            SendCommandToBaseStation(cmd, EslCmdFlag.RequestAddrChange);
        }

        public void RequestRfTest(ushort time, byte channel, RfTestMode mode)
        {
            RequestRfTest(time, channel, mode, 0, 0);
        }

        /// <summary>
        /// On/off times are sent only for CW and PER modes, and only when both are non-zero.
        /// </summary>
        public void RequestRfTest(ushort time, byte channel, RfTestMode mode, byte on_time, byte off_time)
        {
            EslNetworkController.LogMessage(this, "RequestRfTest()");
            bool duty = (mode == RfTestMode.ContinuousWave || mode == RfTestMode.PER) && on_time != 0 && off_time != 0;
            EslCmd cmd = new EslCmd(MAC, EslCmdId.RF_TEST)
            {
                Data = new byte[duty ? 6 : 4]
            };
            int pos = 0;
            BinArray.WriteByte(cmd.Data, channel, ref pos);
            BinArray.WriteUInt16(cmd.Data, time, ref pos);
            BinArray.WriteByte(cmd.Data, (byte)mode, ref pos);
            if (duty)
            {
                BinArray.WriteByte(cmd.Data, on_time, ref pos);
                BinArray.WriteByte(cmd.Data, off_time, ref pos);
            }
            SendCommandToBaseStation(cmd, EslCmdFlag.RfTransmitTest);
        }

        /// <summary>
        /// Association payload: 0x00, channel, PAN id, LAN id.
        /// </summary>
        public void Associate(byte Channel, ushort PanId, ushort LanId)
        {
            EslNetworkController.LogMessage(this, string.Format("Associate( {0}, {1:X04})", Channel, PanId));
            EslCmd cmd = new EslCmd(MAC, EslCmdId.ASSOCIATE)
            {
                Data = new byte[6]
            };
            int pos = 0;
            BinArray.WriteByte(cmd.Data, 0x00, ref pos);
            BinArray.WriteByte(cmd.Data, Channel, ref pos);
            BinArray.WriteUInt16(cmd.Data, PanId, ref pos);
            BinArray.WriteUInt16(cmd.Data, LanId, ref pos);
            SendCommandToBaseStation(cmd, EslCmdFlag.DisAssosiate);
        }

        public void Disassociate()
        {
            Disassociate(0);
        }

        /// <summary>
        /// 0x01 requests a disassociation, with an optional number of scans.
        /// </summary>
        public void Disassociate(byte NrOfScans)
        {
            EslNetworkController.LogMessage(this, "Disassociate(" + NrOfScans + ")");
            EslCmd cmd = new EslCmd(MAC, EslCmdId.ASSOCIATE)
            {
                Data = (NrOfScans > 0) ? new byte[] { 0x01, NrOfScans } : new byte[] { 0x01 }
            };
            SendCommandToBaseStation(cmd, EslCmdFlag.DisAssosiate);
        }

        public void SetLanId()
        {
            if (_BaseStation?.LanId == null)
                return;
            SetLanId(_BaseStation.LanId.Value);
        }

        public void ClearLanId()
        {
            SetLanId(0);
        }

        /// <summary>
        /// Payload: 0x02, LAN id. 0xFFFF is never sent.
        /// </summary>
        private void SetLanId(ushort LanId)
        {
            if (LanId == 0xffff)
                return;
            EslNetworkController.LogMessage(this, "SetLanId(" + string.Format("0x{0:X04}", LanId) + ")");
            EslCmd cmd = new EslCmd(MAC, EslCmdId.ASSOCIATE)
            {
                Data = new byte[3]
            };
            int pos = 0;
            BinArray.WriteByte(cmd.Data, 0x02, ref pos);
            BinArray.WriteUInt16(cmd.Data, LanId, ref pos);
            SendCommandToBaseStation(cmd, EslCmdFlag.UpdateLanId);
        }

        /// <summary>
        /// Roaming whitelists list EBS stations only, so an ET350 label's list is always empty.
        /// This only clears a list the label still reports (payload 0x03, LAN id).
        /// </summary>
        public void UpdateWhiteList(List<EslBaseStation> BaseStations, ushort LanId)
        {
            if (LanId == 0xffff || !(_WhiteListCount > 0))
                return;
            EslNetworkController.LogMessage(this, "UpdateWhiteList(" + string.Format("0x{0:X04}", LanId) + ")");
            _WhiteListCount = 0;
            EslCmd cmd = new EslCmd(MAC, EslCmdId.ASSOCIATE)
            {
                Data = new byte[3]
            };
            int pos = 0;
            BinArray.WriteByte(cmd.Data, 0x03, ref pos);
            BinArray.WriteUInt16(cmd.Data, LanId, ref pos);
            SendCommandToBaseStation(cmd, EslCmdFlag.UpdateLanId);
        }

        #endregion

        #region Peripherals

        /// <summary>
        /// Payload: id, duration (big-endian), volume, then 16-bit tones little-endian, ending in a
        /// zero tone. Returns the id the reply will carry.
        /// </summary>
        public byte Sound(ushort Duration, SoundVolume Volume, List<ushort> Tones)
        {
            EslNetworkController.LogMessage(this, "Sound(" + Duration + ", " + Volume + ", ...)");
            EslCmd cmd = new EslCmd(MAC, EslCmdId.SOUND_CONTROL_CMD)
            {
                Data = new byte[4 + (Tones.Count + 1) * 2]
            };
            if (++SoundId == 0)
                SoundId = 1;
            cmd.Data[0] = SoundId;
            cmd.Data[1] = (byte)(Duration >> 8);
            cmd.Data[2] = (byte)Duration;
            cmd.Data[3] = (byte)Volume;
            for (int i = 0; i < Tones.Count; i++)
            {
                cmd.Data[4 + (i * 2)] = (byte)Tones[i];
                cmd.Data[5 + (i * 2)] = (byte)(Tones[i] >> 8);
            }
            AddToPendingPeripheralCmds(cmd);
            SendCommandToBaseStation(cmd);
            return SoundId;
        }

        /// <summary>
        /// Same header as Sound, with one byte per MIDI tone ending in 0xFF.
        /// </summary>
        public byte MidiSound(ushort Duration, SoundVolume Volume, List<EslMidiSoundOptionType> Tones)
        {
            EslNetworkController.LogMessage(this, "MidiSound(" + Duration + ", " + Volume + ", ...)");
            EslCmd cmd = new EslCmd(MAC, EslCmdId.MIDI_SOUND_CMD)
            {
                Data = new byte[4 + Tones.Count + 1]
            };
            if (++SoundId == 0)
                SoundId = 1;
            cmd.Data[0] = SoundId;
            cmd.Data[1] = (byte)(Duration >> 8);
            cmd.Data[2] = (byte)Duration;
            cmd.Data[3] = (byte)Volume;
            for (int i = 0; i < Tones.Count; i++)
            {
                cmd.Data[4 + i] = (byte)Tones[i];
            }
            cmd.Data[4 + Tones.Count] = 0xff;
            AddToPendingPeripheralCmds(cmd);
            SendCommandToBaseStation(cmd);
            return SoundId;
        }

        /// <summary>
        /// Splits the data into chunks of 96 bytes (6 blocks of 16). Each chunk names its starting
        /// block and gets a new id; the last id is returned.
        /// </summary>
        public byte NfcWriteCommand(int block_offset, byte[] Data)
        {
            EslNetworkController.LogMessage(this, "NfcWriteCommand(" + block_offset + ", ...)");
            int offset = 0;
            while (offset < Data.Length)
            {
                int size = Math.Min(Data.Length - offset, 6 * 16);
                EslCmd cmd = new EslCmd(MAC, EslCmdId.NFC_WRITE_CMD)
                {
                    Data = new byte[2 + size]
                };
                if (++NfcId == 0)
                    NfcId = 1;
                cmd.Data[0] = NfcId;
                cmd.Data[1] = (byte)(block_offset + offset / 16);
                Array.Copy(Data, offset, cmd.Data, 2, size);
                offset += size;
                AddToPendingPeripheralCmds(cmd);
                SendCommandToBaseStation(cmd);
            }
            return NfcId;
        }

        /// <summary>
        /// Payload: id, LED setting, 0, options (mode &lt;&lt; 8), duty cycle, period, count, and a
        /// target brightness that only line labels use.
        /// </summary>
        public byte LedCommand(byte SettingsSetLED, EslLedOptionType? Options, ushort Duration, byte Duty_Cycle, ushort Reps)
        {
            if (!Options.HasValue)
                return 0;
            EslNetworkController.LogMessage(this, "LedCommand(" + Options.Value + ", " + Duty_Cycle + ", " + Duration + ", " + Reps + ")");
            EslCmd cmd = new EslCmd(MAC, EslCmdId.LED_CONTROL_CMD)
            {
                Data = new byte[11]
            };
            if (++LedId == 0)
                LedId = 1;
            int pos = 0;
            BinArray.WriteByte(cmd.Data, LedId, ref pos);
            BinArray.WriteByte(cmd.Data, SettingsSetLED, ref pos);
            BinArray.WriteByte(cmd.Data, 0, ref pos);
            ushort opts = (ushort)(((ushort)(Options.Value & EslLedOptionType.MODE_MASK) << 8) |
                                   ((ushort)(Options.Value & EslLedOptionType.COLOR_MASK) >> 4));
            BinArray.WriteUInt16(cmd.Data, opts, ref pos);
            BinArray.WriteByte(cmd.Data, Duty_Cycle, ref pos);
            BinArray.WriteUInt16(cmd.Data, Duration, ref pos);
            BinArray.WriteUInt16(cmd.Data, Reps, ref pos);
            BinArray.WriteByte(cmd.Data, 0, ref pos);

            // ON or FLASH is kept as given; anything else is stored as plain OFF.
            LedOptions = ((Options.Value & (EslLedOptionType.ON | EslLedOptionType.FLASH)) != EslLedOptionType.OFF) ?
                Options.Value : EslLedOptionType.OFF;
            AddToPendingPeripheralCmds(cmd);
            SendCommandToBaseStation(cmd);
            return LedId;
        }

        /// <summary>
        /// SeqNumber and Control are written big-endian in bytes 2 to 9.
        /// </summary>
        public byte InputResponse(byte Event, byte AckNak, uint SeqNumber, uint Control)
        {
            EslNetworkController.LogMessage(this, string.Format("InputResponse(" +
              Event + ", " + AckNak + ", {0:X08}, {1:X08})", SeqNumber, Control));
            EslCmd cmd = new EslCmd(MAC, EslCmdId.INPUT_EVENT)
            {
                Data = new byte[10]
            };
            int pos = 0;
            BinArray.WriteByte(cmd.Data, Event, ref pos);
            BinArray.WriteByte(cmd.Data, AckNak, ref pos);
            BinArray.WriteUInt32(cmd.Data, SeqNumber, ref pos);
            BinArray.WriteUInt32(cmd.Data, Control, ref pos);
            SendCommandToBaseStation(cmd);
            return Event;
        }

        #endregion

        #region Purge

        /// <summary>
        /// Besides the station's purge, the label drops what it waits for, as the EBS purge does
        /// for its labels.
        /// </summary>
        public void Purge()
        {
            _BaseStation.Purge(this);
            WaitResponse = EslCmdFlag.None;
            IsFirmwareDirty = false;
        }

        /// <summary>
        /// Purges all commands for this label, whatever CmdType is.
        /// </summary>
        public void Purge(EslCmdType CmdType)
        {
            Purge();
        }

        public void Dispose()
        {
            if (_BaseStation != null)
                _BaseStation.UploadCompleteEvent -= OnUploadComplete;
        }

        #endregion

        #region Properties

        public MAC_Address MAC
        {
            get { return _MAC; }
        }

        public EslBaseStation BaseStation
        {
            get { return _BaseStation; }
        }

        public EslStatus Status
        {
            get
            {
                lock (_lock)
                {
                    return Statusses.Status;
                }
            }
            set
            {
                lock (_lock)
                {
                    Statusses.Status = value;
                }
            }
        }

        public DateTime LastPoll
        {
            get
            {
                lock (_lock)
                {
                    return Statusses.LastPoll;
                }
            }
            internal set
            {
                lock (_lock)
                {
                    Statusses.LastPoll = value;
                }
            }
        }

        public DateTime LastInfo
        {
            get { return Statusses.LastInfo; }
            internal set { Statusses.LastInfo = value; }
        }

        public DateTime LastImage
        {
            get { return Statusses.LastImage; }
            internal set { Statusses.LastImage = value; }
        }

        public EslVariant Variant
        {
            get { return Statusses.Variant; }
            set { Statusses.Variant = value; }
        }

        public string Version
        {
            get { return Statusses.Version; }
            set { Statusses.Version = value; }
        }

        public string SubVersion
        {
            get { return Statusses.SubVersion; }
            internal set { Statusses.SubVersion = value; }
        }

        public BatteryLevels? BatteryStatus
        {
            get { return Statusses.BatteryStatus; }
            internal set { Statusses.BatteryStatus = value; }
        }

        public float? BatteryVoltage
        {
            get { return Statusses.BatteryVoltage; }
            internal set { Statusses.BatteryVoltage = value; }
        }

        /// <summary>
        /// Link quality of the last poll, as reported by the station.
        /// </summary>
        public int? lqi
        {
            get { return Statusses.LQI; }
        }

        /// <summary>
        /// Link quality the label last reported for its own reception.
        /// </summary>
        public int? lqi_rx
        {
            get { return Statusses.LQI_RX; }
        }

        /// <summary>
        /// Size always comes from the variant table.
        /// </summary>
        public int Width
        {
            get { return EslVariantInfo.Info(Variant).Width; }
        }

        public int Height
        {
            get { return EslVariantInfo.Info(Variant).Height; }
        }

        public ushort? ImageId
        {
            get { return Statusses.ImageId; }
            internal set { Statusses.ImageId = value; }
        }

        public bool HasInfo
        {
            get { return Statusses.HasInfo; }
            internal set { Statusses.HasInfo = value; }
        }

        /// <summary>
        /// Image id 0 means the label shows its built-in image.
        /// </summary>
        public bool HasDefaultImage
        {
            get { return ImageId == 0; }
        }

        public ushort? BootCounter
        {
            get { return Statusses.BootCounter; }
            internal set { Statusses.BootCounter = value; }
        }

        public sbyte? Temperature
        {
            get { return Statusses.Temperature; }
            internal set { Statusses.Temperature = value; }
        }

        public EslStatusses StatusInfo
        {
            get { return Statusses; }
        }

        public EslSettings SettingsInfo
        {
            get { return Settings; }
        }

        public ushort? WhiteListedLanId
        {
            get { return Statusses.WhiteListedLanId; }
            internal set { Statusses.WhiteListedLanId = value; }
        }

        public bool ForwardPolls
        {
            get { return _ForwardPolls; }
            set { _ForwardPolls = value; }
        }

        public bool Syncronized
        {
            get { return _Synchronised; }
            set { _Synchronised = value; }
        }

        public bool Encrypted
        {
            get { return Settings.Encrypted; }
            set { Settings.Encrypted = value; }
        }

        public ushort ActivePollInterval
        {
            get { return Settings.ActivePollInterval; }
        }

        public ushort? AssociateInterval
        {
            get { return Settings.AssociateInterval; }
            set { Settings.AssociateInterval = value; }
        }

        public ushort? PollInterval
        {
            get { return Settings.PollInterval; }
            set { Settings.PollInterval = value; }
        }

        public ushort? PollTimeout
        {
            get { return Settings.PollTimeout; }
            set { Settings.PollTimeout = value; }
        }

        public ushort? PollInfoRatio
        {
            get { return Settings.PollInfoRatio; }
            set { Settings.PollInfoRatio = value; }
        }

        public EslScanChannelType? ScanChannels
        {
            get { return Settings.ScanChannels; }
            set { Settings.ScanChannels = value; }
        }

        public EslDisplayOptionType? DisplayOptions
        {
            get { return Settings.DisplayOptions; }
            set { Settings.DisplayOptions = value; }
        }

        public EslLedOptionType? LedOptions
        {
            get { return Settings.LedOptions; }
            set { Settings.LedOptions = value; }
        }

        public EslNfcSettings NfcSettings
        {
            get { return Settings.NfcSettings; }
            set { Settings.NfcSettings = value; }
        }

        public byte? TemperatureSetting
        {
            get { return Settings.TemperatureSetting; }
            set { Settings.TemperatureSetting = value; }
        }

        public EslPowerSavingType? PowerSaving
        {
            get { return Settings.PowerSaving; }
            set { Settings.PowerSaving = value; }
        }

        public EslNfcOptionType? NfcOptions
        {
            get { return Settings.NfcOptions; }
            set { Settings.NfcOptions = value; }
        }

        /// <summary>
        /// Semicolon-separated status line: MAC, last poll, lqi, lqi_rx, voltage, image id, boot
        /// counter. Null values are left empty.
        /// </summary>
        public override string ToString()
        {
            StringBuilder line = new StringBuilder(500);
            line.AppendFormat("{0};{1};{2};{3};{4};{5};{6}", _MAC.ToString(), Statusses.LastPoll.ToString(),
              lqi != null ? lqi.ToString() : "", lqi_rx != null ? lqi_rx.ToString() : "",
              Statusses.BatteryVoltage != null ? string.Format("{0:f2}", Statusses.BatteryVoltage) : "",
              Statusses.ImageId != null ? Statusses.ImageId.ToString() : "",
              Statusses.BootCounter != null ? Statusses.BootCounter.ToString() : "");
            return line.ToString();
        }

        #endregion
    }

    /// <summary>
    /// A label behind an ET1000 station. It is handled exactly as an ET350 label.
    /// </summary>
    internal class ET1000_Label : ET350_Label
    {
        public ET1000_Label(ET350_BaseStation base_station, MAC_Address address)
            : base(base_station, address)
        {
        }
    }
}
