// Stands in for Excel's interop assembly (Microsoft.Office.Interop.Excel): the application, its
// workbooks and the active workbook, with only the members the add-in and OfficeCheck use.
using Microsoft.Office.Core;

namespace Microsoft.Office.Interop.Excel
{
    public interface _Application
    {
        Application Application { get; }

        Workbooks Workbooks { get; }

        Workbook ActiveWorkbook { get; }

        CommandBars CommandBars { get; }

        string Version { get; }

        bool Visible { get; set; }

        void Quit();
    }

    public interface Application : _Application
    {
    }

    public interface Workbooks
    {
        Workbook Open(string Filename, object UpdateLinks, object ReadOnly, object Format, object Password,
            object WriteResPassword, object IgnoreReadOnlyRecommended, object Origin, object Delimiter, object Editable,
            object Notify, object Converter, object AddToMru, object Local, object CorruptLoad);
    }

    public interface Workbook
    {
        string FullName { get; }

        string Name { get; }

        void Save();
    }

    public class ApplicationClass : Application, Workbooks
    {
        /// <summary>
        /// Starts empty, unlike Excel, whose CommandBars already holds its built-in bars.
        /// </summary>
        private CommandBars commandBars = new CommandBars();
        private OfficeFile activeWorkbook;

        public Application Application
        {
            get { return this; }
        }

        public Workbooks Workbooks
        {
            get { return this; }
        }

        public Workbook ActiveWorkbook
        {
            // With no workbook open this throws a COMException, whereas Excel's ActiveWorkbook
            // gives null.
            get { return OfficeFile.Active(this.activeWorkbook); }
        }

        public CommandBars CommandBars
        {
            get { return this.commandBars; }
        }

        public string Version
        {
            // Always 11.0 here; Excel reports its own version.
            get { return "11.0"; }
        }

        public bool Visible { get; set; }

        /// <summary>
        /// The opened file becomes the active workbook; the other arguments change nothing here.
        /// </summary>
        Workbook Workbooks.Open(string Filename, object UpdateLinks, object ReadOnly, object Format, object Password,
            object WriteResPassword, object IgnoreReadOnlyRecommended, object Origin, object Delimiter, object Editable,
            object Notify, object Converter, object AddToMru, object Local, object CorruptLoad)
        {
            this.activeWorkbook = new OfficeFile(Filename);
            return this.activeWorkbook;
        }

        public void Quit()
        {
            this.activeWorkbook = null;
        }
    }
}
