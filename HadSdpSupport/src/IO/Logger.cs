/*
 * Writes diagnostic lines to a text file under the common application data folder, opening it on
 * first use and keeping one writer for the process.
 */
using System.IO;
using System.Diagnostics;

namespace HadSdpSupport.IO
{
    internal static class Logger
    {
        static StreamWriter writer;

        private static StreamWriter Writer
        {
            get
            {
                if (writer == null)
                {
                    string appData = System.Environment.GetFolderPath(System.Environment.SpecialFolder.CommonApplicationData);
                    string dirPath = Path.Combine(appData, @"DortaTor\HadSdpSupport");
                    string filePath = Path.Combine(dirPath, "HadSdpSupport.txt");

                    if (!Directory.Exists(dirPath))
                    {
                        Directory.CreateDirectory(dirPath);
                    }

                    // Passing false truncates any existing log, so each run starts with an empty
                    // file.
                    writer = new StreamWriter(filePath, false);
                    // Each line reaches disk at once, since nothing in this class closes the
                    // writer.
                    writer.AutoFlush = true;
                }

                return writer;
            }
        }

        /// <summary>
        /// Calls are dropped unless the calling code defines LOGGER, so otherwise no file is
        /// created.
        /// </summary>
        [Conditional("LOGGER")]
        internal static void WriteLine(string message)
        {
            Writer.WriteLine(message);
        }
    }
}
