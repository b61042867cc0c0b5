/*
 * The program's one window: shows the port that Remote Desktop listens on, read from the DWORD
 * PortNumber under the RDP-Tcp key, and sets the port typed into its text box. A new port is
 * written to that value, the Remote Desktop service (TermService) is restarted so it listens on
 * it, and a toast over the form tells the new port and whether the service runs again.
 */
using System;
using System.Windows.Forms;
using ClassLibrary;
using Microsoft.Win32;

namespace SetRdpPort
{
    public class Form1 : Form
    {
        /// <summary>
        /// 远程桌面端口所在的注册表键（HKEY_LOCAL_MACHINE 下）
        /// </summary>
        const string rdpKeyPath = @"SYSTEM\CurrentControlSet\Control\Terminal Server\WinStations\RDP-Tcp";
        /// <summary>
        /// Windows' own port, shown while PortNumber is missing.
        /// </summary>
        const int defaultPort = 3389;

        public System.Windows.Forms.Label labelCurrent = new Label();
        public System.Windows.Forms.Label labelNew = new Label();
        public System.Windows.Forms.TextBox textboxPort = new TextBox();
        public System.Windows.Forms.Button buttonSet = new Button();

        public Form1()
        {
            this.Text = "远程桌面端口设置";
            this.Width = 360;
            this.Height = 140;
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.labelCurrent.AutoSize = true;
            this.labelCurrent.Location = new System.Drawing.Point(10, 20);
            this.labelNew.AutoSize = true;
            this.labelNew.Text = "新端口：";
            // The new port's row sits 30 pixels under the current port, with the button at the
            // client area's right edge and the text box between the caption and the button.
            this.labelNew.Location = new System.Drawing.Point(10, 53);
            this.buttonSet.Text = "设置(&S)";
            this.buttonSet.Location = new System.Drawing.Point(this.ClientSize.Width - 10 - this.buttonSet.Width, 50);
            this.textboxPort.Location = new System.Drawing.Point(80, 50);
            this.textboxPort.Width = this.buttonSet.Left - 10 - this.textboxPort.Left;
            this.Controls.Add(labelCurrent);
            this.Controls.Add(labelNew);
            this.Controls.Add(textboxPort);
            this.Controls.Add(buttonSet);
            // Enter in the text box clicks the button.
            this.AcceptButton = this.buttonSet;
            this.buttonSet.Click += new System.EventHandler(this.buttonSet_Click);
            showCurrentPort();
        }

        /// <summary>
        /// 读取当前远程桌面端口，没有设置时为 3389
        /// </summary>
        public static int getCurrentPort()
        {
            RegistryKey regKey = Registry.LocalMachine.OpenSubKey(rdpKeyPath);
            if (regKey == null)
                return defaultPort;
            using (regKey)
            {
                return Convert.ToInt32(regKey.GetValue("PortNumber", defaultPort));
            }
        }

        void showCurrentPort()
        {
            this.labelCurrent.Text = "当前端口：" + getCurrentPort();
        }

        /// <summary>
        /// Refuses anything but a whole number from 1 to 65535 before touching the registry; a
        /// valid port is written, then the service is stopped and started so it takes effect.
        /// </summary>
        private void buttonSet_Click(object sender, EventArgs e)
        {
            int port;
            if (!int.TryParse(this.textboxPort.Text, out port) || port < 1 || port > 65535)
            {
                DialogBox.ShowMessage("端口必须是 1 到 65535 之间的数字", "错误", MessageBoxButtons.OK);
                return;
            }
            using (RegistryKey regKey = Registry.LocalMachine.CreateSubKey(rdpKeyPath))
            {
                regKey.SetValue("PortNumber", port, RegistryValueKind.DWord);
            }
            Win32Service service = new Win32Service("TermService");
            service.stop(false, true);
            service.start(false, true);
            showCurrentPort();
            DialogBox.ShowToast(this, "端口已设置为 " + port + "，远程桌面服务" + (service.isRunning() ? "正在运行" : "未运行"), false, 3);
        }
    }
}
