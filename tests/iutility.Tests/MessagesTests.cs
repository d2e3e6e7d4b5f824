/*
 * Checks that Messages.Load replaces what an earlier load held and finds codes inside any group
 * with comments skipped. It also checks that Get fills %1% from its second argument and that Clear
 * leaves every code unknown.
 */
using System;
using System.IO;
using iutility;
using Xunit;

public class MessagesTests
{
    [Fact]
    public void LoadGetReplaceAndClear()
    {
        Messages.Load(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Messages.xml"));
        Assert.Equal("An unexpected error occurred.", Messages.Get("FORMCE001"));

        string file = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".xml");
        File.WriteAllText(file, "<Messages><!-- c --><Group><!-- c --><E1>Cannot open &lt;%1%&gt;.</E1></Group></Messages>");
        Messages.Load(file);
        Assert.Null(Messages.Get("FORMCE001"));
        Assert.Equal("Cannot open <a.dwg>.", Messages.Get("E1", "a.dwg"));

        Messages.Clear();
        Assert.Null(Messages.Get("E1"));
        File.Delete(file);
    }
}
