// Stands in for the file object that Word, Excel and PowerPoint give for an open document,
// workbook or presentation.
using System.IO;
using System.Runtime.InteropServices;

namespace Microsoft.Office.Core
{
    internal class OfficeFile : Microsoft.Office.Interop.Word.Document, Microsoft.Office.Interop.Excel.Workbook, Microsoft.Office.Interop.PowerPoint.Presentation
    {
        private string fullName;

        /// <summary>
        /// As in Office, a file that is not on disk cannot be opened.
        /// </summary>
        internal OfficeFile(string fileName)
        {
            if (!File.Exists(fileName))
            {
                throw new COMException("找不到文件：" + fileName);
            }
            this.fullName = Path.GetFullPath(fileName);
        }

        public string FullName
        {
            get { return this.fullName; }
        }

        public string Name
        {
            get { return Path.GetFileName(this.fullName); }
        }

        /// <summary>
        /// The stand-in holds no unsaved content, so the file on disk is already what Office would write.
        /// </summary>
        public void Save()
        {
        }

        /// <summary>
        /// As in Office, asking for the active file when none is open throws.
        /// </summary>
        internal static OfficeFile Active(OfficeFile file)
        {
            if (file == null)
            {
                throw new COMException("此命令无效，因为没有打开的文档。");
            }
            return file;
        }
    }
}
