/*
 * Every button runs its job through Run, which hands the job to Helper and then rebuilds the whole
 * window from Helper's current answers. Run first runs the optional action, then redraws the W3SVC
 * label, the pool list and the name drop-down, and only then sets the message line. Any exception
 * from the action or from the redraw skips the remaining steps, goes to Helper.WriteEvent and is
 * shown in a message box. Load runs Run once with no action to fill the window, unless
 * Helper.IisInstalled returns false, in which case the form closes.
 */
using System;
using System.Windows.Forms;

namespace tordenix.net.Utils.APM
{
    /// <summary>
    /// The main window: W3SVC's state, the pool list and one button for each of Helper's jobs.
    /// </summary>
    public partial class frmMain : Form
    {
        public frmMain()
        {
            InitializeComponent();
        }

        private void frmMain_Load(object sender, EventArgs e)
        {
            // The check comes before any Helper query, and return stops Run from reaching a
            // machine without IIS once Close has been asked for.
            if (!Helper.IisInstalled())
            {
                MessageBox.Show("IIS 6 or later is not installed.", Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
                Close();
                return;
            }
            // A null action only refreshes, and the empty text leaves the message line blank on
            // the first fill.
            Run(null, "");
        }

        private void btnRefresh_Click(object sender, EventArgs e)
        {
            Run(null, "Refreshed");
        }

        private void btnRecycle_Click(object sender, EventArgs e)
        {
            // SelectedItem is null when the drop-down is empty; that null still goes to Helper,
            // and anything it throws ends in Run's catch.
            string name = (string)cboAppPools.SelectedItem;
            Run(() => Helper.RecycleAppPool(name), "Recycled " + name);
        }

        private void btnRestartW3svc_Click(object sender, EventArgs e)
        {
            Run(() => Helper.RestartService("w3svc"), "Restarted W3SVC");
        }

        private void btnIisReset_Click(object sender, EventArgs e)
        {
            // A method group converts to Action here only because IisReset takes no arguments.
            Run(Helper.IisReset, "Ran iisreset");
        }

        private void btnStsAdm_Click(object sender, EventArgs e)
        {
            Run(Helper.ExecuteStsAdm, "Ran STSADM");
        }

        private void btnWarmUp_Click(object sender, EventArgs e)
        {
            // The text is passed as typed, empty or not, and Helper decides whether it is usable.
            string url = txtUrl.Text;
            Run(() => Helper.HttpGet(url), "Warmed up " + url);
        }

        // Runs the action, refreshes the window and says what was done; an error goes to the event
        // log and a message box.
        private void Run(Action action, string done)
        {
            try
            {
                if (action != null)
                    action();

                // Each refresh rebuilds the list from scratch, so rows always follow Helper's
                // current order.
                lblW3svc.Text = "W3SVC: " + Helper.W3svcStatus();
                lvAppPools.Items.Clear();
                foreach (AppPool pool in Helper.GetAppPools())
                    lvAppPools.Items.Add(new ListViewItem(new string[] { pool.Name, pool.Status, pool.Pids }));

                // The choice is saved by value because replacing DataSource resets the selection;
                // restoring it keeps, for example, SharePoint80 chosen after it is recycled.
                object selected = cboAppPools.SelectedItem;
                cboAppPools.DataSource = Helper.GetAppPoolNames();
                if (selected != null)
                    cboAppPools.SelectedItem = selected;

                // This is reached only when nothing threw, so after a failure the line still shows
                // the previous success.
                lblMessage.Text = done;
            }
            catch (Exception ex)
            {
                Helper.WriteEvent(ex);
                MessageBox.Show(ex.Message, Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }
    }
}
