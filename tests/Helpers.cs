using System;
using System.Windows.Forms;
using Microsoft.Win32;
using Xunit;

// The forms share one screen and the tests share HKLM, so they run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
    static class Ui
    {
        /// <summary>
        /// Clicks the first visible button with this caption on any open form once one shows up,
        /// from a timer that the modal loop of the call under test keeps ticking. After ten seconds
        /// without one, every modal form is ended with Abort so that a test fails instead of hanging.
        /// </summary>
        public static void ClickLater(string buttonText)
        {
            Timer timer = new Timer { Interval = 100 };
            int ticksLeft = 100;
            timer.Tick += delegate
            {
                foreach (Form form in Application.OpenForms)
                {
                    foreach (Control control in form.Controls)
                    {
                        if (control is Button && control.Visible && control.Text == buttonText)
                        {
                            timer.Dispose();
                            ((Button)control).PerformClick();
                            return;
                        }
                    }
                }
                if (--ticksLeft > 0)
                    return;
                timer.Dispose();
                foreach (Form form in Application.OpenForms)
                    if (form.Modal)
                        form.DialogResult = DialogResult.Abort;
            };
            timer.Start();
        }

        /// <summary>
        /// Pumps window messages until the condition holds or the seconds run out.
        /// </summary>
        public static bool WaitUntil(Func<bool> condition, int seconds)
        {
            DateTime end = DateTime.Now.AddSeconds(seconds);
            while (!condition())
            {
                if (DateTime.Now > end)
                    return false;
                Application.DoEvents();
                System.Threading.Thread.Sleep(20);
            }
            return true;
        }
    }

    /// <summary>
    /// Takes back, on Dispose, what a test writes under one HKEY_LOCAL_MACHINE key: the topmost key
    /// of its path that did not exist before, or, when the whole path did, one value as it was.
    /// </summary>
    sealed class RegistryScratch : IDisposable
    {
        readonly string createdKey;
        readonly string keyPath;
        readonly string valueName;
        readonly object oldValue;

        public RegistryScratch(string keyPath, string valueName = null)
        {
            this.keyPath = keyPath;
            this.valueName = valueName;
            string path = null;
            foreach (string part in keyPath.Split('\\'))
            {
                path = path == null ? part : path + "\\" + part;
                using (RegistryKey key = Registry.LocalMachine.OpenSubKey(path))
                {
                    if (key == null)
                    {
                        createdKey = path;
                        return;
                    }
                }
            }
            if (valueName != null)
                oldValue = Registry.GetValue(Registry.LocalMachine.Name + "\\" + keyPath, valueName, null);
        }

        public void Dispose()
        {
            if (createdKey != null)
            {
                Registry.LocalMachine.DeleteSubKeyTree(createdKey, false);
                return;
            }
            if (valueName == null)
                return;
            using (RegistryKey key = Registry.LocalMachine.OpenSubKey(keyPath, true))
            {
                if (oldValue == null)
                    key.DeleteValue(valueName, false);
                else
                    key.SetValue(valueName, oldValue);
            }
        }
    }
}
