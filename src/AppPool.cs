/*
 * Holds one application pool's display data: its name, a status word, and worker process ids as
 * comma-terminated text, null when none were found.
 */
namespace tordenix.net.Utils.APM
{
    internal class AppPool
    {
        private string _name;
        public string Name
        {
            get { return _name; }
            set { _name = value; }
        }

        private string _status;
        public string Status
        {
            get { return _status; }
            set { _status = value; }
        }

        private string _pids;
        public string Pids
        {
            get { return _pids; }
            set { _pids = value; }
        }
    }
}
