// Stand-in for System.Management (WMI): the query Helper.cs runs gives one object for each worker
// process of the shared model in Machine.cs, with w3wp.exe's command line naming its pool.
using System;
using System.Collections.Generic;
using System.Linq;
using Stubs;

namespace System.Management
{
    public class ManagementObjectSearcher : IDisposable
    {
        public ManagementObjectSearcher(string scope, string queryString)
        {
        }

        public ManagementObjectCollection Get()
        {
            ManagementObjectCollection collection = new ManagementObjectCollection();
            foreach (Pool pool in Machine.Pools)
            {
                foreach (int pid in pool.Pids)
                {
                    ManagementObject process = new ManagementObject();
                    process["ProcessId"] = (uint)pid;
                    process["CommandLine"] = @"c:\windows\system32\inetsrv\w3wp.exe -ap """ + pool.Name + @"""";
                    collection.Add(process);
                }
            }
            return collection;
        }

        public void Dispose()
        {
        }
    }

    public class ManagementObjectCollection : List<ManagementObject>
    {
    }

    public class ManagementObject : Dictionary<string, object>
    {
    }
}
