using CalvaBex.Common;
using System;
using System.IO;
using System.Threading;
using Xunit;

namespace Tests
{
    /// <summary>
    /// Mono cannot create the notifier's event with a user ACL, so the fixture creates it first
    /// and CalvaBexNotifier opens it. The notifier runs once for all these tests: a Start right
    /// after a Stop would leave the old listening thread running beside the new one.
    /// </summary>
    public class NotifierFixture : IDisposable
    {
        /// <summary>
        /// The Global\ prefix puts the event in the machine-wide namespace. Manual reset keeps it
        /// set until the notifier resets it.
        /// </summary>
        public readonly EventWaitHandle RegistrationEvent = new EventWaitHandle(false, EventResetMode.ManualReset, "Global\\CalvaBexRegStatusUpdate");

        public NotifierFixture()
        {
            // Every test in this class relies on the notifier already listening.
            Assert.True(CalvaBexNotifier.Instance.Start());
        }

        public void Dispose()
        {
            CalvaBexNotifier.Instance.Stop();
        }
    }

    public class SettingsMonitorTests : IClassFixture<NotifierFixture>
    {
        private readonly EventWaitHandle registrationEvent;

        public SettingsMonitorTests(NotifierFixture fixture)
        {
            registrationEvent = fixture.RegistrationEvent;
        }

        private static string HostSettings(bool valid, string machineId)
        {
            // This builds a host settings file in which only the validity and the machine id vary.
            return "{\"registration\":{\"machineId\":\"" + machineId + "\"},\"isRegistrationValid\":" + valid.ToString().ToLower() + ",\"configuredAsHost\":true}";
        }

        [Fact]
        public void NotifierListensOnTheEventAndResetsIt()
        {
            int raised = 0;
            Action handler = () => Interlocked.Increment(ref raised);
            CalvaBexNotifier.Instance.OnRegistrationStatusUpdate += handler;
            try
            {
                // Notifying sets the shared event. The listener raises the handler and resets the
                // event, so the event then reads unset.
                CalvaBexNotifier.Instance.NotifyRegistrationStatusUpdate();
                Assert.True(SpinWait.SpinUntil(() => raised == 1, 5000));
                Assert.False(registrationEvent.WaitOne(0));

                // Setting the event from outside the notifier is heard the same way.
                registrationEvent.Set();
                Assert.True(SpinWait.SpinUntil(() => raised == 2, 5000));
            }
            finally
            {
                CalvaBexNotifier.Instance.OnRegistrationStatusUpdate -= handler;
            }
        }

        [Fact]
        public void HostMonitorNotifiesOnValidityFlipsAndOnNewDataWhileValid()
        {
            File.WriteAllText(TestFiles.SettingsFile, HostSettings(false, "H1"));
            int raised = 0;
            Action handler = () => Interlocked.Increment(ref raised);
            CalvaBexNotifier.Instance.OnRegistrationStatusUpdate += handler;
            SettingsFileMonitor.Instance.Start();
            try
            {
                Assert.False(SettingsFileMonitor.Instance.IsRegistrationValid);

                File.WriteAllText(TestFiles.SettingsFile, HostSettings(true, "H1"));
                // The long timeouts leave the monitor time to notice the write.
                Assert.True(SpinWait.SpinUntil(() => raised == 1, 6000));
                Assert.True(SettingsFileMonitor.Instance.IsRegistrationValid);

                File.WriteAllText(TestFiles.SettingsFile, HostSettings(true, "H2"));
                // A new machine id while valid counts as new data and notifies again.
                Assert.True(SpinWait.SpinUntil(() => raised == 2, 6000));

                File.WriteAllText(TestFiles.SettingsFile, HostSettings(false, "H2"));
                // Turning invalid also notifies.
                Assert.True(SpinWait.SpinUntil(() => raised == 3, 6000));
                Assert.False(SettingsFileMonitor.Instance.IsRegistrationValid);

                File.WriteAllText(TestFiles.SettingsFile, HostSettings(false, "H3"));
                // Changes made while invalid are not reported.
                Assert.False(SpinWait.SpinUntil(() => raised > 3, 2500));
            }
            finally
            {
                SettingsFileMonitor.Instance.Stop();
                CalvaBexNotifier.Instance.OnRegistrationStatusUpdate -= handler;
            }
        }

        [Fact]
        public void ViewerMonitorRaisesAtStartWhenValidAndWhenValidityFlipsOnly()
        {
            File.WriteAllText(TestFiles.SettingsFile, HostSettings(true, "V1"));
            int raised = 0;
            // The viewer monitor calls one delegate instead of the notifier's event.
            ViewerSettingsFileMonitor.Instance.SettingsFileChanged = () => Interlocked.Increment(ref raised);
            ViewerSettingsFileMonitor.Instance.Start();
            try
            {
                // Start reports a settings file that is already valid before it returns.
                Assert.Equal(1, raised);

                File.WriteAllText(TestFiles.SettingsFile, HostSettings(true, "V2"));
                // Unlike the host monitor, new data while valid is not reported.
                Assert.False(SpinWait.SpinUntil(() => raised > 1, 2500));

                File.WriteAllText(TestFiles.SettingsFile, HostSettings(false, "V2"));
                Assert.True(SpinWait.SpinUntil(() => raised == 2, 6000));
                Assert.False(ViewerSettingsFileMonitor.Instance.IsRegistrationValid);
            }
            finally
            {
                ViewerSettingsFileMonitor.Instance.Stop();
                // Clearing the delegate keeps the singleton from calling into a finished test.
                ViewerSettingsFileMonitor.Instance.SettingsFileChanged = null;
            }
        }
    }
}
