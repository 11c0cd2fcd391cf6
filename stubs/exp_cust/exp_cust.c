/* Stand-in for exp_cust.dll (x_dc_corr and x_ff_qec, called by H.Blocks PB_DC_Corr and PB_QEC on
   split I/Q arrays of len samples). */
#include <math.h>

static double mean(const double *x, int n)
{
	double s = 0;
	for (int k = 0; k < n; k++) s += x[k];
	return n ? s / n : 0;
}

/* DC correction: removes the mean of I and of Q. */
void x_dc_corr(double *out_i, double *out_q, double *in_i, double *in_q, int len)
{
	double mi = mean(in_i, len), mq = mean(in_q, len);
	for (int k = 0; k < len; k++) { out_i[k] = in_i[k] - mi; out_q[k] = in_q[k] - mq; }
}

/* Quadrature error correction estimated from the data's second-order statistics: with
   Q = g*(cos(p)*Q0 + sin(p)*I), the part of Q correlated with I (rho = E[IQ]/E[II]) is removed and
   the rest is scaled to the power of I, giving a Q orthogonal to and as strong as I. */
void x_ff_qec(double *out_i, double *out_q, double *in_i, double *in_q, int in_len)
{
	double mi = mean(in_i, in_len), mq = mean(in_q, in_len), ii = 0, iq = 0, qq = 0;
	for (int k = 0; k < in_len; k++) {
		double a = in_i[k] - mi, b = in_q[k] - mq;
		ii += a * a; iq += a * b; qq += b * b;
	}
	double rho = ii > 0 ? iq / ii : 0, r = qq - rho * iq, g = r > 0 ? sqrt(ii / r) : 1;
	for (int k = 0; k < in_len; k++) { out_i[k] = in_i[k]; out_q[k] = (in_q[k] - rho * in_i[k]) * g; }
}
