/*
 * Holds the Logger's settings: the log folder and file names, which categories are written, and
 * when a file is rotated. Logger reads them each time an instance is built or an entry is written,
 * so a caller may change them before that.
 */
using System;
namespace iutility
{
    public static class Properties
    {
        /// <summary>
        /// Appended to the startup folder, so it brings its own leading backslash. LogMsg creates
        /// this folder under Application.StartupPath.
        /// </summary>
        public static String LOG_DIR = "\\Log";

        public static String LOG_FILE_SQL = "Sql.log";

        public static String LOG_FILE_TRACE = "Trace.log";

        public static String LOG_FILE_ERROR = "Error.log";

        public static bool LOG_NEED_TRACE = true;

        public static bool LOG_NEED_ERROR = true;

        public static bool LOG_NEED_DEBUG = true;

        public static bool LOG_NEED_SQL = true;

        /// <summary>
        /// Bytes a log file may exceed before the next write moves it to a numbered backup.
        /// </summary>
        public static int LOG_MAX_FILE_SIZE = 1024 * 1024;

        /// <summary>
        /// The live file and its backups _1 up to _(LOG_MAX_FILES - 1).
        /// </summary>
        public static int LOG_MAX_FILES = 5;
    }
}
