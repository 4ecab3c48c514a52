// Stands in for PowerPoint's interop assembly (Microsoft.Office.Interop.PowerPoint): the application,
// its presentations, the active window and presentation, with only the members the add-in and
// OfficeCheck use.
using Microsoft.Office.Core;

namespace Microsoft.Office.Interop.PowerPoint
{
    public interface _Application
    {
        Presentations Presentations { get; }

        Presentation ActivePresentation { get; }

        DocumentWindow ActiveWindow { get; }

        CommandBars CommandBars { get; }

        string Version { get; }

        void Quit();
    }

    public interface Application : _Application
    {
    }

    public interface Presentations
    {
        Presentation Open(string FileName, MsoTriState ReadOnly, MsoTriState Untitled, MsoTriState WithWindow);
    }

    public interface Presentation
    {
        string FullName { get; }

        string Name { get; }

        void Save();
    }

    public interface DocumentWindow
    {
        Application Application { get; }
    }

    /// <summary>
    /// The open presentation's window is the application itself, since the stand-in shows one
    /// presentation at a time.
    /// </summary>
    public class ApplicationClass : Application, Presentations, DocumentWindow
    {
        private CommandBars commandBars = new CommandBars();
        private OfficeFile activePresentation;

        public Application Application
        {
            get { return this; }
        }

        public Presentations Presentations
        {
            get { return this; }
        }

        public Presentation ActivePresentation
        {
            get { return OfficeFile.Active(this.activePresentation); }
        }

        public DocumentWindow ActiveWindow
        {
            get
            {
                OfficeFile.Active(this.activePresentation);
                return this;
            }
        }

        public CommandBars CommandBars
        {
            get { return this.commandBars; }
        }

        public string Version
        {
            get { return "11.0"; }
        }

        /// <summary>
        /// The opened file becomes the active presentation; the other arguments change nothing here.
        /// </summary>
        Presentation Presentations.Open(string FileName, MsoTriState ReadOnly, MsoTriState Untitled, MsoTriState WithWindow)
        {
            this.activePresentation = new OfficeFile(FileName);
            return this.activePresentation;
        }

        public void Quit()
        {
            this.activePresentation = null;
        }
    }
}
