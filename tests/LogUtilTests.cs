/*
 * Checks that LogUtil writes a message only when its level passes the threshold given to LogInit,
 * and how it prints a byte range as rows of hex.
 */
using System;
using System.IO;
using MIVENOR.IO;
using Xunit;

namespace Tests
{
    public class LogUtilTests
    {
        [Fact]
        public void LogKeepsOnlyMessagesAtOrBelowTheLevel()
        {
            string path = Path.GetTempFileName();
            LogUtil.LogInit(path, (int)LogLevel.LogKeyValue);
            LogUtil.Log(LogLevel.INFO, "kept {0}", 1);
            LogUtil.Log(LogLevel.DEBUG, "dropped {0}", 2);
            LogUtil.Log(LogLevel.ERROR, "kept {0}", 3);
            string[] lines = File.ReadAllLines(path);
            Assert.Equal(2, lines.Length);
            Assert.EndsWith(" - kept 1", lines[0]);
            Assert.EndsWith(" - kept 3", lines[1]);
            File.Delete(path);
        }

        [Fact]
        public void FormatPortionOfBytesBreaksRowsByAbsoluteIndexAndStopsAtTheEndIndex()
        {
            byte[] data = LogUtil.GenBytes(300);
            Assert.Equal(0, data[256]);
            // Indexes 14 to 33 are printed: rows break after 0F and 1F because 16 and 32 are
            // multiples of 16, and index 34 itself is left out.
            string text = LogUtil.FormatPortionOfBytes(data, 14, 34);
            Assert.Equal("0E 0F \n10 11 12 13 14 15 16 17 18 19 1A 1B 1C 1D 1E 1F \n20 21 \n\n", text);
        }
    }
}
