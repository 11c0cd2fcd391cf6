/*
 * Fills a Hashtable with the public methods of a type that carry DisplayInfoAttribute, keyed by
 * the attribute's Name. A method is kept only when its return type and parameter types match
 * exactly. One Add overload also requires the attribute's Category to equal a given string.
 * MethodComboBox clears the table, calls Add, and lists the sorted keys.
 */
using System;
using System.Collections;
using System.Reflection;


namespace Collections
{
	public class MethodHashtable: Hashtable 
	{
		public MethodHashtable()
		{
		}
		
		public void Add(Type MethodClass, Type ReturnType, Type[] ParamType, string Category)
		{
			MethodInfo[] methods = MethodClass.GetMethods();
		
			
			for (int i=0; i<=methods.Length-1; i++)
			{
				if (Attribute.IsDefined(methods[i], typeof(RALDAREN.DisplayInfoAttribute)))
				{
					RALDAREN.DisplayInfoAttribute MDisplayAttribute = (RALDAREN.DisplayInfoAttribute)Attribute.GetCustomAttribute(methods[i], typeof(RALDAREN.DisplayInfoAttribute));

					if (MDisplayAttribute.Category == Category)
					{
						if (TestReturnType(methods[i], ReturnType))
						{
							if (TestParameters(methods[i], ParamType))
							{
								// Hashtable.Add throws ArgumentException when two matching methods
								// share a display Name. Entries added before that point stay in
								// the table.
								base.Add (MDisplayAttribute.Name, methods[i]);								
							}
						}
					}
				}
			}
		}
		
		public void Add(Type MethodClass, Type ReturnType, Type[] ParamType)
		{
			MethodInfo[] methods = MethodClass.GetMethods();
		
			
			for (int i=0; i<=methods.Length-1; i++)
			{
				if (Attribute.IsDefined(methods[i], typeof(RALDAREN.DisplayInfoAttribute)))
				{
					RALDAREN.DisplayInfoAttribute MDisplayAttribute = (RALDAREN.DisplayInfoAttribute)Attribute.GetCustomAttribute(methods[i], typeof(RALDAREN.DisplayInfoAttribute));
					
					if (TestReturnType(methods[i], ReturnType))
					{
						if (TestParameters(methods[i], ParamType))
						{
							base.Add (MDisplayAttribute.Name, methods[i]);								
						}
					}
				}
			}
		}
		
		private bool TestReturnType(MethodInfo MInfo, Type ReturnType)
		{
			// Exact Type equality, so a method returning a derived class or an interface
			// implementation does not match.
			return (MInfo.ReturnType == ReturnType);
		}
		
		private bool TestParameters(MethodInfo MInfo, Type[] ParamType)
		{
			ParameterInfo[] pinfo;
			bool b = false;
			
			pinfo = MInfo.GetParameters();
			// Types must match position by position with no conversion. For example, (int, string)
			// matches only new Type[] {int, string}, and an empty array selects only parameterless
			// methods.
			if (pinfo.Length == ParamType.Length)
			{
				b = true;
				for (int i=0; i<=pinfo.Length-1; i++)
				{
					if (pinfo[i].ParameterType != ParamType[i])
					{
						b = false;
						break;
					}
				}
			}			
			return b;
		}
	}
}
