/*
 * Stand-in for the Windows service control manager, which has no host off Windows; it holds only
 * what ClassLibrary's Win32Service calls. A service exists while its key under
 * HKEY_LOCAL_MACHINE\SYSTEM\CurrentControlSet\Services exists in the registry, the key that
 * Win32Service reads the startup mode, image path and description from. Whether a service runs
 * is kept in this process, and every service starts out stopped.
 */
using System.Collections.Generic;
using Microsoft.Win32;

namespace System.ServiceProcess
{
    /// <summary>
    /// The numbers Windows reports for a service's state.
    /// </summary>
    public enum ServiceControllerStatus
    {
        Stopped = 1,
        StartPending = 2,
        StopPending = 3,
        Running = 4,
        ContinuePending = 5,
        PausePending = 6,
        Paused = 7,
    }

    public class ServiceController
    {
        const string servicesKeyPath = @"system\currentcontrolset\services";
        /// <summary>
        /// State of each service started or stopped in this process; service names, like registry
        /// keys, ignore case.
        /// </summary>
        static readonly Dictionary<string, ServiceControllerStatus> states = new Dictionary<string, ServiceControllerStatus>(StringComparer.OrdinalIgnoreCase);

        readonly string name;

        /// <summary>
        /// Like the real one, this does not look the service up; the members below do.
        /// </summary>
        public ServiceController(string name)
        {
            this.name = name;
        }

        /// <summary>
        /// One controller per key under Services.
        /// </summary>
        public static ServiceController[] GetServices()
        {
            List<ServiceController> services = new List<ServiceController>();
            using (RegistryKey servicesKey = Registry.LocalMachine.OpenSubKey(servicesKeyPath))
            {
                if (servicesKey != null)
                {
                    foreach (string serviceName in servicesKey.GetSubKeyNames())
                        services.Add(new ServiceController(serviceName));
                }
            }
            return services.ToArray();
        }

        public string ServiceName
        {
            get
            {
                checkExists();
                return name;
            }
        }

        public ServiceControllerStatus Status
        {
            get
            {
                checkExists();
                lock (states)
                {
                    ServiceControllerStatus status;
                    return states.TryGetValue(name, out status) ? status : ServiceControllerStatus.Stopped;
                }
            }
        }

        /// <summary>
        /// Status is read afresh on every call, so there is no cached state to drop.
        /// </summary>
        public void Refresh()
        {
        }

        public void Start()
        {
            setStatus(ServiceControllerStatus.Running, "it is already running");
        }

        public void Stop()
        {
            setStatus(ServiceControllerStatus.Stopped, "it is not running");
        }

        /// <summary>
        /// Moves the service to the new state, and throws as the real controller does when it is
        /// missing or already there.
        /// </summary>
        void setStatus(ServiceControllerStatus newStatus, string whyNot)
        {
            lock (states)
            {
                if (Status == newStatus)
                    throw new InvalidOperationException("Cannot change service " + name + ": " + whyNot + ".");
                states[name] = newStatus;
            }
        }

        void checkExists()
        {
            using (RegistryKey serviceKey = Registry.LocalMachine.OpenSubKey(servicesKeyPath + "\\" + name))
            {
                if (serviceKey == null)
                    throw new InvalidOperationException("Service " + name + " was not found on this computer.");
            }
        }
    }
}
