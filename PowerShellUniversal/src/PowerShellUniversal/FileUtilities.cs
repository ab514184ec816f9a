/*
 * Reads a whole text file as a string, making up to three attempts. Each failed open or read is
 * followed by a growing pause. The sync and async methods follow the same steps and throw the last
 * error once the attempts run out.
 */
using System;
using System.IO;
using System.Threading.Tasks;

namespace PowerShellUniversal
{
    public static class FileUtilities
    {
        public static string ReadFile(string path)
        {
            var retries = 0;
            Exception ex = null;
            while (retries < 3)
            {
                try
                {
                    // FileShare.ReadWrite lets the open succeed while another handle has the file
                    // open for reading or writing.
                    using (var fileStream = File.Open(path, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
                    using (var stream = new StreamReader(fileStream))
                    {
                        return stream.ReadToEnd();
                    }
                }
                catch (Exception err)
                {
                    ex = err;
                    retries++;
                    // Pauses grow by 100 ms per failure: 100, 200, then 300 ms after the third
                    // failure, just before the loop ends.
                    System.Threading.Thread.Sleep(100 * retries);
                }
            }

            // Rethrows the last caught exception; `throw ex` restarts its stack trace at this
            // line.
            throw ex;
        }

        public static async Task<string> ReadFileAsync(string path)
        {
            var retries = 0;
            Exception ex = null;
            while (retries < 3)
            {
                try
                {
                    using (var fileStream = File.Open(path, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
                    using (var streamReader = new StreamReader(fileStream))
                    {
                        return await streamReader.ReadToEndAsync();
                    }
                }
                catch (Exception err)
                {
                    ex = err;
                    retries++;
                    // Same back-off as ReadFile; Thread.Sleep holds the thread during the pause
                    // rather than awaiting.
                    System.Threading.Thread.Sleep(100 * retries);
                }
            }

            throw ex;
        }
    }

}
