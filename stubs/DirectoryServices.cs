// Stand-in for System.DirectoryServices on IIS 6's metabase path (IIS://localhost/w3svc/apppools):
// only the members that Helper.cs calls, over the shared model in Machine.cs. The metabase is there
// only while InetStp's MajorVersion is 6, as on IIS 7 and later without its compatibility feature.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using Microsoft.Win32;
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
            get
            {
                Bind();
                return Machine.Pools.Select(p => new DirectoryEntry(AppPoolsPath + "/" + p.Name)).ToList();
            }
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

        /// <summary>
        /// Only Recycle is handled in this stub, and any other method name throws
        /// NotSupportedException, unlike System.DirectoryServices, which passes the call to the
        /// ADSI object.
        /// </summary>
        public object Invoke(string methodName, params object[] args)
        {
            if (methodName != "Recycle")
                throw new NotSupportedException(methodName);
            Machine.Recycle(Pool());
            return null;
        }

        private Pool Pool()
        {
            Bind();
            Pool pool = _path.StartsWith(AppPoolsPath + "/", StringComparison.OrdinalIgnoreCase) ? Machine.Find(Name) : null;
            if (pool == null)
                throw new InvalidOperationException("The system cannot find the path specified: " + _path);
            return pool;
        }

        private static void Bind()
        {
            using (RegistryKey key = Registry.LocalMachine.OpenSubKey(@"Software\Microsoft\InetStp"))
            {
                if (key == null || !Equals(key.GetValue("MajorVersion"), 6))
                    throw new COMException("Unknown error (0x80005000)");
            }
        }

        /// <summary>
        /// Disposing releases nothing in this stub, unlike System.DirectoryServices, which frees
        /// the underlying ADSI object.
        /// </summary>
        public void Dispose()
        {
        }
    }

    public class PropertyValueCollection
    {
        public object Value { get; set; }
    }
}
