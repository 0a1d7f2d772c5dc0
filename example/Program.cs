/*
 * Creates a current-user registry key, writes and prints two values, then deletes the key. It then
 * prints each permission flag the generator yields, with its index.
 */
using System;
using System.Security.Permissions;
using Ralvelio.Security;


namespace Example
{
	public class Program
	{
		public static void Main()
		{
			Ralvelio.Registry.Registry reg=new Ralvelio.Registry.Registry();
			string key=@"Software\RalvelioExample";
			reg.CreateSubKey("CurrentUser",key);
			reg.SetValue("CurrentUser",key,"Name","Ralvelio");
			reg.SetValue("CurrentUser",key,"Count",2);
			foreach(string name in reg.GetValueNames("CurrentUser",key))
				Console.WriteLine(name+" = "+reg.GetValue("CurrentUser",key,name));
			reg.DeleteSubKeyTree("CurrentUser",key);

			SecurityGenerator gen=new SecurityGenerator();
			SecurityPermission perm;
			SecurityPermissionFlag flag;
			// Each pass reads the flag at Index, and the loop ends when CreateSecurity returns
			// false past the last flag.
			for(gen.ResetIndex();gen.CreateSecurity(out perm,out flag);gen.Index++)
				Console.WriteLine(gen.Index+": "+flag);
		}
	}
}
