/*
 * Passes the raw bytes of a managed array, by address, to a native encoder routine along with
 * fixed parameter values.
 */
using System;
using System.Runtime.InteropServices;

namespace CustomIO
{
    public static class Encryption
    {
        /// <summary>
        /// Shared signature for the encryptor parameters of ArrayReader and ArrayWriter.
        /// RNG_Encoder matches it.
        /// </summary>
        public delegate void ElementEncryptor(System.Array values);
        
        [DllImport("adiencryption.dll", EntryPoint="RNG_Encoder", CallingConvention=CallingConvention.Cdecl)]
        static extern void _RNG_Encoder(IntPtr vdata, uint n_bytes, uint c_init, uint seed, uint period);
        
        const uint _RNG_C_INIT = 2345;
        const uint _RNG_SEED = 7231;
        const uint _RNG_PERIOD = 31;

        public static void RNG_Encoder(System.Array values)
        {
            Type vtype;
            Type etype;
            uint size;
            GCHandle valueshandle;
            IntPtr handle;
            
            vtype = values.GetType();
            etype = vtype.GetElementType();
            // The byte count is element size times length, so an int[10] gives 4*10 = 40.
            size = Convert.ToUInt32(System.Runtime.InteropServices.Marshal.SizeOf(etype) * values.Length);
            
            // Pinning stops the garbage collector from moving the array while native code uses the
            // address. Free releases the pin afterwards.
            valueshandle = GCHandle.Alloc(values, GCHandleType.Pinned);
            handle = valueshandle.AddrOfPinnedObject();

            _RNG_Encoder(handle, size, _RNG_C_INIT, _RNG_SEED, _RNG_PERIOD);

            valueshandle.Free();
        }


    }

}
