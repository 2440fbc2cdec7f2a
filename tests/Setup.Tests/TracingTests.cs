/*
 * Checks DynamicTraceSource with a RollingLogTraceListener writing into a fresh temp folder per
 * test. The first test checks that each entry carries its message, the source name and the calling
 * method, and that an error is marked "\tE\t". The second limits the log to one file of 400 bytes
 * and checks that after ten entries only one file remains, holding the last entry. Both call
 * Shutdown on the listener before reading the log.
 */
using System;
using System.Diagnostics;
using System.IO;
using Intuit.Jalrato.Map.Core.Tracing;
using Xunit;

namespace Setup.Tests
{
    public class TracingTests
    {
        [Fact]
        public void TraceSourceWritesItsEntriesToTheRollingLogFile()
        {
            // The "N" format gives 32 hex digits without dashes, so each run gets its own folder.
            string dir = Path.Combine(Path.GetTempPath(), "tracing-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            string logFile = Path.Combine(dir, "trace.log");
            DynamicTraceSource source = new DynamicTraceSource("TracingTest", SourceLevels.All);
            RollingLogTraceListener listener = new RollingLogTraceListener(logFile);
            source.Listeners.Add(listener);

            source.Info("first entry");
            source.Error("second entry");
            // Shutdown comes before reading, so the listener is finished with the file first.
            listener.Shutdown();

            string[] lines = File.ReadAllLines(logFile);
            // The entry also names this test method, the caller of source.Info.
            Assert.Contains(lines, l => l.Contains("first entry") && l.Contains("TracingTest") && l.Contains("TraceSourceWritesItsEntriesToTheRollingLogFile"));
            // The error entry has its level letter E between tabs.
            Assert.Contains(lines, l => l.Contains("second entry") && l.Contains("\tE\t"));
        }

        [Fact]
        public void ALogOfOneFileStartsAgainEachTimeItIsFull()
        {
            string dir = Path.Combine(Path.GetTempPath(), "tracing-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            string logFile = Path.Combine(dir, "trace.log");
            DynamicTraceSource source = new DynamicTraceSource("TracingTest", SourceLevels.All);
            RollingLogTraceListener listener = new RollingLogTraceListener(logFile);
            // Both limits are set before the listener receives its first entry.
            listener.Attributes["maxFileCount"] = "1";
            listener.Attributes["maxTotalSizeInBytes"] = "400";
            source.Listeners.Add(listener);

            for (int i = 0; i < 10; i++)
            {
                source.Info("entry " + i);
            }
            listener.Shutdown();

            Assert.Contains(File.ReadAllLines(logFile), l => l.Contains("entry 9"));
            // Only one file may remain in the folder, trace.log itself.
            Assert.Single(Directory.GetFiles(dir));
        }
    }
}
