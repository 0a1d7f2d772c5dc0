/*
 * Runs the Registry wrapper against real hives. xUnit builds a new instance for each test, so
 * every test gets its own uniquely named key, and Dispose removes whatever is left of it under
 * CurrentUser. The tests check round trips, deletions, and that failures surface as plain
 * Exception with fixed message texts.
 */
using System;
using System.Linq;
using System.Security.Principal;
using System.Threading;
using Ralvelio.Registry;
using Xunit;


namespace RalvelioTests
{
	public class RegistryTests : IDisposable
	{
		private Registry reg=new Registry();
		/// <summary>
		/// Format "N" gives 32 hex digits without hyphens, so keys from earlier runs cannot clash.
		/// </summary>
		private string key=@"Software\RalvelioTest"+Guid.NewGuid().ToString("N");

		public void Dispose()
		{
			// Passing false keeps Dispose from throwing when a test already deleted the key.
			Microsoft.Win32.Registry.CurrentUser.DeleteSubKeyTree(key,false);
		}

		// Mono keeps key names in lower case
		private static string[] Sorted(string[] names)
		{
			return names.Select(n=>n.ToLowerInvariant()).OrderBy(n=>n).ToArray();
		}

		[Fact]
		public void CreateSubKeyIsListedUnderItsParent()
		{
			reg.CreateSubKey("CurrentUser",key);
			reg.CreateSubKey("CurrentUser",key+@"\Child");
			Assert.Equal(new[]{"child"},Sorted(reg.GetSubKeyNames("CurrentUser",key)));
		}

		[Fact]
		public void SetValueIsReadBackWithItsType()
		{
			reg.CreateSubKey("CurrentUser",key);
			reg.SetValue("CurrentUser",key,"Name","text");
			reg.SetValue("CurrentUser",key,"Count",42);
			Assert.Equal("text",reg.GetValue("CurrentUser",key,"Name"));
			Assert.Equal(42,reg.GetValue("CurrentUser",key,"Count"));
			Assert.Equal(new[]{"count","name"},Sorted(reg.GetValueNames("CurrentUser",key)));
		}

		[Fact]
		public void DeleteSubKeyAndDeleteSubKeyTreeRemoveKeys()
		{
			reg.CreateSubKey("CurrentUser",key+@"\Empty");
			reg.CreateSubKey("CurrentUser",key+@"\Tree\Leaf");
			reg.DeleteSubKey("CurrentUser",key+@"\Empty");
			Assert.Equal(new[]{"tree"},Sorted(reg.GetSubKeyNames("CurrentUser",key)));
			reg.DeleteSubKeyTree("CurrentUser",key);
			// Assert.Throws matches the exact type, so the wrapper must throw Exception itself,
			// not a derived type, once the key is gone.
			Assert.Throws<Exception>(()=>reg.GetSubKeyNames("CurrentUser",key));
		}

		[Fact]
		public void ExistingOrMissingKeysThrow()
		{
			reg.CreateSubKey("CurrentUser",key);
			Assert.Equal("指定的子键已存在!",Assert.Throws<Exception>(()=>reg.CreateSubKey("CurrentUser",key)).Message);
			Assert.Equal("指定的主键不存在!",Assert.Throws<Exception>(()=>reg.GetValue("NoSuchRoot",key,"Name")).Message);
			Assert.Throws<Exception>(()=>reg.SetValue("CurrentUser",key+@"\Missing","Name","text"));
			Assert.Throws<Exception>(()=>reg.GetValue("CurrentUser",key+@"\Missing","Name"));
			Assert.Throws<Exception>(()=>reg.DeleteSubKey("CurrentUser",key+@"\Missing"));
		}

		[Fact]
		public void WithoutAdministratorRightsEachCallThrows()
		{
			reg.CreateSubKey("CurrentUser",key);
			IPrincipal admin=Thread.CurrentPrincipal;
			// Each listed call should reject this non-administrator principal with the same
			// message; finally restores the original so later code keeps its rights.
			Thread.CurrentPrincipal=new WindowsPrincipal(new WindowsIdentity("nobody"));
			try
			{
				foreach(Action call in new Action[]{()=>reg.CreateSubKey("CurrentUser",key+@"\Child"),()=>reg.SetValue("CurrentUser",key,"Name","text"),()=>reg.DeleteSubKey("CurrentUser",key),()=>reg.DeleteSubKeyTree("CurrentUser",key),()=>reg.GetValue("CurrentUser",key,"Name")})
					Assert.Equal("没有访问注册表的权限!",Assert.Throws<Exception>(call).Message);
			}
			finally
			{
				Thread.CurrentPrincipal=admin;
			}
		}

		[Fact]
		public void EachRootKeyNameReachesAHive()
		{
			// Each root name, spelled as it stands, must reach a hive through a full create,
			// write, read and delete cycle. Keys outside CurrentUser are removed inside the loop
			// because Dispose only cleans CurrentUser.
			foreach(string root in new[]{"ClassesRoot","CurrentUser","User","CurrentConfig","DynDa","PerformanceData","LocalMachine"})
			{
				reg.CreateSubKey(root,key);
				reg.SetValue(root,key,"Name",root);
				Assert.Equal(root,reg.GetValue(root,key,"Name"));
				reg.DeleteSubKeyTree(root,key);
			}
		}
	}
}
