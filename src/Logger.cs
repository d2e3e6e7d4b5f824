/*
 * Writes log text into one of four files chosen by category, with the paths fixed when each
 * instance is built from Properties settings. Every public DebugLog, SqlLog, TraceLog, ErrorLog
 * and SystemLog call funnels into Log. Log writes nothing for a category whose LOG_NEED_* switch
 * is off; otherwise it picks the file, rotates it through numbered backups once it has grown past
 * the size limit, and appends one entry. Failures go to a message box and
 * standard error instead of being thrown. SystemLog needs Messages.Load to have run, because it
 * builds its text from message codes.
 */
using System;
using System.IO;
using System.Windows.Forms;
namespace iutility
{
    public class Logger
    {

        String sInfoStr;

        String sFileDebug;

        String sFileTrace;

        String sFileError;

        String sFileSql;
        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="sPageId"></param>
        /// <param name="sUserId"></param>
        public Logger(String sPageId, String sUserId)
        {
            // This label appears only in the header line written before debug and trace entries.
            sInfoStr = sPageId + " " + sUserId;
            InitLoggerSetting();
        }

        /// <summary>
        /// ロガーの初期化
        /// </summary>
        void InitLoggerSetting()
        {
            //デバッグログファイル
            sFileDebug = Application.StartupPath + Properties.LOG_DIR + "\\Debug.log";


            //------ SQLログファイル設定

            if (Properties.LOG_FILE_SQL != null && Properties.LOG_FILE_SQL.Length > 0)
            {
                // Paths are joined by plain concatenation onto a startup folder that has no
                // trailing separator, so LOG_DIR has to supply its own leading backslash.
                sFileSql = Application.StartupPath + Properties.LOG_DIR + "\\" + Properties.LOG_FILE_SQL;
            }
            else
            {
                // With no file name configured, SQL entries share Debug.log. Trace and error fall
                // back the same way, so several categories can end up interleaved in one file.
                sFileSql = sFileDebug;
            }



            //------ トレースログファイル設定

            if (Properties.LOG_FILE_TRACE != null && Properties.LOG_FILE_TRACE.Length > 0)
            {
                sFileTrace = Application.StartupPath + Properties.LOG_DIR + "\\" + Properties.LOG_FILE_TRACE;
            }
            else
            {
                sFileTrace = sFileDebug;
            }



            //------ エラーログファイル設定

            if (Properties.LOG_FILE_ERROR != null && Properties.LOG_FILE_ERROR.Length > 0)
            {
                // Unlike the other paths, this one starts from GblVal.AppPath, which must already
                // be set when the Logger is constructed; a null AppPath concatenates as an empty
                // string.
                sFileError = GblVal.AppPath + Properties.LOG_DIR + "\\" + Properties.LOG_FILE_ERROR;
            }
            else
            {
                sFileError = sFileDebug;
            }
        }

        public void DebugLog()
        {
            // The empty overloads write a blank line, preceded by the timestamped header for debug
            // and trace.
            Log(LogCat.DEBUG, "");
        }
        public void DebugLog(Object ob)
        {
            Log(LogCat.DEBUG, ob);
        }


        public void SqlLog()
        {
            Log(LogCat.SQL, "");
        }
        public void SqlLog(Object ob)
        {
            Log(LogCat.SQL, ob);
        }

        public void TraceLog()
        {
            Log(LogCat.TRACE, "");
        }
        public void TraceLog(Object ob)
        {
            Log(LogCat.TRACE, ob);
        }

        public void ErrorLog()
        {
            Log(LogCat.ERROR, "");
        }
        public void ErrorLog(Object ob)
        {
            Log(LogCat.ERROR, ob);
        }

        public void SystemLog(CustomException ex)
        {
            String sMsg;
            // A null MsgReplace selects the plain lookup; otherwise the percent-delimited text in
            // the message is replaced.
            if (ex.MsgReplace == null)
            {
                sMsg = GetMessage(ex.MsgCd);
            }
            else
            {
                sMsg = GetMessage(ex.MsgCd, ex.MsgReplace);
            }
            // "HH" is the 24-hour clock; the stack trace follows on its own lines, and the whole
            // block goes to the error file.
            String sLog = DateTime.Now.ToString("MM/dd/yyyy HH:mm:ss") + " >> " + sMsg + System.Environment.NewLine + ex.StackTrace + System.Environment.NewLine;
            ErrorLog(sLog);
        }

        void SystemLog(String sMsg)
        {
            ErrorLog(sMsg);
        }

        /// <summary> 
        /// ログ出力
        /// </summary> 
        /// <param name="iLogCat">ログカテゴリ</param> 
        /// <param name="obj">出力するオブジェクト</param> 
        void Log(LogCat iLogCat, Object obj)
        {
            // A category whose LOG_NEED_* switch is off is dropped before any file is touched.
            if (!IsOutPutCat(iLogCat)) return;
            try
            {
                StreamWriter out1 = null;
                // Locking on the Type object shared by every Logger instance serializes rotation
                // and writing across all loggers in the process.
                lock (this.GetType())
                {
                    try
                    {
                        String filename = GetFileName(iLogCat);

                        // Rotation runs before the file is opened, so after the old file has moved
                        // to _1 the new entry lands in a fresh file.
                        ChkFile(filename);

                        // Append mode creates a missing file but not a missing folder; a missing
                        // folder raises an IOException that is handled below.
                        out1 = new StreamWriter(
                            new FileStream(filename, FileMode.Append));

                        if (iLogCat == LogCat.DEBUG || iLogCat == LogCat.TRACE)
                        {
                            WriteInfo(out1);
                        }
                        Write(out1, obj);
                        out1.Flush();
                    }
                    catch (IOException ex)
                    {
                        // I/O failures are reported and swallowed; the finally block still closes
                        // the writer.
                        MessageBox.Show(ex.ToString());
                        Console.Error.WriteLine(ex.ToString());
                    }
                    finally
                    {
                        if (out1 != null)
                        {
                            out1.Close();
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.ToString());
                Console.Error.WriteLine(ex.ToString());
            }
        }

        /// <summary> 
        /// ログ出力
        /// </summary> 
        /// <param name="w">出力先ストリーム</param> 
        /// <param name="obj">出力するオブジェクト</param> 
        void Write(TextWriter w, Object obj)
        {
            // Exceptions contribute only their Message, so a stack trace is logged only when the
            // caller puts it into the text, as SystemLog does.
            if (obj == null)
            {
                w.WriteLine("null");
            }
            else if (obj is Exception)
            {
                w.WriteLine(((Exception)obj).Message);
            }
            else
            {
                w.WriteLine(obj);
            }
        }

        void WriteInfo(TextWriter w)
        {
            Write(w, "===== " + sInfoStr + ":" + DateTime.Now + " =====");
        }

        bool IsOutPutCat(LogCat iLogCat)
        {

            switch (iLogCat)
            {
                case LogCat.TRACE:
                    {
                        return Properties.LOG_NEED_TRACE;
                    }
                case LogCat.ERROR:
                    {
                        return Properties.LOG_NEED_ERROR;
                    }
                case LogCat.DEBUG:
                    {
                        return Properties.LOG_NEED_DEBUG;
                    }
                case LogCat.SQL:
                    {
                        return Properties.LOG_NEED_SQL;
                    }
                default:
                    {
                        return Properties.LOG_NEED_ERROR;
                    }
            }
        }

        /// <summary>
        /// Unknown categories go to the error file.
        /// </summary>
        String GetFileName(LogCat iLogCat)
        {

            switch (iLogCat)
            {
                case LogCat.TRACE:
                    {
                        return sFileTrace;
                    }
                case LogCat.ERROR:
                    {
                        return sFileError;
                    }
                case LogCat.DEBUG:
                    {
                        return sFileDebug;
                    }
                case LogCat.SQL:
                    {
                        return sFileSql;
                    }
                default:
                    {
                        return sFileError;
                    }
            }


        }

        String GetMessage(String sMsgCd)
        {
            return Messages.Get(sMsgCd);
        }

        String GetMessage(String sMsgCd, String replace)
        {
            return Messages.Get(sMsgCd, replace);
        }



        /// <summary> 
        /// ログファイルサイズチェック
        /// </summary> 
        /// <param name="filename"> ログファイル名</param> 
        void ChkFile(String filename)
        {
            // A missing file counts as size 0, so it is never rotated.
            int size = 0;
            try
            {
                FileInfo f = new FileInfo(filename);
                size = (int)f.Length;
            }
            catch (FileNotFoundException)
            {
            }

            // The check is strictly greater-than and runs before the write, so a file can pass the
            // limit by one entry before the next call rotates it.
            if (size > Properties.LOG_MAX_FILE_SIZE)
            {
                FileBackUp(filename);
            }
        }

        /// <summary> 
        /// ログファイルのバックアップ
        /// </summary> 
        /// <param name="filename">ログファイル名</param> 
        void FileBackUp(String filename)
        {
            FileInfo cf = null;    // 古いログファイル
            // Shifts backups from oldest to newest, so nothing is overwritten before it is copied.
            // With LOG_MAX_FILES = 3, i = 2 moves name_1 to name_2 (deleting the old name_2), then
            // i = 1 moves the live file to name_1. With LOG_MAX_FILES of 1 or less, the loop does
            // nothing and the file keeps growing.
            for (int i = Properties.LOG_MAX_FILES - 1; i > 0; i--)
            {

                String sGene = "";
                if (i > 1)
                {
                    sGene = "_" + (i - 1);
                }
                cf = new FileInfo(filename + sGene);
                if (cf.Exists)
                {
                    String filename2 = filename + "_" + i;
                    FileInfo filef2 = new FileInfo(filename2);
                    if (filef2.Exists)
                    {
                        filef2.Delete();
                    }
                    cf.CopyTo(filename2);
                    cf.Delete();
                }

            }
        }
    }
}
