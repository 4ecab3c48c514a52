/*
 * Console entry point that detects the installed Office version from the registry and then,
 * depending on the first argument, uninstalls add-ins, prepares prerequisites or installs add-ins.
 * Main first works out OS bitness and sets up logging from config.ini beside the executable. It
 * then probes Office versions through OfficeUtil, and the oldest version found wins. "precheck"
 * installs the bundled *pia.msi packages with msiexec; when the VSTO check fails, it runs the
 * bundled runtime installer, polls running processes until it finishes, and records the outcome
 * under HKCU. Add-in registration itself is delegated to InstallOfficeAddonsByRegistry.
 */
using System;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Runtime.InteropServices;
using MIVENOR.IO;

using System.Management;
using System.Threading;
using Microsoft.Win32;
using System.Text;
using System.Windows.Forms;

using Excel = Microsoft.Office.Interop.Excel;
using System.Reflection;

namespace OfficeCheck
{
    class Program
    {
        /// <summary>
        /// Used by InstallPackageAndWait to launch an installer without waiting; its return value
        /// is not read there.
        /// </summary>
        [DllImport("shell32.dll")]
        public static extern int ShellExecute(IntPtr hwnd, string lpszOp,
        string lpszFile, string lpszParams, string lpszDir, int FsShowCmd);

        [DllImport("shell32.dll")]
        public static extern int Test(string lpszOp,
        string lpszFile, string lpszParams, string lpszDir, int FsShowCmd);

        /// <summary>
        /// Windows Installer error returned by MsiGetProductInfo for a product code that is not
        /// registered.
        /// </summary>
        private const Int32 ERROR_UNKNOWN_PRODUCT = 1605;
        [DllImport("msi.dll", CharSet = CharSet.Unicode)]
        private static extern Int32 MsiGetProductInfo(string product, string property, [Out] StringBuilder valueBuf, ref Int32 len);

        /// <summary>
        /// Maps an Office internal version string to a release-year string, e.g. "12.0" gives
        /// "2007" and "14.0" gives "2010". null returns "invalid", and any unlisted value, such as
        /// "15.0" or "12", returns "Too Old!". Called only by the three COM version probes.
        /// </summary>
        private static string CvtMsOfficeVersion(string msVer)
        {
            if (null == msVer)
            {
                return "invalid";
            }
            String sVer = "";
            switch (msVer)
            {
                case "7.0":
                    {
                        sVer = "95";
                    }
                    break;
                case "8.0":
                    {
                        sVer = "97";
                    }
                    break;
                case "9.0":
                    {
                        sVer = "2000";
                    }
                    break;
                case "10.0":
                    {
                        sVer = "2002";
                    }
                    break;
                case "11.0":
                    {
                        sVer = "2003";
                    }
                    break;
                case "12.0":
                    {
                        sVer = "2007";
                    }
                    break;
                case "14.0":
                    {
                        sVer = "2010";
                    }
                    break;
                default:
                    {
                        sVer = "Too Old!";
                    }
                    break;
            }
            return sVer;
        }
        /// <summary>
        /// Starts fileName through ShellExecute from its own directory. If sWaitingProc is set, it
        /// then blocks until no running process has a command line containing both sWaitingProc and
        /// sWaitingPara. A null fileName returns after logging, and any exception is logged and
        /// ends the call.
        /// </summary>
        static void InstallPackageAndWait(string fileName, string parameter, string sWaitingProc, string sWaitingPara)
        {
            LogUtil.Log(MIVENOR.IO.LogLevel.DEBUG, "Will install package, fileName: {0}, para: {1}, waiting: {2}, waiting para: {3}", fileName, parameter, sWaitingProc, sWaitingPara);
            if (null == fileName)
            {
                return;
            }
            try
            {
                string sFullPath = System.IO.Path.GetDirectoryName(fileName);
                // Changes the working directory of the whole process to the installer's folder and
                // does not restore it afterwards.
                System.IO.Directory.SetCurrentDirectory(sFullPath);
                ShellExecute(IntPtr.Zero, "Open", fileName, parameter, sFullPath, 5);
                if (null != sWaitingProc)
                {
                    bool bLive = true;
                    // Each pass clears bLive, scans every process, and sets bLive again on the
                    // first match; the loop ends only after a full pass finds no match, sleeping
                    // one second between passes.
                    while (bLive)
                    {
                        bLive = false;
                        foreach (Process TheProc in Process.GetProcesses())
                        {
                            // Process does not expose command lines, so each process is queried by
                            // its id through WMI's Win32_Process.
                            ManagementObjectSearcher commandLineSearcher = new ManagementObjectSearcher("SELECT CommandLine FROM Win32_Process WHERE ProcessId = " + TheProc.Id);
                            try
                            {
                                string sCmdLine = "";
                                foreach (ManagementObject commandLine in commandLineSearcher.Get())
                                {
                                    // Concatenates the CommandLine of every result row; a process
                                    // that has exited or has a null command line adds nothing,
                                    // leaving sCmdLine empty so it never matches.
                                    sCmdLine += commandLine["CommandLine"];
                                }
                                Console.WriteLine(sCmdLine);
                                if (-1 != sCmdLine.IndexOf(sWaitingProc))
                                {
                                    // sWaitingPara must not be null, since IndexOf(null) throws,
                                    // and an empty string matches any command line. An exception
                                    // from any one process's query escapes both loops to the outer
                                    // catch, which logs it and ends the wait.
                                    if (-1 != sCmdLine.IndexOf(sWaitingPara))
                                    {
                                        bLive = true;
                                        break;
                                    }
                                }

                            }
                            finally
                            {
                                if (commandLineSearcher != null)
                                {
                                    commandLineSearcher.Dispose();
                                }
                            }
                        }

                        Thread.Sleep(1000);
                    }

                }
            }
            catch (Exception e)
            {
                LogUtil.Log(MIVENOR.IO.LogLevel.ERROR, string.Format("Failed during invoke process and wait, {0}, {1}", e.Message, e.StackTrace));
            }
        }

        /// <summary>
        /// Opens the HKLM setup key for the fixed VSTO runtime version, under Wow6432Node when
        /// bWindows64 is true. It returns null when the key does not exist, and the caller must
        /// close the returned key.
        /// </summary>
        public static RegistryKey GetVstoSetupRoot(bool bWindows64)
        {
            String sVstoVer = "9.0.21022";

            string keyPath = string.Format("{0}Microsoft\\VSTO Runtime Setup\\v{1}", bWindows64?"Software\\Wow6432Node\\":"Software\\", sVstoVer);
            RegistryKey key = Registry.LocalMachine.OpenSubKey(keyPath);
            return key;
        }

        /// <summary>
        /// Asks Windows Installer for the Version property of one fixed product code; only
        /// ERROR_UNKNOWN_PRODUCT yields false, and every other return code counts as installed.
        /// </summary>
        static private Boolean checkVSTO3InstallOrNot()
        {
            Int32 nSize = 64;
            StringBuilder sb = new StringBuilder(@"");

            if (ERROR_UNKNOWN_PRODUCT == MsiGetProductInfo("{8FB53850-246A-3507-8ADE-0060093FFEA6}", "Version", sb, ref nSize))
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Returns "1" when a VSTO runtime is detected and null otherwise, never a path. It first
        /// asks MSI; if that says no, any subkey under GetVstoSetupRoot with an Install value of 1
        /// is enough. Main treats null as not installed.
        /// </summary>
        static private string GetVstoFilePath(bool bWin64)
        {
            String sResult = null;
            try
            {
                if (checkVSTO3InstallOrNot()) {
                    sResult = "1";
                    LogUtil.Log(LogLevel.INFO, string.Format("Check VSTO 3 Installed by MsiGetProductInfo, {0}, {1}", "", ""));
                }
                else
                {
                    // If the setup key is missing, rootKey is null and GetSubKeyNames throws; the
                    // catch logs it and sResult stays null.
                    using (RegistryKey rootKey = GetVstoSetupRoot(bWin64))
                    {
                        foreach (string skeyname in rootKey.GetSubKeyNames())
                        {
                            RegistryKey key = rootKey.OpenSubKey(skeyname);
                            // A missing Install value defaults to 0. The cast throws if the value
                            // is not a DWORD; the catch logs it, and any "1" already found is
                            // kept.
                            int nInstall = (int)key.GetValue("Install", 0);
                            key.Close();

                            if (1 == nInstall)
                            {
                                sResult = "1";
                            }
                        }
                    }
                }
            }
            catch (Exception e)
            {
                LogUtil.Log(MIVENOR.IO.LogLevel.ERROR, string.Format("Failed during get vsto file path, {0}, {1}", e.Message, e.StackTrace));
            }

            return sResult;
        }

        /// <summary>
        /// Picks the interop MSI file name for a year string; anything other than "2003" or "2007",
        /// including "2013" or an empty string, gets the 2010 package.
        /// </summary>
        static private string GetPiaExeFileName(string sOfficeVer)
        {
            String sResult = @"o2010pia.msi";
            if ("2003" == sOfficeVer)
            {
                sResult = @"O2003PIA.MSI";
            }
            else if ("2007" == sOfficeVer)
            {
                sResult = @"o2007pia.msi";
            }
            return sResult;
        }

        /// <summary>
        /// Starts Word over COM only to read its Version, maps that with CvtMsOfficeVersion, and
        /// quits it; returns "" if Word cannot be created or any call fails.
        /// </summary>
        static private String GetWordVersion()
        {
            String sVer = "";
            try
            {
                Microsoft.Office.Interop.Word.Application app;
                app = new Microsoft.Office.Interop.Word.ApplicationClass();

                String sCurVer = CvtMsOfficeVersion(app.Version.ToString());
                app.Visible = false;
                // Missing.Value fills the optional by-ref parameters of Quit so that Word applies
                // its own defaults.
                object saveChanges = Missing.Value;
                object originalFormat = Missing.Value;
                object routeDocument = Missing.Value;
                (app as Microsoft.Office.Interop.Word._Application).Quit(ref saveChanges, ref originalFormat,
                                                    ref routeDocument);
                sVer = sCurVer;

            }
            catch (Exception ex)
            {
                LogUtil.Log(LogLevel.ERROR, "In GetWordVersion, Exception Msg: {0}", ex.Message);
                LogUtil.Log(LogLevel.ERROR, "In GetWordVersion, Exception stack: {0}", ex.StackTrace);
            }
            catch
            {
            }

            return sVer;
        }

        /// <summary>
        /// Same approach as GetWordVersion, applied to Excel; here Quit takes no arguments, and a
        /// failure of any kind is logged and leaves the result empty.
        /// </summary>
        static private String GetExcelVersion()
        {
            String sVer = "";
            try
            {
                Excel.Application app;
                app = new Excel.ApplicationClass();

                String sCurVer = CvtMsOfficeVersion(app.Version.ToString());
                app.Visible = false;
                (app as Microsoft.Office.Interop.Excel._Application).Quit();
                sVer = sCurVer;
            }
            catch (System.IO.FileNotFoundException ex)
            {
                LogUtil.Log(LogLevel.ERROR, "In GetExcelVersion, Exception Msg: {0}", ex.Message);
                LogUtil.Log(LogLevel.ERROR, "In GetExcelVersion, Exception stack: {0}", ex.StackTrace);
            }
            catch (Exception ex)
            {
                LogUtil.Log(LogLevel.ERROR, "In GetExcelVersion, Exception Msg: {0}", ex.Message);
                LogUtil.Log(LogLevel.ERROR, "In GetExcelVersion, Exception stack: {0}", ex.StackTrace);
            }

            return sVer;
        }

        /// <summary>
        /// PowerPoint equivalent of the Word and Excel probes; unlike them, it never sets Visible
        /// before quitting.
        /// </summary>
        static private String GetPptVersion()
        {
            String sVer = "";
            try
            {
                Microsoft.Office.Interop.PowerPoint.Application app;
                app = new Microsoft.Office.Interop.PowerPoint.ApplicationClass();
                
                String sCurVer = CvtMsOfficeVersion(app.Version.ToString());
                (app as Microsoft.Office.Interop.PowerPoint._Application).Quit();
                sVer = sCurVer;
            }
            catch (System.IO.FileNotFoundException ex)
            {
                LogUtil.Log(LogLevel.ERROR, "In GetPptVersion, Exception Msg: {0}", ex.Message);
                LogUtil.Log(LogLevel.ERROR, "In GetPptVersion, Exception stack: {0}", ex.StackTrace);
            }
            catch (Exception ex)
            {
                LogUtil.Log(LogLevel.ERROR, "In GetPptVersion, Exception Msg: {0}", ex.Message);
                LogUtil.Log(LogLevel.ERROR, "In GetPptVersion, Exception stack: {0}", ex.StackTrace);
            }

            return sVer;
        }

        /// <summary>
        /// Runs fileName with parameter through Process.Start and blocks until that one process
        /// exits, without the command-line polling of InstallPackageAndWait. The working directory
        /// is set before the try, so a bad path throws to the caller.
        /// </summary>
        static void SimpleInstallPackageAndWait(string fileName, string parameter)
        {
            LogUtil.Log(MIVENOR.IO.LogLevel.DEBUG, "Will install package by simple mode, fileName: {0}, para: {1}", fileName, parameter);
            if (null == fileName)
            {
                return;
            }

            string sFullPath = System.IO.Path.GetDirectoryName(fileName);
            System.IO.Directory.SetCurrentDirectory(sFullPath);
            try
            {
                Process pinfo = Process.Start(fileName, parameter);
                pinfo.WaitForExit();
            }
            catch (Exception e)
            {
                LogUtil.Log(LogLevel.ERROR, string.Format("Failed during invoke process, {0}, {1}", e.Message, e.StackTrace));
            }
        }

        //<summary>
        //Check Windows32? or Windows64?
        //</summary>
        //<returns></returns>
        public static bool CheckWindows32Or64()
        {
            // Defaults to 64-bit: only an Identifier on the first CPU that contains "x86" in any
            // case returns false, so "x86 Family 6" gives false, while a value without it, or a
            // registry error, gives true.
            bool bRet = true;
            try
            {
                String sPath = @"Hardware\Description\System\CentralProcessor\0";
                RegistryKey rk = Registry.LocalMachine.OpenSubKey(sPath);
                // If the key is missing, rk is null and this call throws, and the catch keeps
                // true; a missing value gives "", which skips the x86 test.
                String sVal = (String)rk.GetValue("Identifier", "");
                rk.Close();
                // Invariant culture with IgnoreCase keeps the match independent of the user's
                // locale.
                CompareInfo myComp = CultureInfo.InvariantCulture.CompareInfo;
                if (sVal.Length > 0)
                {
                    if ( -1 != myComp.IndexOf(sVal, "x86", CompareOptions.IgnoreCase))
                    {
                        bRet = false;
                    }
                }
            }
            catch (System.Exception ex)
            {
                LogUtil.Log(LogLevel.ERROR, "Exception Msg: {0}", ex.Message);
                LogUtil.Log(LogLevel.ERROR, "Exception stack: {0}", ex.StackTrace);
            }

            return bRet;
        }

        /// <summary>
        /// Runs msiexec /i on fileName with /quiet, quoting the path so that spaces survive, and
        /// blocks until msiexec exits; the exit code is not read.
        /// </summary>
        private static void InstallMsi(String fileName)
        {
            Process pc = new Process();
            pc.StartInfo.FileName = "msiexec.exe";
            pc.StartInfo.Arguments = String.Format(@"/i ""{0}"" /quiet", fileName);
            pc.Start();
            pc.WaitForExit();
        }

        /// <summary>
        /// args[0] selects "uninstall", "precheck" or "install"; an empty args array does nothing but
        /// log an error. For "install", args[1] is optional.
        /// </summary>
        static void Main(string[] args)
        {
            // Bitness is read first because both the uninstall log line and every registry probe
            // below use it.
            bool bWindows64 = CheckWindows32Or64();
            String sWordVer = "";
            String sExcelVer = "";
            String sPptVer = "";

            // The uninstall request returns here, before config.ini is read, logging is
            // initialised or Office is detected, and it removes both the 2003 and the 2007 add-in
            // sets without any version check.
            if (args.Length > 0 && args[0] == "uninstall")
            {
                LogUtil.Log(LogLevel.DEBUG, "Enter officecheck program, parameter: {0}, Windows64: {1}", args[0], bWindows64);

                InstallOfficeAddonsByRegistry.uninstallOffice03AddIns();
                InstallOfficeAddonsByRegistry.uninstallOffice07AddIns();
                return;
            }
            try
            {
                // config.ini is looked up beside the executable, with [Log] LogLevel defaulting to
                // 0, and the log file goes to the temp folder. A failure here is logged and the
                // run continues.
                IniFile iniFile = new IniFile(Application.StartupPath + "\\config.ini");
                LogUtil.LogInit(System.IO.Path.GetTempPath() + "\\cyofficecheck.log", iniFile.IniReadInt("Log", "LogLevel", 0));
            }
            catch (System.IO.FileNotFoundException ex)
            {
                LogUtil.Log(LogLevel.ERROR, "Exception Msg 10: {0}", ex.Message);
                LogUtil.Log(LogLevel.ERROR, "Exception stack: {0}", ex.StackTrace);
            }
            catch (Exception ex)
            {
                LogUtil.Log(LogLevel.ERROR, "Exception Msg 11: {0}", ex.Message);
                LogUtil.Log(LogLevel.ERROR, "Exception stack: {0}", ex.StackTrace);
            }

            // On 64-bit Windows the 64-bit view is probed for 2013 and then 2010; the checks below
            // can still overwrite these results.
            if (bWindows64)
            {
                if (OfficeUtil.Check64BitOfficeInstallation("15.0", bWindows64))
                {
                    sWordVer = "2013";
                    sExcelVer = "2013";
                    sPptVer = "2013";
                }

                if (OfficeUtil.Check64BitOfficeInstallation("14.0", bWindows64))
                {
                    sWordVer = "2010";
                    sExcelVer = "2010";
                    sPptVer = "2010";
                }
            }


            // Probes run from newest to oldest, and each hit overwrites all three strings, so the
            // oldest installed version wins: with both the 14.0 and 11.0 keys present the result
            // is "2003". When none match, the strings stay empty.
            if (OfficeUtil.CheckOfficeInstallation("15.0", bWindows64))
            {
                sWordVer = "2013";
                sExcelVer = "2013";
                sPptVer = "2013";
            }

            if (OfficeUtil.CheckOfficeInstallation("14.0", bWindows64))
            {
                sWordVer = "2010";
                sExcelVer = "2010";
                sPptVer = "2010";
            }

            if (OfficeUtil.CheckOfficeInstallation("12.0", bWindows64))
            {
                sWordVer = "2007";
                sExcelVer = "2007";
                sPptVer = "2007";
            }
            if (OfficeUtil.CheckOfficeInstallation("11.0", bWindows64))
            {
                sWordVer = "2003";
                sExcelVer = "2003";
                sPptVer = "2003";
            }

            try
            {
                // args[0] is first read here unguarded, so an empty args array throws at this line
                // and skips all the work below.
                LogUtil.Log(LogLevel.DEBUG, "Enter officecheck program, parameter: {0}, Windows64: {1}", args[0], bWindows64);

                String sFullPath = Application.StartupPath + "\\";

                if (args[0] == "uninstall")
                {
                    if (sWordVer == "2003" || sExcelVer == "2003" || sPptVer == "2003")
                    {
                        LogUtil.Log(LogLevel.DEBUG, "Will un-install 2003 addons: sWordVer: {0}, sExcelVer: {1}, sPptVer: {2}",
                            sWordVer, sExcelVer, sPptVer);
                        InstallOfficeAddonsByRegistry.uninstallOffice03AddIns();
                    }
                    else if (sWordVer == "2007" || sExcelVer == "2007" || sPptVer == "2007" ||
                             sWordVer == "2010" || sExcelVer == "2010" || sPptVer == "2010")
                    {
                        LogUtil.Log(LogLevel.DEBUG, "Will un-install 2007 addons: sWordVer: {0}, sExcelVer: {1}, sPptVer: {2}",
                            sWordVer, sExcelVer, sPptVer);
                        InstallOfficeAddonsByRegistry.uninstallOffice07AddIns();
                    }
                }
                else if (args[0] == "precheck")
                {
                    // Each Office version found gets its own interop package, so a machine with
                    // several versions receives several MSIs, in 2010, 2007, 2003 order.
                    bool bOffice2010 = OfficeUtil.CheckOfficeInstallation("14.0", bWindows64);
                    if (bOffice2010)
                    {
                        InstallMsi(sFullPath + @"\o2010pia.msi");
                    }

                    bool bOffice2007 = OfficeUtil.CheckOfficeInstallation("12.0", bWindows64);
                    if (bOffice2007)
                    {
                        InstallMsi(sFullPath + @"\o2007pia.msi");
                    }


                    bool bOffice2003 = OfficeUtil.CheckOfficeInstallation("11.0", bWindows64);
                    if (bOffice2003)
                    {
                        InstallMsi(sFullPath + @"\O2003PIA.MSI");
                    }

                    LogUtil.Log(LogLevel.DEBUG, "Checked office by registry, b2010: {0}, b2007: {1}, b2003: {2}",
                         bOffice2010, bOffice2007,bOffice2003);

                    // VSTO is installed only when the first check fails. The HKCU "vsto" flag is
                    // written only in that case: "1" if the recheck after the installer succeeds,
                    // "0" otherwise.
                    string sVstoPath = GetVstoFilePath(bWindows64);
                    if (sVstoPath == null)
                    {
                        LogUtil.Log(LogLevel.DEBUG, "Will install VSTO runtime");
                        // The empty wait parameter makes the wait depend on "vstor30.exe" alone,
                        // so it lasts until no process command line contains that name.
                        InstallPackageAndWait(sFullPath + @"\vstor30.exe", null, "vstor30.exe", "");
                        sVstoPath = GetVstoFilePath(bWindows64);
                        if (sVstoPath == null)
                        {
                            RegistryKey rkSubKey = Microsoft.Win32.Registry.CurrentUser.CreateSubKey(@"SOFTWARE\DrasaLio\BelreLorAddons");
                            rkSubKey.SetValue("vsto", "0");
                            rkSubKey.Close();
                        }
                        else
                        {
                            RegistryKey rkSubKey = Microsoft.Win32.Registry.CurrentUser.CreateSubKey(@"SOFTWARE\DrasaLio\BelreLorAddons");
                            rkSubKey.SetValue("vsto", "1");
                            rkSubKey.Close();
                        }
                    }

                    // All three strings are always set together, so any one of them decides the
                    // branch, and 2003 takes precedence over newer versions. Only the 2003 branch
                    // installs extra MSIs; the other branch only logs.
                    if (sWordVer == "2003" || sExcelVer == "2003" || sPptVer == "2003")
                    {
                        LogUtil.Log(LogLevel.DEBUG, "Will install 2003 addons: sWordVer: {0}, sExcelVer: {1}, sPptVer: {2}",
                            sWordVer, sExcelVer, sPptVer);
                        InstallMsi(sFullPath + @"\extensibilityMSM.msi");
                        InstallMsi(sFullPath + @"\lockbackRegKey.msi");
                    }
                    else if (sWordVer == "2007" || sExcelVer == "2007" || sPptVer == "2007" ||
                              sWordVer == "2010" || sExcelVer == "2010" || sPptVer == "2010" ||
                              sWordVer == "2013" || sExcelVer == "2013" || sPptVer == "2013")
                    {
                        LogUtil.Log(LogLevel.DEBUG, "Will install 2007 addons: sWordVer: {0}, sExcelVer: {1}, sPptVer: {2}",
                            sWordVer, sExcelVer, sPptVer);
                    }
                }
                else if (args[0] == "install")
                {
                    // 2003 hosts get the 2003 registration, while 2007, 2010 and 2013 share
                    // installOffice07AddIns; when no Office version was detected, nothing is
                    // installed.
                    if (sWordVer == "2003" || sExcelVer == "2003" || sPptVer == "2003")
                    {
                        LogUtil.Log(LogLevel.DEBUG, "Will install 2003 addons: sWordVer: {0}, sExcelVer: {1}, sPptVer: {2}",
                            sWordVer, sExcelVer, sPptVer);

                        InstallOfficeAddonsByRegistry.installOffice03AddIns(sFullPath);
                    }
                    else if (sWordVer == "2007" || sExcelVer == "2007" || sPptVer == "2007" ||
                              sWordVer == "2010" || sExcelVer == "2010" || sPptVer == "2010" ||
                              sWordVer == "2013" || sExcelVer == "2013" || sPptVer == "2013")
                    {
                        LogUtil.Log(LogLevel.DEBUG, "Will install 2007 addons: sWordVer: {0}, sExcelVer: {1}, sPptVer: {2}",
                            sWordVer, sExcelVer, sPptVer);
                        // Passes args[1] on unchanged, or null when only the command was given.
                        if (args.Length > 1)
                        {
                            InstallOfficeAddonsByRegistry.installOffice07AddIns(sFullPath, args[1]);
                        }
                        else
                        {
                            InstallOfficeAddonsByRegistry.installOffice07AddIns(sFullPath, null);
                        }
                    }
                }
            }
            catch (System.IO.FileNotFoundException ex)
            {
                LogUtil.Log(LogLevel.ERROR, "Exception Msg 20: {0}", ex.Message);
                LogUtil.Log(LogLevel.ERROR, "Exception stack: {0}", ex.StackTrace);
            }
            catch (Exception ex)
            {
                LogUtil.Log(LogLevel.ERROR, "Exception Msg 21: {0}", ex.Message);
                LogUtil.Log(LogLevel.ERROR, "Exception stack: {0}", ex.StackTrace);
            }
        }

        /// <summary>
        /// Installs the interop MSI for a "2003", "2007" or "2010" year at most once per sInstalled
        /// history. A name such as "\o2007pia.msi" is appended to sInstalled after installing, and
        /// a later call that finds it there skips the install. It returns the updated history;
        /// other or empty years return it unchanged.
        /// </summary>
        private static string CheckAndInstallPia(string sWordVer, string sBaseDir, string sInstalled)
        {
            if (sWordVer.Length > 0)
            {
                if (sWordVer == "2010"  || sWordVer == "2007" || sWordVer == "2003")
                {
                    string sPatch = "\\o" + sWordVer + "pia.msi";
                    if (-1 == sInstalled.IndexOf(sPatch))
                    {
                        InstallMsi(sBaseDir + sPatch);
                        sInstalled += sPatch;
                    }
                }
            }
            return sInstalled;
        }
    }
}
