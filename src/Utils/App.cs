using System;
using System.Windows.Forms;

namespace BenchmarkBuilder.Utils
{
    class App
    {
        public static string GetAppVersion()
        {
            Version ver = new Version(Application.ProductVersion);

            return string.Format("{0}.{1}.{2}", ver.Major, ver.Minor, ver.Build);
        }
    }
}
