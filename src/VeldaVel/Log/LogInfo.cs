#region

using System.IO;

#endregion

namespace VeldaVel.Log
{
    /// <summary>
    /// The settings of one log name, and the file it writes to once opened.
    /// </summary>
    public class LogInfo
    {
        private string m_name;
        private bool m_consolePrinting;
        private bool m_screenPrinting;
        private bool m_filePrinting;
        private LogLevel m_logLevel;
        private StreamWriter m_fileWriter;
        private bool m_fileCreateFailed;

        /// <summary>
        /// Prints nowhere until an output is enabled, and then prints every level.
        /// </summary>
        public LogInfo(string name)
            : this(name, false, false, false, LogLevel.Debug)
        {
        }

        public LogInfo(string name, bool consolePrinting, bool screenPrinting, bool filePrinting, LogLevel logLevel)
        {
            m_name = name;
            m_consolePrinting = consolePrinting;
            m_screenPrinting = screenPrinting;
            m_filePrinting = filePrinting;
            m_logLevel = logLevel;
        }

        public string GetName()
        {
            return m_name;
        }

        public bool IsConsolePrintingEnabled()
        {
            return m_consolePrinting;
        }

        public void SetConsolePrintingEnabled(bool enabled)
        {
            m_consolePrinting = enabled;
        }

        public void SetScreenPrintingEnabled(bool enabled)
        {
            m_screenPrinting = enabled;
        }

        public bool IsFilePrintingEnabled()
        {
            return m_filePrinting;
        }

        public void SetFilePrintingEnabled(bool enabled)
        {
            m_filePrinting = enabled;
        }

        /// <summary>
        /// Messages below this level are dropped.
        /// </summary>
        public LogLevel GetLogLevel()
        {
            return m_logLevel;
        }

        public void SetLogLevel(LogLevel logLevel)
        {
            m_logLevel = logLevel;
        }

        /// <summary>
        /// Null until the first message is written to the file.
        /// </summary>
        public StreamWriter GetFileWriter()
        {
            return m_fileWriter;
        }

        public void SetFileWriter(StreamWriter fileWriter)
        {
            m_fileWriter = fileWriter;
        }

        public bool DidFileCreateFail()
        {
            return m_fileCreateFailed;
        }

        public void SetFileCreateFailed()
        {
            m_fileCreateFailed = true;
        }
    }
}
