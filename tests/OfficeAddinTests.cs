/*
 * Drives the add-in's Connect class through the calls an Office host makes, OnConnection and then
 * OnStartupComplete, against Word, Excel and PowerPoint application objects. It checks the command
 * bar the add-in builds and what shutdown leaves behind. Load makes both calls, and Start wraps
 * OnStartupComplete with a timer that closes any form opened meanwhile.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Extensibility;
using Microsoft.Office.Core;
using Xunit;

namespace Tests
{
    public class OfficeAddinTests
    {
        [Fact]
        public void LoadingReplacesALeftoverBarWithFourButtonsAndShutdownRemovesIt()
        {
            Microsoft.Office.Interop.Word.ApplicationClass word = new Microsoft.Office.Interop.Word.ApplicationClass();
            office2k3.Connect connect = Load(word);
            // A second start finds the bar of the first one left over and replaces it.
            Start(connect);

            // Assert.Single fails if the bar from the first start were kept beside the new one,
            // and it yields the bar for the caption check, which depends on button order.
            CommandBar bar = Assert.Single(word.CommandBars.Cast<CommandBar>());
            Assert.True(bar.Visible);
            Assert.Equal(new[] { "保存", "打开", "分享", "设置" }, bar.Controls.Cast<CommandBarButton>().Select(button => button.Caption));

            Array custom = new object[0];
            // Shutdown must take the bar away, leaving the host with no command bars at all.
            connect.OnBeginShutdown(ref custom);
            Assert.Empty(word.CommandBars);
        }

        [Fact]
        public void ExcelAndPowerPointAreDetectedAndGetTheBar()
        {
            Microsoft.Office.Interop.Excel.ApplicationClass excel = new Microsoft.Office.Interop.Excel.ApplicationClass();
            Load(excel);
            Assert.Equal(4, Assert.Single(excel.CommandBars.Cast<CommandBar>()).Controls.Cast<CommandBarButton>().Count());
            Microsoft.Office.Interop.PowerPoint.ApplicationClass ppt = new Microsoft.Office.Interop.PowerPoint.ApplicationClass();
            Load(ppt);
            Assert.Equal(4, Assert.Single(ppt.CommandBars.Cast<CommandBar>()).Controls.Cast<CommandBarButton>().Count());
        }

        /// <summary>
        /// Loads the add-in as Office does.
        /// </summary>
        private static office2k3.Connect Load(object application)
        {
            office2k3.Connect connect = new office2k3.Connect();
            Array custom = new object[0];
            // The empty array fills the by-ref custom parameter that the interface signature
            // requires.
            connect.OnConnection(application, ext_ConnectMode.ext_cm_Startup, null, ref custom);
            Start(connect);
            return connect;
        }

        /// <summary>
        /// The host's start-up end, when the add-in builds its bar. Under Mono getImage shows one
        /// message box per icon (AxHost has no COM support); a timer closes them.
        /// </summary>
        private static void Start(office2k3.Connect connect)
        {
            Array custom = new object[0];
            Timer closer = new Timer();
            closer.Interval = 200;
            // A Windows Forms timer ticks from the message loop, so it fires while a modal message
            // box is pumping messages inside OnStartupComplete.
            closer.Tick += delegate
            {
                // The open forms are copied first because closing one changes
                // Application.OpenForms while it would still be enumerated.
                List<Form> forms = new List<Form>();
                foreach (Form form in Application.OpenForms)
                {
                    forms.Add(form);
                }
                forms.ForEach(form => form.Close());
            };
            closer.Start();
            connect.OnStartupComplete(ref custom);
            // Disposing the timer once OnStartupComplete returns stops any further ticks.
            closer.Dispose();
        }
    }
}
