/* Stand-in for adiencryption.dll (RNG_Encoder, used by CustomIO.Encryption). The real algorithm is
   unknown: this one XORs each byte with a keystream from a linear congruential generator keyed by
   seed and c_init, whose increment steps every `period` bytes. XOR makes it its own inverse, so
   encoding the encoded buffer again (as ArrayReader does) gives the original bytes back. */
#include <stdint.h>

void RNG_Encoder(void *vdata, uint32_t n_bytes, uint32_t c_init, uint32_t seed, uint32_t period)
{
	uint8_t *p = vdata;
	uint32_t x = seed, c = c_init | 1;
	for (uint32_t i = 0; i < n_bytes; i++) {
		if (period && i && i % period == 0) c += 2;
		x = x * 1664525u + c;
		p[i] ^= (uint8_t)(x >> 24);
	}
}
