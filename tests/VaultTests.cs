/*
 * Checks that a Vault keeps an e-mail and token pair under its own name, that a Vault with another
 * name sees nothing, and that removal clears the pair.
 */
using System;
using Xunit;

namespace BRAROZA.TSPluginInstaller.Tests
{
	public class VaultTests
	{
		[Fact]
		public void Vault_KeepsThePairUnderItsNameUntilRemoved()
		{
			var name = "test-" + Guid.NewGuid();
			new Vault(name).TryToStoreToken("a@example.com", "token-1");
			Assert.True(new Vault(name).IsTokenOnComputer(out var email, out var token));
			Assert.Equal(("a@example.com", "token-1"), (email, token));
			Assert.False(new Vault(name + "-other").IsTokenOnComputer(out _, out _));
			Assert.True(new Vault(name).RemoveCredentials());
			Assert.False(new Vault(name).IsTokenOnComputer(out _, out _));

			// A token of a single space is stored but is not reported as present.
			new Vault(name).TryToStoreToken("a@example.com", " ");
			Assert.False(new Vault(name).IsTokenOnComputer(out _, out _));
			new Vault(name).RemoveCredentials();
		}
	}
}
