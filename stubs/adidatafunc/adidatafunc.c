/* Stand-in for adidatafunc.dll (the capture byte parser declared in RALDAREN.ADC.Device.ADCBase).
   deviceID is RALDAREN.ADC ParserDeviceID. Default (0) with format mode 0 is parsed with the parse
   methods its devices declare: 0 16-bit words, 1 32-bit words, 2 18-bit LSB (bits 17..0 of a 32-bit
   word), 3 18-bit MSB (bits 31..14); other methods or modes of Default are unknown here: lengths come
   back 0 and nothing is parsed. The real layouts of the other IDs (AD6641, AD9434, ...) are unknown:
   every parse method (capture key) and format mode of theirs is read as Default's 16-bit words, the
   layout the simulated board (stubs/FIFOInterface) captures them in. Words are little-endian and
   returned unsigned. */
#include <stdint.h>
#include <stdlib.h>
#include <string.h>

static uint32_t word_bytes(uint32_t deviceID, uint32_t parseMethod, uint32_t formatMode)
{
	if (deviceID != 0) return 2;
	if (formatMode != 0) return 0;
	return parseMethod == 0 ? 2 : parseMethod <= 3 ? 4 : 0;
}

/* Freed by the marshaller (g_free under Mono), so allocated with malloc. */
char *Version(void)
{
	return strdup("1.0.0.0");
}

uint32_t ParseArrLenGivenByteArrLen(uint32_t deviceID, uint32_t parseMethod, uint32_t formatMode, uint32_t byteArrLen)
{
	uint32_t w = word_bytes(deviceID, parseMethod, formatMode);
	return w ? byteArrLen / w : 0;
}

uint32_t ByteArrLenGivenParseArrLen(uint32_t deviceID, uint32_t parseMethod, uint32_t formatMode, uint32_t parseArrLen)
{
	return parseArrLen * word_bytes(deviceID, parseMethod, formatMode);
}

void ByteArrayParse(uint32_t deviceID, uint32_t parseMethod, uint32_t formatMode, uint8_t *byteArr, uint32_t byteArrLen, int32_t *parseArr)
{
	uint32_t w = word_bytes(deviceID, parseMethod, formatMode);
	for (uint32_t i = 0; w && i < byteArrLen / w; i++) {
		const uint8_t *b = byteArr + i * w;
		uint32_t v = w == 2 ? (uint32_t)(b[0] | b[1] << 8) : (uint32_t)b[0] | (uint32_t)b[1] << 8 | (uint32_t)b[2] << 16 | (uint32_t)b[3] << 24;
		parseArr[i] = (int32_t)(w == 2 ? v : parseMethod == 2 ? v & 0x3FFFF : parseMethod == 3 ? v >> 14 : v);
	}
}
