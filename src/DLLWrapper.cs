/*
 * Gives the add-in one static entry point to the CAD host. Environment variables go through the
 * native acedGetEnv and acedSetEnv exports of a Brx DLL, chosen on each call from the registry key
 * text read from the add-in's .in file. System variables, xrecords in the named objects
 * dictionary, text styles, line types and the support path go through the managed API or COM late
 * binding. Polyline widths and text heights live in a config XML under GblVal.AppPath. Each edit
 * reloads that file, rebuilds the PlineWidths or TextHeights children as markup text and saves it,
 * while the Get methods refill static lists that other code reads afterwards.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using Bricscad.ApplicationServices;
using Teigha.DatabaseServices;
using System.Runtime.InteropServices;
using System.IO;
using System.Reflection;
using Microsoft.Win32;
using System.Xml;
using Application = Bricscad.ApplicationServices.Application;

namespace iutility
{
    /// <summary>
    /// All members are static, so the only state shared between calls is currentPlineWList and
    /// currentHeightList, which stay null until GetPlineWList or GetTexHeightList has run once.
    /// </summary>
    public static class DLLWrapper
    {
        #region DLL calls
        /// <summary>
        /// Each pair binds the same two exports from one Brx DLL version. P/Invoke loads a DLL only
        /// when one of its methods is first called, so the DLLs of the other versions need not be
        /// present on the machine.
        /// </summary>
        [DllImport("Brx16.DLL", EntryPoint = "acedSetEnv", CharSet = CharSet.Unicode, CallingConvention = CallingConvention.Cdecl)]
        static extern int bcadSetEnv(String var, String val);

        [DllImport("Brx16.DLL", EntryPoint = "acedGetEnv", CharSet = CharSet.Unicode, CallingConvention = CallingConvention.Cdecl)]
        static extern int bcadGetEnv(String sym, StringBuilder var);

        [DllImport("Brx17.DLL", EntryPoint = "acedSetEnv", CharSet = CharSet.Unicode, CallingConvention = CallingConvention.Cdecl)]
        static extern int bcadSetEnvV17(String var, String val);

        [DllImport("Brx17.DLL", EntryPoint = "acedGetEnv", CharSet = CharSet.Unicode, CallingConvention = CallingConvention.Cdecl)]
        static extern int bcadGetEnvV17(String sym, StringBuilder var);

        [DllImport("Brx18.DLL", EntryPoint = "acedSetEnv", CharSet = CharSet.Unicode, CallingConvention = CallingConvention.Cdecl)]
        static extern int bcadSetEnvV18(String var, String val);

        [DllImport("Brx18.DLL", EntryPoint = "acedGetEnv", CharSet = CharSet.Unicode, CallingConvention = CallingConvention.Cdecl)]
        static extern int bcadGetEnvV18(String sym, StringBuilder var);

        [DllImport("Brx19.DLL", EntryPoint = "acedSetEnv", CharSet = CharSet.Unicode, CallingConvention = CallingConvention.Cdecl)]
        static extern int bcadSetEnvV19(String var, String val);

        [DllImport("Brx19.DLL", EntryPoint = "acedGetEnv", CharSet = CharSet.Unicode, CallingConvention = CallingConvention.Cdecl)]
        static extern int bcadGetEnvV19(String sym, StringBuilder var);

        [DllImport("Brx20.DLL", EntryPoint = "acedSetEnv", CharSet = CharSet.Unicode, CallingConvention = CallingConvention.Cdecl)]
        static extern int bcadSetEnvV20(String var, String val);

        [DllImport("Brx20.DLL", EntryPoint = "acedGetEnv", CharSet = CharSet.Unicode, CallingConvention = CallingConvention.Cdecl)]
        static extern int bcadGetEnvV20(String sym, StringBuilder var);

        #endregion

        /// <summary>
        /// Expects "r,g,b" with decimal parts from 0 to 255, and returns the ACI index that
        /// EntityColor.LookUpAci picks for that colour. For example, "255,0,0" gives parts 255, 0
        /// and 0. A part above 255 or not numeric makes Convert.ToByte throw, and fewer than three
        /// parts throws IndexOutOfRangeException.
        /// </summary>
        public static int RGBtoACI(string rgb)
        {
            string[] parts = rgb.Split(new char[] { ',' });
            byte r = Convert.ToByte(parts[0]);
            byte g = Convert.ToByte(parts[1]);
            byte b = Convert.ToByte(parts[2]);
            return Teigha.Colors.EntityColor.LookUpAci(r, g, b);
        }

        /// <summary>
        /// Thin public names over zwcad_getenv and zwcad_setenv, so callers never choose the Brx
        /// version themselves.
        /// </summary>
        public static string GetEnvironment(string variable)
        {
            return zwcad_getenv(variable);
        }

        public static void SetEnvironment(string variable, string value)
        {
            zwcad_setenv(variable, value);
        }

        /// <summary>
        /// Writes only the values of the map, each as a TypedValue with DXF group code 1 (a
        /// string), in the order GetKeys returns them. The keys are not stored, so a reader of the
        /// LTC xrecord can match values only by their position. Any failure is shown in a message
        /// box and not rethrown.
        /// </summary>
        public static void SetLTCXData(DataMap data)
        {
            try
            {
                Teigha.DatabaseServices.ResultBuffer rb = new Teigha.DatabaseServices.ResultBuffer();
                foreach (string key in data.GetKeys())
                {
                    rb.Add(new TypedValue(1, data.GetStrParam(key)));
                }
                // Targets the active document, so this must run while a drawing is open.
                SetXrecordData(Bricscad.ApplicationServices.Application.DocumentManager.MdiActiveDocument,
                    "IxdeRoBRAND", "LTC", rb);
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message + " " + ex.StackTrace);
            }
        }

        /// <summary>
        /// Creates the named subdictionary and the xrecord on first use, then replaces the
        /// xrecord's whole data with the given buffer. The document lock lets a modeless form or
        /// palette call this. Nothing is saved unless the transaction reaches Commit.
        /// </summary>
        public static void SetXrecordData(Document doc, string dictName, string xrecName, Teigha.DatabaseServices.ResultBuffer data)
        {
            Database db = doc.Database;
            using (doc.LockDocument())
            using (Transaction tr = db.TransactionManager.StartTransaction())
            {
                // Open named objects dictionary
                DBDictionary nod = (DBDictionary)tr.GetObject(db.NamedObjectsDictionaryId, OpenMode.ForRead);
                // Open subdictionary
                DBDictionary subDict;
                // The named objects dictionary stays open for read and is upgraded only when a new
                // subdictionary has to be added to it.
                if (nod.Contains(dictName))
                    subDict = (DBDictionary)tr.GetObject(nod.GetAt(dictName), OpenMode.ForRead);
                else
                {
                    subDict = new DBDictionary();
                    nod.UpgradeOpen();
                    nod.SetAt(dictName, subDict);
                    // The new object must be registered with the transaction after SetAt has given
                    // it an owner, or it is not kept when the transaction commits.
                    tr.AddNewlyCreatedDBObject(subDict, true);
                }
                Xrecord xrec;
                // Open , creating if it does not exist
                if (subDict.Contains(xrecName))
                    xrec = (Xrecord)tr.GetObject(subDict.GetAt(xrecName), OpenMode.ForWrite);
                else
                {
                    xrec = new Xrecord();
                    // An existing subdictionary was opened for read above, so it is reopened for
                    // write through the transaction before SetAt can add the xrecord.
                    if (!subDict.IsWriteEnabled)
                        tr.GetObject(subDict.ObjectId, OpenMode.ForWrite);
                    subDict.SetAt(xrecName, xrec);
                    tr.AddNewlyCreatedDBObject(xrec, true);
                }
                // Assigning Data replaces every value the xrecord held before, so a shorter buffer
                // leaves no old values behind.
                xrec.Data = data;
                tr.Commit();
            }
        }

        /// <summary>
        /// Despite the name, this sets any system variable to the builder's text.
        /// </summary>
        public static void ZWSetTextStyle(string name, StringBuilder sb)
        {
            Application.SetSystemVariable(name, sb.ToString());
        }

        /// <summary>
        /// Appends to the caller's builder without clearing it, so a reused builder collects
        /// several values one after another.
        /// </summary>
        public static void ZWGetVar(string name, StringBuilder sb)
        {
            sb.Append(Application.GetSystemVariable(name).ToString());
        }

        public static void ZWSetVar(string name, double value)
        {
            Application.SetSystemVariable(name, value);
        }

        public static void InvokezwPostCommand(string cmd)
        {
            // The arguments are activate true, wrapUpInactiveDoc false and echoCommand false. The
            // string is queued to the active document's command line rather than run at once.
            Application.DocumentManager.MdiActiveDocument.SendStringToExecute(cmd, true, false, false);
        }

        /// <summary>
        /// Tests the registry key text case-insensitively for "v17", "v18", "v19" and "v20" in that
        /// order, and falls back to Brx16. For example, a key containing "V19" lower-cases to "v19"
        /// and calls the Brx19 export. Each test calls GetRegisterkey again, so the .in file is
        /// read once per test. The native return code is ignored.
        /// </summary>
        public static void zwcad_setenv(string variable, string value)
        {
            if (GetRegisterkey().ToLower().Contains("v17"))
            {
                bcadSetEnvV17(variable, value);
            }
            else if (GetRegisterkey().ToLower().Contains("v18"))
            {
                bcadSetEnvV18(variable, value);
            }
            else if (GetRegisterkey().ToLower().Contains("v19"))
            {
                bcadSetEnvV19(variable, value);
            }
            else if (GetRegisterkey().ToLower().Contains("v20"))
            {
                bcadSetEnvV20(variable, value);
            }
            else
            {
                bcadSetEnv(variable, value);
            }
        }

        /// <summary>
        /// Uses the same version choice as zwcad_setenv. The native call fills the builder, and an
        /// empty string comes back when nothing was written into it. The export takes no length,
        /// so the builder is made large enough for the value.
        /// </summary>
        public static string zwcad_getenv(string variable)
        {
            StringBuilder sb = new StringBuilder(1024);
            if (GetRegisterkey().ToLower().Contains("v17"))
            {
                bcadGetEnvV17(variable, sb);
            }
            else if (GetRegisterkey().ToLower().Contains("v18"))
            {
                bcadGetEnvV18(variable, sb);
            }
            else if (GetRegisterkey().ToLower().Contains("v19"))
            {
                bcadGetEnvV19(variable, sb);
            }
            else if (GetRegisterkey().ToLower().Contains("v20"))
            {
                bcadGetEnvV20(variable, sb);
            }
            else
            {
                bcadGetEnv(variable, sb);
            }
            return sb.ToString();
        }

        /// <summary>
        /// Only the first line of the .in file is used, because both branches inside the loop
        /// return. The line is trimmed and split on '$', and the third field is returned. For
        /// example, "a$b$c" gives "c". A first line with fewer than two '$' shows an error box and
        /// returns an empty string, as does an empty file. A missing file throws from the
        /// StreamReader constructor, which is outside the try.
        /// </summary>
        public static string GetRegisterkey()
        {
            using (StreamReader sr = new StreamReader(GblVal.AppPath + "\\IxdeRoBRAND.in"))
            {
                string readline;
                while ((readline = sr.ReadLine()) != null)
                {
                    try
                    {
                        return readline.Trim().Split(new char[] { '$' })[2];
                    }
                    catch (Exception ex)
                    {
                        MessageBox.Show("Error : " + ex.Message, "IxdeRo BRAND", MessageBoxButtons.OK, MessageBoxIcon.Error);
                        return string.Empty;
                    }
                }
            }
            return string.Empty;
        }

        /// <summary>
        /// Returns null when the subkey is missing. It also returns null when the value is missing,
        /// because GetValue then yields null and the ToString call throws into the catch.
        /// </summary>
        public static string ReadValue(RegistryKey regGroup, string subKey, string keyName)
        {
            RegistryKey rk = regGroup.OpenSubKey(subKey);
            if (rk == null) { return null; }
            try
            {
                return rk.GetValue(keyName).ToString();
            }
            catch
            {
                return null;
            }
            finally
            {
                rk.Close();
            }
        }

        /// <summary>
        /// CreateSubKey opens the subkey or creates it, and the key is opened writable. Errors
        /// while setting the value are swallowed, so callers get no sign that a write failed.
        /// </summary>
        public static void WriteValue(RegistryKey regGroup, string subKey, string KeyName, object Value)
        {
            RegistryKey rk = regGroup.CreateSubKey(subKey);
            if (rk == null)
                return;
            try
            {
                rk.SetValue(KeyName, Value);
                rk.Close();
            }
            catch
            { }
        }

        /// <summary>
        /// Returns every named text style in the active drawing. As a side effect it creates the
        /// styles Arial (arial.ttf), Isocp (isocp.shx) and Isocp2 (isocp2.shx) when no style of
        /// that name exists, comparing names case-insensitively. Created names are added to the
        /// returned list, so the list always contains all three.
        /// </summary>
        public static List<string> GetTextStyleList()
        {
            List<string> returnlist = new List<string>();
            Document doc = Application.DocumentManager.MdiActiveDocument;
            Database db = doc.Database;
            if (db == null)
                MessageBox.Show("database is null");
            // Start a transaction
            using (Transaction tr = db.TransactionManager.StartTransaction())
            {
                // Open the text style table for read
                SymbolTable textstyleTable;
                textstyleTable = (SymbolTable)tr.GetObject(db.TextStyleTableId, OpenMode.ForRead, false);
                foreach (ObjectId textstyleId in textstyleTable)
                {
                    TextStyleTableRecord textstyleTableRecord;
                    textstyleTableRecord = (TextStyleTableRecord)tr.GetObject(textstyleId,
                                                            OpenMode.ForRead, false);
                    if (textstyleTableRecord.Name != null && textstyleTableRecord.Name != string.Empty)
                    {
                        returnlist.Add(textstyleTableRecord.Name);
                    }
                }
                // The check runs against the names collected so far, so a drawing with "ARIAL"
                // already present gets no second Arial style.
                if (returnlist.Where(s => s.ToLower() == "arial").ToArray().Length == 0)
                {
                    textstyleTable.UpgradeOpen();
                    TextStyleTableRecord arial = new TextStyleTableRecord();
                    arial.Name = "Arial";
                    textstyleTable.Add(arial);
                    // A text height of 0 leaves the height free, so each text created with the
                    // style supplies its own height.
                    arial.TextSize = 0;
                    arial.FileName = "arial.ttf";
                    returnlist.Add(arial.Name);
                    tr.AddNewlyCreatedDBObject(arial, true);
                }
                if (returnlist.Where(s => s.ToLower() == "isocp").ToArray().Length == 0)
                {
                    textstyleTable.UpgradeOpen();
                    TextStyleTableRecord isocp1 = new TextStyleTableRecord();
                    isocp1.Name = "Isocp";
                    textstyleTable.Add(isocp1);
                    isocp1.TextSize = 0;
                    isocp1.FileName = "isocp.shx";
                    returnlist.Add(isocp1.Name);
                    tr.AddNewlyCreatedDBObject(isocp1, true);
                }
                if (returnlist.Where(s => s.ToLower() == "isocp2").ToArray().Length == 0)
                {
                    textstyleTable.UpgradeOpen();
                    TextStyleTableRecord isocp2 = new TextStyleTableRecord();
                    isocp2.Name = "Isocp2";
                    textstyleTable.Add(isocp2);
                    isocp2.TextSize = 0;
                    isocp2.FileName = "isocp2.shx";
                    returnlist.Add(isocp2.Name);
                    tr.AddNewlyCreatedDBObject(isocp2, true);
                }
                // The commit keeps any styles created above. If it is skipped, the transaction is
                // aborted on dispose and the new styles vanish, while the returned list would
                // still name them.
                tr.Commit();
            }
            return returnlist;
        }

        /// <summary>
        /// Lists line type names of the active drawing read-only. Committing simply ends the
        /// transaction, since nothing was changed.
        /// </summary>
        public static List<string> GetLineTypeList()
        {
            List<string> returnlist = new List<string>();
            Document doc = Application.DocumentManager.MdiActiveDocument;
            Database db = doc.Database;

            // Start a transaction
            using (Transaction tr = db.TransactionManager.StartTransaction())
            {
                // Open the Linetype table for read
                SymbolTable linetypeTable;
                linetypeTable = (SymbolTable)tr.GetObject(db.LinetypeTableId, OpenMode.ForRead, false);
                foreach (ObjectId linetypeId in linetypeTable)
                {
                    LinetypeTableRecord linetypeTableRecord;
                    linetypeTableRecord = (LinetypeTableRecord)tr.GetObject(linetypeId,
                                                            OpenMode.ForRead, false);
                    if (linetypeTableRecord.Name != null && linetypeTableRecord.Name != string.Empty)
                    {
                        returnlist.Add(linetypeTableRecord.Name);
                    }
                }
                tr.Commit();
            }
            return returnlist;
        }

        /// <summary>
        /// Sets ATTDIA and ATTREQ to the same value. For example, 0 turns off the attribute dialog
        /// and the prompting for attribute values when a block is inserted, and 1 turns both on.
        /// </summary>
        public static void SetVar(int value)
        {
            Application.SetSystemVariable("ATTDIA", value);
            Application.SetSystemVariable("ATTREQ", value);
        }

        /// <summary>
        /// Adds the application path to the support file search path of the CAD application
        /// </summary>
        /// <returns></returns>
        public static bool AddSupportPath()
        {
            // Application.AcadApplication is the host's COM application object, so it is handed on
            // as a plain object and reached by reflection in the overload below.
            try
            {
                object app = Application.AcadApplication;
                return AddSupportPath(app);
            }
            catch (Exception ex)
            {
                MessageBox.Show("Error AddSupportPath() " + ex.Message + " " + ex.StackTrace);
                return false;
            }
        }

        /// <summary>
        /// Walks Preferences, then Files, then SupportPath through late-bound COM calls, and
        /// appends GblVal.AppPath after a ';' if it is not already there. Any failure in the chain
        /// is shown in a message box and reported as false. The test is a case-sensitive substring
        /// match on the whole path string.
        /// </summary>
        static bool AddSupportPath(object acadObject)
        {
            try
            {
                // Get Preferences object.
                object prefObj = acadObject.GetType().InvokeMember("Preferences",
                    BindingFlags.GetProperty, null, acadObject, null);

                // Get Files object.
                object filesObj = prefObj.GetType().InvokeMember("Files", BindingFlags.GetProperty,
                    null, prefObj, null);

                // Get current support file search path.
                string curpath = (string)filesObj.GetType().InvokeMember("SupportPath",
                            BindingFlags.GetProperty, null, filesObj, null);

                // If the support path does not already contain
                // the specified path, add the path to the end
                // of the Support Files Search Path.
                if (!(curpath.Contains(GblVal.AppPath)))
                {
                    // For example, "C:\A;C:\B" with an app path of "C:\App" becomes
                    // "C:\A;C:\B;C:\App". Calling the method again leaves the path unchanged.
                    curpath = curpath + ";" + GblVal.AppPath;

                    // Add the path to the support file search path.
                    Object[] opath = { curpath };
                    filesObj.GetType().InvokeMember("SupportPath", BindingFlags.SetProperty,
                        null, filesObj, opath);
                }
                return true;
            }
            catch (Exception ex)
            {
                MessageBox.Show("Error AddSupportPath(object) " + ex.Message + " " + ex.StackTrace);
                return false;
            }
        }

        public static void ads_SetTextStyle2017(string name, StringBuilder sb)
        {
            ZWSetTextStyle(name, sb);
        }

        public static void acedSetVar2017(string name, double value)
        {
            ZWSetVar(name, value);
        }

        public static void acedGetVar2017(string name, StringBuilder sb)
        {
            ZWGetVar(name, sb);
        }

        /// <summary>
        /// Deletes the PlineWidth entry whose Id matches, comparing case-insensitively as
        /// GetPlineWList stores Ids in lower case. The value parameter is not used. Any failure,
        /// including a missing file or a missing PlineWidths element, returns false.
        /// </summary>
        public static bool RemovePlineW(string Id, string value)
        {
            try
            {
                XmlDocument doc = new XmlDocument();
                doc.XmlResolver = null;
                doc.Load(GblVal.AppPath + "\\IxdeRoBRANDLine.config");
                XmlNodeList nodelist = doc.GetElementsByTagName("PlineWidth");

                StringBuilder sb = new StringBuilder();
                foreach (XmlNode node in nodelist)
                {
                    // Every entry but the one with the given Id is copied into the rebuilt markup,
                    // so built-in entries without an Id stay.
                    if (node.Attributes["Id"] == null || node.Attributes["Id"].Value.ToLower() != Id.ToLower())
                    {
                        sb.AppendLine(node.OuterXml);
                    }
                }

                // A second, fresh load of the file is written back. The PlineWidths element gets
                // the collected markup as its whole content, which replaces every earlier child.
                XmlDocument d = new XmlDocument();
                d.XmlResolver = null;
                d.Load(GblVal.AppPath + "\\IxdeRoBRANDLine.config");
                XmlNodeList npw = d.GetElementsByTagName("PlineWidths");
                npw[0].InnerXml = sb.ToString();
                d.Save(GblVal.AppPath + "\\IxdeRoBRANDLine.config");
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// Replaces the text of each PlineWidth whose Id matches case-insensitively, then writes
        /// all entries back in their original order. newvalue is parsed as markup by InnerXml, so
        /// plain numbers such as "0.25" become a text node.
        /// </summary>
        public static bool UpdatePlineW(string Id, string newvalue)
        {
            try
            {
                XmlDocument doc = new XmlDocument();
                doc.XmlResolver = null;
                doc.Load(GblVal.AppPath + "\\IxdeRoBRANDLine.config");
                XmlNodeList nodelist = doc.GetElementsByTagName("PlineWidth");

                StringBuilder sb = new StringBuilder();
                foreach (XmlNode node in nodelist)
                {
                    if (node.Attributes["Id"] != null && node.Attributes["Id"].Value.ToLower() == Id.ToLower())
                    {
                        node.InnerXml = newvalue;
                    }
                    sb.AppendLine(node.OuterXml);
                }

                XmlDocument d = new XmlDocument();
                d.XmlResolver = null;
                d.Load(GblVal.AppPath + "\\IxdeRoBRANDLine.config");
                XmlNodeList npw = d.GetElementsByTagName("PlineWidths");
                npw[0].InnerXml = sb.ToString();
                d.Save(GblVal.AppPath + "\\IxdeRoBRANDLine.config");
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// Empty input and the fixed "redigera / tabort" entry, compared case-insensitively, are
        /// ignored. There is no try here, so a missing or malformed config file throws to the
        /// caller.
        /// </summary>
        public static void AddPlineW(string value)
        {
            if (string.IsNullOrEmpty(value))
                return;
            if (value.ToLower() == "redigera / tabort")
                return;

            XmlDocument doc = new XmlDocument();
            doc.XmlResolver = null;
            doc.Load(GblVal.AppPath + "\\IxdeRoBRANDLine.config");
            XmlNodeList nodelist = doc.GetElementsByTagName("PlineWidths");
            XmlNode node = nodelist[0];
            // Each added width is marked isCustom="true" and gets a fresh GUID as its Id. That Id
            // is what RemovePlineW and UpdatePlineW later match against. The value is inserted
            // into the markup as is, and setting InnerXml reparses the whole list.
            node.InnerXml = node.InnerXml +
                "<PlineWidth isCustom=\"true\" Id=\"" + Guid.NewGuid() + "\" >" + value + "</PlineWidth>";
            doc.Save(GblVal.AppPath + "\\IxdeRoBRANDLine.config");
        }

        public static List<PlineWItem> currentPlineWList { get; set; }
        /// <summary>
        /// Rebuilds currentPlineWList on every call and returns that same list instance. Display
        /// and value text are both the element text. Each PlineWidth must carry an isCustom
        /// attribute, or reading it throws.
        /// </summary>
        public static List<PlineWItem> GetPlineWList()
        {
            currentPlineWList = new List<PlineWItem>();
            try
            {
                XmlDocument doc = new XmlDocument();
                doc.XmlResolver = null;
                doc.Load(GblVal.AppPath + "\\IxdeRoBRANDLine.config");
                XmlNodeList nodelist = doc.GetElementsByTagName("PlineWidth");
                foreach (XmlNode node in nodelist)
                {
                    PlineWItem newitem = new PlineWItem();
                    newitem.DisplayMember = node.InnerXml;
                    newitem.ValueMember = node.InnerXml;
                    newitem.IsCustom = node.Attributes["isCustom"].Value.ToLower() == "true";
                    if (node.Attributes["Id"] != null)
                    {
                        newitem.Id = node.Attributes["Id"].Value.ToLower();
                    }
                    currentPlineWList.Add(newitem);
                }
            }
            catch (Exception)
            {
                // When the file cannot be read or parsed, the built-in widths from 0 to 100 are
                // used instead. They are all non-custom and have no Id, so their Id stays null.
                XmlDocument doc = new XmlDocument();
                string defaultString = "<configuration><PlineWidths><PlineWidth isCustom=\"false\">0</PlineWidth><PlineWidth isCustom=\"false\">0.1</PlineWidth><PlineWidth isCustom=\"false\">0.2</PlineWidth><PlineWidth isCustom=\"false\">0.3</PlineWidth><PlineWidth isCustom=\"false\">0.4</PlineWidth><PlineWidth isCustom=\"false\">0.5</PlineWidth><PlineWidth isCustom=\"false\">0.6</PlineWidth><PlineWidth isCustom=\"false\">0.7</PlineWidth><PlineWidth isCustom=\"false\">0.8</PlineWidth><PlineWidth isCustom=\"false\">0.9</PlineWidth><PlineWidth isCustom=\"false\">1</PlineWidth><PlineWidth isCustom=\"false\">2</PlineWidth><PlineWidth isCustom=\"false\">3</PlineWidth><PlineWidth isCustom=\"false\">4</PlineWidth><PlineWidth isCustom=\"false\">5</PlineWidth><PlineWidth isCustom=\"false\">6</PlineWidth><PlineWidth isCustom=\"false\">7</PlineWidth><PlineWidth isCustom=\"false\">8</PlineWidth><PlineWidth isCustom=\"false\">9</PlineWidth><PlineWidth isCustom=\"false\">10</PlineWidth><PlineWidth isCustom=\"false\">20</PlineWidth><PlineWidth isCustom=\"false\">30</PlineWidth><PlineWidth isCustom=\"false\">40</PlineWidth><PlineWidth isCustom=\"false\">50</PlineWidth><PlineWidth isCustom=\"false\">60</PlineWidth><PlineWidth isCustom=\"false\">70</PlineWidth><PlineWidth isCustom=\"false\">80</PlineWidth><PlineWidth isCustom=\"false\">90</PlineWidth><PlineWidth isCustom=\"false\">100</PlineWidth></PlineWidths></configuration>";
                doc.LoadXml(defaultString);
                XmlNodeList nodelist = doc.GetElementsByTagName("PlineWidth");
                foreach (XmlNode node in nodelist)
                {
                    PlineWItem newitem = new PlineWItem();
                    newitem.DisplayMember = node.InnerXml;
                    newitem.ValueMember = node.InnerXml;
                    newitem.IsCustom = node.Attributes["isCustom"].Value.ToLower() == "true";
                    if (node.Attributes["Id"] != null)
                    {
                        newitem.Id = node.Attributes["Id"].Value.ToLower();
                    }
                    currentPlineWList.Add(newitem);
                }
            }
            return currentPlineWList;
        }

        /// <summary>
        /// Deletes TextHeight entries by their DisplayText attribute, compared case-insensitively,
        /// and keeps all others in order. An entry without DisplayText throws, which ends in false
        /// with nothing saved.
        /// </summary>
        public static bool RemoveTextHeight(string displaytext)
        {
            try
            {
                XmlDocument doc = new XmlDocument();
                doc.XmlResolver = null;
                doc.Load(GblVal.AppPath + "\\IxdeRoBRANDLine.config");
                XmlNodeList nodelist = doc.GetElementsByTagName("TextHeight");

                StringBuilder sb = new StringBuilder();
                foreach (XmlNode node in nodelist)
                {
                    string attrvalue = node.Attributes["DisplayText"].Value;
                    if (displaytext.ToLower() != attrvalue.ToLower())
                    {
                        sb.AppendLine(node.OuterXml);
                    }
                }
                XmlDocument d = new XmlDocument();
                d.XmlResolver = null;
                d.Load(GblVal.AppPath + "\\IxdeRoBRANDLine.config");
                XmlNodeList npw = d.GetElementsByTagName("TextHeights");
                npw[0].InnerXml = sb.ToString();
                d.Save(GblVal.AppPath + "\\IxdeRoBRANDLine.config");
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// The matched entry gets the new value as its text, and its DisplayText is rebuilt from
        /// that value with '.' changed to ','. For example, "2.5" gives "Texthöjd 2,5 mm". Later
        /// calls must use this new display text to find the entry.
        /// </summary>
        public static bool UpdateTextHeight(string displaytext, string value)
        {
            try
            {
                XmlDocument doc = new XmlDocument();
                doc.XmlResolver = null;
                doc.Load(GblVal.AppPath + "\\IxdeRoBRANDLine.config");
                XmlNodeList nodelist = doc.GetElementsByTagName("TextHeight");

                StringBuilder sb = new StringBuilder();
                foreach (XmlNode node in nodelist)
                {
                    string attrvalue = node.Attributes["DisplayText"].Value;
                    if (displaytext.ToLower() == attrvalue.ToLower())
                    {
                        node.InnerXml = value;
                        string newtext = "Texthöjd " + value.Replace(".", ",") + " mm";
                        node.Attributes["DisplayText"].Value = newtext;
                    }
                    sb.AppendLine(node.OuterXml);
                }

                XmlDocument d = new XmlDocument();
                d.XmlResolver = null;
                d.Load(GblVal.AppPath + "\\IxdeRoBRANDLine.config");
                XmlNodeList npw = d.GetElementsByTagName("TextHeights");
                npw[0].InnerXml = sb.ToString();
                d.Save(GblVal.AppPath + "\\IxdeRoBRANDLine.config");
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// Values that convert to 1.8, 2.5, 3, 3.5, 5, 7 or 10 through GblVal.ConvertToDoubleQ are
        /// skipped, using exact double equality. The fixed "redigera / tabort" text is skipped too.
        /// There is no try, so file errors reach the caller.
        /// </summary>
        public static void AddTextHeight(string displaytext, string value)
        {
            if ((GblVal.ConvertToDoubleQ(value) == 1.8 || GblVal.ConvertToDoubleQ(value) == 2.5 || GblVal.ConvertToDoubleQ(value) == 3
                || GblVal.ConvertToDoubleQ(value) == 3.5 || GblVal.ConvertToDoubleQ(value) == 5 || GblVal.ConvertToDoubleQ(value) == 7)
                || GblVal.ConvertToDoubleQ(value) == 10)
                return;
            if (displaytext.ToLower() == "redigera / tabort")
                return;

            XmlDocument doc = new XmlDocument();
            doc.XmlResolver = null;
            doc.Load(GblVal.AppPath + "\\IxdeRoBRANDLine.config");
            XmlNodeList nodelist = doc.GetElementsByTagName("TextHeights");
            XmlNode node = nodelist[0];
            // The new entry is marked isCustom="true". displaytext is escaped into the attribute
            // markup, and its text later serves as the key in GetTexHeightList and the Remove and
            // Update methods. value goes into the markup as is.
            node.InnerXml = node.InnerXml + "<TextHeight isCustom=\"true\" DisplayText=\"" + System.Security.SecurityElement.Escape(displaytext) + "\">" + value + "</TextHeight>";
            doc.Save(GblVal.AppPath + "\\IxdeRoBRANDLine.config");
        }

        public static List<HeightItem> currentHeightList { get; set; }
        /// <summary>
        /// Returns DisplayText mapped to height text, and also rebuilds currentHeightList as a side
        /// effect. A repeated DisplayText overwrites the earlier map entry, while the list keeps
        /// both items. Each TextHeight must carry DisplayText and isCustom, or reading them throws
        /// into the catch.
        /// </summary>
        public static DataMap GetTexHeightList()
        {
            DataMap returnMap = new DataMap();
            currentHeightList = new List<HeightItem>();
            try
            {
                XmlDocument doc = new XmlDocument();
                doc.XmlResolver = null;
                doc.Load(GblVal.AppPath + "\\IxdeRoBRANDLine.config");
                XmlNodeList nodelist = doc.GetElementsByTagName("TextHeight");
                foreach (XmlNode node in nodelist)
                {
                    string attrvalue = node.Attributes["DisplayText"].Value;
                    returnMap[attrvalue] = node.InnerXml;
                    HeightItem newitem = new HeightItem();
                    newitem.DisplayMember = attrvalue;
                    // The value is read back through the map, so it is the node text that was just
                    // stored under that display text.
                    newitem.ValueMember = returnMap.GetStrParam(attrvalue);
                    newitem.IsCustom = node.Attributes["isCustom"].Value.ToLower() == "true";
                    currentHeightList.Add(newitem);
                }
            }
            catch (Exception)
            {
                XmlDocument doc = new XmlDocument();
                string defaultString = "<configuration><TextHeights><TextHeight DisplayText=\"Texthöjd 1,8 mm\">1.8</TextHeight><TextHeight DisplayText=\"Texthöjd 2,5 mm\">2.5</TextHeight><TextHeight DisplayText=\"Texthöjd 3,0 mm\">3</TextHeight><TextHeight DisplayText=\"Texthöjd 3,5 mm\">3.5</TextHeight><TextHeight DisplayText=\"Texthöjd 5,0 mm\">5</TextHeight><TextHeight DisplayText=\"Texthöjd 7,0 mm\">7</TextHeight><TextHeight DisplayText=\"Texthöjd 10,0 mm\">10</TextHeight></TextHeights></configuration>";
                doc.LoadXml(defaultString);
                XmlNodeList nodelist = doc.GetElementsByTagName("TextHeight");
                // The built-in heights carry no isCustom attribute, so none of them is custom.
                foreach (XmlNode node in nodelist)
                {
                    string attrvalue = node.Attributes["DisplayText"].Value;
                    returnMap[attrvalue] = node.InnerXml;
                    HeightItem newitem = new HeightItem();
                    newitem.DisplayMember = attrvalue;
                    newitem.ValueMember = returnMap.GetStrParam(attrvalue);
                    currentHeightList.Add(newitem);
                }
            }
            return returnMap;
        }
    }

    /// <summary>
    /// Holds one text height as filled by GetTexHeightList: the DisplayText attribute, the height
    /// text, and whether the entry was added as custom.
    /// </summary>
    public class HeightItem
    {
        public string DisplayMember { get; set; }
        public string ValueMember { get; set; }
        public bool IsCustom { get; set; }
    }

    /// <summary>
    /// Holds one polyline width as filled by GetPlineWList. DisplayMember and ValueMember hold the
    /// same text, and Id is the lower-cased GUID, which stays null for entries without an Id
    /// attribute.
    /// </summary>
    public class PlineWItem
    {
        public string DisplayMember { get; set; }
        public string ValueMember { get; set; }
        public bool IsCustom { get; set; }
        public string Id { get; set; }
    }
}
