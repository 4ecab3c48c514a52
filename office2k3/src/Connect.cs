using System;
using Extensibility;
using System.Runtime.InteropServices;
using Microsoft.Office.Core;
using System.Windows.Forms;
using System.Reflection;
using System.Drawing;
using stdole;
using Microsoft.Win32;
using office2k3.Properties;
using CommonWindow;
using System.Resources;
using Microsoft.Office.Interop.Word;
using Microsoft.Office.Interop.Excel;
using Microsoft.Office.Interop.PowerPoint;

namespace office2k3
{
	/// <summary>
	///   The object for implementing an Add-in.
	///   The referenced COM components are:
	///   - Extensibility 
	///   - Microsoft Office 11.0 Object Library 
	///   - Microsoft Word 11.0 Object Library
	///   - Microsoft PowerPoint 11.0 Object Library
	///   - Microsoft Excel 11.0 Object Library
	/// </summary>
    /// <seealso class='IDTExtensibility2' />
    [GuidAttribute("88DD291A-C8FE-4253-AA3A-27E69943EDD2"), ProgIdAttribute("office2k3.Connect")]
    public partial class Connect : IDTExtensibility2
	{
        private const int pptType = 0;
        private const int wordType = 1;
        private const int excelType = 2;
        private Microsoft.Office.Interop.PowerPoint.Application pptObject;
        private Microsoft.Office.Interop.Word.Application wordObject;
        private Microsoft.Office.Interop.Excel.Application excelObject;
		private int type;
		private object addInInstance;
		private CommandBarButton btnSave;
		private CommandBarButton btnOpen;
		private CommandBarButton btnShare;
		private CommandBarButton btnConfig;
        private string m_Session;
		/// <summary>
		///		Implements the constructor for the Add-in object.
		///		Place your initialization code within this method.
		/// </summary>
		public Connect()
		{
		}

		/// <summary>
		///      Implements the OnConnection method of the IDTExtensibility2 interface.
		///      Receives notification that the Add-in is being loaded.
		/// </summary>
		/// <param term='application'>
		///      Root object of the host application.
		/// </param>
		/// <param term='connectMode'>
		///      Describes how the Add-in is being loaded.
		/// </param>
		/// <param term='addInInst'>
		///      Object representing this Add-in.
		/// </param>
		/// <seealso class='IDTExtensibility2' />
		public void OnConnection(object application, Extensibility.ext_ConnectMode connectMode, object addInInst, ref System.Array custom)
		{
            // Host type is detected by runtime type test first; if that throws, the casts below
            // are tried in turn (PowerPoint, Word, Excel) and the first that succeeds sets the
            // host.
            try
            {
                if (application is Microsoft.Office.Interop.Word.Application)
                {
                    this.wordObject = (Microsoft.Office.Interop.Word.Application)application;
                    type = wordType;//word
                }

                else if (application is Microsoft.Office.Interop.Excel.Application)
                {
                    this.excelObject = (Microsoft.Office.Interop.Excel.Application)application;
                    type = excelType;//excel
                }
                else if (application is Microsoft.Office.Interop.PowerPoint.Application)
                {
                    this.pptObject = (Microsoft.Office.Interop.PowerPoint.Application)application;
                    type = pptType;//powerpoint
                }
            }
            catch (Exception)
            {
                try
                {
                    this.pptObject = (Microsoft.Office.Interop.PowerPoint.Application)application;
                    type = pptType;//powerpoint
                }
                catch (Exception)
                {
                    try
                    {
                        this.wordObject = (Microsoft.Office.Interop.Word.Application)application;
                        type = wordType;//word
                    }
                    catch (Exception)
                    {
                        // If every cast fails, type keeps its default of 0, which equals pptType,
                        // and no application object is stored.
                        try{
                            this.excelObject = (Microsoft.Office.Interop.Excel.Application)application;
                            type = excelType;//excel
                        }catch (Exception)
                        {
                            
                        }
                    }
                }
            }
			
			this.addInInstance = addInInst;
			// The update check runs on every load and receives false as its only argument.
			CommonWindow.CommonTools.checkUpdate(false);
		}

		/// <summary>
		/// image is a 1-based image index: 1 save, 2 open, 3 share, 4 setting. For example,
		/// getImage(3) returns the share icon from list.Images[2].
		/// </summary>
		private IPictureDisp getImage(int image)
		{
			IPictureDisp picdisp = null;
			try
			{
				// The add order fixes the index mapping used by getImage, so reordering these
				// calls changes which icon each index returns.
				ImageList list = new ImageList();

				list.Images.Add(Resources.save);
				list.Images.Add(Resources.open);
				list.Images.Add(Resources.share);
				list.Images.Add(Resources.setting);

				// An index outside 1 to 4 throws here; the message box shows the error and the
				// method returns null.
				picdisp = ConvertImage.Convert(list.Images[image - 1]);
			}
			catch (Exception e)
			{
				MessageBox.Show(e.Message);
			}
			return picdisp;

			
		}

		/// <summary>
		///      Implements the OnDisconnection method of the IDTExtensibility2 interface.
		///      Receives notification that the Add-in is being unloaded.
		/// </summary>
		/// <param term='disconnectMode'>
		///      Describes how the Add-in is being unloaded.
		/// </param>
		/// <param term='custom'>
		///      Array of parameters that are host application specific.
		/// </param>
		/// <seealso class='IDTExtensibility2' />
		public void OnDisconnection(Extensibility.ext_DisconnectMode disconnectMode, ref System.Array custom)
		{
			
		}

		/// <summary>
		///      Implements the OnAddInsUpdate method of the IDTExtensibility2 interface.
		///      Receives notification that the collection of Add-ins has changed.
		/// </summary>
		/// <param term='custom'>
		///      Array of parameters that are host application specific.
		/// </param>
		/// <seealso class='IDTExtensibility2' />		
		public void OnAddInsUpdate(ref System.Array custom)
		{
		}

		/// <summary>
		///      Implements the OnStartupComplete method of the IDTExtensibility2 interface.
		///      Receives notification that the host application has completed loading.
		/// </summary>
		/// <param term='custom'>
		///      Array of parameters that are host application specific.
		/// </param>
		/// <seealso class='IDTExtensibility2' />
		public void OnStartupComplete(ref System.Array custom)
		{
			// The bar is built only after the host has finished loading, not in OnConnection.
			AddBar();
			
		}

		/// <summary>
		///      Implements the OnBeginShutdown method of the IDTExtensibility2 interface.
		///      Receives notification that the host application is being unloaded.
		/// </summary>
		/// <param term='custom'>
		///      Array of parameters that are host application specific.
		/// </param>
		/// <seealso class='IDTExtensibility2' />
		public void OnBeginShutdown(ref System.Array custom)
		{
			// Removing the bar at shutdown stops it from being left in the host's saved command
			// bar layout.
			DeleteBar();
		}

		/// <summary>
		/// Derives from AxHost only to reach its protected static GetIPictureDispFromPicture, which
		/// turns a System.Drawing image into the IPictureDisp that Office buttons use.
		/// </summary>
		public sealed class ConvertImage : AxHost
		{
			/// <summary>
			/// The private constructor passes a null CLSID, so this type is used only through its
			/// static Convert method.
			/// </summary>
			private ConvertImage()
				: base(null)
			{
				// This class should not be instantiated.
			}

			public static stdole.IPictureDisp Convert(System.Drawing.Image image)
			{
				return (stdole.IPictureDisp)GetIPictureDispFromPicture(image);
			}
		}


		public void DeleteBar()
		{

			// getCommandBars is called outside the try, so an exception from it leaves DeleteBar.
			Microsoft.Office.Core.CommandBars CommandBars = getCommandBars();
			
			try
			{
				// The name must match the bar name AddBar creates; the indexer throws when no bar
				// has that name, and the empty catch then ends DeleteBar without error.
				CommandBar CommBar = CommandBars["和彩云"];
				CommBar.Delete();

			}
			catch (Exception)
			{
			}
		}

		/// <summary>
		/// selectFile returns a pair: [0] is the session, stored even when no file is picked, and
		/// [1] is the local path, null when the user cancels.
		/// </summary>
		private void btnOpen_Click(CommandBarButton Ctrl, ref bool CancelDefault)
		{
			try
			{
                if (type == wordType)
                {
                    string[] session_uri = CommonTools.selectFile(m_Session,"word2003");
                    m_Session = session_uri[0];
                    if (session_uri[1] != null)
                    {
                        object ReadOnly = false;
                        object AddToRecentFiles = true;
                        object Revert = false;
                        // Missing.Value leaves the optional Word parameters at their defaults; COM
                        // interop requires them to be passed by ref.
                        object oMissing = System.Reflection.Missing.Value;
                        object FileName = session_uri[1];
                        wordObject.Application.Documents.Open(ref FileName, ref oMissing,
                            ref ReadOnly, ref AddToRecentFiles, ref oMissing, ref oMissing,
                            ref Revert, ref oMissing, ref oMissing, ref oMissing,
                            ref oMissing, ref oMissing,
                            ref oMissing, ref oMissing, ref oMissing,
                            ref oMissing);
                    }

                }
                else if (type == pptType)
                {
                    string[] session_uri = CommonTools.selectFile(m_Session, "powerpoint2003");
                    m_Session = session_uri[0];
                    if (session_uri[1] != null)
                    {
                        string FileName = session_uri[1];
                        // PowerPoint arguments are ReadOnly false, Untitled false and WithWindow
                        // true, so the presentation opens editable in a visible window.
                        pptObject.Presentations.Open(FileName, MsoTriState.msoFalse, MsoTriState.msoFalse, MsoTriState.msoTrue);
                    }
                }
                else
                {
                    string[] session_uri = CommonTools.selectFile(m_Session, "excel2003");
                    m_Session = session_uri[0];
                    if (session_uri[1] != null)
                    {
                        object Missing = System.Reflection.Missing.Value;
                        string FileName = session_uri[1];
                        // Every optional Workbooks.Open argument is passed as Missing so Excel
                        // uses its defaults.
                        excelObject.Application.Workbooks.Open(FileName, Missing, Missing, Missing, Missing, Missing, Missing, Missing, Missing, Missing, Missing, Missing, Missing, Missing, Missing);
                    }
                }
			}
			catch (System.Exception ex)
			{
				// The caption and text shown to the user are fixed strings.
				MessageBox.Show("文档打开发生错误：\r\n" + ex.Message, "错误提示");
			}

		}

		/// <summary>
		/// Saving locally comes first so the uploaded file at FullName matches what is on screen.
		/// </summary>
		private void btnSave_Click(CommandBarButton Ctrl, ref bool CancelDefault)
		{
			try
			{
                if (type == wordType)
                {

                    // login returns an array whose first element is null when no login is
                    // available; nothing is saved or uploaded in that case.
                    string[] cookie = CommonTools.login();
                    if (cookie[0] != null)
                    {
                        wordObject.Application.ActiveDocument.Save();
                        string filePath = wordObject.Application.ActiveDocument.FullName;
                        string fileName = wordObject.Application.ActiveDocument.Name;

                        // saveFile returns a new array whose first element replaces the session
                        // for later calls.
                        cookie = CommonTools.saveFile(m_Session, filePath, fileName);
                        m_Session = cookie[0];
                    }
                }
                else if (type == pptType)
                {

                    string[] cookie = CommonTools.login();
                    if (cookie[0] != null)
                    {
                        pptObject.ActiveWindow.Application.ActivePresentation.Save();
                        string filePath = pptObject.ActiveWindow.Application.ActivePresentation.FullName;
                        string fileName = pptObject.ActiveWindow.Application.ActivePresentation.Name;

                        cookie = CommonTools.saveFile(m_Session, filePath, fileName);
                        m_Session = cookie[0];
                    }
                }
                else
                {

                    string[] cookie = CommonTools.login();
                    if (cookie[0] != null)
                    {
                        excelObject.Application.ActiveWorkbook.Save();
                        string filePath = excelObject.Application.ActiveWorkbook.FullName;
                        string fileName = excelObject.Application.ActiveWorkbook.Name;

                        cookie = CommonTools.saveFile(m_Session, filePath, fileName);
                        m_Session = cookie[0];
                    }
                }
				
			}
			catch (Exception ex)
			{
				MessageBox.Show("文档保存发生错误：\r\n" + ex.Message, "错误提示");
			}
		}

		/// <summary>
		/// Same flow as save, but the file is passed to shareFile; any exception, including one
		/// with no active document, is shown to the user.
		/// </summary>
		private void btnShare_Click(CommandBarButton Ctrl, ref bool CancelDefault)
		{
			try
			{
                if (type == wordType)
                {
                    string[] cookie = CommonTools.login();
                    if (cookie[0] != null)
                    {
                        wordObject.Application.ActiveDocument.Save();
                        string filePath = wordObject.Application.ActiveDocument.FullName;
                        string fileName = wordObject.Application.ActiveDocument.Name;

                        cookie = CommonTools.shareFile(m_Session, filePath, fileName);
                        m_Session = cookie[0];
                    }
                }
                else if (type == pptType)
                {

                    string[] cookie = CommonTools.login();
                    if (cookie[0] != null)
                    {
                        pptObject.ActiveWindow.Application.ActivePresentation.Save();
                        string filePath = pptObject.ActiveWindow.Application.ActivePresentation.FullName;
                        string fileName = pptObject.ActiveWindow.Application.ActivePresentation.Name;

                        cookie = CommonTools.shareFile(m_Session, filePath, fileName);
                        m_Session = cookie[0];
                    }
                }
                else
                {

                    string[] cookie = CommonTools.login();
                    if (cookie[0] != null)
                    {
                        excelObject.Application.ActiveWorkbook.Save();
                        string filePath = excelObject.Application.ActiveWorkbook.FullName;
                        string fileName = excelObject.Application.ActiveWorkbook.Name;

                        cookie = CommonTools.shareFile(m_Session, filePath, fileName);
                        m_Session = cookie[0];
                    }
                }
			}
			catch(Exception ex)
			{
				MessageBox.Show("文档分享发生错误：\r\n" + ex.Message, "错误提示");
			}
		}

		private void btnConfig_Click(CommandBarButton Ctrl, ref bool CancelDefault)
		{
			try
			{
                CommonTools.configShow(m_Session);
			}
			catch(Exception)
			{
			}
		}

		/// <summary>
		/// Any type that is neither pptType nor wordType falls through to Excel.
		/// </summary>
		public Microsoft.Office.Core.CommandBars getCommandBars()
		{
            if (type == pptType)
            {
                return pptObject.CommandBars;
            }
            if (type == wordType)
            {
                return wordObject.CommandBars;
            }
            return excelObject.CommandBars;
		}

	}
}
