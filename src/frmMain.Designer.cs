namespace tordenix.net.Utils.APM
{
    partial class frmMain
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.lblW3svc = new System.Windows.Forms.Label();
            this.lvAppPools = new System.Windows.Forms.ListView();
            this.colName = new System.Windows.Forms.ColumnHeader();
            this.colStatus = new System.Windows.Forms.ColumnHeader();
            this.colPids = new System.Windows.Forms.ColumnHeader();
            this.cboAppPools = new System.Windows.Forms.ComboBox();
            this.btnRecycle = new System.Windows.Forms.Button();
            this.btnRefresh = new System.Windows.Forms.Button();
            this.btnRestartW3svc = new System.Windows.Forms.Button();
            this.btnIisReset = new System.Windows.Forms.Button();
            this.btnStsAdm = new System.Windows.Forms.Button();
            this.txtUrl = new System.Windows.Forms.TextBox();
            this.btnWarmUp = new System.Windows.Forms.Button();
            this.lblMessage = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // lblW3svc
            // 
            this.lblW3svc.Location = new System.Drawing.Point(12, 9);
            this.lblW3svc.Name = "lblW3svc";
            this.lblW3svc.Size = new System.Drawing.Size(300, 20);
            // 
            // lvAppPools
            // 
            this.lvAppPools.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.colName,
            this.colStatus,
            this.colPids});
            this.lvAppPools.FullRowSelect = true;
            this.lvAppPools.Location = new System.Drawing.Point(12, 32);
            this.lvAppPools.Name = "lvAppPools";
            this.lvAppPools.Size = new System.Drawing.Size(440, 200);
            this.lvAppPools.View = System.Windows.Forms.View.Details;
            // 
            // colName
            // 
            this.colName.Text = "Name";
            this.colName.Width = 200;
            // 
            // colStatus
            // 
            this.colStatus.Text = "Status";
            this.colStatus.Width = 100;
            // 
            // colPids
            // 
            this.colPids.Text = "PIDs";
            this.colPids.Width = 120;
            // 
            // cboAppPools
            // 
            this.cboAppPools.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cboAppPools.Location = new System.Drawing.Point(12, 240);
            this.cboAppPools.Name = "cboAppPools";
            this.cboAppPools.Size = new System.Drawing.Size(200, 21);
            // 
            // btnRecycle
            // 
            this.btnRecycle.Location = new System.Drawing.Point(218, 238);
            this.btnRecycle.Name = "btnRecycle";
            this.btnRecycle.Size = new System.Drawing.Size(110, 23);
            this.btnRecycle.Text = "Recycle";
            this.btnRecycle.Click += new System.EventHandler(this.btnRecycle_Click);
            // 
            // btnRefresh
            // 
            this.btnRefresh.Location = new System.Drawing.Point(342, 238);
            this.btnRefresh.Name = "btnRefresh";
            this.btnRefresh.Size = new System.Drawing.Size(110, 23);
            this.btnRefresh.Text = "Refresh";
            this.btnRefresh.Click += new System.EventHandler(this.btnRefresh_Click);
            // 
            // btnRestartW3svc
            // 
            this.btnRestartW3svc.Location = new System.Drawing.Point(12, 270);
            this.btnRestartW3svc.Name = "btnRestartW3svc";
            this.btnRestartW3svc.Size = new System.Drawing.Size(140, 23);
            this.btnRestartW3svc.Text = "Restart W3SVC";
            this.btnRestartW3svc.Click += new System.EventHandler(this.btnRestartW3svc_Click);
            // 
            // btnIisReset
            // 
            this.btnIisReset.Location = new System.Drawing.Point(162, 270);
            this.btnIisReset.Name = "btnIisReset";
            this.btnIisReset.Size = new System.Drawing.Size(140, 23);
            this.btnIisReset.Text = "IIS Reset";
            this.btnIisReset.Click += new System.EventHandler(this.btnIisReset_Click);
            // 
            // btnStsAdm
            // 
            this.btnStsAdm.Location = new System.Drawing.Point(312, 270);
            this.btnStsAdm.Name = "btnStsAdm";
            this.btnStsAdm.Size = new System.Drawing.Size(140, 23);
            this.btnStsAdm.Text = "STSADM";
            this.btnStsAdm.Click += new System.EventHandler(this.btnStsAdm_Click);
            // 
            // txtUrl
            // 
            this.txtUrl.Location = new System.Drawing.Point(12, 302);
            this.txtUrl.Name = "txtUrl";
            this.txtUrl.Size = new System.Drawing.Size(316, 20);
            // 
            // btnWarmUp
            // 
            this.btnWarmUp.Location = new System.Drawing.Point(342, 300);
            this.btnWarmUp.Name = "btnWarmUp";
            this.btnWarmUp.Size = new System.Drawing.Size(110, 23);
            this.btnWarmUp.Text = "Warm Up";
            this.btnWarmUp.Click += new System.EventHandler(this.btnWarmUp_Click);
            // 
            // lblMessage
            // 
            this.lblMessage.Location = new System.Drawing.Point(12, 332);
            this.lblMessage.Name = "lblMessage";
            this.lblMessage.Size = new System.Drawing.Size(440, 20);
            // 
            // frmMain
            // 
            this.ClientSize = new System.Drawing.Size(464, 361);
            this.Controls.Add(this.lblW3svc);
            this.Controls.Add(this.lvAppPools);
            this.Controls.Add(this.cboAppPools);
            this.Controls.Add(this.btnRecycle);
            this.Controls.Add(this.btnRefresh);
            this.Controls.Add(this.btnRestartW3svc);
            this.Controls.Add(this.btnIisReset);
            this.Controls.Add(this.btnStsAdm);
            this.Controls.Add(this.txtUrl);
            this.Controls.Add(this.btnWarmUp);
            this.Controls.Add(this.lblMessage);
            this.Name = "frmMain";
            this.Text = "Application Pool Manager";
            this.Load += new System.EventHandler(this.frmMain_Load);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.Label lblW3svc;
        private System.Windows.Forms.ListView lvAppPools;
        private System.Windows.Forms.ColumnHeader colName;
        private System.Windows.Forms.ColumnHeader colStatus;
        private System.Windows.Forms.ColumnHeader colPids;
        private System.Windows.Forms.ComboBox cboAppPools;
        private System.Windows.Forms.Button btnRecycle;
        private System.Windows.Forms.Button btnRefresh;
        private System.Windows.Forms.Button btnRestartW3svc;
        private System.Windows.Forms.Button btnIisReset;
        private System.Windows.Forms.Button btnStsAdm;
        private System.Windows.Forms.TextBox txtUrl;
        private System.Windows.Forms.Button btnWarmUp;
        private System.Windows.Forms.Label lblMessage;
    }
}
