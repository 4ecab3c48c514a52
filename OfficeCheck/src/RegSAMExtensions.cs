using System;
using System.Security.AccessControl;
using Microsoft.Win32;

namespace OfficeCheck
{
    /// <summary>
    /// Opens registry keys with RegSAM flags: the WOW64 bits pick the registry view and the
    /// remaining bits are the access rights asked for.
    /// </summary>
    public static class RegSAMExtensions
    {
        public static RegistryKey OpenSubKey(this RegistryKey key, string name, RegistryKeyPermissionCheck permissionCheck, RegSAM samDesired)
        {
            RegistryView view = RegistryView.Default;
            if ((samDesired & RegSAM.WOW64_64Key) == RegSAM.WOW64_64Key)
            {
                view = RegistryView.Registry64;
            }
            else if ((samDesired & RegSAM.WOW64_32Key) == RegSAM.WOW64_32Key)
            {
                view = RegistryView.Registry32;
            }
            RegistryRights rights = (RegistryRights)(samDesired & ~RegSAM.WOW64_Res);

            // key.Name is the hive name, followed by the key's own path for a subkey.
            string[] hiveAndPath = key.Name.Split(new char[] { '\\' }, 2);
            RegistryHive hive;
            switch (hiveAndPath[0])
            {
                case "HKEY_CLASSES_ROOT": hive = RegistryHive.ClassesRoot; break;
                case "HKEY_CURRENT_USER": hive = RegistryHive.CurrentUser; break;
                case "HKEY_USERS": hive = RegistryHive.Users; break;
                case "HKEY_CURRENT_CONFIG": hive = RegistryHive.CurrentConfig; break;
                default: hive = RegistryHive.LocalMachine; break;
            }
            string path = hiveAndPath.Length > 1 ? hiveAndPath[1] + "\\" + name : name;
            using (RegistryKey baseKey = RegistryKey.OpenBaseKey(hive, view))
            {
                return baseKey.OpenSubKey(path, permissionCheck, rights);
            }
        }
    }
}
