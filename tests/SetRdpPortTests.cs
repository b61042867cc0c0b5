using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using ClassLibrary;
using Microsoft.Win32;
using SetRdpPort;
using Xunit;

namespace Tests
{
    public class SetRdpPortTests
    {
        /// <summary>
        /// The key Form1 reads and writes the port under.
        /// </summary>
        const string RdpKey = @"SYSTEM\CurrentControlSet\Control\Terminal Server\WinStations\RDP-Tcp";

        /// <summary>
        /// Null when the key or the PortNumber value is missing.
        /// </summary>
        static object PortValue()
        {
            return Registry.GetValue(Registry.LocalMachine.Name + "\\" + RdpKey, "PortNumber", null);
        }

        /// <summary>
        /// Runs the built program by itself under mono and checks that it unpacks its libraries
        /// next to itself. Main must write both files before its window opens, and each must match
        /// the resource embedded in the program byte for byte. The port tests set up RDP-Tcp and
        /// TermService with RegistryScratch, so HKLM goes back to how it was after each test.
        /// </summary>
        [Fact]
        public void StartAloneUnpacksItsLibrariesAndKeepsItsWindowOpen()
        {
            string dir = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            Directory.CreateDirectory(dir);
            string exe = Path.Combine(dir, "SetRdpPort.exe");
            // Only the program's own assembly is copied, so the libraries can come only from its
            // resources.
            File.Copy(typeof(Form1).Assembly.Location, exe);
            Process process = Process.Start(new ProcessStartInfo("mono", "\"" + exe + "\"") { UseShellExecute = false });
            try
            {
                Assert.True(Ui.WaitUntil(() => File.Exists(Path.Combine(dir, "ClassLibrary.dll")) && File.Exists(Path.Combine(dir, "SharpZipLib.dll")), 60));
                // Main writes both before it opens the window, so a process still running now has
                // finished writing them.
                Assert.False(process.WaitForExit(3000));
                foreach (string name in new[] { "ClassLibrary.dll", "SharpZipLib.dll" })
                {
                    MemoryStream embedded = new MemoryStream();
                    typeof(Form1).Assembly.GetManifestResourceStream("SetRdpPort." + name).CopyTo(embedded);
                    Assert.Equal(embedded.ToArray(), File.ReadAllBytes(Path.Combine(dir, name)));
                }
            }
            finally
            {
                if (!process.HasExited)
                    process.Kill();
                // The process must have exited before its folder can be deleted.
                process.WaitForExit();
                Directory.Delete(dir, true);
            }
        }

        [Fact]
        public void ValidPortIsWrittenShownAndRestartsTheService()
        {
            const string serviceKey = @"SYSTEM\CurrentControlSet\Services\TermService";
            using (new RegistryScratch(RdpKey, "PortNumber"))
            using (new RegistryScratch(serviceKey))
            using (Form1 form = new Form1())
            {
                // Win32Service finds TermService only while its key under Services exists.
                Registry.LocalMachine.CreateSubKey(serviceKey).Close();
                // Showing the form gives it a handle, so the toast has a window to sit over.
                form.Show();
                form.textboxPort.Text = "3390";
                form.buttonSet.PerformClick();
                Assert.Equal(3390, PortValue());
                Assert.Equal(3390, Form1.getCurrentPort());
                Assert.Contains("3390", form.labelCurrent.Text);
                // A new Win32Service sees the running state that the click's stop and start left.
                Assert.True(new Win32Service("TermService").isRunning());
                // The toast is the one other open form, and tells both.
                string toast = Application.OpenForms.Cast<Form>().Where(f => f != form).Single().Controls[0].Text;
                Assert.Contains("3390", toast);
                Assert.Contains("正在运行", toast);
                // Closes the toast so it stays out of later tests that count open forms.
                DialogBox.CloseToast();
            }
        }

        [Theory]
        [InlineData("abc")]
        [InlineData("65536")]
        public void BadPortIsRefusedAndWritesNothing(string text)
        {
            using (new RegistryScratch(RdpKey, "PortNumber"))
            using (Form1 form = new Form1())
            {
                object before = PortValue();
                form.Show();
                form.textboxPort.Text = text;
                // The error box blocks inside PerformClick, so its answer has to be scheduled
                // first.
                Ui.OnDialog(dialog => Ui.Click(dialog, "OK"));
                form.buttonSet.PerformClick();
                // Nothing was written, so the value is what it was before, null included.
                Assert.Equal(before, PortValue());
            }
        }
    }
}
