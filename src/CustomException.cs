/*
 * An exception that carries the code of a message in the messages file and, optionally, the text
 * that replaces the message's placeholder. Logger.SystemLog logs it by that code; MsgReplace is
 * null when no replacement text was given.
 */
using System;
namespace iutility
{
    public class CustomException : Exception
    {
        public CustomException(String sMsgCd, String sMsgReplace = null)
            : base(sMsgCd)
        {
            MsgCd = sMsgCd;
            MsgReplace = sMsgReplace;
        }

        public String MsgCd { get; private set; }

        public String MsgReplace { get; private set; }
    }
}
