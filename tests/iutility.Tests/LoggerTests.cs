/*
 * Checks Logger and LogMsg by writing into the Log folder under Application.StartupPath and
 * reading the files back. The constructor re-creates that folder and loads a small messages file
 * into it, so each fact starts with no log files. Dispose restores the two Properties settings
 * that the facts change and then removes the folder.
 */
using System;
using System.IO;
using System.Windows.Forms;
using iutility;
using Xunit;

public class LoggerTests : IDisposable
{
    static readonly string LogDir = Path.Combine(Application.StartupPath, "Log");

    public LoggerTests()
    {
        GblVal.AppPath = Application.StartupPath;
        if (Directory.Exists(LogDir))
            Directory.Delete(LogDir, true);
        Directory.CreateDirectory(LogDir);
        string messages = Path.Combine(LogDir, "Messages.xml");
        // E1's %1% is the placeholder that SystemLog and LogMsg are expected to fill with
        // MsgReplace. The escaped brackets read back as < and >.
        File.WriteAllText(messages, "<Messages><Common><FORMCE001>Unexpected error.</FORMCE001><E1>Cannot open &lt;%1%&gt;.</E1></Common></Messages>");
        Messages.Load(messages);
    }

    public void Dispose()
    {
        Properties.LOG_NEED_SQL = true;
        Properties.LOG_MAX_FILE_SIZE = 1024 * 1024;
        Directory.Delete(LogDir, true);
    }

    static string[] Lines(string file)
    {
        return File.ReadAllLines(Path.Combine(LogDir, file));
    }

    [Fact]
    public void EachCategoryWritesToItsFile()
    {
        Logger log = new Logger("Drawing", "anna");
        log.DebugLog("d1");
        log.SqlLog("s1");
        log.TraceLog("t1");
        log.ErrorLog(new InvalidOperationException("e1"));

        Assert.StartsWith("===== Drawing anna:", Lines("Debug.log")[0]);
        Assert.Equal("d1", Lines("Debug.log")[1]);
        Assert.Equal(new[] { "s1" }, Lines("Sql.log"));
        Assert.Equal(new[] { Lines("Trace.log")[0], "t1" }, Lines("Trace.log"));
        Assert.StartsWith("===== Drawing anna:", Lines("Trace.log")[0]);
        Assert.Equal(new[] { "e1" }, Lines("Error.log"));
    }

    [Fact]
    public void SwitchedOffCategoryWritesNothing()
    {
        Properties.LOG_NEED_SQL = false;
        Logger log = new Logger("Drawing", "anna");
        log.SqlLog("s1");
        log.ErrorLog("e1");
        Assert.False(File.Exists(Path.Combine(LogDir, "Sql.log")));
        Assert.Equal(new[] { "e1" }, Lines("Error.log"));
    }

    [Fact]
    public void FullFileIsRotatedOnTheNextWrite()
    {
        // With a 3-byte limit every entry overfills the file, so each later write moves Error.log
        // to _1 and _1 to _2. As a result, first ends up in _2, second in _1 and third in the live
        // file.
        Properties.LOG_MAX_FILE_SIZE = 3;
        Logger log = new Logger("Drawing", "anna");
        log.ErrorLog("first");
        log.ErrorLog("second");
        log.ErrorLog("third");
        Assert.Equal(new[] { "third" }, Lines("Error.log"));
        Assert.Equal(new[] { "second" }, Lines("Error.log_1"));
        Assert.Equal(new[] { "first" }, Lines("Error.log_2"));
    }

    [Fact]
    public void SystemLogWritesTheMessageOfTheCode()
    {
        Logger log = new Logger("Drawing", "anna");
        try
        {
            throw new CustomException("E1", "a.dwg");
        }
        catch (CustomException ex)
        {
            log.SystemLog(ex);
        }
        // Without replacement text the placeholder is expected to stay as %1%. Each entry's second
        // line is expected to be a stack frame naming this method.
        log.SystemLog(new CustomException("E1"));
        string[] lines = Lines("Error.log");
        Assert.EndsWith(" >> Cannot open <a.dwg>.", lines[0]);
        Assert.Contains("SystemLogWritesTheMessageOfTheCode", lines[1]);
        Assert.Contains(lines, l => l.EndsWith(" >> Cannot open <%1%>."));
    }

    [Fact]
    public void LogMsgLogsAnyException()
    {
        LogMsg.Log(new CustomException("E1", "b.dwg"));
        // An exception that is not a CustomException is expected to add the FORMCE001 text on a
        // line of its own and its message after " >> ".
        LogMsg.Log(new InvalidOperationException("boom"));
        string[] lines = Lines("Error.log");
        Assert.EndsWith(" >> Cannot open <b.dwg>.", lines[0]);
        Assert.Contains("Unexpected error.", lines);
        Assert.Contains(lines, l => l.EndsWith(" >> boom"));
    }
}
