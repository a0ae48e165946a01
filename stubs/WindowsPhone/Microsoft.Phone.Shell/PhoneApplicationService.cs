// Stand-in for the Windows Phone 7.1 SDK's PhoneApplicationService: the state kept while the app is
// deactivated, and the lifetime events, which the host raises.
using System;
using System.Collections.Generic;

namespace Microsoft.Phone.Shell
{
    public enum IdleDetectionMode { Enabled, Disabled }
    public class LaunchingEventArgs : EventArgs { }
    public class ActivatedEventArgs : EventArgs { public bool IsApplicationInstancePreserved { get; set; } }
    public class DeactivatedEventArgs : EventArgs { }
    public class ClosingEventArgs : EventArgs { }

    public class PhoneApplicationService
    {
        public PhoneApplicationService() { Current = this; }
        public static PhoneApplicationService Current { get; private set; }
        public IDictionary<string, object> State { get; } = new Dictionary<string, object>();
        public IdleDetectionMode UserIdleDetectionMode { get; set; }
        public event EventHandler<LaunchingEventArgs> Launching;
        public event EventHandler<ActivatedEventArgs> Activated;
        public event EventHandler<DeactivatedEventArgs> Deactivated;
        public event EventHandler<ClosingEventArgs> Closing;

        /// <summary>For the host: raises Launching, Activated, Deactivated or Closing.</summary>
        public void Raise(string lifetimeEvent, EventArgs e)
        {
            var handler = (Delegate)(lifetimeEvent == "Launching" ? Launching : lifetimeEvent == "Activated" ? Activated : lifetimeEvent == "Deactivated" ? (Delegate)Deactivated : Closing);
            handler?.DynamicInvoke(this, e);
        }
    }
}
