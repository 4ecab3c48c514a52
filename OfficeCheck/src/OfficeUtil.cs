/*
 * Detects whether a given Office version is installed by probing HKLM for a
 * SOFTWARE\Microsoft\Office\<version>\Outlook key, and a version counts as installed when that key
 * opens. CheckOfficeInstallation reads the default view on 32-bit Windows; on 64-bit it tries the
 * 64-bit view and then the Wow6432Node path. Check64BitOfficeInstallation tries only the 64-bit
 * view. Both methods log any exception, return false in that case, and close every key they open.
 */
using System;
using System.Diagnostics;
using System.IO;
using MIVENOR.IO;
using System.Security.Principal;
using Microsoft.Win32;

namespace OfficeCheck
{
    public  class OfficeUtil
    {

        /// <summary>
        /// Registry root under HKLM; the version string and an Outlook subkey are appended to it,
        /// so "14.0" gives SOFTWARE\Microsoft\Office\14.0\Outlook.
        /// </summary>
        const string msofficeRoot = @"SOFTWARE\Microsoft\Office";

        /// <summary>
        ///  <para>Check if MS Office has been installed on local system</para>
        ///  <para>by using registry</para> 
        /// </summary>
        /// <param name="sOfficeVer">
        /// String Office Version. 
        /// </param>
        /// <returns>
        /// True: Office Installed on Local machine  
        /// False: No Office installed.
        /// </returns>
        public static bool CheckOfficeInstallation(string sOfficeVer, bool bWin64)
        {
            // Stays false unless one of the key probes opens a key, so a missing key or any
            // exception reports not installed.
            bool bInstalled = false;
            try
            {
                string keyPath = string.Format("{0}\\{1}\\Outlook", msofficeRoot, sOfficeVer);
                RegistryKey key = null;
                // bWin64 comes from the caller, in Main from Program.CheckWindows32Or64; on 32-bit
                // Windows only the plain path is opened.
                if (false == bWin64)
                {
                    key = Registry.LocalMachine.OpenSubKey(keyPath);
                }
                else
                {
                    // On 64-bit Windows the key is opened with WOW64_64Key combined with Read,
                    // requesting the 64-bit registry view.
                    key = Registry.LocalMachine.OpenSubKey(keyPath, RegistryKeyPermissionCheck.ReadSubTree, RegSAM.WOW64_64Key | RegSAM.Read);
                }

                if (key != null)
                {
                    LogUtil.Log(LogLevel.DEBUG, "Check office by reg key, key: {0} ", keyPath);
                    bInstalled = true;
                    key.Close();
                }
                else
                {
                    if (bWin64)
                    {
                        // Fallback for 64-bit Windows: the Wow6432Node path holds keys written by
                        // 32-bit installs, so "12.0" probes
                        // SOFTWARE\Wow6432Node\Microsoft\Office\12.0\Outlook.
                        keyPath = string.Format("SOFTWARE\\Wow6432Node\\Microsoft\\Office\\{0}\\Outlook", sOfficeVer);
                        key = Registry.LocalMachine.OpenSubKey(keyPath);
                        if (key != null)
                        {
                            LogUtil.Log(LogLevel.DEBUG, "Check office by reg key Wow6432Node, key: {0} ", keyPath);
                            bInstalled = true;
                            key.Close();
                        }
                    }

                }
            }
            catch (System.IO.FileNotFoundException ex)
            {
                LogUtil.Log(LogLevel.ERROR, "Exception Msg 0: {0}", ex.Message);
                LogUtil.Log(LogLevel.ERROR, "Exception stack: {0}", ex.StackTrace);
            } 
            catch (Exception ex)
            {
                LogUtil.Log(LogLevel.ERROR, "Exception Msg 1: {0}", ex.Message);
                LogUtil.Log(LogLevel.ERROR, "Exception stack: {0}", ex.StackTrace);
            } 

            return bInstalled;
        } // CheckOfficeInstallation()


        /// <summary>
        /// Same Outlook key probe as CheckOfficeInstallation, but only through the 64-bit view and
        /// with no Wow6432Node fallback; bWin64 is not read.
        /// </summary>
        public static bool Check64BitOfficeInstallation(string sOfficeVer, bool bWin64)
        {
            bool bInstalled = false;
            try
            {
                string keyPath = string.Format("{0}\\{1}\\Outlook", msofficeRoot, sOfficeVer);
                RegistryKey key = Registry.LocalMachine.OpenSubKey(keyPath, RegistryKeyPermissionCheck.ReadSubTree, RegSAM.WOW64_64Key | RegSAM.Read);

                if (key != null)
                {
                    LogUtil.Log(LogLevel.DEBUG, "Check office by reg key, key: {0} ", keyPath);
                    bInstalled = true;
                    key.Close();
                }

            } // try
            catch (System.IO.FileNotFoundException ex)
            {
                LogUtil.Log(LogLevel.ERROR, "Exception Msg 8: {0}", ex.Message);
                LogUtil.Log(LogLevel.ERROR, "Exception stack: {0}", ex.StackTrace);
            } // catch
            catch (Exception ex)
            {
                LogUtil.Log(LogLevel.ERROR, "Exception Msg 9: {0}", ex.Message);
                LogUtil.Log(LogLevel.ERROR, "Exception stack: {0}", ex.StackTrace);
            } // catch


            return bInstalled;
        } // Check64BitOfficeInstallation()


    }
} 
