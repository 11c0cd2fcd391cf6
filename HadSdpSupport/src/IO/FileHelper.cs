/*
 * Checks a file path before use: a null path throws ArgumentNullException, and any path
 * File.Exists rejects, including an empty one, throws FileNotFoundException.
 */
using System;
using System.IO;

namespace HadSdpSupport.IO
{
    internal static class FileHelper
    {
        internal static void AssertFileExists(string filePath)
        {
            if (filePath == null)
            {
                throw new ArgumentNullException("filePath", "File path cannot be null.");
            }
            else if (!File.Exists(filePath))
            {
                throw new FileNotFoundException("File not found at given file path.", filePath);
            }
        }
    }
}
