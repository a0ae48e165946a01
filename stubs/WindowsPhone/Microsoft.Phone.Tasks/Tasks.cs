// Stand-in for the phone's launchers: each Show hands what the phone would open to the host.
using System;
using System.Windows;

namespace Microsoft.Phone.Tasks
{
    public sealed class EmailComposeTask
    {
        public string To { get; set; }
        public string Cc { get; set; }
        public string Subject { get; set; }
        public string Body { get; set; }
        public void Show() { PhoneScreen.Show("e-mail to: " + To + " subject: " + Subject + " body: " + Body); }
    }

    public sealed class SmsComposeTask
    {
        public string To { get; set; }
        public string Body { get; set; }
        public void Show() { PhoneScreen.Show("sms to: " + To + " body: " + Body); }
    }

    public sealed class WebBrowserTask
    {
        public Uri Uri { get; set; }
        public void Show() { PhoneScreen.Show("browser: " + Uri); }
    }
}
