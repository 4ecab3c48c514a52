// Stands in for Word's interop assembly (Microsoft.Office.Interop.Word): the application, its
// documents and the active document, with only the members the add-in and OfficeCheck use.
using Microsoft.Office.Core;

namespace Microsoft.Office.Interop.Word
{
    public interface _Application
    {
        Application Application { get; }

        Documents Documents { get; }

        Document ActiveDocument { get; }

        CommandBars CommandBars { get; }

        string Version { get; }

        bool Visible { get; set; }

        void Quit(ref object SaveChanges, ref object OriginalFormat, ref object RouteDocument);
    }

    public interface Application : _Application
    {
    }

    public interface Documents
    {
        Document Open(ref object FileName, ref object ConfirmConversions, ref object ReadOnly, ref object AddToRecentFiles,
            ref object PasswordDocument, ref object PasswordTemplate, ref object Revert, ref object WritePasswordDocument,
            ref object WritePasswordTemplate, ref object Format, ref object Encoding, ref object Visible,
            ref object OpenAndRepair, ref object DocumentDirection, ref object NoEncodingDialog, ref object XMLTransform);
    }

    public interface Document
    {
        string FullName { get; }

        string Name { get; }

        void Save();
    }

    public class ApplicationClass : Application, Documents
    {
        /// <summary>
        /// Starts empty, unlike Word, whose CommandBars already holds its built-in bars.
        /// </summary>
        private CommandBars commandBars = new CommandBars();
        private OfficeFile activeDocument;

        public Application Application
        {
            get { return this; }
        }

        public Documents Documents
        {
            get { return this; }
        }

        public Document ActiveDocument
        {
            get { return OfficeFile.Active(this.activeDocument); }
        }

        public CommandBars CommandBars
        {
            get { return this.commandBars; }
        }

        public string Version
        {
            // Always 11.0 here; Word reports its own version.
            get { return "11.0"; }
        }

        public bool Visible { get; set; }

        /// <summary>
        /// The opened file becomes the active document; the other arguments change nothing here.
        /// </summary>
        Document Documents.Open(ref object FileName, ref object ConfirmConversions, ref object ReadOnly, ref object AddToRecentFiles,
            ref object PasswordDocument, ref object PasswordTemplate, ref object Revert, ref object WritePasswordDocument,
            ref object WritePasswordTemplate, ref object Format, ref object Encoding, ref object Visible,
            ref object OpenAndRepair, ref object DocumentDirection, ref object NoEncodingDialog, ref object XMLTransform)
        {
            this.activeDocument = new OfficeFile((string)FileName);
            return this.activeDocument;
        }

        /// <summary>
        /// Ignores all three arguments and only forgets the active document, whereas Word closes,
        /// saving or asking as SaveChanges says.
        /// </summary>
        public void Quit(ref object SaveChanges, ref object OriginalFormat, ref object RouteDocument)
        {
            this.activeDocument = null;
        }
    }
}
