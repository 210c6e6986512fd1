using System.IO;

namespace System.Utility.Logging
{
    /// <summary>
    /// Appends lines to a log file; a relative path is taken from the application's base folder.
    /// </summary>
    public class LogWriter
    {
        private readonly string path;
        private readonly object sync = new object();

        public LogWriter(string path)
        {
            this.path = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, path);
            Directory.CreateDirectory(Path.GetDirectoryName(this.path));
        }

        public void Write(string line)
        {
            lock (sync)
            {
                File.AppendAllText(path, line + Environment.NewLine);
            }
        }
    }
}
