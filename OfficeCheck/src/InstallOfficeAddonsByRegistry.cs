/*
 * Registers and removes Office add-ins by editing the Windows registry. The 2003 pair writes COM
 * ProgID-to-class-ID mappings under HKEY_CLASSES_ROOT and deletes machine-wide PowerPoint and
 * Excel add-in keys under HKEY_LOCAL_MACHINE. The 2007 pair writes per-user add-in keys under
 * HKEY_CURRENT_USER whose manifest path comes from the install folder, and removes them again.
 * Install and uninstall build their paths from the same static ProgID fields, so the keys one
 * writes are the keys the other finds. No method returns a result or enforces a call order.
 */
using System;
using System.Diagnostics;
using System.IO;
using MIVENOR.IO;

using System.Management;
using Microsoft.Win32;
using System.Windows.Forms;

using Excel = Microsoft.Office.Interop.Excel;

namespace OfficeCheck 
{ 
    /// <summary>
    /// Each method logs its entry with a timestamp, runs its registry steps in a single try, and
    /// logs and swallows any exception, so a caller learns of a failure only from the log.
    /// </summary>
    class InstallOfficeAddonsByRegistry
    {
        /// <summary>
        /// ProgIDs for the 2003 add-ins: each one names a key under HKCR and ends the HKLM Addins
        /// paths that both 2003 methods delete.
        /// </summary>
        private static string extensibilityProgID_Word = "cyNetOfficeTools_Word.cyWordAddin";
        private static string extensibilityProgID_Ppt = "cyNetOfficeTools_ppt.opptAddin";
        private static string extensibilityProgID_Excel = "cyNetOfficeTools_Excel.cyAddin";

        /// <summary>
        /// ProgIDs for the 2007 add-ins, used as the last segment of the HKCU Addins paths;
        /// changing one after release means uninstall will no longer find keys written under the
        /// old name.
        /// </summary>
        private static string extensibilityProgID_Vsto = "cyNetOfficeTools_Vsto.WordAddIn";
        private static string extensibilityProgID_VstoP = "cyNetOfficeTools_Vsto.PowerPointAddIn";
        private static string extensibilityProgID_VstoE = "cyNetOfficeTools_Vsto.ExcelAddIn";

        /// <summary>
        /// Maps each 2003 add-in ProgID to its COM class ID under HKCR, then removes older
        /// machine-wide PowerPoint and Excel registrations. Needs rights to write HKCR and HKLM.
        /// </summary>
        public static void installOffice03AddIns(string sBaseDir)
        {
            LogUtil.Log(LogLevel.DEBUG, "Enter install(), sBaseDir: {0}, {1}", sBaseDir, DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss ddd"));
            String sStatus = "";
            try
            {
                {
                    // CreateSubKey opens the key if it exists and creates any missing parent, so a
                    // rerun overwrites the value instead of failing. The empty value name targets
                    // the key's default value, which is where COM reads the class ID for a ProgID.
                    using (var key = Registry.ClassesRoot.CreateSubKey(extensibilityProgID_Word + @"\CLSID"))
                    {
                        key.SetValue("", @"{19c141ac-ceee-4340-a591-85950f01ce46}");
                    }
                }

                {
                    // The three mappings run in sequence inside one try, so an exception here
                    // leaves the Word mapping written and skips the Excel mapping and the HKLM
                    // clean-up.
                    using (var key = Registry.ClassesRoot.CreateSubKey(extensibilityProgID_Ppt + @"\CLSID"))
                    {
                        key.SetValue("", @"{9070b5a7-9860-4708-8ea1-1f58af56d556}");
                    }
                }

                {
                    using (var key = Registry.ClassesRoot.CreateSubKey(extensibilityProgID_Excel + @"\CLSID"))
                    {
                        key.SetValue("", @"{11c9fc6e-f893-41c9-a4a0-13c95d7caef0}");
                    }
                }

                {
                    // The word "Already exist" is logged after deletion; the keys are removed, not
                    // kept. No Word entry is removed here.
                    string valuePath = @"Software\Microsoft\Office\Powerpoint\Addins\" + extensibilityProgID_Ppt;
                    // OpenSubKey returns null rather than throwing when the path is missing. The
                    // check turns the step into a no-op on machines without the entry, because
                    // DeleteSubKeyTree throws ArgumentException for a missing key.
                    using (var key = Registry.LocalMachine.OpenSubKey(valuePath))
                    {
                        if (null != key)
                        {
                            // Removes the key with all its values and subkeys. This needs write
                            // access to HKLM; without it the exception is caught below and the
                            // Excel step never runs.
                            Registry.LocalMachine.DeleteSubKeyTree(valuePath);

                            LogUtil.Log(LogLevel.DEBUG, "Already exist: {0}", valuePath);
                        }
                    }

                    // The path variable is reused for Excel, and the steps mirror the PowerPoint
                    // block.
                    valuePath = @"Software\Microsoft\Office\Excel\Addins\" + extensibilityProgID_Excel;
                    using (var key = Registry.LocalMachine.OpenSubKey(valuePath))
                    {
                        if (null != key)
                        {
                            Registry.LocalMachine.DeleteSubKeyTree(valuePath);

                            LogUtil.Log(LogLevel.DEBUG, "Already exist: {0}", valuePath);
                        }
                    }
                }

            }
            catch (System.IO.FileNotFoundException ex)
            {
                sStatus = ex.Message;
                LogUtil.Log(LogLevel.ERROR, "Exception Msg in installOffice03AddIns: {0}", ex.Message);
                LogUtil.Log(LogLevel.ERROR, "Exception stack: {0}", ex.StackTrace);
            }
            catch (Exception ex)
            {
                sStatus = ex.Message;
                LogUtil.Log(LogLevel.ERROR, "Exception Msg in installOffice03AddIns: {0}", ex.Message);
                LogUtil.Log(LogLevel.ERROR, "Exception stack: {0}", ex.StackTrace);
            }
        }
        /// <summary>
        /// Removes only the machine-wide PowerPoint and Excel entries; the HKCR ProgID keys written
        /// at install remain.
        /// </summary>
        public static void uninstallOffice03AddIns()
        {
            LogUtil.Log(LogLevel.DEBUG, "Enter uninstallOffice03AddIns(), {0}", DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss ddd"));
            String sStatus = null;
            try
            {
                {
                    // Same paths and order as the HKLM clean-up in installOffice03AddIns. A path
                    // with no key is skipped, so a second call deletes nothing and logs nothing at
                    // DEBUG.
                    string valuePath = @"Software\Microsoft\Office\Powerpoint\Addins\" + extensibilityProgID_Ppt;
                    using (var key = Registry.LocalMachine.OpenSubKey(valuePath))
                    {
                        if (null != key)
                        {
                            Registry.LocalMachine.DeleteSubKeyTree(valuePath);

                            LogUtil.Log(LogLevel.DEBUG, "Already exist: {0}", valuePath);
                        }
                    }

                    valuePath = @"Software\Microsoft\Office\Excel\Addins\" + extensibilityProgID_Excel;
                    using (var key = Registry.LocalMachine.OpenSubKey(valuePath))
                    {
                        if (null != key)
                        {
                            Registry.LocalMachine.DeleteSubKeyTree(valuePath);

                            LogUtil.Log(LogLevel.DEBUG, "Already exist: {0}", valuePath);
                        }
                    }
                }

            }
            catch (System.IO.FileNotFoundException ex)
            {
                sStatus = ex.Message;
                LogUtil.Log(LogLevel.ERROR, "Exception Msg in uninstallOffice03AddIns: {0}", ex.Message);
                LogUtil.Log(LogLevel.ERROR, "Exception stack: {0}", ex.StackTrace);
            }
            catch (Exception ex)
            {
                sStatus = ex.Message;
                LogUtil.Log(LogLevel.ERROR, "Exception Msg in uninstallOffice03AddIns: {0}", ex.Message);
                LogUtil.Log(LogLevel.ERROR, "Exception stack: {0}", ex.StackTrace);
            }
        }

        /// <summary>
        /// Registers the Word, PowerPoint and Excel add-ins for the current user only. When
        /// sCrmUser is null nothing is written; its value is otherwise not used.
        /// </summary>
        public static void installOffice07AddIns(string sBaseDir, string sCrmUser)
        {
            LogUtil.Log(LogLevel.DEBUG, "Enter install Office 07(), sBaseDir: {0}, time: {1}", sBaseDir, DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss ddd"));
            String sStatus = "";
            try
            {
                // Any non-null value, including an empty string, lets registration proceed.
                if (null != sCrmUser)
                {
                    // Existing entries are deleted first so values no longer written do not
                    // survive a reinstall.
                    using (var key = Registry.CurrentUser.OpenSubKey(@"SOFTWARE\Microsoft\Office\Word\Addins\" + extensibilityProgID_Vsto))
                    {
                        if (null != key)
                        {
                            LogUtil.Log(LogLevel.DEBUG, "Already exist office addon: {0}", extensibilityProgID_Vsto);
                            
                            // This path uses "SOFTWARE" while the writes below use "Software".
                            // Registry key names are case-insensitive, so both address the same
                            // key.
                            Registry.CurrentUser.DeleteSubKeyTree(@"SOFTWARE\Microsoft\Office\Word\Addins\" + extensibilityProgID_Vsto);
                        }
                    }

                    using (var key = Registry.CurrentUser.OpenSubKey(@"SOFTWARE\Microsoft\Office\Powerpoint\Addins\" + extensibilityProgID_VstoP))
                    {
                        if (null != key)
                        {
                            LogUtil.Log(LogLevel.DEBUG, "Already exist office addon: {0}", extensibilityProgID_VstoP);

                            Registry.CurrentUser.DeleteSubKeyTree(@"SOFTWARE\Microsoft\Office\Powerpoint\Addins\" + extensibilityProgID_VstoP);
                        }
                    }

                    using (var key = Registry.CurrentUser.OpenSubKey(@"SOFTWARE\Microsoft\Office\Excel\Addins\" + extensibilityProgID_VstoE))
                    {
                        if (null != key)
                        {
                            LogUtil.Log(LogLevel.DEBUG, "Already exist office addon: {0}", extensibilityProgID_VstoE);

                            Registry.CurrentUser.DeleteSubKeyTree(@"SOFTWARE\Microsoft\Office\Excel\Addins\" + extensibilityProgID_VstoE);
                        }
                    }

                    {
                        // CreateSubKey creates the Addins branch and the add-in key if missing and
                        // returns a writable handle; the deletions above mean it normally starts
                        // empty.
                        string valuePath = @"Software\Microsoft\Office\Word\Addins\" + extensibilityProgID_Vsto;
                        using (var key = Registry.CurrentUser.CreateSubKey(valuePath))
                        {
                            // Passing strings to SetValue without a kind stores them as REG_SZ.
                            key.SetValue("Description", @"BelreLor Word Addin for Word 2007/2010.");
                            key.SetValue("FriendlyName", @"BelreLor Word Addin for Word 2007/2010.");
                            // LoadBehavior 3 makes Office load the add-in at startup and keep it
                            // loaded.
                            key.SetValue("LoadBehavior", 3, RegistryValueKind.DWord);
                            // The "|vstolocal" suffix loads the manifest from the install folder;
                            // sBaseDir must not change after installation or the add-in will not
                            // load.
                            key.SetValue("Manifest", @"file:///" + sBaseDir + "\\Wordcli.vsto|vstolocal");

                            LogUtil.Log(LogLevel.DEBUG, "Set key: {0}", valuePath);
                        }

                        // PowerPoint and Excel repeat the Word step with their own ProgIDs; only
                        // the descriptive text and the manifest file name after sBaseDir differ.
                        valuePath = @"Software\Microsoft\Office\Powerpoint\Addins\" + extensibilityProgID_VstoP;
                        using (var key = Registry.CurrentUser.CreateSubKey(valuePath))
                        {
                            key.SetValue("Description", @"BelreLor PowerPoint Addin for PowerPoint 2007/2010.");
                            key.SetValue("FriendlyName", @"BelreLor PowerPoint Addin for PowerPoint 2007/2010.");
                            key.SetValue("LoadBehavior", 3, RegistryValueKind.DWord);
                            key.SetValue("Manifest", @"file:///" + sBaseDir + "\\PowerPointcli.vsto|vstolocal");

                            LogUtil.Log(LogLevel.DEBUG, "Set key: {0}", valuePath);
                        }

                        valuePath = @"Software\Microsoft\Office\Excel\Addins\" + extensibilityProgID_VstoE;
                        using (var key = Registry.CurrentUser.CreateSubKey(valuePath))
                        {
                            key.SetValue("Description", @"BelreLor Excel Addin for Excel 2007/2010.");
                            key.SetValue("FriendlyName", @"BelreLor Excel Addin for Excel 2007/2010.");
                            key.SetValue("LoadBehavior", 3, RegistryValueKind.DWord);
                            key.SetValue("Manifest", @"file:///" + sBaseDir + "\\ExcelWorkbook1cli.vsto|vstolocal");

                            LogUtil.Log(LogLevel.DEBUG, "Set key: {0}", valuePath);
                        }
                    }
                }
            }
            catch (System.IO.FileNotFoundException ex)
            {
                sStatus = ex.Message;
                LogUtil.Log(LogLevel.ERROR, "Exception Msg in installOffice07AddIns: {0}", ex.Message);
                LogUtil.Log(LogLevel.ERROR, "Exception stack: {0}", ex.StackTrace);
            }
            catch (Exception ex)
            {
                sStatus = ex.Message;
                LogUtil.Log(LogLevel.ERROR, "Exception Msg in installOffice07AddIns: {0}", ex.Message);
                LogUtil.Log(LogLevel.ERROR, "Exception stack: {0}", ex.StackTrace);
            }
        }

        /// <summary>
        /// Removes only the current user's entries; other users' registrations remain.
        /// </summary>
        public static void uninstallOffice07AddIns()
        {
            LogUtil.Log(LogLevel.DEBUG, "Enter uninstallOffice07AddIns(), {0}", DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss ddd"));
            String sStatus = null;
            try
            {
                {
                    // These paths match those written by installOffice07AddIns, apart from case.
                    // Keys that are absent are skipped, so repeating the call is a no-op.
                    string valuePath = @"Software\Microsoft\Office\Word\Addins\" + extensibilityProgID_Vsto;
                    using (var key = Registry.CurrentUser.OpenSubKey(valuePath))
                    {
                        if (null != key)
                        {
                            // These keys live under the current user's hive, so removing them
                            // normally needs no elevated rights, unlike the HKLM deletions in the
                            // 2003 methods.
                            Registry.CurrentUser.DeleteSubKeyTree(valuePath);

                            LogUtil.Log(LogLevel.DEBUG, "Already exist: {0}", valuePath);
                        }
                    }

                    valuePath = @"Software\Microsoft\Office\Powerpoint\Addins\" + extensibilityProgID_VstoP;
                    using (var key = Registry.CurrentUser.OpenSubKey(valuePath))
                    {
                        if (null != key)
                        {
                            Registry.CurrentUser.DeleteSubKeyTree(valuePath);

                            LogUtil.Log(LogLevel.DEBUG, "Already exist: {0}", valuePath);
                        }
                    }

                    valuePath = @"Software\Microsoft\Office\Excel\Addins\" + extensibilityProgID_VstoE;
                    using (var key = Registry.CurrentUser.OpenSubKey(valuePath))
                    {
                        if (null != key)
                        {
                            Registry.CurrentUser.DeleteSubKeyTree(valuePath);

                            LogUtil.Log(LogLevel.DEBUG, "Already exist: {0}", valuePath);
                        }
                    }
                }

            }
            catch (System.IO.FileNotFoundException ex)
            {
                sStatus = ex.Message;
                LogUtil.Log(LogLevel.ERROR, "Exception Msg in uninstallOffice07AddIns: {0}", ex.Message);
                LogUtil.Log(LogLevel.ERROR, "Exception stack: {0}", ex.StackTrace);
            }
            catch (Exception ex)
            {
                sStatus = ex.Message;
                LogUtil.Log(LogLevel.ERROR, "Exception Msg in uninstallOffice07AddIns: {0}", ex.Message);
                LogUtil.Log(LogLevel.ERROR, "Exception stack: {0}", ex.StackTrace);
            }
        }

    }
}
