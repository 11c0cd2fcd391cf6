/*
 * Keeps a running average over a window of recent input buffers. The averaging itself is done by
 * adianalysis.RunningAverage. When DoRunning is set, RunMethod queues each input array and counts
 * calls up to max_count. Once the window is full, the oldest buffer is also passed in, with a
 * final argument of -1 instead of 1. Reset empties the queue and count before the base reset.
 */
using System.Diagnostics;
using System.ComponentModel;
using System.Windows.Forms;

using BaseBlockControls;
using RALDAREN;
using RALDAREN.Forms;
using RALDAREN.Signal.Analysis;

namespace ProcessBlockControls
{
	[DisplayInfoAttribute("Average", "Computes a running average of the input data.", "Processes")]
	public class PB_RunAvg : PB_RunningMemoryBase
	{
		/// <summary>
		/// Input arrays still inside the window, oldest first.
		/// </summary>
		private System.Collections.Generic.Queue<double[]> _run_queue;
		/// <summary>
		/// Number of buffers counted so far, capped at max_count.
		/// </summary>
		private int _run_count;
		
		private System.ComponentModel.Container components = null;

		public PB_RunAvg() : base("Average")
		{
			InitializeComponent();

			pnlHeader.Caption = "Average";
			_run_queue = new System.Collections.Generic.Queue<double[]>();
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				if (components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose(disposing);
		}

		[DebuggerStepThrough()]private void InitializeComponent()
		{
			this.pnlOutline.SuspendLayout();
			this.SuspendLayout();
			//
			//pnlInput
			//
			this.pnlInput.Name = "pnlInput";
			//
			//pnlOutput
			//
			this.pnlOutput.Name = "pnlOutput";
			//
			//pnlHeader
			//
			this.pnlHeader.Name = "pnlHeader";
			//
			//pnlClient
			//
			this.pnlClient.DockPadding.All = 8;
			this.pnlClient.Name = "pnlClient";
			//
			//pnlResizer
			//
			this.pnlResizer.Name = "pnlResizer";
			//
			//pnlOutline
			//
			this.pnlOutline.Name = "pnlOutline";
			//
			//PB_RunAvg
			//
			this.Name = "PB_RunAvg";
			this.pnlOutline.ResumeLayout(false);
			this.ResumeLayout(false);
		}

		protected override int RunMethod(double[] mem_data, double[] input_data, int num_samples, int current_count, int max_count, int complex, int mode)
		{
			if (DoRunning)
			{
				if (_run_count != max_count)
				{
					_run_count++;
				}
				else // _run_count == max_count
				{
					// Window is full: take the oldest buffer. Example: with max_count 3, on the
					// fourth call the first buffer is passed with count 1 and limit 2.
					double[] _data = _run_queue.Dequeue();

					if (max_count > 1)
					{
						adianalysis.RunningAverage(ref mem_data[0], ref _data[0], num_samples, _run_count - 2, (max_count - 1), complex, mode, -1);
					}
				}

				// Queue length stays at max_count once full, since one buffer leaves for each that
				// enters.
				_run_queue.Enqueue(input_data);
				adianalysis.RunningAverage(ref mem_data[0], ref input_data[0], num_samples, (_run_count - 1), max_count, complex, mode, 1);					
				return _run_count;
			}
			else
			{
				// Without windowing, the caller's count and limit go straight through.
				return adianalysis.RunningAverage(ref mem_data[0], ref input_data[0], num_samples, current_count, max_count, complex, mode, 1);
			}
		}

		protected override string GetBaseScriptName()
		{
			return "Average";
		}

		/// <summary>
		/// Queue and count are cleared first, so the next run starts with an empty window.
		/// </summary>
		public override void Reset()
		{
			_ClearQueue();
			base.Reset();
		}

		private void _ClearQueue()
		{
			_run_count = 0;
			_run_queue.Clear();
		}
	}
}
