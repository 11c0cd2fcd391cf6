/* Stand-in for SigGenLib.dll (tone generator behind DotNETRoutines.SigGen.GetSineWave), written from its
   DllImport declaration and the GeneratorParameters struct the callers marshal (9 doubles, 72 bytes). */
#include <math.h>
#include <stdint.h>

typedef struct {
	double freq, fund_db, phase_deg, noise_db, idc_db, qdc_db, phaseErr_deg, ampErr_db, min_db;
} GeneratorParameters;

static uint64_t rng = 0x9E3779B97F4A7C15ULL;

static double uniform(void)
{
	rng ^= rng << 13; rng ^= rng >> 7; rng ^= rng << 17;
	return ((rng >> 11) + 0.5) / 9007199254740992.0;
}

static double gauss(void)
{
	return sqrt(-2 * log(uniform())) * cos(2 * M_PI * uniform());
}

/* dB level as a linear amplitude; levels at or below the generator's floor min_db count as zero. */
static double level(double db, double min_db)
{
	return db <= min_db ? 0 : pow(10, db / 20);
}

/* Sums gen_count tones (amplitude fund_db dBFS, phase, DC, noise; on Q the gain/phase error) into
   OutputArray: sample_count reals, or sample_count interleaved I,Q pairs when complex_data.
   normalize scales the composite peak to amp dBFS; res > 0 rounds to res-bit steps of full scale 1.
   Returns 0. */
int GetSineWave(GeneratorParameters *Gen, int gen_count, double *OutputArray, int sample_count, double fSamp,
	double amp, short normalize, short complex_data, short res)
{
	int w = complex_data ? 2 : 1;
	double peak = 0;
	for (int n = 0; n < sample_count; n++) {
		double i = 0, q = 0;
		for (int g = 0; g < gen_count; g++) {
			GeneratorParameters *p = Gen + g;
			double a = level(p->fund_db, p->min_db), s = level(p->noise_db, p->min_db);
			double th = 2 * M_PI * p->freq * n / fSamp + p->phase_deg * M_PI / 180;
			i += a * cos(th) + level(p->idc_db, p->min_db) + (s ? s * gauss() : 0);
			if (complex_data)
				q += a * pow(10, p->ampErr_db / 20) * sin(th + p->phaseErr_deg * M_PI / 180)
					+ level(p->qdc_db, p->min_db) + (s ? s * gauss() : 0);
		}
		OutputArray[w * n] = i;
		if (complex_data) OutputArray[w * n + 1] = q;
		if (hypot(i, q) > peak) peak = hypot(i, q);
	}
	for (int k = 0; k < w * sample_count; k++) {
		if (normalize && peak > 0) OutputArray[k] *= pow(10, amp / 20) / peak;
		if (res > 0) OutputArray[k] = round(OutputArray[k] * (1L << (res - 1))) / (1L << (res - 1));
	}
	return 0;
}
