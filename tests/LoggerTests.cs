/*
 * Tests Logger and LoggerWriter on real files: level filtering, the layout of message and
 * exception entries, and rolling a full log over to a numbered file. Each test object gets its own
 * folder under a new GUID in the temp directory, and Dispose deletes that GUID folder with
 * everything in it.
 */
using System;
using System.IO;
using System.Text.RegularExpressions;
using IXNERIA.Utilities.Common;
using Xunit;

public class LoggerTests : IDisposable
{
    readonly string folder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString(), "logs");

    string LogText { get { return File.ReadAllText(Path.Combine(folder, "app.log")); } }

    public void Dispose()
    {
        Directory.Delete(Path.GetDirectoryName(folder), true);
    }

    [Fact]
    public void WritesMessagesAtOrAboveTheLevelAndAlwaysExceptions()
    {
        Logger logger = new Logger(folder, "app.log", true, Logger.enuLoggingLevel.Level3);
        logger.WriteLog("too low", Logger.enuLoggingLevel.Level2);
        logger.WriteLog("high enough", Logger.enuLoggingLevel.Level4);
        logger.WriteLog("current");
        Assert.DoesNotContain("too low", LogText);
        // Each entry starts with a line break, then a day-month-year stamp with a three-letter
        // month and '>> ', so the file opens with an empty line and ends without one.
        Assert.Matches(@"^\r?\n\d\d-\w{3}-\d{4} \d\d:\d\d:\d\d >> high enough\r?\n\d\d-\w{3}-\d{4} \d\d:\d\d:\d\d >> current$", LogText);

        // With the third argument false, plain messages are dropped even at Level5, while
        // exceptions are still written; a null exception adds nothing.
        Logger quiet = new Logger(folder, "quiet.log", false);
        quiet.WriteLog("plain", Logger.enuLoggingLevel.Level5);
        quiet.WriteLog(new InvalidOperationException("boom"), "Checkout");
        quiet.WriteLog(new InvalidOperationException("bang"));
        quiet.WriteLog((Exception)null);
        string text = File.ReadAllText(Path.Combine(folder, "quiet.log"));
        Assert.DoesNotContain("plain", text);
        Assert.Equal(2, Regex.Matches(text, ">> \r?\n\r?\n-{80}").Count);
        Assert.Contains("-" + Environment.NewLine + "Message Source : Checkout" + Environment.NewLine + "Message : boom", text);
        Assert.Single(Regex.Matches(text, "Message Source"));
    }

    [Fact]
    public void RollsTheFileOverAtTheClampedThreshold()
    {
        Directory.CreateDirectory(folder);
        File.WriteAllText(Path.Combine(folder, "app_1.log"), "older");
        // 1023 × 1024 = 1,047,552 bytes plus one entry stays under 1,048,576, and the 1024 bytes
        // added below push the file over, so the limit in use is about 1 MiB, not the 500 passed
        // in.
        File.WriteAllText(Path.Combine(folder, "app.log"), new string('x', 1023 * 1024));
        Logger logger = new Logger(folder, "app.log", true, Logger.enuLoggingLevel.Level1, 500);

        logger.WriteLog("still below");
        Assert.False(File.Exists(Path.Combine(folder, "app_2.log")));
        File.AppendAllText(Path.Combine(folder, "app.log"), new string('x', 1024));
        logger.WriteLog("fresh");

        // The write that finds the file over the limit first moves the file to app_2.log, because
        // app_1.log is taken, and then starts a new app.log.
        Assert.Contains("still below", File.ReadAllText(Path.Combine(folder, "app_2.log")));
        Assert.EndsWith(">> fresh", LogText);
        Assert.DoesNotContain("x", LogText);
        Assert.Equal("older", File.ReadAllText(Path.Combine(folder, "app_1.log")));
    }

    [Fact]
    public void LoggerWriterPassesThroughAndIgnoresANullLogger()
    {
        Logger logger = new Logger(folder, "app.log", true, Logger.enuLoggingLevel.Level2);
        LoggerWriter.WriteToLog(logger, "one");
        LoggerWriter.WriteToLog(logger, "two", Logger.enuLoggingLevel.Level1);
        LoggerWriter.WriteToLog(logger, new ArgumentException("three"));
        LoggerWriter.WriteToLog(logger, new ArgumentException("four"), "Writer");
        // Calls with a null logger must return without throwing.
        LoggerWriter.WriteToLog(null, "five");
        LoggerWriter.WriteToLog(null, new ArgumentException("six"), "Writer");

        string text = LogText;
        Assert.Contains(">> one", text);
        Assert.DoesNotContain("two", text);
        Assert.Contains("Message : three", text);
        Assert.Contains("Message Source : Writer" + Environment.NewLine + "Message : four", text);
    }
}
