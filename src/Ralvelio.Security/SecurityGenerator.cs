/*
 * Steps through a fixed table of fifteen SecurityPermissionFlag values, and each call to
 * CreateSecurity builds one SecurityPermission for the entry at the current index. CreateSecurity
 * never moves the index. The caller advances it through Index, restarts with ResetIndex, and stops
 * once CreateSecurity returns false.
 */
using System;
using System.Security.Permissions;


namespace Ralvelio.Security
{	
	public class SecurityGenerator
	{
		// （注意:成员变量reflectionIndex用于遍历所有权限标志
		private int reflectionIndex=0;

		/// <summary>
		/// Valid indexes run from 0 to 14. NoFlags is one of the entries and is also the fallback
		/// value handed back on failure.
		/// </summary>
		private SecurityPermissionFlag[] mySecurity=new SecurityPermissionFlag[]
											{
												SecurityPermissionFlag.AllFlags,
												SecurityPermissionFlag.Assertion, 
												SecurityPermissionFlag.ControlAppDomain,
												SecurityPermissionFlag.ControlDomainPolicy,
												SecurityPermissionFlag.ControlEvidence,
												SecurityPermissionFlag.ControlPolicy, 
												SecurityPermissionFlag.ControlPrincipal,
												SecurityPermissionFlag.ControlThread,
												SecurityPermissionFlag.Execution,
												SecurityPermissionFlag.Infrastructure,
												SecurityPermissionFlag.NoFlags,
												SecurityPermissionFlag.RemotingConfiguration,
												SecurityPermissionFlag.SerializationFormatter,
												SecurityPermissionFlag.SkipVerification,
												SecurityPermissionFlag.UnmanagedCode		
											};

		public SecurityGenerator()
		{
			ResetIndex();
		}


		//重新初始化索引
		public void ResetIndex()
		{
			this.reflectionIndex=0;
		}

		
		//设置,得到索引值
		public int Index
		{
			get
			{
				return this.reflectionIndex;
			}
			set
			{
				this.reflectionIndex=value;
			}
		}



		//创建一个调用方没有调用特定代码所需要的权限的访问控制类
		public bool CreateSecurity(out SecurityPermission SecurityPerm,out SecurityPermissionFlag Security)
		{
			// Once the index reaches 15, the method signals the end by returning false with an
			// empty permission.
			if(this.reflectionIndex>=mySecurity.Length)
			{
				SecurityPerm = new SecurityPermission(PermissionState.None);
				Security=SecurityPermissionFlag.NoFlags;
				return false;
			}
			else
			{
				Security=mySecurity[this.reflectionIndex];
				
				try
				{
					SecurityPerm = new SecurityPermission(Security);
					return true;
				}
				catch(System.Exception e)
				{
					System.Console.WriteLine("Cannot create SecurityPermission: " + Security + " " + e);

					// A flag that fails to build is replaced by an empty permission and NoFlags.
					// The method still returns true, so the caller keeps iterating.
					SecurityPerm=new SecurityPermission(PermissionState.None);
					Security=SecurityPermissionFlag.NoFlags;
					return true;
				}
			}
	}
	}
}
