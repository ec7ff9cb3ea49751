// Stand-in for IIS 7's Microsoft.Web.Administration: only the members that Helper.cs calls, over
// the shared model in Machine.cs.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Stubs;

namespace Microsoft.Web.Administration
{
    public enum ObjectState
    {
        Starting,
        Started,
        Stopping,
        Stopped,
        Unknown
    }

    public class ServerManager : IDisposable
    {
        public ApplicationPoolCollection ApplicationPools
        {
            get { return new ApplicationPoolCollection(); }
        }

        public void Dispose()
        {
        }
    }

    public class ApplicationPoolCollection : IEnumerable<ApplicationPool>
    {
        // Null for an unknown name.
        public ApplicationPool this[string name]
        {
            get
            {
                Pool pool = Machine.Find(name);
                return pool == null ? null : new ApplicationPool(pool);
            }
        }

        public IEnumerator<ApplicationPool> GetEnumerator()
        {
            return Machine.Pools.Select(p => new ApplicationPool(p)).GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }

    public class ApplicationPool
    {
        private readonly Pool _pool;

        internal ApplicationPool(Pool pool)
        {
            _pool = pool;
        }

        public string Name
        {
            get { return _pool.Name; }
        }

        public ObjectState State
        {
            get { return _pool.State; }
        }

        public IEnumerable<WorkerProcess> WorkerProcesses
        {
            get { return _pool.Pids.Select(pid => new WorkerProcess { ProcessId = pid }).ToList(); }
        }

        /// <summary>
        /// Here Recycle swaps the pids for one new pid whatever the pool's state; real IIS refuses
        /// to recycle a stopped pool.
        /// </summary>
        public void Recycle()
        {
            Machine.Recycle(_pool);
        }
    }

    public class WorkerProcess
    {
        public int ProcessId { get; internal set; }
    }
}
