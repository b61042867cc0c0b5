/*
 * Before showing the window, writes each of two library files next to the executable if it is
 * missing, copying the bytes of the embedded resource named "SetRdpPort." plus the file name, then
 * starts the Windows Forms message loop with Form1.
 */
using System;
using System.IO;
using System.Windows.Forms;

namespace SetRdpPort
{
    internal static class Program
    {
        /// <summary>
        /// 应用程序的主入口点。
        /// </summary>
        [STAThread]
        private static void Main()
        {
            string[] _dllName = { "ClassLibrary.dll", "SharpZipLib.dll" };
            foreach (string item in _dllName)
            {
                string _dllPath = Application.StartupPath + "/" + item;
                // Existing files are left untouched, which FileMode.CreateNew below needs, since
                // it throws when the file already exists.
                if (!File.Exists(_dllPath))
                {
                    Stream _stream = typeof(AssemblyMarker).Assembly.GetManifestResourceStream("SetRdpPort." + item);
                    byte[] _byteArray = new byte[_stream.Length];
                    _stream.Read(_byteArray, 0, (int)_stream.Length);
                    _stream.Close();
                    var _fs = new FileStream(_dllPath, FileMode.CreateNew, FileAccess.Write);
                    _fs.Write(_byteArray, 0, _byteArray.Length);
                    _fs.Flush();
                    _fs.Close();
                }
            }
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            Application.Run(new Form1());
        }
    }

    /// <summary>
    /// Empty class that gives typeof a handle on this assembly for reading its embedded resources.
    /// </summary>
    class AssemblyMarker
    {
    }
}
