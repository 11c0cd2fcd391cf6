/* Stand-in for AutoRoute.dll, the wire router behind BaseBlockControls.WeightGrid, written from its
   DllImport and caller: FindShortestPath(path, weights, columns, rows) takes a rows x columns grid of
   cell weights (short**) with the wire's input cell marked -2 and its output cell -1, and writes the
   cheapest route from -2 to -1 as "(col,row)(col,row)...": both ends and every bend. Moves go
   between 4-neighbours, each costing the weight of the cell entered plus a penalty per bend; the
   route leaves and enters its ends horizontally, as the caller levels the first and last bends. */
#include <stdio.h>
#include <stdlib.h>

#define BEND 10

static const int dc[4] = { 1, -1, 0, 0 }, dr[4] = { 0, 0, 1, -1 };

void FindShortestPath(char *path, short **w, int cols, int rows)
{
	int n = cols * rows, s = -1, e = -1, len = 0;
	for (int i = 0; i < n; i++) {
		if (w[i / cols][i % cols] == -2) s = i;
		else if (w[i / cols][i % cols] == -1) e = i;
	}
	path[0] = 0;
	if (s < 0 || e < 0) return;
	long *cost = malloc(sizeof(long) * n * 4);
	int *prev = malloc(sizeof(int) * n * 4), *heap = malloc(sizeof(int) * n * 16), hn = 0;
	for (int i = 0; i < n * 4; i++) { cost[i] = -1; prev[i] = -1; }
	/* a state is cell * 4 + direction of arrival; the start may only be left sideways */
	for (int d = 0; d < 2; d++) { cost[s * 4 + d] = 0; heap[hn++] = s * 4 + d; }
	int best = -1;
	while (hn > 0) {
		int m = 0;
		for (int i = 1; i < hn; i++) if (cost[heap[i]] < cost[heap[m]]) m = i;
		int st = heap[m]; heap[m] = heap[--hn];
		int c = st / 4, d = st % 4;
		if (c == e) { if (d < 2) { best = st; break; } continue; }
		for (int d2 = 0; d2 < 4; d2++) {
			if (c == s && d2 != d) continue;
			if ((d ^ 1) == d2 && d2 / 2 == d / 2) continue;
			int col = c % cols + dc[d2], row = c / cols + dr[d2];
			if (col < 0 || row < 0 || col >= cols || row >= rows) continue;
			long wt = w[row][col] > 0 ? w[row][col] : 1;
			long nc = cost[st] + wt + (d2 != d ? BEND : 0);
			int ns = (row * cols + col) * 4 + d2;
			if (cost[ns] < 0 || nc < cost[ns]) {
				if (cost[ns] < 0 && hn < n * 16) heap[hn++] = ns;
				cost[ns] = nc; prev[ns] = st;
			}
		}
	}
	/* walk back from the end, keeping the cells where the direction changes */
	int pts[64], np = 0;
	pts[np++] = e;
	for (int st = best; st >= 0 && prev[st] >= 0 && np < 63; st = prev[st])
		if (prev[st] / 4 != s && prev[st] % 4 != st % 4) pts[np++] = prev[st] / 4;
	pts[np++] = s;
	for (int i = np - 1; i >= 0 && len < 480; i--)
		len += snprintf(path + len, 500 - len, "(%d,%d)", pts[i] % cols, pts[i] / cols);
	free(cost); free(prev); free(heap);
}
