/*
 * The categories that Logger writes, each to a file of its own.
 */
namespace iutility
{
    public enum LogCat
    {
        DEBUG,
        SQL,
        TRACE,
        ERROR,
    }
}
