/*
 * Holds process-wide values in static fields that any form can read or replace at any time, with
 * no locking or checks, so the last writer wins and readers see null or zero until something
 * assigns a value. ConvertToDoubleQ turns entered text into a double and returns 0 instead of
 * throwing for blank, placeholder, unparseable input, or a comma where it is not the decimal
 * separator.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using System.Windows.Forms;
using System.Net.NetworkInformation;
using System.Diagnostics;
using System.Globalization;
namespace iutility
{
    public static class GblVal
    {
        private static string appPath;
        private static string userip;
        private static string userName;
        private static int userID;
        private static string userRights;
        private static System.Windows.Forms.Form mdiParentInst;
        private static string currentpdffilename;
        private static object currentAnnViewer;
        /// <summary>
        /// Returns 0 for anything it cannot read, so callers cannot tell a real zero from rejected
        /// input.
        /// </summary>
        public static double ConvertToDoubleQ(string value)
        {
            double returndouble = 0.0;
            // Null, empty, a lone "?" and the literal "redigera / tabort" in any letter case all
            // give 0 without a parse attempt.
            if (String.IsNullOrEmpty(value) || value == "?" || value.ToLower() == "redigera / tabort") { return returndouble; }
            // Unless the current culture's currency decimal separator is a comma, any comma returns
            // 0: "1,5" splits into two parts and yields 0.
            if (value.Split(',').Length > 1 && System.Globalization.CultureInfo.CurrentCulture.NumberFormat.CurrencyDecimalSeparator != ",") { return returndouble; }
            // Dots become the current culture's currency decimal separator before parsing, so
            // "12.5" reads as 12.5 both where that separator is "." and where it is "," (the text
            // becomes "12,5").
            try { returndouble = Convert.ToDouble(value.Replace(".", System.Globalization.CultureInfo.CurrentCulture.NumberFormat.CurrencyDecimalSeparator), System.Globalization.CultureInfo.CurrentCulture); }
            catch (Exception)
            { 
                try
                {
                    returndouble = Convert.ToDouble(value.Replace(",", System.Globalization.CultureInfo.CurrentCulture.NumberFormat.CurrencyDecimalSeparator), System.Globalization.CultureInfo.CurrentCulture);
                }
                catch (Exception excep)
                {
                    // When both attempts fail, the user sees a message box with the text, error
                    // and stack trace, and 0 is still returned.
                    MessageBox.Show("check " + value + " " + excep.Message + " " + excep.StackTrace);
                }

            }
            return returndouble;
        }

        /// <summary> 
        /// Gets or sets the AppPath Instanz.
        /// </summary> 
        public static string AppPath
        {
            get { return GblVal.appPath; }
            set { GblVal.appPath = value; }
        }

        /// <summary> 
        /// Gets or sets the UserIP Instanz.
        /// </summary> 
        public static string UserIP
        {
            get { return GblVal.userip; }
            set { GblVal.userip = value; }
        }

        /// <summary> 
        /// Gets or sets the userName Instanz.
        /// </summary> 
        public static string UserName
        {
            get { return GblVal.userName; }
            set { GblVal.userName = value; }
        }


        /// <summary> 
        /// Gets or sets the userID Instanz.
        /// </summary> 
        public static int UserID
        {
            get { return GblVal.userID; }
            set { GblVal.userID = value; }
        }

        /// <summary> 
        /// Gets or sets the userRights Instanz.
        /// </summary> 
        public static string UserRights
        {
            get { return GblVal.userRights; }
            set { GblVal.userRights = value; }
        }

        /// <summary> 
        /// Gets or sets the MDIParent Instanz.
        /// </summary> 
        public static System.Windows.Forms.Form MDIParentInst
        {
            get { return GblVal.mdiParentInst; }
            set { GblVal.mdiParentInst = value; }
        }

        /// <summary>
        /// Null until some caller assigns a dictionary, so reading entries before that throws.
        /// </summary>
        public static Dictionary<string, Control> ControlsCollection { get; set; }

        /// <summary> 
        /// Gets or sets the CurrentPDFFileName Instanz.
        /// </summary> 
        public static string CurrentPDFFileName
        {
            get { return GblVal.currentpdffilename; }
            set { GblVal.currentpdffilename = value; }
        }

        /// <summary>
        /// Typed as object, so every reader must cast it to whatever type the setter stored.
        /// </summary>
        public static object CurrentAnnViewer
        {
            get { return GblVal.currentAnnViewer; }
            set { GblVal.currentAnnViewer = value; }
        }
        private static XmlDocument tetml;

        public static XmlDocument TETml
        {
            get { return GblVal.tetml; }
            set { GblVal.tetml = value; }
        }


    }
}
