/*
 * Records any exception as error entries through one Logger, which is created on first use and
 * reused by every later call. Any failure along the way ends in a message box rather than an
 * exception.
 */
using System;
using System.IO;
using System.Windows.Forms;
namespace iutility
{
    public class LogMsg
    {
        /// <summary> 
        /// ロガー
        /// </summary> 
        static Logger  log;

        public static void Log(Exception ex)
        {
            try
            {
                string wFolder = Path.Combine(Application.StartupPath, "Log");
                if (!Directory.Exists(wFolder))
                {
                    Directory.CreateDirectory(wFolder);
                }
                if (log == null)
                {
                    log = new Logger("Application", "Admin");
                }
                
                // Custom exceptions are logged by their message code. Other exceptions get two
                // separate entries: the text stored under FORMCE001, then a timestamped message
                // and stack trace.
                if (ex is CustomException)
                {
                    CustomException myex = (CustomException)ex;
                    log.SystemLog(myex);
                }
                else
                {
                    string sMsgCd = Messages.Get("FORMCE001");
                    log.ErrorLog(sMsgCd);
                    string logmsg = DateTime.Now.ToString("MM/dd/yyyy hh:mm:ss") + " >> " + ex.Message + System.Environment.NewLine + ex.StackTrace + System.Environment.NewLine;
                    log.ErrorLog(logmsg);
                }
            }
            catch (Exception exp)
            {
                // Catches failures outside Logger.Log's own handling, such as a message lookup
                // before Messages.Load or a folder that cannot be created.
                MessageBox.Show(exp.Message + " " + exp.GetType().ToString());
            }
        }
    }
}
