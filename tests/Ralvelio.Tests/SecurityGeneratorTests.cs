/*
 * Checks that SecurityGenerator walks fifteen flags by Index in a fixed order, returns false past
 * the end, and starts a second walk after ResetIndex.
 */
using System.Security.Permissions;
using Ralvelio.Security;
using Xunit;


namespace RalvelioTests
{
	public class SecurityGeneratorTests
	{
		private SecurityGenerator gen=new SecurityGenerator();
		private SecurityPermission perm;
		private SecurityPermissionFlag flag;

		[Fact]
		public void CreateSecurityWalksTheFlagsInOrder()
		{
			string[] names="AllFlags,Assertion,ControlAppDomain,ControlDomainPolicy,ControlEvidence,ControlPolicy,ControlPrincipal,ControlThread,Execution,Infrastructure,NoFlags,RemotingConfiguration,SerializationFormatter,SkipVerification,UnmanagedCode".Split(',');
			for(gen.Index=0;gen.Index<names.Length;gen.Index++)
			{
				Assert.True(gen.CreateSecurity(out perm,out flag));
				Assert.Equal(names[gen.Index],flag.ToString());
				Assert.Equal(flag,perm.Flags);
				// Only AllFlags should yield an unrestricted permission.
				Assert.Equal(flag==SecurityPermissionFlag.AllFlags,perm.IsUnrestricted());
			}
			// With Index at 15 the call fails and reports NoFlags.
			Assert.False(gen.CreateSecurity(out perm,out flag));
			Assert.Equal(SecurityPermissionFlag.NoFlags,flag);
		}

		[Fact]
		public void ResetIndexStartsASecondWalk()
		{
			// The empty loop body drives Index past the last flag before the reset.
			for(gen.ResetIndex();gen.CreateSecurity(out perm,out flag);gen.Index++);
			gen.ResetIndex();
			Assert.Equal(0,gen.Index);
			Assert.True(gen.CreateSecurity(out perm,out flag));
			Assert.Equal(SecurityPermissionFlag.AllFlags,flag);
		}
	}
}
