/*
 * Flags enum of user rights that combine bitwise; All (0x07FF) sets each of the eleven bits from
 * EditEsl (0x0001) to CanUseESLs (0x0400).
 */
using System;

namespace Mivanix.EslControl
{
    /// <summary>What a user may do; All covers every right.</summary>
    [Flags]
    public enum PermissionFlags
    {
        None = 0,
        EditEsl = 0x0001,
        LinkEsl = 0x0002,
        DeleteEsl = 0x0004,
        ActivateEsls = 0x0008,
        BaseStations = 0x0010,
        TemplatePermission = 0x0020,
        EditSettings = 0x0040,
        EditLinks = 0x0080,
        EditProducts = 0x0100,
        CanSave = 0x0200,
        CanUseESLs = 0x0400,
        /// <summary>
        /// A right added above CanUseESLs must also be added to All, or a user holding All will not
        /// have it.
        /// </summary>
        All = 0x07FF,
    }
}
