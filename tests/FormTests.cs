using System.Linq;
using System.Windows.Forms;
using Xunit;

namespace tordenix.net.Utils.APM.Tests
{
    [Collection("Machine")]
    public class FormTests
    {
        [Fact]
        public void MainWindowListsPoolsAndRecyclesTheChosenOne()
        {
            using (frmMain form = new frmMain())
            {
                form.Show();
                ListView list = (ListView)form.Controls.Find("lvAppPools", true)[0];
                ComboBox names = (ComboBox)form.Controls.Find("cboAppPools", true)[0];
                Assert.Equal(new[] { "DefaultAppPool", "SharePoint80", "ReportServer" }, list.Items.Cast<ListViewItem>().Select(i => i.Text));

                names.SelectedItem = "SharePoint80";
                // Items[1] is SharePoint80 by the model's order and SubItems[2] is the PIDs
                // column.
                string before = list.Items[1].SubItems[2].Text;
                ((Button)form.Controls.Find("btnRecycle", true)[0]).PerformClick();
                // Run has rebuilt the list, so Items[1] is a new row read after the recycle.
                Assert.NotEqual(before, list.Items[1].SubItems[2].Text);
                Assert.Equal("Recycled SharePoint80", form.Controls.Find("lblMessage", true)[0].Text);
            }
        }
    }
}
