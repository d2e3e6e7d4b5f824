/*
 * Checks the polyline width and text height lists that DLLWrapper reads from the line config file
 * in GblVal.AppPath, both with and without that file. UseFolder gives each fact a new temporary
 * folder, optionally holding a copy of the shipped config. Changes are checked both through the
 * Get lists and through currentPlineWList and currentHeightList.
 */
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using iutility;
using Xunit;

public class LineConfigTests
{
    static void UseFolder(bool withShippedConfig)
    {
        GblVal.AppPath = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString())).FullName;
        if (withShippedConfig)
            File.Copy(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "IxdeRoBRANDLine.config"),
                Path.Combine(GblVal.AppPath, "IxdeRoBRANDLine.config"));
    }

    [Fact]
    public void PlineWidthsListAddUpdateRemove()
    {
        UseFolder(true);
        Assert.Equal(29, DLLWrapper.GetPlineWList().Count(w => !w.IsCustom && w.Id == null));

        // The empty value and the text Redigera / Tabort are expected to be ignored. That leaves
        // 0.35 as the one custom entry, and it gets an Id.
        DLLWrapper.AddPlineW("0.35");
        DLLWrapper.AddPlineW("");
        DLLWrapper.AddPlineW("Redigera / Tabort");
        PlineWItem added = DLLWrapper.GetPlineWList().Single(w => w.IsCustom);
        Assert.Equal("0.35", added.ValueMember);
        Assert.NotNull(added.Id);
        Assert.Equal(30, DLLWrapper.currentPlineWList.Count);

        // Ids are expected to match regardless of case.
        Assert.True(DLLWrapper.UpdatePlineW(added.Id.ToUpper(), "0.45"));
        Assert.Equal("0.45", DLLWrapper.GetPlineWList().Single(w => w.Id == added.Id).ValueMember);

        Assert.True(DLLWrapper.RemovePlineW(added.Id, null));
        Assert.Equal(29, DLLWrapper.GetPlineWList().Count(w => !w.IsCustom));
        Assert.DoesNotContain(DLLWrapper.currentPlineWList, w => w.IsCustom);
    }

    [Fact]
    public void TextHeightsListAddUpdateRemove()
    {
        UseFolder(true);
        Assert.Equal("2.5", DLLWrapper.GetTexHeightList().GetStrParam("Texthöjd 2,5 mm"));
        Assert.Equal(7, DLLWrapper.currentHeightList.Count);

        // Only one of these two additions is expected to be kept, taking the count from 7 to 8.
        DLLWrapper.AddTextHeight("Texthöjd 4,0 mm", "4");
        DLLWrapper.AddTextHeight("Texthöjd 2,50 mm", "2.50");
        DataMap heights = DLLWrapper.GetTexHeightList();
        Assert.Equal(8, heights.GetKeys().Count);
        Assert.True(DLLWrapper.currentHeightList.Single(h => h.DisplayMember == "Texthöjd 4,0 mm").IsCustom);

        // The name is expected to match regardless of case, and the entry's display name is
        // expected to be rebuilt from the new value, so 4.5 is listed as Texthöjd 4,5 mm.
        Assert.True(DLLWrapper.UpdateTextHeight("texthöjd 4,0 mm", "4.5"));
        Assert.Equal("4.5", DLLWrapper.GetTexHeightList().GetStrParam("Texthöjd 4,5 mm"));

        Assert.True(DLLWrapper.RemoveTextHeight("Texthöjd 4,5 mm"));
        Assert.Equal(7, DLLWrapper.GetTexHeightList().GetKeys().Count);
        Assert.DoesNotContain(DLLWrapper.currentHeightList, h => h.IsCustom);
    }

    [Fact]
    public void BuiltInListsWhenTheFileIsMissing()
    {
        UseFolder(false);
        Assert.Equal(29, DLLWrapper.GetPlineWList().Count);
        Assert.Equal("100", DLLWrapper.currentPlineWList.Last().ValueMember);

        DataMap heights = DLLWrapper.GetTexHeightList();
        Assert.Equal("1.8", heights.GetStrParam("Texthöjd 1,8 mm"));
        Assert.Equal(7, heights.GetKeys().Count);
        Assert.Equal(heights.GetKeys(), DLLWrapper.currentHeightList.Select(h => h.DisplayMember));
        Assert.Equal("10", DLLWrapper.currentHeightList.Last().ValueMember);
        Assert.DoesNotContain(DLLWrapper.currentHeightList, h => h.IsCustom);
    }

    [Fact]
    public void ConvertToDoubleQ()
    {
        Assert.Equal(12.5, GblVal.ConvertToDoubleQ("12.5"));
        // Empty text, unreadable text, and 1,5 under the starting culture are all expected to give
        // 0 rather than throw.
        Assert.Equal(0, GblVal.ConvertToDoubleQ(""));
        Assert.Equal(0, GblVal.ConvertToDoubleQ("?"));
        Assert.Equal(0, GblVal.ConvertToDoubleQ("1,5"));

        // Where the comma is the decimal separator, "1,5" is one and a half.
        CultureInfo culture = CultureInfo.CurrentCulture;
        // The culture is restored in finally so that later facts on this thread parse as before.
        CultureInfo.CurrentCulture = new CultureInfo("sv-SE");
        try
        {
            Assert.Equal(1.5, GblVal.ConvertToDoubleQ("1,5"));
        }
        finally
        {
            CultureInfo.CurrentCulture = culture;
        }
    }
}
