using System;
using System.Collections.Generic;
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
            word.CommandBars.Add("和彩云", MsoBarPosition.msoBarTop, Type.Missing, true);
            office2k3.Connect connect = Load(word);

            List<string> bars = new List<string>();
            foreach (CommandBar bar in word.CommandBars)
            {
                bars.Add(bar.Name);
            }
            Assert.Equal(new[] { "和彩云" }, bars);
            List<string> captions = new List<string>();
            foreach (CommandBarButton button in word.CommandBars["和彩云"].Controls)
            {
                captions.Add(button.Caption);
            }
            Assert.Equal(new[] { "保存", "打开", "分享", "设置" }, captions);
            Assert.True(word.CommandBars["和彩云"].Visible);

            Array custom = new object[0];
            connect.OnBeginShutdown(ref custom);
            Assert.Empty(word.CommandBars);
        }

        [Fact]
        public void ExcelAndPowerPointAreDetectedAndGetTheBar()
        {
            Microsoft.Office.Interop.Excel.ApplicationClass excel = new Microsoft.Office.Interop.Excel.ApplicationClass();
            Load(excel);
            Assert.NotNull(excel.CommandBars["和彩云"]);
            Microsoft.Office.Interop.PowerPoint.ApplicationClass ppt = new Microsoft.Office.Interop.PowerPoint.ApplicationClass();
            Load(ppt);
            Assert.NotNull(ppt.CommandBars["和彩云"]);
        }

        /// <summary>
        /// Loads the add-in as Office does. Under Mono getImage shows one message box per icon
        /// (AxHost has no COM support); a timer closes them.
        /// </summary>
        private static office2k3.Connect Load(object application)
        {
            office2k3.Connect connect = new office2k3.Connect();
            Array custom = new object[0];
            Timer closer = new Timer();
            closer.Interval = 200;
            closer.Tick += delegate
            {
                List<Form> forms = new List<Form>();
                foreach (Form form in Application.OpenForms)
                {
                    forms.Add(form);
                }
                forms.ForEach(form => form.Close());
            };
            closer.Start();
            connect.OnConnection(application, ext_ConnectMode.ext_cm_Startup, null, ref custom);
            connect.OnStartupComplete(ref custom);
            closer.Dispose();
            return connect;
        }
    }
}
