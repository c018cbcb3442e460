using System;

namespace CRMSystem
{
    /// <summary>
    /// Holds the connection string of the member database, read from the settings.
    /// </summary>
    class AddHuiYuan
    {
        public static String connstr = Properties.Settings.Default.dcrmdfConnectionString;
    }
}
