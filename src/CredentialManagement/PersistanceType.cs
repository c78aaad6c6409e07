namespace CredentialManagement
{
	/// <summary>
	/// How long a stored credential lasts: the CRED_PERSIST constants.
	/// </summary>
	public enum PersistanceType : uint
	{
		Session = 1,
		LocalComputer = 2,
		Enterprise = 3
	}
}
