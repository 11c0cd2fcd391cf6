/*
 * Maps names to Types and is filled from an assembly's types, optionally limited to subclasses of
 * a base class that carry every listed attribute. Each type is keyed by its DisplayInfoAttribute
 * Name when present, else by FullName.
 */
using System;
using System.Collections;
using System.Reflection;

namespace Collections
{
	public class SystemTypeHashtable: Hashtable 
	{
		public void Add(object key, Type value)
		{
			base.Add (key, value);	
		}
		
		public void Add(Type value)
		{
			if (Attribute.IsDefined(value, typeof(RALDAREN.DisplayInfoAttribute))) 
			{
				RALDAREN.DisplayInfoAttribute a = (RALDAREN.DisplayInfoAttribute)Attribute.GetCustomAttribute(value, typeof(RALDAREN.DisplayInfoAttribute));
				// A duplicate key throws ArgumentException, for example two types with the same
				// display Name, and this stops the assembly loop.
				base.Add (a.Name, value);
			}
			else
			{
				base.Add (value.FullName, value);
			}			
		}

		public void Add(Assembly a)
		{			
			Type[] types = a.GetTypes();
			for (int i=0; i<=types.Length-1; i++)
				{
				this.Add (types[i]);
				}
		}

		public void Add(Assembly a, Type BaseClass)
		{		
			Type[] types = a.GetTypes();
			for (int i=0; i<=types.Length-1; i++)
				{
				// IsSubclassOf is strict, so the base class itself is excluded.
				if (types[i].IsSubclassOf(BaseClass))
				{
					this.Add (types[i]);
				}
			}
		}

		public void Add(Assembly a, Type BaseClass, Type[] AttrTypes)
		{		
			Type[] types = a.GetTypes();
			bool mIsDefined;

			for (int i=0; i<=types.Length-1; i++)
			{
				if (types[i].IsSubclassOf(BaseClass))
				{
					mIsDefined = true;
					// Every attribute type must be defined on the type. An empty AttrTypes array
					// accepts every subclass.
					for (int j=0; j<=AttrTypes.Length-1; j++)
					{
						if (!Attribute.IsDefined(types[i], AttrTypes[j]))
						{
							mIsDefined = false;
							break;
						}
					}

					if (mIsDefined)
					{
						this.Add (types[i]);
					}
				}
			}
		}

		public bool ContainsValue(Type value)
		{
			return base.ContainsValue (value);
		}
		
		/// <summary>
		/// Hides Hashtable's object indexer so reads return Type. A missing key yields null.
		/// </summary>
		public new Type this[object key]
		{ 
			get { return (Type)base[key]; }
			set { base[key] = value; }
		}
	}

	
}
