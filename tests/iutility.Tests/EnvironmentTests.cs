/*
 * Checks that GetRegisterkey and stored environment values follow the key line in the .in file
 * under GblVal.AppPath. First the file beside the test binaries is used, which is expected to name
 * V20x64. Then a V18x64 file is placed in a fresh temporary folder, where values set earlier must
 * not show.
 */
using System;
using System.IO;
using iutility;
using Xunit;

public class EnvironmentTests
{
    [Fact]
    public void EnvironmentGoesThroughTheVersionInTheInFile()
    {
        GblVal.AppPath = AppDomain.CurrentDomain.BaseDirectory.TrimEnd('/');
        Assert.Equal("Software\\CadHost\\V20x64\\en_US", DLLWrapper.GetRegisterkey());
        DLLWrapper.SetEnvironment("PlotStyle", "mono.ctb");
        Assert.Equal("mono.ctb", DLLWrapper.GetEnvironment("PlotStyle"));
        // A name that was never set reads back as an empty string, not null.
        Assert.Equal("", DLLWrapper.GetEnvironment("NeverSet"));
        DLLWrapper.SetEnvironment("LastFolder", "C:\\Users\\anna\\Documents\\Drawings\\2026");
        Assert.Equal("C:\\Users\\anna\\Documents\\Drawings\\2026", DLLWrapper.GetEnvironment("LastFolder"));

        // Each version is a library of its own, so a value set through V20 is not seen by V18.
        GblVal.AppPath = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString())).FullName;
        File.WriteAllText(Path.Combine(GblVal.AppPath, "IxdeRoBRAND.in"), "IxdeRoBRAND$1.0$Software\\CadHost\\V18x64\\en_US\n");
        Assert.Equal("", DLLWrapper.GetEnvironment("PlotStyle"));
        DLLWrapper.SetEnvironment("PlotStyle", "v18.ctb");
        Assert.Equal("v18.ctb", DLLWrapper.GetEnvironment("PlotStyle"));
    }
}
