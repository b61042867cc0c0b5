using System;
using System.Linq;
using System.Reflection;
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
        /// Runs the action on the first modal form once one shows up, from a timer that the modal
        /// loop of the call under test keeps ticking. After ten seconds without one, every modal
        /// form is ended with Abort so that a test fails instead of hanging.
        /// </summary>
        public static void OnDialog(Action<Form> action)
        {
            Timer timer = new Timer { Interval = 100 };
            int ticksLeft = 100;
            timer.Tick += delegate
            {
                Form dialog = Application.OpenForms.Cast<Form>().FirstOrDefault(form => form.Modal && form.Visible);
                if (dialog != null)
                {
                    timer.Dispose();
                    action(dialog);
                    return;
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

        public static void Click(Form form, string buttonText)
        {
            form.Controls.OfType<Button>().Single(button => button.Text == buttonText).PerformClick();
        }

        /// <summary>
        /// Hands the control one WM_CHAR message a character, as a keystroke does. SendKeys needs an
        /// active window, which Xvfb without a window manager never has.
        /// </summary>
        public static void Type(Control control, string text)
        {
            MethodInfo wndProc = typeof(Control).GetMethod("WndProc", BindingFlags.NonPublic | BindingFlags.Instance);
            foreach (char c in text)
                wndProc.Invoke(control, new object[] { Message.Create(control.Handle, 0x0102, (IntPtr)c, IntPtr.Zero) });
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
