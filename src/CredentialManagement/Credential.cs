/*
 * Wraps one generic entry of the Windows credential store, found by Target. Save copies the
 * password into unmanaged UTF-16 memory and writes it with CredWriteW. Load reads the entry back
 * through CredReadW and frees the returned buffer, and Delete removes the entry. Between calls the
 * password is held in a SecureString and becomes a plain string only around the native calls.
 */
using System;
using System.Runtime.InteropServices;
using System.Security;

namespace CredentialManagement
{
	/// <summary>
	/// A generic credential in the Windows credential store, kept under Target; the password is
	/// stored as UTF-16 bytes.
	/// </summary>
	public class Credential
	{
		const uint CRED_TYPE_GENERIC = 1;
		SecureString password = new SecureString();

		public string Target { get; set; }
		public string Username { get; set; }
		public string Password
		{
			get { return SecureStringHelper.CreateString(password); }
			set { password = SecureStringHelper.CreateSecureString(value); }
		}
		public PersistanceType PersistanceType { get; set; } = PersistanceType.LocalComputer;

		public bool Save()
		{
			var text = Password;
			var blob = Marshal.StringToCoTaskMemUni(text);
			try
			{
				// The blob size is counted in bytes, two per UTF-16 unit with no terminating zero,
				// so a 7-character password gives 14.
				var credential = new NativeCredential
				{
					Type = CRED_TYPE_GENERIC,
					TargetName = Target,
					UserName = Username,
					CredentialBlobSize = (uint)text.Length * 2,
					CredentialBlob = blob,
					Persist = (uint)PersistanceType
				};
				return CredWriteW(ref credential, 0);
			}
			finally
			{
				// Zeroes the unmanaged copy before freeing it, whether or not the write succeeded.
				Marshal.ZeroFreeCoTaskMemUnicode(blob);
			}
		}

		public bool Load()
		{
			if (!CredReadW(Target, CRED_TYPE_GENERIC, 0, out IntPtr pointer))
				return false;
			try
			{
				var credential = (NativeCredential)Marshal.PtrToStructure(pointer, typeof(NativeCredential));
				Username = credential.UserName;
				// Halving the byte count gives the character count back, so 14 bytes read as 7
				// characters. An empty blob becomes an empty string without reading the pointer.
				Password = credential.CredentialBlobSize == 0 ? string.Empty : Marshal.PtrToStringUni(credential.CredentialBlob, (int)credential.CredentialBlobSize / 2);
				PersistanceType = (PersistanceType)credential.Persist;
			}
			finally
			{
				CredFree(pointer);
			}
			return true;
		}

		public bool Delete()
		{
			return CredDeleteW(Target, CRED_TYPE_GENERIC, 0);
		}

		/// <summary>
		/// Field order and types follow the native CREDENTIAL layout that CredWriteW and CredReadW
		/// marshal, so the fields must not be reordered.
		/// </summary>
		[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
		struct NativeCredential
		{
			public uint Flags;
			public uint Type;
			public string TargetName;
			public string Comment;
			public System.Runtime.InteropServices.ComTypes.FILETIME LastWritten;
			public uint CredentialBlobSize;
			public IntPtr CredentialBlob;
			public uint Persist;
			public uint AttributeCount;
			public IntPtr Attributes;
			public string TargetAlias;
			public string UserName;
		}

		[DllImport("Advapi32.dll", CharSet = CharSet.Unicode, SetLastError = true)]
		static extern bool CredWriteW(ref NativeCredential credential, uint flags);

		[DllImport("Advapi32.dll", CharSet = CharSet.Unicode, SetLastError = true)]
		static extern bool CredReadW(string target, uint type, uint flags, out IntPtr credential);

		[DllImport("Advapi32.dll", CharSet = CharSet.Unicode, SetLastError = true)]
		static extern bool CredDeleteW(string target, uint type, uint flags);

		[DllImport("Advapi32.dll")]
		static extern void CredFree(IntPtr buffer);
	}
}
