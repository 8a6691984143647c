using System;
using System.Runtime.InteropServices;
using System.Security;
using System.Security.Cryptography;
using System.Text;

namespace Mivanix.EslControl
{
    /// <summary>
    /// The SQL and NFC passwords are stored in the settings encrypted for the current user
    /// (ProtectedData), as Base64 text; in memory they are held as SecureString.
    /// </summary>
    public static class SecureStringExt
    {
        /// <summary>
        /// Encrypts a password for storing; null gives "".
        /// </summary>
        public static string EncryptString(this SecureString input)
        {
            if (input == null)
                return "";
            byte[] data = ProtectedData.Protect(Encoding.Unicode.GetBytes(input.ToInsecureString()), null, DataProtectionScope.CurrentUser);
            return Convert.ToBase64String(data);
        }

        /// <summary>
        /// Decrypts a stored password. A blank value, or one that does not decrypt (stored by
        /// another user or machine), gives an empty SecureString.
        /// </summary>
        public static SecureString DecryptString(this string encryptedData)
        {
            if (string.IsNullOrEmpty(encryptedData))
                return new SecureString();
            try
            {
                byte[] data = ProtectedData.Unprotect(Convert.FromBase64String(encryptedData), null, DataProtectionScope.CurrentUser);
                return ToSecureString(null, Encoding.Unicode.GetString(data));
            }
            catch (Exception ex) when (ex is FormatException || ex is CryptographicException)
            {
                return new SecureString();
            }
        }

        /// <summary>
        /// Appends input to secure, or to a new SecureString when secure is null (the callers write
        /// SecureStringExt.ToSecureString(null, text)).
        /// </summary>
        public static SecureString ToSecureString(this SecureString secure, string input)
        {
            SecureString result = secure ?? new SecureString();
            foreach (char c in input ?? "")
                result.AppendChar(c);
            return result;
        }

        public static string ToInsecureString(this SecureString input)
        {
            if (input == null || input.Length == 0)
                return "";
            IntPtr ptr = Marshal.SecureStringToBSTR(input);
            try
            {
                return Marshal.PtrToStringBSTR(ptr);
            }
            finally
            {
                Marshal.ZeroFreeBSTR(ptr);
            }
        }
    }
}
