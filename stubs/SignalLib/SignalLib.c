/* Stand-in for SignalLib.dll (native signal routines behind DotNETRoutines.Signal), written from its
   DllImport declarations: FFT, Hilbert, Histogram, Gain, IRGain, GetWindowArray. */
#include <math.h>
#include <stdlib.h>
#include <string.h>

/* In-place radix-2 transform of n (a power of two) interleaved complex points, exponent sign s. */
static void fft2(double *d, int n, int s)
{
	for (int i = 1, j = 0; i < n; i++) {
		int b = n >> 1;
		for (; j & b; b >>= 1) j ^= b;
		j |= b;
		if (i < j) {
			double t = d[2*i]; d[2*i] = d[2*j]; d[2*j] = t;
			t = d[2*i+1]; d[2*i+1] = d[2*j+1]; d[2*j+1] = t;
		}
	}
	for (int len = 2; len <= n; len <<= 1) {
		double a = s * 2.0 * M_PI / len;
		for (int i = 0; i < n; i += len)
			for (int k = 0; k < len / 2; k++) {
				double wr = cos(a * k), wi = sin(a * k);
				double *u = d + 2*(i+k), *v = d + 2*(i+k+len/2);
				double xr = v[0]*wr - v[1]*wi, xi = v[0]*wi + v[1]*wr;
				v[0] = u[0] - xr; v[1] = u[1] - xi;
				u[0] += xr; u[1] += xi;
			}
	}
}

/* X[k] = sum x[j] exp(s*2*pi*i*j*k/n), any n: radix-2 directly, else Bluestein's chirp convolution. */
static void dft(double *d, int n, int s)
{
	if (n < 2) return;
	if ((n & (n - 1)) == 0) { fft2(d, n, s); return; }
	int m = 1;
	while (m < 2 * n - 1) m <<= 1;
	double *c = malloc(sizeof(double) * 2 * n), *a = calloc(2 * m, sizeof(double)), *b = calloc(2 * m, sizeof(double));
	for (long k = 0; k < n; k++) {
		double ang = s * M_PI * (double)((k * k) % (2L * n)) / n;
		c[2*k] = cos(ang); c[2*k+1] = sin(ang);
	}
	for (int k = 0; k < n; k++) {
		a[2*k] = d[2*k]*c[2*k] - d[2*k+1]*c[2*k+1];
		a[2*k+1] = d[2*k]*c[2*k+1] + d[2*k+1]*c[2*k];
		b[2*k] = c[2*k]; b[2*k+1] = -c[2*k+1];
		if (k) { b[2*(m-k)] = c[2*k]; b[2*(m-k)+1] = -c[2*k+1]; }
	}
	fft2(a, m, -1); fft2(b, m, -1);
	for (int k = 0; k < m; k++) {
		double r = a[2*k]*b[2*k] - a[2*k+1]*b[2*k+1];
		a[2*k+1] = a[2*k]*b[2*k+1] + a[2*k+1]*b[2*k];
		a[2*k] = r;
	}
	fft2(a, m, 1);
	for (int k = 0; k < n; k++) {
		double r = a[2*k] / m, i = a[2*k+1] / m;
		d[2*k] = r*c[2*k] - i*c[2*k+1];
		d[2*k+1] = r*c[2*k+1] + i*c[2*k];
	}
	free(c); free(a); free(b);
}

/* Unscaled transform in place; n is the number of doubles (re,im pairs), iSign the exponent sign. */
void FFT(double *Data, int n, short iSign)
{
	dft(Data, n / 2, iSign < 0 ? -1 : 1);
}

/* Res = Hilbert transform of the n real values in A (imaginary part of the analytic signal). */
void Hilbert(double *Res, double *A, int n)
{
	double *d = calloc(2 * (size_t)n, sizeof(double));
	for (int i = 0; i < n; i++) d[2*i] = A[i];
	dft(d, n, -1);
	for (int k = 0; k < n; k++) {
		double h = (2 * k == n || k == 0) ? 0 : (2 * k < n ? 1 : -1), r = d[2*k];
		d[2*k] = h * d[2*k+1]; d[2*k+1] = -h * r;
	}
	dft(d, n, 1);
	for (int i = 0; i < n; i++) Res[i] = d[2*i] / n;
	free(d);
}

/* Counts the n codes of A into the 2^b bins of Res (codes taken modulo 2^b). */
void Histogram(double *Res, double *A, int n, int b)
{
	long bins = 1L << b;
	memset(Res, 0, sizeof(double) * bins);
	for (int i = 0; i < n; i++) Res[(long)floor(A[i]) & (bins - 1)] += 1;
}

/* |H(f)| of the taps at f, in cycles per sample. */
static void resp(const double *c, int n, double f, double *re, double *im)
{
	*re = *im = 0;
	for (int k = 0; k < n; k++) { *re += c[k] * cos(2 * M_PI * f * k); *im -= c[k] * sin(2 * M_PI * f * k); }
}

double Gain(double *Coef, int nTaps, double f)
{
	double r, i;
	resp(Coef, nTaps, f, &r, &i);
	return hypot(r, i);
}

double IRGain(double *NCoef, int nNTaps, double *DCoef, int nDTaps, double f)
{
	double nr, ni, dr, di;
	resp(NCoef, nNTaps, f, &nr, &ni);
	resp(DCoef, nDTaps, f, &dr, &di);
	return hypot(nr, ni) / hypot(dr, di);
}

/* WndType as DotNETRoutines.Constants.WindowConstants: 0 none, 1 4-term Blackman-Harris, 2 Hanning
   (periodic forms, as used ahead of an FFT). Returns 0, or -1 for an unknown type. */
int GetWindowArray(double *Wnd, int Length, short WndType)
{
	for (int i = 0; i < Length; i++) {
		double x = 2 * M_PI * i / Length;
		switch (WndType) {
		case 0: Wnd[i] = 1; break;
		case 1: Wnd[i] = 0.35875 - 0.48829 * cos(x) + 0.14128 * cos(2 * x) - 0.01168 * cos(3 * x); break;
		case 2: Wnd[i] = 0.5 - 0.5 * cos(x); break;
		default: return -1;
		}
	}
	return 0;
}
