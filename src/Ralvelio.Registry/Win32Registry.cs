/*
 * Wraps the Win32 registry behind string-named hives. Each public method turns the hive name into
 * a root RegistryKey through basekey, opens the named subkey, and then creates, deletes, writes or
 * reads under it. The write methods first require haveRight, which means an authenticated member
 * of BUILTIN\Administrators. basekey repeats that check, so the read methods are gated by it too.
 * Missing or unexpected keys are reported by throwing Exception with a message rather than by
 * returning a status.
 */
using System;
using Microsoft.Win32;


namespace Ralvelio.Registry
{
	public class Registry
	{
		public Registry()
		{
		}
	
		/// <summary>
		/// Throws if the subkey is absent, then removes it together with every key beneath it.
		/// </summary>
		public void DeleteSubKeyTree(string strbasekey,string strSubKeyTree)
		{
			if(haveRight(strbasekey))
			{
				RegistryKey key;
				key=basekey(strbasekey);
				if(key.OpenSubKey(strSubKeyTree,true)==null) throw new Exception("指定的子键目录不存在!");
				key.DeleteSubKeyTree(strSubKeyTree);
				key.Close();
			}
			else throw new Exception("没有访问注册表的权限!");
		}
		/// <summary>
		/// Passing false means the delete itself does not throw on a missing key, since the earlier
		/// open check already reports that case. RegistryKey.DeleteSubKey still throws when the key
		/// has child subkeys.
		/// </summary>
		public void DeleteSubKey(string strbasekey,string strSubKey)
		{
			if(haveRight(strbasekey))
			{
				RegistryKey key;
				key=basekey(strbasekey);
				if(key.OpenSubKey(strSubKey,true)==null) throw new Exception("指定的子键不存在!");
				key.DeleteSubKey(strSubKey,false);
				key.Close();
			}
			else throw new Exception("没有访问注册表的权限!");
		}
		public void CreateSubKey(string strbasekey,string strSubKey)
		{
			if(haveRight(strbasekey))
			{
				RegistryKey key;
				key=basekey(strbasekey);
				// Refuses a key that already exists, so this method only ever creates new keys.
				if(key.OpenSubKey(strSubKey,true)!=null) throw new Exception("指定的子键已存在!");
				if(key.CreateSubKey(strSubKey)==null) throw new Exception("无法创建指定的子键!");
				key.Close();
			}
			else throw new Exception("没有访问注册表的权限!");
		}
		public void SetValue(string strbasekey,string strSubKey,string strname,object newkeyvalue)
		{
			if(haveRight(strbasekey))
			{
				RegistryKey key;
				key=basekey(strbasekey);
				if(key.OpenSubKey(strSubKey,true)==null) throw new Exception("子键不存在,不可写入键值!");
				// RegistryKey.SetValue picks the stored value kind from the runtime type of
				// newkeyvalue.
				key.OpenSubKey(strSubKey,true).SetValue(strname,newkeyvalue);
				key.Close();
			}
			else throw new Exception("没有访问注册表的权限!");
		}
		public string[] GetSubKeyNames(string strbasekey,string strSubKey)//得到子键名数组
		{
			string[] strvalue;
			RegistryKey key;
			key=basekey(strbasekey);
			if(key.OpenSubKey(strSubKey,true)==null) throw new Exception("子键不存在!");
			strvalue=key.OpenSubKey(strSubKey,true).GetSubKeyNames();
			key.Close();
			return strvalue;
		}
		public string[] GetValueNames(string strbasekey,string strSubKey)
		{
			string[] strvalue;
			RegistryKey key;
			key=basekey(strbasekey);
			if(key.OpenSubKey(strSubKey,true)==null) throw new Exception("子键不存在!");
			strvalue=key.OpenSubKey(strSubKey,true).GetValueNames();
			key.Close();
			return strvalue;
		}
		public object GetValue(string strbasekey,string strSubKey,string strname)
		{
			object objvalue=null;
			RegistryKey key;
			key=basekey(strbasekey);
			if(key.OpenSubKey(strSubKey,true)==null) throw new Exception("子键不存在!");
			// Yields null when the subkey exists but holds no value named strname.
			objvalue=key.OpenSubKey(strSubKey,true).GetValue(strname);
			key.Close();
			return objvalue;
		}
		//得到基本主键
		private RegistryKey basekey(string strbasekey)
		{
			RegistryKey rkey=null;
			if(haveRight(strbasekey))
			{
				// Names are matched exactly and case-sensitively, so for example "Users" falls to
				// the default branch and throws.
				switch(strbasekey)
				{
					case "ClassesRoot":rkey=Microsoft.Win32.Registry.ClassesRoot;break;
					case "CurrentUser":rkey=Microsoft.Win32.Registry.CurrentUser;break;
					case "User":rkey=Microsoft.Win32.Registry.Users;break;
					case "CurrentConfig":rkey=Microsoft.Win32.Registry.CurrentConfig;break;
					case "DynDa":rkey=Microsoft.Win32.Registry.DynData;break;
					case "PerformanceData":rkey=Microsoft.Win32.Registry.PerformanceData;break;
					case "LocalMachine":rkey=Microsoft.Win32.Registry.LocalMachine;break;
					default:rkey=null;break;
				}
				if(rkey==null)throw new Exception("指定的主键不存在!");
			}
			else throw new Exception("没有访问注册表的权限!");
			return rkey;
		}
	    // 判断是否有访问注册表的权限
		private bool haveRight(string strbasekey)
		{
			// The policy must be set before CurrentPrincipal is read so that the cast below yields
			// a WindowsPrincipal for the current Windows identity.
			System.AppDomain.CurrentDomain.SetPrincipalPolicy(System.Security.Principal.PrincipalPolicy.WindowsPrincipal);
			System.Security.Principal.WindowsPrincipal principal 
				=  System.Threading.Thread.CurrentPrincipal as System.Security.Principal.WindowsPrincipal;
			if(principal.IsInRole(@"BUILTIN\Administrators"))
				if(principal.Identity.IsAuthenticated)return true;
			return false;
		} 
	}
}
