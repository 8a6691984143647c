/*
 * Carries one firmware update request and its progress: file, version, target base station, status
 * message and state.
 */
using System;

namespace Mivanix.EslControl
{
    public class FirmwareUpdateParams
    {
        public string FileName { get; set; }
        public string Version { get; set; }
        public EslBaseStation BaseStation { get; set; }
        public string Message { get; set; }
        public FirmwareUpdateState Status { get; set; }
    }
}
