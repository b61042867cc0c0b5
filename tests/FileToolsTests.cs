/*
 * Checks that FileTools.addAcl clears the read-only attribute: the file overload clears it on that
 * file alone, and the directory overload clears it on every file and folder below the directory,
 * the directory included. The tree is built under a random temp folder and deleted in the finally
 * block.
 */
using System.IO;
using System.Security.AccessControl;
using ClassLibrary;
using Xunit;

namespace Tests
{
    public class FileToolsTests
    {
        static bool ReadOnly(string path)
        {
            return (File.GetAttributes(path) & FileAttributes.ReadOnly) != 0;
        }

        [Fact]
        public void AddAclClearsReadOnlyDownTheTreeAndOnAFile()
        {
            string root = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            string sub = Path.Combine(root, "sub");
            string[] files = { Path.Combine(root, "a.txt"), Path.Combine(sub, "b.txt"), Path.Combine(root, "c.txt") };
            Directory.CreateDirectory(sub);
            foreach (string file in files)
                File.WriteAllText(file, "x");
            // Directories are marked read-only as well, so the tree call must clear them too.
            string[] paths = { files[0], files[1], files[2], sub, root };
            foreach (string path in paths)
                new FileInfo(path).Attributes |= FileAttributes.ReadOnly;
            try
            {
                Assert.True(ReadOnly(root));
                FileTools.addAcl(new FileInfo(files[2]), "nobody", FileSystemRights.Read, false, false);
                Assert.False(ReadOnly(files[2]));
                // a.txt is a sibling of c.txt, so it shows that the file call reaches no other
                // file.
                Assert.True(ReadOnly(files[0]));
                FileTools.addAcl(new DirectoryInfo(root), "nobody", FileSystemRights.Read, false, true, false);
                foreach (string path in paths)
                    Assert.False(ReadOnly(path), path);
            }
            finally
            {
                Directory.Delete(root, true);
            }
        }
    }
}
