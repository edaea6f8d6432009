/*
 * Keeps per-channel logging settings and writes messages to the Unity console and per-channel
 * files. Get creates the single instance on first use and loads settings from log.config in the
 * persistent data path. Each parsed entry updates or creates that channel's LogInfo, and built-in
 * defaults fill in channels the file did not define. Print filters by level, opens each channel's
 * file on its first message and remembers a failed open. The static Logger fields are the channel
 * handles callers use.
 */
#region

using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using VeldaVel.Res;

#endregion

namespace VeldaVel.Log
{
    public class Log
    {
        private const string CONFIG_FILE_NAME = "log.config";
        private const string OUTPUT_DIRECTORY_NAME = "Logs";
        private const string OUTPUT_FILE_EXTENSION = "log";

        private static Log s_instance;
        /// <summary>
        /// Logger checks this through IsNeedPrint before calling Print; Print itself does not read
        /// it.
        /// </summary>
        public bool Enabled = true;
        /// <summary>
        /// Each Logger prints only if its channel name has a LogInfo entry; otherwise IsNeedPrint
        /// is false and the message is dropped.
        /// </summary>
        public static Logger Asset = new Logger("Asset");
        public static Logger Trace = new Logger("Trace");
        public static Logger Error = new Logger("Error");
        public static Logger Network = new Logger("Network");
        public static Logger Sound = new Logger("Sound");
        public static Logger Others = new Logger("Others");
        public static Logger AutoUpdate = new Logger("AutoUpdate");
        public static Logger Leibu = new Logger("Leibu");
        public static Logger Dfk = new Logger("Dfk");

        /// <summary>
        /// Fallback settings for three channels, added by Load only where the config did not define
        /// that channel.
        /// </summary>
        private readonly LogInfo[] DEFAULT_LOG_INFOS = new[]
        {                 
            new LogInfo("Network", false, false, true, LogLevel.Debug),
            new LogInfo("Asset", true, false, true, LogLevel.Debug),
            new LogInfo("Error", true, false, true, LogLevel.Debug),            
        };

        private Dictionary<string, LogInfo> m_logInfos = new Dictionary<string, LogInfo>();

        
        /// <summary>
        /// The first call builds the instance and reads the config file, so the first log call pays
        /// for loading.
        /// </summary>
        public static Log Get()
        {
            if (s_instance == null)
            {
                s_instance = new Log();
                s_instance.Initialize();
            }

            return s_instance;
        }

        private void Initialize()
        {
            Load();
        }

        /// <summary>
        /// False when logging is off or the channel has no entry.
        /// </summary>
        public bool IsConsolePrintingEnabled(string name)
        {
            if (!Enabled)
            {                
                return false;
            }

            LogInfo logInfo;
            if (!m_logInfos.TryGetValue(name, out logInfo))
            {
                return false;
            }

            return logInfo.IsConsolePrintingEnabled();
        }

        public bool IsFilePrintingEnabled(string name)
        {
            if (!Enabled)
            {
                return false;
            }

            LogInfo logInfo;
            if (!m_logInfos.TryGetValue(name, out logInfo))
            {
                return false;
            }

            return logInfo.IsFilePrintingEnabled();
        }

        public bool IsNeedPrint(string name)
        {
            return IsConsolePrintingEnabled(name) || IsFilePrintingEnabled(name);
        }

        /// <summary>
        /// Existing entries are cleared only when the config file exists. If the file defines only
        /// Network, Network comes from the file while Asset and Error come from the defaults.
        /// Without a file, earlier entries stay and only missing defaults are added.
        /// </summary>
        public void Load()
        {
            var configFilePath = string.Format("{0}/{1}", ResourcesMgr.GetPersistentDataPath(), CONFIG_FILE_NAME);
            if (File.Exists(configFilePath))
            {
                m_logInfos.Clear();
                ResUtil.ParseConfigFile(configFilePath, OnConfigFileEntryParsed, null);
            }

            foreach (var logInfo in DEFAULT_LOG_INFOS)
            {
                if (!m_logInfos.ContainsKey(logInfo.GetName()))
                {
                    m_logInfos.Add(logInfo.GetName(), logInfo);
                }
            }
        }

        /// <summary>
        /// baseKey names the channel and subKey the setting, both matched without regard to case.
        /// An unknown channel gets a new LogInfo, and an unrecognised subKey changes nothing.
        /// </summary>
        private void OnConfigFileEntryParsed(string baseKey, string subKey, string val, object userData)
        {
            LogInfo logInfo;
            if (!m_logInfos.TryGetValue(baseKey, out logInfo))
            {
                logInfo = new LogInfo(baseKey);
                m_logInfos.Add(logInfo.GetName(), logInfo);
            }

            if (subKey.Equals("ConsolePrinting", StringComparison.OrdinalIgnoreCase))
            {
                logInfo.SetConsolePrintingEnabled(GeneralUtils.ForceBool(val));
            }
            else if (subKey.Equals("ScreenPrinting", StringComparison.OrdinalIgnoreCase))
            {
                logInfo.SetScreenPrintingEnabled(GeneralUtils.ForceBool(val));
            }
            else if (subKey.Equals("FilePrinting", StringComparison.OrdinalIgnoreCase))
            {
                logInfo.SetFilePrintingEnabled(GeneralUtils.ForceBool(val));
            }
            else if (subKey.Equals("LogLevel", StringComparison.OrdinalIgnoreCase))
            {
                // If GetEnum throws ArgumentException for the text, the channel keeps its previous
                // level.
                try
                {
                    var logLevel = EnumUtils.GetEnum<LogLevel>(val, StringComparison.OrdinalIgnoreCase);
                    logInfo.SetLogLevel(logLevel);
                }
                catch (ArgumentException)
                {
                }
            }
        }

        /// <summary>
        /// A message passes when the channel's level value is at or below the message's level
        /// value, so a channel set higher drops lower-level messages. File output is handled before
        /// console output.
        /// </summary>
        public void Print(string name, string message, LogLevel logLevel)
        {
            LogInfo logInfo;
            if (m_logInfos.TryGetValue(name, out logInfo) && logInfo.GetLogLevel() <= logLevel)
            {
                // Once opening the file has failed, file output for that channel is skipped on
                // every later call instead of retried.
                if (logInfo.IsFilePrintingEnabled() && !logInfo.DidFileCreateFail())
                {
                    var fileWriter = logInfo.GetFileWriter();
                    // The writer is opened on the channel's first message and kept in its LogInfo
                    // for later calls.
                    if (fileWriter == null)
                    {
                        var dirPath = ResourcesMgr.WTFGetFullNameInExternPath(OUTPUT_DIRECTORY_NAME);
                        var exists = Directory.Exists(dirPath);
                        if (!exists)
                        {
                            exists = Directory.CreateDirectory(dirPath).Exists;
                        }
                        if (exists)
                        {
                            try
                            {
                                // FileMode.Create truncates any existing file, so each new writer
                                // starts the channel file empty; the Asset channel writes
                                // Asset.log under the Logs folder.
                                fileWriter =
                                    new StreamWriter(new FileStream(
                                        string.Format("{0}/{1}.{2}", dirPath, name, OUTPUT_FILE_EXTENSION), FileMode.Create,
                                        FileAccess.ReadWrite));
                                logInfo.SetFileWriter(fileWriter);
                            }
                            catch (Exception)
                            {
                                logInfo.SetFileCreateFailed();
                            }
                        }
                        else
                        {
                            logInfo.SetFileCreateFailed();
                        }
                    }
                    if (fileWriter != null)
                    {
                        var stringBuilder = new StringBuilder();
                        // Prefixes one letter for the level; a level outside these four gets no
                        // prefix.
                        switch (logLevel)
                        {
                            case LogLevel.Debug:
                                stringBuilder.Append("D ");
                                break;
                            case LogLevel.Info:
                                stringBuilder.Append("I ");
                                break;
                            case LogLevel.Warning:
                                stringBuilder.Append("W ");
                                break;
                            case LogLevel.Error:
                                stringBuilder.Append("E ");
                                break;
                        }
                        // Only the time of day is written, with no date.
                        stringBuilder.Append(DateTime.Now.TimeOfDay);
                        stringBuilder.Append(" ");
                        stringBuilder.Append(message);
                        fileWriter.WriteLine(stringBuilder.ToString());
                        // Flushing after each line keeps the file current if the process stops.
                        fileWriter.Flush();
                    }
                }

                if (logInfo.IsConsolePrintingEnabled())
                {
                    var formattedMessage = string.Format("[{0}] {1}", name, message);
                    switch (logLevel)
                    {
                        // Debug and Info both go to Debug.Log.
                        case LogLevel.Debug:
                        case LogLevel.Info:
                            UnityEngine.Debug.Log(formattedMessage);
                            break;
                        case LogLevel.Warning:
                            UnityEngine.Debug.LogWarning(formattedMessage);
                            break;
                        case LogLevel.Error:
                            UnityEngine.Debug.LogError(formattedMessage);
                            break;
                    }
                }
            }
        }
    }
}
