/* Stand-in for FIFOInterface.dll, the FIFO evaluation board driver declared in
   HadBoardApi/src/Fifo/FifoInterface.cs and EvalADCBlocks/src/FIFO4x.cs. It drives one simulated
   board, only when asked for:
     VA_SIM_BOARD=<name>[,<chip id>]  board name BoardVersion reports (HSC-ADC-EVALA/B/C/C-GX, ...); the SDP
       names HADv6, HADv6-FMC, SDP-H1, ADS7V1, ADS7V2 belong to the sdpApi1 stand-in. The chip id (0x.. or
       decimal) is what SPI register 0x01 holds on the converter chip selects; default 0xFF (none answers).
     VA_SIM_TONE=<MHz>,<fs MHz>,<bits>,<twos|offset>[,<dBFS>]  the tone captured; default 10,100,16,twos,-1.
     VA_SIM_REGS=<address>=<value>[,...]  (0x.. or decimal) what the converter chip selects' registers hold
       before anything is written, for status bits the chip itself sets (e.g. 0x56F=0x80, PLL locked).
   Without VA_SIM_BOARD no device is found. Registers written by SPI are kept per chip select; chip select 5
   is the FPGA: 0x4B reads 1 (64K FIFO), 0x4A bit 3 (data ready) is set by a fill; configuring it from an
   existing file brings back these power-up registers and an empty FIFO. A capture of N samples holds
   a sine with the odd number of cycles nearest MHz/fs*N, at dBFS of full scale, rounded to <bits> and kept in
   the low <bits> of each word as two's complement or offset binary. */
#include <math.h>
#include <stdint.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <strings.h>

#define ERRNODEVICES -1
#define ERRDEVICE -2
#define ERRFIFOFINISH -34
#define ERRFIFOCAPTURE -35
#define ERRSPIINIT -39
#define ERRSPINEEDINIT -40
#define ERRSETOUTPUTWIDTH -45
#define ERRFILENOTFOUND -47
#define FPGA_CS 5
#define DEVICE "SIM0"
#define CHECK(cond, err) do { if (!board()) return ERRNODEVICES; if (!(cond)) return err; } while (0)

typedef struct { int16_t long_inst, lsb_first, sdo_active; } spi_param;

static uint8_t regs[16][0x10000];
static spi_param params[16];
static int cs = -1, width, filled;
static char setting[512];

static void fpga_reset(void)
{
	memset(regs[FPGA_CS], 0, sizeof regs[FPGA_CS]);
	regs[FPGA_CS][0x4B] = 1;
	filled = 0;
}

/* The simulated board's name, or 0 when none is asked for; a new setting starts a fresh board. */
static const char *board(void)
{
	static char name[64];
	static const char *sdp[] = { "HADv6", "HADv6-FMC", "SDP-H1", "ADS7V1", "ADS7V2" };
	const char *s = getenv("VA_SIM_BOARD"), *preset = getenv("VA_SIM_REGS");
	char now[sizeof setting], *comma;
	if (!s || !*s) return 0;
	snprintf(now, sizeof now, "%s|%s", s, preset ? preset : "");
	if (strcmp(now, setting)) {
		unsigned id = 0xFF;
		snprintf(setting, sizeof setting, "%s", now);
		snprintf(name, sizeof name, "%s", s);
		if ((comma = strchr(name, ','))) { *comma = 0; id = strtoul(comma + 1, 0, 0) & 0xFF; }
		memset(regs, 0, sizeof regs);
		memset(params, 0, sizeof params);
		for (const char *p = preset; p && *p; p = strchr(p, ',') ? strchr(p, ',') + 1 : "") {
			char *end;
			unsigned long a = strtoul(p, &end, 0);
			if (*end == '=')
				for (int c = 0; c < 16; c++) if (c != FPGA_CS) regs[c][a & 0xFFFF] = strtoul(end + 1, 0, 0) & 0xFF;
		}
		for (int c = 0; c < 16; c++) regs[c][1] = c == FPGA_CS ? 0 : id;
		regs[FPGA_CS][0x4B] = 1;
		cs = -1; width = 0; filled = 0;
	}
	for (int i = 0; i < 5; i++) if (!strcasecmp(name, sdp[i])) return 0;
	return name;
}

/* n samples of the VA_SIM_TONE tone. */
static void tone(int32_t *out, long n)
{
	const char *s = getenv("VA_SIM_TONE");
	double f = 10, fs = 100, dbfs = -1, x, a;
	int bits = 16;
	char fmt[16] = "twos";
	long c;
	if (s) sscanf(s, "%lf,%lf,%d,%15[^,],%lf", &f, &fs, &bits, fmt, &dbfs);
	x = f / fs * n;
	c = lround(x);
	if (c % 2 == 0) c += x >= c ? 1 : -1;
	a = pow(10, dbfs / 20) * ((1L << (bits - 1)) - 1);
	for (long k = 0; k < n; k++) {
		long v = lround(a * sin(2 * M_PI * (double)c * k / n));
		if (!strncasecmp(fmt, "off", 3)) v += 1L << (bits - 1);
		out[k] = (int32_t)(v & ((1L << bits) - 1));
	}
}

int16_t FindDevices(void) { return board() ? 1 : 0; }
int16_t GetDeviceCount(void) { return FindDevices(); }
void GetDeviceNameOf(int16_t index, char *name) { strcpy(name, board() && index == 0 ? DEVICE : ""); }
void GetDeviceName(char *name) { GetDeviceNameOf(0, name); }
int16_t SetDeviceName(const char *name) { CHECK(!strcmp(name, DEVICE), ERRDEVICE); return 1; }
int16_t GetDeviceIndexOf(const char *name) { return SetDeviceName(name) == 1 ? 0 : -1; }
int16_t GetDeviceIndex(void) { return board() ? 0 : -1; }
void SetDeviceIndex(int16_t index) { (void)index; }

int32_t BoardVersion(char *str) { CHECK(1, 0); strcpy(str, board()); return 1; }
int16_t Version(int16_t index) { return index == 0; }
int32_t FWVersion(int16_t index, char *str) { CHECK(1, 0); strcpy(str, "1.0.0.0"); return 1; }
int32_t GetEEPROMBytes(uint8_t *data, int32_t length)
{
	CHECK(1, 0);
	memset(data, 0, length);
	memcpy(data, board(), strnlen(board(), length));
	return 1;
}
int32_t ControlUSB_IO(int16_t u1, int16_t u2, int16_t u3, int16_t u4, int16_t u5) { CHECK(1, 0); return 1; }
int32_t ControlABCD(int16_t a, int16_t b, int16_t c, int16_t d) { CHECK(1, 0); return 1; }
/* The callers build Windows paths: backslashes are read as separators. */
int32_t FPGAConfigure(const char *path)
{
	char file[1024];
	FILE *f;
	CHECK(1, 0);
	snprintf(file, sizeof file, "%s", path);
	for (char *c = file; *c; c++) if (*c == '\\') *c = '/';
	if (!(f = fopen(file, "rb"))) return ERRFILENOTFOUND;
	fclose(f);
	fpga_reset();
	return 1;
}
int32_t SelectOutputWidth(int16_t mode) { CHECK(mode == 0 || mode == 1, ERRSETOUTPUTWIDTH); width = mode; return 1; }

int32_t SPI_InitFW(int16_t channel, const spi_param *p) { CHECK(channel >= 0 && channel < 16, ERRSPIINIT); cs = channel; params[cs] = *p; return 1; }
int32_t SPI_InitChannel(const spi_param *p) { CHECK(cs >= 0, ERRSPINEEDINIT); params[cs] = *p; return 1; }
int32_t SPI_ReadChannelParam(spi_param *p) { CHECK(cs >= 0, ERRSPINEEDINIT); *p = params[cs]; return 1; }
int32_t SPI_ResetChannel(void) { CHECK(cs >= 0, ERRSPINEEDINIT); memset(&params[cs], 0, sizeof *params); return 1; }
int32_t SPI_Read(int16_t address, uint8_t *data, int32_t length)
{
	CHECK(cs >= 0, ERRSPINEEDINIT);
	for (int i = 0; i < length; i++) data[i] = regs[cs][(uint16_t)(address + i)];
	return 1;
}
int32_t SPI_Write(int16_t address, const uint8_t *data, int32_t length)
{
	CHECK(cs >= 0, ERRSPINEEDINIT);
	for (int i = 0; i < length; i++) regs[cs][(uint16_t)(address + i)] = data[i];
	return 1;
}
/* A raw transfer starts with the instruction (1 or 2 bytes as LongInst says): R/W bit 7, then the address. */
static int raw_length(void) { return params[cs].long_inst ? 2 : 1; }
static int16_t raw_address(const uint8_t *w, int32_t length) { return raw_length() == 2 && length > 1 ? (w[0] & 0x1F) << 8 | w[1] : w[0] & 0x1F; }
int32_t SPI_WriteRaw(const uint8_t *w, int32_t wlen)
{
	CHECK(cs >= 0, ERRSPINEEDINIT);
	return wlen > raw_length() ? SPI_Write(raw_address(w, wlen), w + raw_length(), wlen - raw_length()) : 1;
}
int32_t SPI_ReadRaw(const uint8_t *w, int32_t wlen, uint8_t *r, int32_t rlen) { CHECK(cs >= 0, ERRSPINEEDINIT); return SPI_Read(raw_address(w, wlen), r, rlen); }

static int32_t fill(void) { CHECK(1, 0); filled = 1; regs[FPGA_CS][0x4A] |= 8; return 1; }
int32_t FillFIFOs(int32_t delay) { return fill(); }
int32_t FillStream(int32_t delay) { return fill(); }
int32_t FillNoSuspend(int32_t delay) { return fill(); }
int32_t FillBHB(int32_t delay) { return fill(); }
int32_t FillNoSuspendFinish(void) { CHECK(filled, ERRFIFOFINISH); return 1; }
int32_t GetFIFOFullFlag(int16_t *full, int16_t channel) { CHECK(1, 0); *full = filled; return 1; }
int32_t GetBHBFullFlag(int16_t *full) { return GetFIFOFullFlag(full, 1); }
int32_t GetStatus(uint8_t *flags) { CHECK(1, 0); *flags = filled ? 3 : 0; return 1; }
int32_t CaptureFIFO(int32_t *data, int32_t n, int16_t channel) { CHECK(filled, ERRFIFOCAPTURE); tone(data, n); return 1; }
int32_t CaptureBHB(int32_t *data, int32_t n) { return CaptureFIFO(data, n, 1); }
/* 16-bit words (output width 0) or 18 bits in 32-bit words (width 1), little-endian; dual (3) interleaves A, B. */
int32_t CaptureFIFO_Bytes(uint8_t *data, int32_t nbytes, int16_t channel)
{
	int w = width ? 4 : 2, ch = (channel & 3) == 3 ? 2 : 1, n = nbytes / w / ch;
	int32_t *s;
	CHECK(filled, ERRFIFOCAPTURE);
	s = malloc(sizeof *s * (n ? n : 1));
	tone(s, n);
	for (int i = 0; i < n * ch; i++)
		for (int b = 0; b < w; b++) data[i * w + b] = (uint8_t)(s[i / ch] >> 8 * b);
	free(s);
	return 1;
}

void GetErrorMessage(int32_t err, char *str)
{
	const char *m = err == ERRNODEVICES ? "No devices found" : err == ERRDEVICE ? "Selected device not found"
		: err == ERRFIFOFINISH ? "FIFO fill not started" : err == ERRFIFOCAPTURE ? "FIFO capture failed"
		: err == ERRSPIINIT ? "Invalid SPI channel" : err == ERRSPINEEDINIT ? "SPI initialization required"
		: err == ERRSETOUTPUTWIDTH ? "Invalid output width" : err == ERRFILENOTFOUND ? "File not found" : "Unknown error";
	snprintf(str, 256, "%s", m);
}
