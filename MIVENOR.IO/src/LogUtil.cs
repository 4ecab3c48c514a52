/*
 * Writes timestamped, level-filtered messages to a log file and renders byte arrays as hex dumps
 * in 512-byte segments. LogInit stores the file path and threshold in static fields that Log
 * reads, so it must run first; before then the path is null, the writer fails and the message is
 * silently dropped.
 */
using System;
using System.IO;

namespace MIVENOR.IO
{
    /// <summary>
    /// Levels are compared by numeric value, so the gaps matter; DEBUG, ERROR and INFO are aliases
    /// that share values with the named levels.
    /// </summary>
    public enum LogLevel
    {
        LogNothing = 0,
        LogFatalError = 1,
        LogCriticalPath = 3,
        LogKeyValue = 4,
        LogDetailed = 7,
        DEBUG = LogDetailed,
        ERROR = LogFatalError,
        INFO = LogKeyValue
    };

    public class LogUtil
    {
        static string m_LogFile ;
        static int m_LogLevel;
        static public void LogInit (string path, int level)
        {
            m_LogFile = path;
            m_LogLevel = level;
        }
        static public void Log (LogLevel level, string format, params object[] values)
        {
            // A message passes only if its value is at or below the threshold; with threshold 4,
            // levels 1, 3 and 4 are written and 7 is dropped.
            if ((int)level > m_LogLevel)
            {
                return;
            }
            try
            {
                string log = String.Format(format, values);

                // get file
                StreamWriter f = new StreamWriter(m_LogFile, true);
                // timestamp 
                DateTime t = DateTime.Now;
                // Fields are not zero-padded, so 9:05:03 appears as "9:5:3".
                string timestamp= string.Format("{0}:{1}:{2} {3}:{4}:{5}.{6}", t.Year, t.Month, t.Day, t.Hour, t.Minute, t.Second, t.Millisecond);
                f.WriteLine(timestamp + " - " + log);
                f.Close();
            }
            catch (Exception)
            {
            }
        }

        private static string  GetReadable (byte[] data, int index, int len)
        {
            // print data
            string output = "";
            for (int i = index; i < index + len; i++)
            {
                // Rows break on the absolute array index, not the segment start, so a dump
                // starting at index 512 begins with a newline.
                if ((i % 0x10) == 0)
                {
                    output += "\n";
                }
                output += String.Format("{0:X2} ", data[i]);
            }
            output += "\n";
            return output;
        }
        public static byte[] GenBytes (int len)
        {
            byte[] test = new byte[len];
            for (int i = 0; i < test.Length; i++)
            {
                // The cast wraps values, so index 256 holds 0 again.
                test[i] = (byte)i;
            }
            return test;
        }
        static public void ShowBytes(byte[] test, bool log, bool print)
        {
            int seg_size = 512;
            for (int i = 0; i < test.Length; )
            {
                int len = seg_size;
                // The last segment is shortened; 1200 bytes print as 512, 512 and 176.
                if (i + seg_size > test.Length)
                {
                    len = test.Length - i;
                }
                string data = GetReadable(test, i, len);
                if (log)
                {
                    System.IO.File.AppendAllText(@"C:\temp\data.txt", data);
                }
                if (print)
                {
                    Console.WriteLine(data);
                }
                i += seg_size;
            }
        }
        
        static public void ShowPortionOfBytes(byte[] test, int nLen, bool log, bool print)
        {
            int seg_size = 512;
            for (int i = 0; i < nLen; )
            {
                int len = seg_size;
                if (i + seg_size > nLen)
                {
                    len = nLen - i;
                }
                string data = GetReadable(test, i, len);
                if (log)
                {
                    System.IO.File.AppendAllText(@"C:\temp\data.txt", data);
                }
                if (print)
                {
                    Console.WriteLine(data);
                }
                i += seg_size;
            }
        }

        static public string FormatPortionOfBytes(byte[] test, int nStart, int nLen)
        {
            string allText = "";
            int seg_size = 512;
            // nLen is an end index, not a count; nStart 100 and nLen 700 yield segments of 512 and
            // 88 bytes.
            for (int i = nStart; i < nLen; )
            {
                int len = seg_size;
                if (i + seg_size > nLen)
                {
                    len = nLen - i;
                }
                string data = GetReadable(test, i, len);
                allText += data;
                // Each segment gets an extra newline, leaving a blank line between segments.
                allText += "\n";
                i += seg_size;
            }
            return allText;
        }
    }
}
