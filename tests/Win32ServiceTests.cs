/*
 * Tests Win32Service against a service key with an unusual name, made fresh for each test. xUnit
 * creates a new instance of the class for each test, so every test gets its own key. The scratch
 * field is set up before the constructor body runs, so it records the key as absent, and Dispose
 * deletes it. The tests cover listing by substring, existence, start and stop, and reading back
 * registry settings.
 */
using System;
using System.Linq;
using ClassLibrary;
using Microsoft.Win32;
using Xunit;

namespace Tests
{
    public class Win32ServiceTests : IDisposable
    {
        const string Name = "ZzSetRdpPortTestService";
        const string KeyPath = @"SYSTEM\CurrentControlSet\Services\" + Name;
        readonly RegistryScratch scratch = new RegistryScratch(KeyPath);

        public Win32ServiceTests()
        {
            Registry.LocalMachine.CreateSubKey(KeyPath).Close();
        }

        public void Dispose()
        {
            scratch.Dispose();
        }

        static string[] Names(System.Collections.Generic.List<Win32Service> services)
        {
            return services.Select(s => s.getServiceName()).ToArray();
        }

        [Fact]
        public void ListsServicesWhoseNameHoldsTheSubstringInAnyCase()
        {
            Assert.Contains(Name, Names(Win32Service.getServiceList()), StringComparer.OrdinalIgnoreCase);
            // An upper-case filter still finds the name, so matching ignores case.
            string[] some = Names(Win32Service.getServiceList("SETRDPPORTTEST"));
            Assert.Contains(Name, some, StringComparer.OrdinalIgnoreCase);
            // Every listed name contains the substring, not just the test service.
            Assert.All(some, name => Assert.Contains("setrdpporttest", name.ToLowerInvariant()));
            Assert.DoesNotContain(Name, Names(Win32Service.getServiceList("NoSuchServiceAnywhere")), StringComparer.OrdinalIgnoreCase);
        }

        [Fact]
        public void ExistsOnlyWithItsKeyWhichReadingNeverCreates()
        {
            Assert.True(new Win32Service(Name).isExists());
            Win32Service missing = new Win32Service("NoSuchServiceAnywhere");
            Assert.False(missing.isExists());
            // Reading a missing service's startup mode throws.
            Assert.ThrowsAny<Exception>(() => missing.getStartupMode());
            // The read left no key behind, so the lookup opens the service key rather than
            // creating it.
            Assert.False(missing.isExists());
        }

        [Fact]
        public void StartAndStopRunItAndSetItsStartupMode()
        {
            Win32Service service = new Win32Service(Name);
            // With these arguments, start also sets the startup mode to automatic, and stop sets
            // it to on-demand.
            service.start(true, true);
            Assert.True(service.isRunning());
            Assert.Equal(Win32Service.SERVICE_START.SERVICE_AUTO_START, service.getStartupMode());
            service.stop(true, true);
            Assert.False(service.isRunning());
            Assert.Equal(Win32Service.SERVICE_START.SERVICE_DEMAND_START, service.getStartupMode());
        }

        [Fact]
        public void ReadsBackItsRegistrySettings()
        {
            Win32Service service = new Win32Service(Name);
            // A new key has no description value, and an empty string is expected back.
            Assert.Equal("", service.getServiceDescription());
            service.setServiceStartupMode(Win32Service.SERVICE_START.SERVICE_DISABLED);
            Assert.Equal(Win32Service.SERVICE_START.SERVICE_DISABLED, service.getStartupMode());
            service.setServiceDescription("Test service");
            Assert.Equal("Test service", service.getServiceDescription());
            using (RegistryKey key = Registry.LocalMachine.OpenSubKey(KeyPath, true))
                key.SetValue("ImagePath", @"C:\test\service.exe -k test");
            Assert.Equal(@"C:\test\service.exe -k test", service.getServiceImagePath());
        }
    }
}
