/*
 * A typed list of IDescription items built on CollectionBase: every member forwards to the base
 * List, and the indexer casts stored items back to IDescription.
 */
using System;
using System.Collections;

namespace RALDAREN.Strings
{
  public sealed class DescriptionList : CollectionBase
  {
    public IDescription this[int index] {
      get {
        return (IDescription)this.List[index];
      }

      set {
        this.List[index] = value;
      }
    }

    /// <summary>
    /// These properties report on the inner List rather than on a separate wrapper.
    /// </summary>
    public bool IsSynchronized {
      get {
        return this.List.IsSynchronized;
      }
    }

    public object SyncRoot {
      get {
        return this.List.SyncRoot;
      }
    }

    public bool IsFixedSize {
      get {
        return this.List.IsFixedSize;
      }
    }

    public bool IsReadOnly {
      get {
        return this.List.IsReadOnly;
      }
    }
		
    public int Add(IDescription value)
    {
      return this.List.Add(value);
    }
		
    /// <summary>
    /// Contains, IndexOf and Remove compare items with Equals; DescriptionBase does not override
    /// Equals, so its instances match only by reference.
    /// </summary>
    public bool Contains(IDescription value)
    {
      return this.List.Contains(value);
    }
		
    public void CopyTo(IDescription[] desc_array,int index)
    {
      this.List.CopyTo(desc_array,index);
    }
		
    public int IndexOf(IDescription value)
    {
      return this.List.IndexOf(value);
    }
		
    public void Insert(int index,IDescription value)
    {
      this.List.Insert(index,value);
    }

    public void Remove(IDescription value)
    {
      this.List.Remove(value);
    }
	}
}
