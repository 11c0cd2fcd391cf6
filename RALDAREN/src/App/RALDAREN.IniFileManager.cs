/*
 * Wraps the untyped inner list of CollectionBase so items are read and stored as IniElement.
 */
using System.Collections;

namespace RALDAREN.App {
	public class IniElementList : CollectionBase{

		public IniElement this[int index]{
			get{return (IniElement)InnerList[index];}
			set{InnerList[index]=(IniElement)value;}
		}
		public int Add(IniElement value){
			// Returns the zero-based index where the item was appended.
			return InnerList.Add(value);
		}
	}
}
