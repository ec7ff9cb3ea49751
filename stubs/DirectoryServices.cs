// Stand-in for System.DirectoryServices on IIS 6's metabase path (IIS://localhost/w3svc/apppools):
// only the members that Helper.cs calls, over the shared model in Machine.cs.
using System;
using System.Collections.Generic;
using System.Linq;
using Stubs;

namespace System.DirectoryServices
{
    public class DirectoryEntry : IDisposable
    {
        private const string AppPoolsPath = "IIS://localhost/w3svc/apppools";
        private readonly string _path;

        public DirectoryEntry(string path)
        {
            _path = path;
        }

        public string Name
        {
            get { return _path.Substring(_path.LastIndexOf('/') + 1); }
        }

        public IEnumerable<DirectoryEntry> Children
        {
            get { return Machine.Pools.Select(p => new DirectoryEntry(AppPoolsPath + "/" + p.Name)).ToList(); }
        }

        // AppPoolState as IIS 6 gives it: 1 starting, 2 started, 3 stopping, 4 stopped.
        public Dictionary<string, PropertyValueCollection> Properties
        {
            get
            {
                Dictionary<string, PropertyValueCollection> properties = new Dictionary<string, PropertyValueCollection>();
                properties["AppPoolState"] = new PropertyValueCollection { Value = (int)Pool().State + 1 };
                return properties;
            }
        }

        public object Invoke(string methodName, params object[] args)
        {
            if (methodName != "Recycle")
                throw new NotSupportedException(methodName);
            Machine.Recycle(Pool());
            return null;
        }

        private Pool Pool()
        {
            Pool pool = _path.StartsWith(AppPoolsPath + "/", StringComparison.OrdinalIgnoreCase) ? Machine.Find(Name) : null;
            if (pool == null)
                throw new InvalidOperationException("The system cannot find the path specified: " + _path);
            return pool;
        }

        public void Dispose()
        {
        }
    }

    public class PropertyValueCollection
    {
        public object Value { get; set; }
    }
}
