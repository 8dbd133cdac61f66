/*
 * Appends text to one log file, with a lock on the instance so concurrent writers don't
 * interleave. The Init method must run first: it sets the folder and path, and may delete the old
 * file.
 */
using System.IO;

namespace CysaTec
{
    /// <summary>通讯记录：把收发的数据追加到当天的文件里。</summary>
    internal class InfoOut_TriggerControl
    {
        private string strFolder;
        private string strFile;

        /// <summary>bNewFile 为 true 时清掉已有的同名文件，从空文件开始记录。</summary>
        internal void InitInfoOut_TriggerControl(string folder, string fileName, bool bNewFile)
        {
            strFolder = folder;
            // No separator is inserted, so the folder must end with one, as in "log\" plus
            // "a.txt".
            strFile = folder + fileName;
            if (bNewFile && File.Exists(strFile))
            {
                File.Delete(strFile);
            }
        }

        internal void putoutCommInfo_NoTime(string text)
        {
            lock (this)
            {
                // IO errors are swallowed, so a failed write loses only that piece of text.
                try
                {
                    Directory.CreateDirectory(strFolder);
                    File.AppendAllText(strFile, text);
                }
                catch (IOException)
                {
                }
            }
        }
    }
}
