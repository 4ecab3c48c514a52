// Stands in for Word, Excel or PowerPoint loading the add-in:
//   OfficeHost <word|excel|powerpoint> [document|-] [button ...]
// makes the Office stand-in of that kind, opens the document, loads office2k3.Connect as Office does,
// prints the toolbar it builds, presses the named buttons in order and unloads the add-in.
using System;
using System.Collections.Generic;
using System.Reflection;
using Extensibility;
using Microsoft.Office.Core;

namespace OfficeHost
{
    class Program
    {
        // A button is named by its caption or by its place on the bar.
        private static readonly string[] buttonNames = { "save", "open", "share", "settings" };

        [STAThread]
        static void Main(string[] args)
        {
            string document = args.Length > 1 && args[1] != "-" ? args[1] : null;
            object application;
            CommandBars bars;
            Func<string> activePath;
            if (args[0] == "word")
            {
                Microsoft.Office.Interop.Word.ApplicationClass word = new Microsoft.Office.Interop.Word.ApplicationClass();
                if (document != null)
                {
                    object fileName = document;
                    object m = Missing.Value;
                    word.Documents.Open(ref fileName, ref m, ref m, ref m, ref m, ref m, ref m, ref m,
                        ref m, ref m, ref m, ref m, ref m, ref m, ref m, ref m);
                }
                application = word;
                bars = word.CommandBars;
                activePath = () => word.ActiveDocument.FullName;
            }
            else if (args[0] == "excel")
            {
                Microsoft.Office.Interop.Excel.ApplicationClass excel = new Microsoft.Office.Interop.Excel.ApplicationClass();
                if (document != null)
                {
                    object m = Missing.Value;
                    excel.Workbooks.Open(document, m, m, m, m, m, m, m, m, m, m, m, m, m, m);
                }
                application = excel;
                bars = excel.CommandBars;
                activePath = () => excel.ActiveWorkbook.FullName;
            }
            else
            {
                Microsoft.Office.Interop.PowerPoint.ApplicationClass ppt = new Microsoft.Office.Interop.PowerPoint.ApplicationClass();
                if (document != null)
                {
                    ppt.Presentations.Open(document, MsoTriState.msoFalse, MsoTriState.msoFalse, MsoTriState.msoTrue);
                }
                application = ppt;
                bars = ppt.CommandBars;
                activePath = () => ppt.ActivePresentation.FullName;
            }

            office2k3.Connect connect = new office2k3.Connect();
            Array custom = new object[0];
            // Null stands for the add-in instance, where Office passes the add-in's COMAddIn
            // object.
            connect.OnConnection(application, ext_ConnectMode.ext_cm_Startup, null, ref custom);
            connect.OnStartupComplete(ref custom);
            List<CommandBarButton> buttons = PrintBars(bars);

            for (int i = 2; i < args.Length; i++)
            {
                int place = Array.IndexOf(buttonNames, args[i]);
                CommandBarButton button = place >= 0 && place < buttons.Count ? buttons[place] : buttons.Find(b => b.Caption == args[i]);
                if (button == null)
                {
                    Console.WriteLine("no button {0}", args[i]);
                    continue;
                }
                button.Execute();
                string path;
                try
                {
                    path = activePath();
                }
                catch (Exception)
                {
                    path = "(none)";
                }
                Console.WriteLine("{0}: active document {1}", button.Caption, path);
            }

            connect.OnBeginShutdown(ref custom);
            PrintBars(bars);
            connect.OnDisconnection(ext_DisconnectMode.ext_dm_HostShutdown, ref custom);
        }

        /// <summary>
        /// Prints each toolbar with its button captions and returns the buttons in bar order.
        /// </summary>
        private static List<CommandBarButton> PrintBars(CommandBars bars)
        {
            List<CommandBarButton> buttons = new List<CommandBarButton>();
            int count = 0;
            foreach (CommandBar bar in bars)
            {
                List<string> captions = new List<string>();
                foreach (CommandBarButton button in bar.Controls)
                {
                    captions.Add(button.Caption);
                    buttons.Add(button);
                }
                Console.WriteLine("toolbar {0}: {1}", bar.Name, string.Join(", ", captions));
                count++;
            }
            if (count == 0)
            {
                Console.WriteLine("no toolbar");
            }
            return buttons;
        }
    }
}
