/*
 * Declares an embedded COM interop delegate for a progress event that carries a port number, a
 * percentage, a status code and a BSTR message.
 */
namespace LoadDllLib_1_1
{
    using System.Runtime.InteropServices;
    using System.Runtime.InteropServices.ComTypes;
    using System.Runtime.Versioning;

    [TypeIdentifier("e91b52e0-8e44-11d5-8369-8555c730f863", "LoadDllLib_1_1._ILoadDllEvents_ProgressStatusEventHandler")]
    public delegate void _ILoadDllEvents_ProgressStatusEventHandler(short Comport, short Percentage, short Status, [MarshalAs(UnmanagedType.BStr)] string bstrStatusMsg);
}
