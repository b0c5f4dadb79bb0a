/*
 * Settings dialog for the receipt number prefix, the date added after it, the update host list,
 * the location query address and the license server address. Load fills the fields from the stored
 * settings. Save writes them back, also updating CustomConfig and ClientContent.CONFIG in memory,
 * so the prefix and host changes take effect without a restart.
 */
using System;
using System.Linq;
using System.Windows.Forms;

namespace Client
{
    /// <summary>
    /// 其他设置
    /// </summary>
    public partial class frmSetting : Form
    {
        private const string CONFIG_GET_LOCATION_ACTION = "GetLocationAction";
        private const string CONFIG_LICENSE_SERVER = "LicenseServer";

        public frmSetting()
        {
            InitializeComponent();
        }

        private void frmSetting_Load(object sender, EventArgs e)
        {
            txtNoPreString.Text = CustomConfig.NoPreString ?? "";
            chkNoPreDateTime.Checked = CustomConfig.NoPreDateTime;
            txtUpdateHostUrls.Text = ClientContent.CONFIG.UpdateHostUrls ?? "";
            txtGetLocationAction.Text = Config.GetValue(CONFIG_GET_LOCATION_ACTION) ?? "";
            txtLicenseServer.Text = Config.GetValue(CONFIG_LICENSE_SERVER) ?? "";
        }

        private void btnSave_Click(object sender, EventArgs e)
        {
            string noPreString = txtNoPreString.Text.Trim();
            // Updating CustomConfig too means the next GetNextSerialNo uses the new prefix and
            // date choice at once.
            Config.SetValue(Config.CONFIG_PAPER_PRINT_PRE_STRING, noPreString);
            CustomConfig.NoPreString = noPreString;

            Config.SetValue(Config.CONFIG_PAPER_PRINT_PRE_SE_DATE_TIME, chkNoPreDateTime.Checked ? "1" : "0");
            CustomConfig.NoPreDateTime = chkNoPreDateTime.Checked;

            // Each line is trimmed and blank lines are dropped before joining with CRLF, so the
            // first line UpdateWeb reads is a real address. CONFIG.Save then persists the list.
            ClientContent.CONFIG.UpdateHostUrls = string.Join("\r\n", txtUpdateHostUrls.Lines.Select(line => line.Trim()).Where(line => line.Length > 0));
            ClientContent.CONFIG.Save();

            // 地址为空时保留原有设置（查询时使用默认地址）
            string getLocationAction = txtGetLocationAction.Text.Trim();
            if (getLocationAction.Length > 0 && getLocationAction != Config.GetValue(CONFIG_GET_LOCATION_ACTION))
            {
                Config.SetValue(CONFIG_GET_LOCATION_ACTION, getLocationAction);
                // 下次读取时按新地址重新查询
                CustomConfig.UpdateHosts = null;
            }

            // A non-empty license server is written even when it has not changed. An empty box
            // leaves the stored value as it was.
            string licenseServer = txtLicenseServer.Text.Trim();
            if (licenseServer.Length > 0)
                Config.SetValue(CONFIG_LICENSE_SERVER, licenseServer);

            DialogResult = DialogResult.OK;
        }
    }
}
