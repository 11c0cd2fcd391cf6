/*
 * Holds a name, a location value and a run of consecutive bit indices that the constructor builds
 * once.
 */
namespace RALDAREN.Signal
{

	// BitGroup info
	public class BitGroup 
	{
		public BitGroup(int startbit, int len, int loc, string name) 
		{
			dBits = new int[len];
			// For example, startbit 4 and len 3 give Bits {4, 5, 6}.
			for (int i = 0; i < len; i++) 
			{
				dBits[i] = startbit + i;
			} // for
			this.dLoc = loc;
			this.dName = name;
		} // BitGroup
		public string Name 
		{
			get {return dName;}
		} // Name
		public int[] Bits 
		{
			get {return dBits;}
		} // Bits
		public int Location 
		{
			get {return dLoc;}
		} // Location

		int[] dBits;
		string dName;
		int dLoc;
	} // BitGroup
} // RALDAREN.Signal
