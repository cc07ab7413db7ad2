/*
 * Detects the VFPOLEDB provider by reading the default value of its CurVer registry key, trying
 * the current user's classes first and then the machine-wide ones. GetVFPVersion returns that
 * string or null, and IsVFPInstalled is true exactly when it is not null. TableInfo checks this
 * before opening DBF files.
 */
using System;

using Microsoft.Win32;

namespace BenchmarkBuilder.Utils
{
    class DataProvider
    {
        public static string GetVFPVersion()
        {
            string ver = null;

            RegistryKey rk = Registry.CurrentUser.OpenSubKey("SOFTWARE\\Classes\\VFPOLEDB\\CurVer");
            if (rk == null)
            {
                rk = Registry.LocalMachine.OpenSubKey("SOFTWARE\\Classes\\VFPOLEDB\\CurVer");
            }

            if (rk != null)
            {
                // Only a string default value counts; a missing value or another kind leaves the
                // result null.
                if (rk.GetValue("") != null && rk.GetValueKind("") == RegistryValueKind.String)
                {
                    ver = rk.GetValue("").ToString();
                }
            }

            return ver;
        }

        public static bool IsVFPInstalled()
        {
            if (GetVFPVersion() != null)
                return true;

            return false;
        }

    }
}
