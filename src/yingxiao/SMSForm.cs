using System;

namespace CRMSystem.yingxiao
{
    /// <summary>
    /// Holds the SMS gateway's base address, read from the settings.
    /// </summary>
    class SMSForm
    {
        public static String url = Properties.Settings.Default.smsUrl;
    }
}
