// Stand-in for System.ServiceProcess: the Windows service manager knows one service, W3SVC, which
// starts Running and, as on Windows, can't be stopped again once stopped. Stopping it ends every
// pool's worker processes; starting it gives each started pool a new one.
using System;
using Stubs;
using Microsoft.Web.Administration;

namespace System.ServiceProcess
{
    public enum ServiceControllerStatus
    {
        Stopped = 1,
        StartPending,
        StopPending,
        Running
    }

    public class ServiceController : IDisposable
    {
        private readonly string _name;

        public ServiceController(string name)
        {
            _name = name;
        }

        public ServiceControllerStatus Status
        {
            get
            {
                Check();
                return Machine.W3svcRunning ? ServiceControllerStatus.Running : ServiceControllerStatus.Stopped;
            }
        }

        public void Stop()
        {
            Check();
            if (!Machine.W3svcRunning)
                throw new InvalidOperationException("Cannot stop " + _name + " service on computer '.'.");
            Machine.W3svcRunning = false;
            foreach (Pool pool in Machine.Pools)
                pool.Pids.Clear();
        }

        public void Start()
        {
            Check();
            Machine.W3svcRunning = true;
            foreach (Pool pool in Machine.Pools)
            {
                if (pool.State == ObjectState.Started)
                    Machine.Recycle(pool);
            }
        }

        // Both calls act at once, so the status asked for is already there.
        public void WaitForStatus(ServiceControllerStatus desiredStatus)
        {
            Check();
        }

        private void Check()
        {
            if (!string.Equals(_name, "w3svc", StringComparison.OrdinalIgnoreCase))
                throw new InvalidOperationException("Service " + _name + " was not found on computer '.'.");
        }

        public void Dispose()
        {
        }
    }
}
