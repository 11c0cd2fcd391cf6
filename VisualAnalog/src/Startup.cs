/*
 * Starts the application by reading command-line flags, optionally rebuilding an environment
 * variable, and enabling visual styles except on Windows XP. It then builds the main form. If that
 * form already reports pending updates, the form is closed, the update program is launched and the
 * application exits. Otherwise the form runs, and a later RequestUpdates event does the same
 * close, launch and exit through the shared static form field.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using System.Diagnostics;

namespace VisualAnalog
{
	public class Startup
	{

        static frmMain _frm_main;

        private static bool IsWindowsXP()
        {
            OperatingSystem os = Environment.OSVersion;
            // Version 5.1 or 5.2 counts as XP here; 5.0 does not.
            return (os.Platform == PlatformID.Win32NT && os.Version.Major == 5 && os.Version.Minor > 0);
        }

		[STAThread]
		public static void Main()
		{
			bool bStartupPrompt = true;
			string canvasPath = null;
			string val;
            bool bAutomation = false;
			int i;
			string[] args = Environment.GetCommandLineArgs ();

			for (i = 0 ; i < args.Length ; i += 1)
			{
				// A value flag given as the last argument is ignored, and ++i skips the value it
				// consumes.
				if ("--canvas" == args[i] && ((i + 1) < args.Length))
					canvasPath = args[++i];
				else if ("--no-startup-prompt" == args[i])
					bStartupPrompt = false;
				else if("--enable-automation" == args[i])
                    bAutomation = true;
				else if ("--reset-env" == args[i] && ((i + 1) < args.Length)) {
					val = args[++i];
					resetEnvironmentVariable (val);
				}
			}

            if (false == IsWindowsXP())
            {
                Application.EnableVisualStyles();
                Application.SetCompatibleTextRenderingDefault(true);
            }

			_frm_main = new frmMain (bStartupPrompt, bAutomation, canvasPath);

			if (_frm_main.DoUpdates)
			{
				string update = _frm_main.UpdatePath;
				_frm_main.Close();
				_Do_Updates (update);
				Application.Exit();
			}
			else
			{
				_frm_main.RequestUpdates +=
					new EventHandler(_frm_main_RequestUpdates);

				Application.Run(_frm_main);
			}
		}

		private static void _Do_Updates(string update_path)
		{
            string update = update_path;

			Process p = new Process ();
			p.EnableRaisingEvents = false;
			p.StartInfo.FileName = update;
			p.Start ();
		}

		private static void resetEnvironmentVariable(string variable)
		{
			string machineString = Environment.GetEnvironmentVariable(
				variable, EnvironmentVariableTarget.Machine);
			string processString = Environment.GetEnvironmentVariable(
				variable, EnvironmentVariableTarget.Process);
			string userString = Environment.GetEnvironmentVariable(
				variable, EnvironmentVariableTarget.User);

			machineString = uniqifyPathContents(machineString);
			processString = uniqifyPathContents(processString);
			userString = uniqifyPathContents(userString);

			// Example: machine "A;B" and user "B;C" join to "A;B;B;C", which becomes "A;B;C"; the
			// result is set only for this process.
			string newString = machineString + ";" + userString;
			newString = uniqifyPathContents(newString);

			Environment.SetEnvironmentVariable(variable, newString);
		}

		private static string uniqifyPathContents(string variable)
		{
			if (null == variable)
				variable = "";
			string[] split = variable.Split(';');
			// Distinct keeps first occurrences in order and compares case-sensitively, so repeated
			// empty entries shrink to one.
			split = split.Distinct().ToArray();
			variable = string.Join(";",split);
			return variable;
		}

		private static void _frm_main_RequestUpdates(object sender, EventArgs e)
		{
			string update = _frm_main.UpdatePath;
			_frm_main.Close();

			// The update starts only if Close really disposed the form; a cancelled close keeps
			// the application running.
			if (_frm_main.IsDisposed)
			{
				_Do_Updates (update);
				Application.Exit();
			}
		}
	}
}
