/*
 * Single-bit masks for bits 0–7 of a byte, combinable as flags.
 */
namespace RALDAREN.Common
{
  [System.Flags]
  public enum BitMask : byte
  {
    BIT_0 = 0x01,
    BIT_1 = 0x02,
    BIT_2 = 0x04,
    BIT_3 = 0x08,
    BIT_4 = 0x10,
    BIT_5 = 0x20,
    BIT_6 = 0x40,
    BIT_7 = 0x80
  }
}
