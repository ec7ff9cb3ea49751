/*
 * Inspects and controls the local IIS server: it reads the IIS major version from the registry,
 * lists application pools with their state and worker process ids, recycles a pool, restarts
 * services, runs iisreset or stsadm, probes a URL and logs errors to the Windows event log. Each
 * public pool operation calls IsIIS7OrLater first, then branches to the ADSI metabase path for
 * version 6 or to ServerManager for version 7 or later. Failures are passed on to the caller as
 * exceptions, except in IisInstalled, which turns any failure into false.
 */
using System;
using System.ServiceProcess;
using System.Management;
using System.DirectoryServices;
using System.Diagnostics;
using System.Collections;
using System.Net;
using Microsoft.Win32;
using Microsoft.Web.Administration;

namespace tordenix.net.Utils.APM
{
    internal static class Helper
    {
        /// <summary>
        /// Returns true only when the InetStp key exists and its MajorVersion is 6 or more; a
        /// missing key, a missing value or a non-int value throws inside the try and yields false.
        /// </summary>
        public static bool IisInstalled()
        {
            try
            {
                using (RegistryKey rk = Registry.LocalMachine.OpenSubKey(_iisRegKey))
                {
                    if ((int)rk.GetValue("MajorVersion") >= 6)
                        return true;
                    else
                        return false;
                }
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Returns the name of the web service's current ServiceControllerStatus, such as Running
        /// or Stopped.
        /// </summary>
        public static string W3svcStatus()
        {
            try
            {
                using (ServiceController sc = new ServiceController("w3svc"))
                {
                    return sc.Status.ToString();
                }
            }
            catch (Exception ex)
            {
                //Just return the exception, we'll build a message box in the main form.
                throw ex;
            }
        }

        /// <summary>
        /// Builds a new collection on each call; nothing is cached, so each call reads the registry
        /// and the pool source again.
        /// </summary>
        public static AppPools GetAppPools()
        {
            // Only IIS 6 takes the metabase path.
            if (!IsIIS7OrLater())
                return GetAppPoolsIIS6();
            else
                return GetAppPoolsIIS7();
        }

        /// <summary>
        /// Returns only the pool names, as strings in enumeration order, without the state and
        /// process-id lookups that GetAppPools performs.
        /// </summary>
        public static ArrayList GetAppPoolNames()
        {
            if (!IsIIS7OrLater())
                return GetAppPoolNamesIIS6();
            else
                return GetAppPoolNamesIIS7();
        }

        /// <summary>
        /// Any failure in the version-specific helper, including an unknown pool name, reaches the
        /// caller as an exception.
        /// </summary>
        public static void RecycleAppPool(string name)
        {
            if (IsIIS7OrLater())
                RecycleAppPoolIIS7(name);
            else
                RecycleAppPoolIIS6(name);
        }

        /// <summary>
        /// Blocks until the named Windows service has reached Stopped and then Running again.
        /// </summary>
        public static void RestartService(string name)
        {
            try
            {
                using (ServiceController sc = new ServiceController(name))
                {
                    // Stop must finish before Start, because Start on a service still stopping
                    // throws; a stopped service is only started. Both waits have no timeout, so a
                    // hung service blocks the caller.
                    if (sc.Status != ServiceControllerStatus.Stopped)
                        sc.Stop();
                    sc.WaitForStatus(ServiceControllerStatus.Stopped);
                    sc.Start();
                    sc.WaitForStatus(ServiceControllerStatus.Running);
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Runs iisreset.exe with no arguments in a hidden window and blocks until it exits; the
        /// exit code is not read, so a failed reset does not throw here.
        /// </summary>
        public static void IisReset()
        {
            try
            {
                using (Process prc = new Process())
                {
                    prc.StartInfo.FileName = "iisreset.exe";
                    prc.StartInfo.WindowStyle = ProcessWindowStyle.Hidden;

                    prc.Start();
                    prc.WaitForExit();
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Starts stsadm from _stsadmPath with no arguments in a hidden window and waits for it to
        /// exit.
        /// </summary>
        public static void ExecuteStsAdm()
        {
            try
            {
                using (Process prc = new Process())
                {
                    prc.StartInfo.FileName = _stsadmPath;
                    prc.StartInfo.WindowStyle = ProcessWindowStyle.Hidden;

                    prc.Start();
                    prc.WaitForExit();
                }
            }
            catch (Exception ex)
            {
                // The whole message text is compared, so the SharePoint hint replaces the error
                // only when the text is exactly this string; every other failure is rethrown as it
                // was.
                if (ex.Message == "The system cannot find the file specified")
                    throw new Exception("Could not find STSADM, SharePoint may not be installed.");
                else
                    throw ex;
            }
        }

        /// <summary>
        /// Sends a GET with the current Windows user's default credentials and never reads the
        /// body. A response counts as success unless its length is exactly zero, and error statuses
        /// make GetResponse throw to the caller.
        /// </summary>
        public static void HttpGet(string url)
        {
            try
            {
                WebRequest wReq = System.Net.WebRequest.Create(url);
                wReq.Credentials = System.Net.CredentialCache.DefaultCredentials;
                wReq.Method = "GET";

                using (WebResponse wRes = wReq.GetResponse())
                {

                    // Only a length of 0 counts as no content; -1 (unknown, e.g. chunked) passes.
                    if (wRes.ContentLength == 0)
                        throw new Exception("No content at " + url);

                    wRes.Close();
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Writes the message and stack trace as a single Error entry under the source APM2 in the
        /// Application log, creating the source on first use.
        /// </summary>
        public static void WriteEvent(Exception ex)
        {
            string sSource = "APM2";
            string sLog = "Application";
            string sEvent = "An error occured in Application Pool Manager.\r\n\r\n"
                          + "Message:\r\n" + ex.Message + "\r\n\r\nStackTrace:\r\n" + ex.StackTrace;

            //register the source if it does not already exist.
            if (!EventLog.SourceExists(sSource))
                EventLog.CreateEventSource(sSource, sLog);

            EventLog.WriteEntry(sSource, sEvent, EventLogEntryType.Error);
        }

        #region private functions

        /// <summary>
        /// HKLM path whose MajorVersion value is read by both IisInstalled (6 or more) and
        /// IsIIS7OrLater (7 or more).
        /// </summary>
        private static string _iisRegKey = @"Software\Microsoft\InetStp";
        /// <summary>
        /// ADSI container of IIS 6 pools: its children are the pools, and RecycleAppPoolIIS6
        /// appends a pool name to reach one of them.
        /// </summary>
        private static string _metabasePath = "IIS://localhost/w3svc/apppools";
        /// <summary>
        /// Built once when the type is initialized; if commonprogramfiles is unset, the null
        /// concatenates as empty and the path begins with the backslash.
        /// </summary>
        private static string _stsadmPath = Environment.GetEnvironmentVariable("commonprogramfiles") + @"\Microsoft Shared\web server extensions\12\BIN\stsadm";
        /// <summary>
        /// Selects all w3wp.exe worker processes; GetProcessIDs then filters them by pool name.
        /// </summary>
        private static string _wmiQuery = "SELECT * FROM Win32_Process WHERE Name = 'w3wp.exe'";

        //Get the installed version, logic: if major version is 7 or later, must be IIS 7 or later else it isnt.
        private static bool IsIIS7OrLater()
        {
            // Unlike IisInstalled, this rethrows, so a missing key or value makes the pool
            // operations throw instead of choosing a branch.
            try
            {
                using (RegistryKey rk = Registry.LocalMachine.OpenSubKey(_iisRegKey))
                {
                    if ((int)rk.GetValue("MajorVersion") >= 7)
                        return true;
                    else
                        return false;
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        //get process id's associated with app pool name from wmi query.
        private static string GetProcessIDs(string appPoolName)
        {
            // Stays null when no process matches; each match appends its id and a comma, so two
            // matches give e.g. "1204,3310,".
            string returnString = null;
            try
            {
                using (ManagementObjectSearcher managementObjectSearcher =
                    new ManagementObjectSearcher(@"root\CIMV2", _wmiQuery))
                {
                    ManagementObjectCollection managementObjectCollection =
                        managementObjectSearcher.Get();

                    foreach (ManagementObject managementObject in managementObjectCollection)
                    {
                        // Matches the quoted pool name of w3wp.exe's -ap "name", so pool "Site" does
                        // not match pool "Site2"; a null CommandLine matches nothing.
                        if (Convert.ToString(managementObject["CommandLine"]).Contains("\"" + appPoolName + "\""))
                            returnString += managementObject["ProcessId"].ToString() + ",";
                    }
                }
            }
            catch (Exception ex)
            {
                returnString = null;
                throw ex;
            }
            return returnString;
        }

        //Map IIS6 state to a simple string for display purposes.
        private static string GetAppPoolState(int state)
        {
            string returnString = null;

            try
            {
                // Codes 1 to 4 map to the four state words; any other value, including 0, gives
                // "Unknown".
                switch(state)
                {
                    case 1:
                        returnString = "Starting";
                        break;
                    case 2:
                        returnString = "Started";
                        break;
                    case 3:
                        returnString = "Stopping";
                        break;
                    case 4:
                        returnString = "Stopped";
                        break;
                    default:
                        returnString = "Unknown";
                        break;
                }
            }
            catch (Exception ex)
            {
                returnString = null;
                throw ex;
            }
            return returnString;
        }

        //build ArrayList of App Pool names. IIS6
        private static ArrayList GetAppPoolNamesIIS6()
        {
            // Each child entry is read for its Name and then disposed; if enumeration fails
            // partway, the partial list is dropped and the exception is rethrown.
            ArrayList appPools = new ArrayList();
            try
            {
                using (DirectoryEntry deCont = new DirectoryEntry(_metabasePath))
                {
                    foreach (DirectoryEntry deAppPool in deCont.Children)
                    {
                        appPools.Add(deAppPool.Name);
                        deAppPool.Dispose();
                    }
                }
            }
            catch (Exception ex)
            {
                appPools = null;
                throw ex;
            }
            return appPools;
        }

        //build ArrayList of App Pool names. IIS7
        private static ArrayList GetAppPoolNamesIIS7()
        {
            ArrayList appPools = new ArrayList();
            try
            {
                // Only the name strings are kept, so nothing refers to the manager after it is
                // disposed.
                using (ServerManager sm = new ServerManager())
                {
                    foreach (ApplicationPool p in sm.ApplicationPools)
                        appPools.Add(p.Name);
                }
            }
            catch (Exception ex)
            {
                appPools = null;
                throw ex;
            }

            return appPools;
        }

        //build App Pools collection. IIS6
        private static AppPools GetAppPoolsIIS6()
        {
            AppPools appPools = new AppPools();

            try
            {
                using (DirectoryEntry deCont = new DirectoryEntry(_metabasePath))
                {
                    AppPool appPool;

                    foreach (DirectoryEntry deAppPool in deCont.Children)
                    {
                        appPool = new AppPool();
                        appPool.Name = deAppPool.Name;
                        // A missing or non-int AppPoolState throws on the cast, and that discards
                        // the whole collection.
                        appPool.Status = GetAppPoolState((int)deAppPool.Properties["AppPoolState"].Value); 
                        // Runs the full WMI query once for each pool, so N pools cost N queries.
                        appPool.Pids = GetProcessIDs(deAppPool.Name);
                        deAppPool.Dispose();
                        appPools.Add(appPool);
                    }
                }
            }
            catch (Exception ex)
            {
                appPools = null;
                throw ex;
            }
            return appPools;
        }

        //build App Pools collection. IIS7
        private static AppPools GetAppPoolsIIS7()
        {
            AppPools appPools = new AppPools();

            try
            {
                using (ServerManager sm = new ServerManager())
                {
                    AppPool appPool;

                    foreach (ApplicationPool p in sm.ApplicationPools)
                    {
                        appPool = new AppPool();
                        appPool.Name = p.Name;
                        // The ObjectState name, such as Started or Stopped, uses the same words
                        // GetAppPoolState gives for IIS 6.
                        appPool.Status = p.State.ToString();

                        // Pids starts as null and each worker adds its id and a comma, the same
                        // form GetProcessIDs produces; a pool with no workers keeps null.
                        foreach (WorkerProcess wp in p.WorkerProcesses)
                            appPool.Pids += wp.ProcessId + ",";

                        appPools.Add(appPool);
                    }
                }
            }
            catch (Exception ex)
            {
                appPools = null;
                throw ex;
            }
            return appPools;
        }

        //perform a recycle on an app pool. IIS6
        private static void RecycleAppPoolIIS6(string name)
        {
            try
            {
                using (DirectoryEntry deAppPool = new DirectoryEntry(string.Format(_metabasePath + @"/{0}", name)))
                {
                    deAppPool.Invoke("Recycle");
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        //perform a recycle on an app pool. IIS7
        private static void RecycleAppPoolIIS7(string name)
        {
            try
            {
                using (ServerManager sm = new ServerManager())
                {
                    // Recycle is a runtime action on the pool and changes no configuration, so no
                    // CommitChanges call follows.
                    ApplicationPool ap = sm.ApplicationPools[name];
                    ap.Recycle();
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
        #endregion
    }
}
