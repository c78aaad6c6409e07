/*
 * Converts between plain strings and SecureString. Null or empty input on either side returns an
 * empty value instead of throwing.
 */
using System;
using System.Security;
using System.Runtime.InteropServices;

namespace CredentialManagement
{
    [SuppressUnmanagedCodeSecurity]
    internal static class SecureStringHelper
    {
        internal static unsafe SecureString CreateSecureString(string plainString)
        {
            if (string.IsNullOrEmpty(plainString))
            {
                // This empty SecureString is not made read-only, unlike the non-empty result.
                return new SecureString();
            }

            // Pinning keeps the pointer valid while the SecureString copies plainString.Length
            // characters.
            fixed (char* pChar = plainString)
            {
                SecureString secure = new SecureString(pChar, plainString.Length);
                secure.MakeReadOnly();
                return secure;
            }
        }

        internal static string CreateString(SecureString secureString)
        {
            string str;
            IntPtr p = IntPtr.Zero;

            if (secureString == null || secureString.Length == 0)
            {
                return string.Empty;
            }
            try 
            {
                p = Marshal.SecureStringToBSTR(secureString);
                str = Marshal.PtrToStringBSTR(p);
            }
            finally
            {
                // The BSTR is zeroed and freed even if reading it throws, so no plain copy remains
                // in unmanaged memory.
                if (p != IntPtr.Zero) Marshal.ZeroFreeBSTR(p);
            }

            return str;
        }
    }
}
