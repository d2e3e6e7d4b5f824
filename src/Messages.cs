/*
 * Keeps one static table of message texts keyed by code, which Load fills from an XML file and Get
 * and Show read. Load must run before any other member, since the table is null until then. Show
 * displays the looked-up text in a message box with a fixed caption.
 */
using System;
using System.Windows.Forms;
using System.Xml;
using System.Text.RegularExpressions;
namespace iutility
{
    /// <summary> 
    /// メッセージクラス
    /// </summary> 
    public class Messages
    {
        public enum MessageType
        {
            /// <summary>
            /// 情報
            /// </summary>
            Information = 0,

        }

        static DataMap dmMsg;
        /// <summary>
        /// メッセージ読み込み
        /// </summary>
        /// <param name="sFilePath">メッセージファイルパス</param>
        public static void Load(String sFilePath)
        {

            // The table is replaced before the file is read, so a reload discards all earlier
            // entries, and a file that fails to load leaves an empty table.
            dmMsg = new DataMap();
            XmlDocument xmlDoc = new XmlDocument();

            xmlDoc.Load(sFilePath);

            // Only the second level is read: in <root><group><E1>text</E1></group></root>, key E1
            // maps to "text". Group element names are not stored, and comment nodes are skipped at
            // both levels.
            foreach (XmlNode node in xmlDoc.DocumentElement.ChildNodes)
            {
                if (!node.NodeType.Equals(XmlNodeType.Comment))
                { // コメントの除外
                    foreach (XmlNode item in node.ChildNodes)
                    {
                        if (!item.NodeType.Equals(XmlNodeType.Comment))
                        { // コメントの除外
                            dmMsg.SetParam(item.Name, item.InnerText);
                        }
                    }
                }
            }
        }


        /// <summary> 
        /// メッセージを取得
        /// </summary> 
        /// <param name="sKey">キー</param>
        /// <returns></returns>
        public static String Get(String sKey)
        {
            return dmMsg.GetStrParam(sKey);
        }

        /// <summary> 
        /// %の値を、ReplaceStringと置換してメッセージを取得する。
        /// 例：Messages.Get("BARBA001") ; ⇒ "システムエラーが発生しました。<%1%>"
        ///     Messages.Get("BARBA001", "runtime error");
        ///  ⇒"システムエラーが発生しました。<runtime error>"
        /// </summary> 
        /// <returns></returns>
        public static String Get(String sKey, String ReplaceString)
        {
            // The pattern is greedy within a line, so all placeholders on a line are replaced as
            // one span: "A %1% B %2%" with "x" becomes "A x". A "$" in ReplaceString is read as a
            // substitution token.
            Regex rep = new Regex("\\%.+\\%");

            String sSource = dmMsg.GetStrParam(sKey);
            return rep.Replace(sSource, ReplaceString);
        }

        
        /// <summary> 
        /// クリア
        /// </summary> 
        public static void Clear()
        {
            dmMsg.Clear();
        }


        /// <summary> 
        /// メッセージボックス表示
        /// </summary> 
        /// <param name="msgId">  メッセージID</param>
        /// <param name="buttons">ボタン</param>
        /// <param name="icon">アイコン</param>
        /// <returns></returns>
        public static DialogResult Show(string msgId, MessageBoxButtons buttons, MessageBoxIcon icon)
        {

            // Throws if Load has not run; the button the user pressed comes back as the
            // DialogResult.
            return MessageBox.Show(Get(msgId), "iClip Form Processor",buttons, icon);
        }

        /// <summary> 
        /// メッセージボックス表示
        /// </summary> 
        /// <param name="msgId">  メッセージID</param>
        /// <param name="ReplaceString">置換文字列</param>
        /// <param name="buttons">ボタン</param>
        /// <param name="icon">アイコン</param>
        /// <returns></returns>
        public static DialogResult Show(string msgId, String ReplaceString ,MessageBoxButtons buttons, MessageBoxIcon icon)
        {

            return MessageBox.Show(Get(msgId, ReplaceString), "iClip Form Processor", buttons, icon);
        }
    }
}
