/*
 * Runs DLLWrapper's drawing, system variable, command, support path and registry calls against the
 * in-memory CAD host, and reads the results back through the host's own objects. Every fact shares
 * the one process-wide Application and its active drawing, so whatever one fact sets stays for the
 * others. XrecordValues reads an xrecord under the named objects dictionary in one transaction.
 */
using System;
using System.Linq;
using System.Text;
using Bricscad.ApplicationServices;
using iutility;
using Microsoft.Win32;
using Teigha.DatabaseServices;
using Xunit;

public class HostTests
{
    static Document Drawing
    {
        get { return Application.DocumentManager.MdiActiveDocument; }
    }

    static object[] XrecordValues(string dictName, string xrecName)
    {
        Database db = Drawing.Database;
        using (Transaction tr = db.TransactionManager.StartTransaction())
        {
            DBDictionary nod = (DBDictionary)tr.GetObject(db.NamedObjectsDictionaryId, OpenMode.ForRead);
            DBDictionary sub = (DBDictionary)tr.GetObject(nod.GetAt(dictName), OpenMode.ForRead);
            Xrecord xrec = (Xrecord)tr.GetObject(sub.GetAt(xrecName), OpenMode.ForRead);
            // Each value is expected to be stored under type code 1 as text, so the number 42
            // stored below reads back as "42".
            Assert.All(xrec.Data.AsArray(), v => Assert.Equal(1, v.TypeCode));
            return xrec.Data.AsArray().Select(v => v.Value).ToArray();
        }
    }

    [Fact]
    public void RgbToAci()
    {
        // 0,0,250 is at squared distance 25 from both index 5 and index 170, which are both
        // 0,0,255. The stub keeps the lowest index on a tie, so 5 is expected. A string with only
        // two parts is expected to throw.
        Assert.Equal(5, DLLWrapper.RGBtoACI("0,0,250"));
        Assert.Throws<IndexOutOfRangeException>(() => DLLWrapper.RGBtoACI("255,0"));
    }

    [Fact]
    public void XrecordDataIsStoredAndReplaced()
    {
        DataMap map = new DataMap();
        map["Customer"] = "ACME";
        map.SetParam("Order", 42);
        map["Customer"] = "Bolt";
        DLLWrapper.SetLTCXData(map);
        Assert.Equal(new object[] { "Bolt", "42" }, XrecordValues("IxdeRoBRAND", "LTC"));

        ResultBuffer rb = new ResultBuffer();
        rb.Add(new TypedValue(1, "only"));
        // Writing to an existing xrecord is expected to replace its data rather than append to it.
        DLLWrapper.SetXrecordData(Drawing, "IxdeRoBRAND", "LTC", rb);
        Assert.Equal(new object[] { "only" }, XrecordValues("IxdeRoBRAND", "LTC"));

        DLLWrapper.SetXrecordData(Drawing, "IxdeRoBRAND", "Other", rb);
        Assert.Equal(new object[] { "only" }, XrecordValues("IxdeRoBRAND", "Other"));
    }

    [Fact]
    public void SystemVariablesAndTheirTwins()
    {
        DLLWrapper.ZWSetTextStyle("TEXTSTYLE", new StringBuilder("Arial"));
        DLLWrapper.ZWSetVar("TEXTSIZE", 3.5);
        StringBuilder sb = new StringBuilder();
        // ZWGetVar is expected to append to the builder, so both reads end up in one string.
        DLLWrapper.ZWGetVar("TEXTSTYLE", sb);
        DLLWrapper.ZWGetVar("TEXTSIZE", sb);
        Assert.Equal("Arial3.5", sb.ToString());

        DLLWrapper.ads_SetTextStyle2017("TEXTSTYLE", new StringBuilder("Isocp"));
        // The int 5 is converted to TEXTSIZE's double type by SetSystemVariable and reads back as
        // 5.
        DLLWrapper.acedSetVar2017("TEXTSIZE", 5);
        sb = new StringBuilder();
        DLLWrapper.acedGetVar2017("TEXTSTYLE", sb);
        DLLWrapper.acedGetVar2017("TEXTSIZE", sb);
        Assert.Equal("Isocp5", sb.ToString());

        DLLWrapper.SetVar(0);
        Assert.Equal((short)0, Application.GetSystemVariable("ATTDIA"));
        Assert.Equal((short)0, Application.GetSystemVariable("ATTREQ"));
        Assert.ThrowsAny<Exception>(() => DLLWrapper.ZWSetVar("NOSUCHVAR", 1));
    }

    [Fact]
    public void CommandIsQueuedToTheActiveDrawing()
    {
        // The queue belongs to the one shared drawing, so it is emptied first to hold only this
        // fact's command.
        Drawing.PendingCommands.Clear();
        DLLWrapper.InvokezwPostCommand("_ZOOM _E ");
        Assert.Equal(new[] { "_ZOOM _E " }, Drawing.PendingCommands);
    }

    [Fact]
    public void TextStylesAreCreatedOnceAndLineTypesListed()
    {
        DLLWrapper.GetTextStyleList();
        Assert.Equal(new[] { "Standard", "Arial", "Isocp", "Isocp2" }, DLLWrapper.GetTextStyleList());
        Assert.Equal(new[] { "ByBlock", "ByLayer", "Continuous" }, DLLWrapper.GetLineTypeList());
    }

    [Fact]
    public void SupportPathGetsTheAppPathOnce()
    {
        GblVal.AppPath = "/opt/addin";
        // The second call is expected to return true as well, without appending the path a second
        // time.
        Assert.True(DLLWrapper.AddSupportPath());
        Assert.True(DLLWrapper.AddSupportPath());
        AcadPreferencesFiles files = ((AcadApplication)Application.AcadApplication).Preferences.Files;
        Assert.EndsWith("Support;/opt/addin", files.SupportPath);
    }

    [Fact]
    public void RegistryValueIsWrittenAndRead()
    {
        string subKey = "Software\\iutility.Tests\\" + Guid.NewGuid();
        // A random subkey keeps separate runs apart. A missing value or a missing key is expected
        // to read back as null.
        DLLWrapper.WriteValue(Registry.CurrentUser, subKey, "Width", 0.25);
        Assert.Equal("0.25", DLLWrapper.ReadValue(Registry.CurrentUser, subKey, "Width"));
        Assert.Null(DLLWrapper.ReadValue(Registry.CurrentUser, subKey, "Missing"));
        Assert.Null(DLLWrapper.ReadValue(Registry.CurrentUser, subKey + "\\Missing", "Width"));
        Registry.CurrentUser.DeleteSubKeyTree("Software\\iutility.Tests");
    }
}
