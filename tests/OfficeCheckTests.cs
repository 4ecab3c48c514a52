/*
 * Each registry test sets which Office versions appear installed with SetOffice, runs
 * OfficeCheck.exe in install, uninstall or precheck mode through Run, and then checks the registry
 * values through Get and the log text Run returns. Those tests call SetOffice with no versions in
 * a finally block, so the keys are cleared whatever the outcome. The last test instead rewrites
 * config.ini and restores it afterwards.
 */
using System;
using System.Diagnostics;
using System.IO;
using Microsoft.Win32;
using Xunit;

namespace Tests
{
    /// <summary>
    /// Runs OfficeCheck.exe as its own process against Mono's registry (HKLM under /etc/mono/registry,
    /// HKCU under the test run's HOME). Mono keeps a registry key read once in memory for the
    /// AppDomain's life, so each look at the registry is made in a fresh AppDomain.
    /// </summary>
    public class OfficeCheckTests
    {
        /// <summary>
        /// Relative to HKLM; SetOffice makes a version subkey with an Outlook child under it for
        /// each version that should be seen as installed.
        /// </summary>
        const string Office = @"SOFTWARE\Microsoft\Office\";
        const string WordAddin = @"Software\Microsoft\Office\Word\Addins\cyNetOfficeTools_Vsto.WordAddIn";
        const string ExcelAddin = @"Software\Microsoft\Office\Excel\Addins\cyNetOfficeTools_Vsto.ExcelAddIn";
        const string WordClsid = @"cyNetOfficeTools_Word.cyWordAddin\CLSID";
        /// <summary>
        /// The build output directory, holding OfficeCheck.exe and the config.ini that the last
        /// test rewrites.
        /// </summary>
        static readonly string Dir = AppDomain.CurrentDomain.BaseDirectory;
        /// <summary>
        /// Four levels up from the output directory; Run puts this directory ahead of the rest of
        /// PATH, so the program's msiexec calls resolve here.
        /// </summary>
        static readonly string Msiexec = Path.GetFullPath(Path.Combine(Dir, "../../../../stubs/msiexec"));

        /// <summary>
        /// Deriving from MarshalByRefObject makes CreateInstanceAndUnwrap return a proxy, so these
        /// methods run, and read the registry, inside the fresh domain.
        /// </summary>
        public class RegistryProbe : MarshalByRefObject
        {
            /// <summary>
            /// Removes the four known version keys before creating only the requested ones, and
            /// clears the per-user Office tree and three class registrations; passing false makes
            /// each delete a no-op when the key is absent.
            /// </summary>
            public void SetOffice(string[] versions)
            {
                using (RegistryKey office = Registry.LocalMachine.CreateSubKey(Office))
                {
                    foreach (string version in new string[] { "11.0", "12.0", "14.0", "15.0" })
                    {
                        office.DeleteSubKeyTree(version, false);
                    }
                    foreach (string version in versions)
                    {
                        office.CreateSubKey(version + @"\Outlook").Close();
                    }
                    // Flushing writes the change out where the separate OfficeCheck process and
                    // later domains can read it.
                    office.Flush();
                }
                Registry.CurrentUser.DeleteSubKeyTree(@"Software\Microsoft\Office", false);
                foreach (string progID in new string[] { "cyNetOfficeTools_Word.cyWordAddin", "cyNetOfficeTools_ppt.opptAddin", "cyNetOfficeTools_Excel.cyAddin" })
                {
                    Registry.ClassesRoot.DeleteSubKeyTree(progID, false);
                }
                Registry.CurrentUser.Flush();
                Registry.ClassesRoot.Flush();
            }

            public object Get(string hive, string path, string name)
            {
                RegistryKey root = hive == "HKCR" ? Registry.ClassesRoot : Registry.CurrentUser;
                using (RegistryKey key = root.OpenSubKey(path))
                {
                    // Null means either the key or the value is missing; the uninstall check
                    // relies on both cases.
                    return key == null ? null : key.GetValue(name);
                }
            }
        }

        static RegistryProbe Probe(out AppDomain domain)
        {
            // Reusing the current setup information lets the new domain load the test assembly
            // from the same base directory.
            domain = AppDomain.CreateDomain("registry", null, AppDomain.CurrentDomain.SetupInformation);
            return (RegistryProbe)domain.CreateInstanceAndUnwrap(typeof(RegistryProbe).Assembly.FullName, typeof(RegistryProbe).FullName);
        }

        static void SetOffice(params string[] versions)
        {
            AppDomain domain;
            Probe(out domain).SetOffice(versions);
            // Unloading discards the domain together with whatever registry keys it cached.
            AppDomain.Unload(domain);
        }

        static object Get(string hive, string path, string name)
        {
            AppDomain domain;
            object value = Probe(out domain).Get(hive, path, name);
            AppDomain.Unload(domain);
            return value;
        }

        /// <summary>
        /// Runs the program to completion with a new temporary directory as TMPDIR, so each run
        /// writes its own cyofficecheck.log, and returns that log or an empty string when none was
        /// written.
        /// </summary>
        static string Run(params string[] args)
        {
            string temp = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(temp);
            // Arguments are joined with single spaces and not quoted, so none may contain a space.
            ProcessStartInfo info = new ProcessStartInfo("mono", "\"" + Path.Combine(Dir, "OfficeCheck.exe") + "\" " + string.Join(" ", args));
            info.UseShellExecute = false;
            info.EnvironmentVariables["TMPDIR"] = temp;
            info.EnvironmentVariables["PATH"] = Msiexec + ":" + Environment.GetEnvironmentVariable("PATH");
            using (Process process = Process.Start(info))
            {
                process.WaitForExit();
                Assert.Equal(0, process.ExitCode);
            }
            string log = Path.Combine(temp, "cyofficecheck.log");
            return File.Exists(log) ? File.ReadAllText(log) : "";
        }

        [Fact]
        public void InstallFor2010WritesTheUserAddinKeysOnlyWithAUserAndUninstallRemovesThem()
        {
            SetOffice("14.0");
            try
            {
                // Without a user argument the install writes no HKCU add-in keys.
                Run("install");
                Assert.Null(Get("HKCU", WordAddin, "Manifest"));

                // With a user, the Word manifest and the Excel LoadBehavior of 3 appear, and the
                // log reports Word as 2010.
                string log = Run("install", "tester");
                Assert.Equal("file:///" + Dir + "\\\\Wordcli.vsto|vstolocal", Get("HKCU", WordAddin, "Manifest"));
                Assert.Equal(3, Get("HKCU", ExcelAddin, "LoadBehavior"));
                Assert.Contains("Will install 2007 addons: sWordVer: 2010", log);

                Run("uninstall");
                Assert.Null(Get("HKCU", WordAddin, "Manifest"));
                Assert.Null(Get("HKCU", ExcelAddin, "LoadBehavior"));
            }
            finally
            {
                SetOffice();
            }
        }

        [Fact]
        public void InstallTakesTheOldestOfficeFoundSo2003WinsOver2010()
        {
            SetOffice("14.0", "11.0");
            try
            {
                // With 14.0 and 11.0 both present, the 2003 path runs: the Word ProgID gets its
                // CLSID under HKCR, and no 2010 manifest is written.
                Run("install", "tester");
                Assert.Equal("{19c141ac-ceee-4340-a591-85950f01ce46}", Get("HKCR", WordClsid, ""));
                Assert.Null(Get("HKCU", WordAddin, "Manifest"));
            }
            finally
            {
                SetOffice();
            }
        }

        [Fact]
        public void PrecheckInstallsEachVersionsPackageAndThe2003ExtrasAndRecordsTheRuntime()
        {
            string msiLog = Path.Combine(Msiexec, "msiexec.log");
            // Deleting the log first makes the line count cover only this run.
            File.Delete(msiLog);
            SetOffice("14.0", "11.0");
            try
            {
                string log = Run("precheck");
                string[] installed = File.ReadAllLines(msiLog);
                // One line per package in call order: the 2010 one, then the 2003 one and its two
                // extra packages.
                Assert.Equal(4, installed.Length);
                Assert.EndsWith("o2010pia.msi /quiet", installed[0]);
                Assert.EndsWith("O2003PIA.MSI /quiet", installed[1]);
                Assert.EndsWith("extensibilityMSM.msi /quiet", installed[2]);
                Assert.EndsWith("lockbackRegKey.msi /quiet", installed[3]);
                // The value must be a string, since the boxed value is compared with "0" and not
                // with the number 0.
                Assert.Equal("0", Get("HKCU", @"SOFTWARE\DrasaLio\BelreLorAddons", "vsto"));
                Assert.Contains("Checked office by registry, b2010: True, b2007: False, b2003: True", log);
            }
            finally
            {
                File.Delete(msiLog);
                SetOffice();
            }
        }

        [Fact]
        public void ConfigIniLevelFiltersTheLog()
        {
            string ini = Path.Combine(Dir, "config.ini");
            string kept = File.ReadAllText(ini);
            try
            {
                // At LogLevel=1 the failure message about the vsto path is written, while the
                // entry message is filtered out.
                File.WriteAllText(ini, "[Log]\r\nLogLevel=1\r\n");
                string log = Run("precheck");
                Assert.Contains("Failed during get vsto file path", log);
                Assert.DoesNotContain("Enter officecheck program", log);
            }
            finally
            {
                File.WriteAllText(ini, kept);
            }
        }
    }
}
