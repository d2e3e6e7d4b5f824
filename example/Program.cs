/*
 * Plays the CAD add-in's part: points GblVal.AppPath at its own folder, loads the messages file,
 * calls a few of the library's methods on sample input and prints what comes back.
 */
using System;
using System.IO;
using System.Reflection;
using System.Text;
using iutility;

class Program
{
    static void Main()
    {
        GblVal.AppPath = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
        Messages.Load(Path.Combine(GblVal.AppPath, "Messages.xml"));
        Console.WriteLine("FORMCE001: " + Messages.Get("FORMCE001"));

        Console.WriteLine("RGBtoACI 255,0,0 -> " + DLLWrapper.RGBtoACI("255,0,0") + "; 30,30,200 -> " + DLLWrapper.RGBtoACI("30,30,200"));

        DLLWrapper.SetEnvironment("LastFolder", "C:\\Drawings");
        Console.WriteLine("Registry key " + DLLWrapper.GetRegisterkey() + ", env LastFolder = " + DLLWrapper.GetEnvironment("LastFolder"));

        DLLWrapper.ZWSetVar("TEXTSIZE", 3.5);
        StringBuilder sb = new StringBuilder();
        DLLWrapper.ZWGetVar("TEXTSIZE", sb);
        Console.WriteLine("TEXTSIZE = " + sb);

        Console.WriteLine("Text styles: " + string.Join(", ", DLLWrapper.GetTextStyleList()));
        Console.WriteLine("Line types: " + string.Join(", ", DLLWrapper.GetLineTypeList()));
        Console.WriteLine("Polyline widths: " + DLLWrapper.GetPlineWList().Count);
        Console.WriteLine("Text heights: " + string.Join(", ", DLLWrapper.GetTexHeightList().GetKeys()));
        Console.WriteLine("ConvertToDoubleQ(\"12.5\") = " + GblVal.ConvertToDoubleQ("12.5"));
    }
}
