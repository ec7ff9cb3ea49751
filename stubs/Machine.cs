// Stand-in: the one model of the IIS machine that every stand-in in this folder shares. It is read
// once a process from the pools file that APM_POOLS names (one pool a line: name,state,pid,pid...)
// and changed in memory only.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Microsoft.Web.Administration;

namespace Stubs
{
    internal class Pool
    {
        public string Name;
        public ObjectState State;
        public List<int> Pids = new List<int>();
    }

    internal static class Machine
    {
        public static readonly List<Pool> Pools = Load();
        public static bool W3svcRunning = true;
        private static int _lastPid = Pools.SelectMany(p => p.Pids).DefaultIfEmpty(1000).Max();

        private static List<Pool> Load()
        {
            List<Pool> pools = new List<Pool>();
            foreach (string line in File.ReadAllLines(Environment.GetEnvironmentVariable("APM_POOLS")))
            {
                string[] fields = line.Split(',');
                if (fields.Length < 2)
                    continue;
                Pool pool = new Pool();
                pool.Name = fields[0].Trim();
                pool.State = (ObjectState)Enum.Parse(typeof(ObjectState), fields[1].Trim());
                pool.Pids.AddRange(fields.Skip(2).Select(int.Parse));
                pools.Add(pool);
            }
            return pools;
        }

        public static Pool Find(string name)
        {
            return Pools.Find(p => string.Equals(p.Name, name, StringComparison.OrdinalIgnoreCase));
        }

        // A new worker process takes the place of the old ones.
        public static void Recycle(Pool pool)
        {
            pool.Pids.Clear();
            pool.Pids.Add(++_lastPid);
        }
    }
}
