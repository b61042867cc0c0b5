/*
 * Grants one user an Allow rule on a directory or file. It can also give Read on every ancestor
 * directory up to the root, and can repeat the grant on all files and subdirectories below. The
 * directory overload calls itself and the file overload, always passing flags that stop a callee
 * from climbing again. Failures on a single item's security are ignored, but errors from listing a
 * directory's contents reach the caller.
 */
using System;
using System.IO;
using System.Security.AccessControl;

namespace ClassLibrary
{
    public class FileTools
    {

        public static void addAcl(DirectoryInfo dir, String user, FileSystemRights rights, bool deleteAllOtherRights, Boolean includeSubdir, bool addParentDirectoryReadRights)
        {
            //这里涉及递归算法了，所以如果你是菜鸟的话，最好看着点我一步步来的。
            if (addParentDirectoryReadRights)
            {
                //如果指定了文件夹
                //先获取父节点权限，说明这这个文件或者文件夹至少要权限的访问
                DirectoryInfo parentDir = dir.Parent;
                // Each ancestor gets only Read, added to its existing rules, with recursion and
                // climbing off; for C:\a\b\c the loop visits b, a and C:\ in turn.
                while (parentDir != null)
                {
                    //设置父节点的文件夹查看权限，这里递归实现的
                    addAcl(parentDir, user, FileSystemRights.Read, false, false, false);
                    parentDir = parentDir.Parent;
                }
            }

            //主当前文件夹的权限设置
            try
            {
                if ((dir.Attributes & FileAttributes.ReadOnly) != 0)
                {
                    // Replaces all attributes with Normal, which clears hidden, system and other
                    // flags as well as read-only.
                    dir.Attributes = FileAttributes.Normal;
                }
                DirectorySecurity dSecurity = dir.GetAccessControl();
                //如果需要删除之前权限只剩一个权限
                if (deleteAllOtherRights)
                {
                    // SetAccessRule drops this user's existing Allow rules on the item before
                    // adding the new one; rules for other users and Deny rules stay.
                    dSecurity.SetAccessRule(new FileSystemAccessRule(user, rights, AccessControlType.Allow));
                }
                //否则叠加这个权限
                else
                {
                    dSecurity.AddAccessRule(new FileSystemAccessRule(user, rights, AccessControlType.Allow));
                }
                dir.SetAccessControl(dSecurity);
            }
            catch (Exception) { 
            }
            //递归的修改文件夹下面文件权限
            if (includeSubdir)
            {
                // The rule has no inheritance flags and covers only the one item, which is why
                // each file and subdirectory gets its own copy during this walk.
                foreach (FileInfo file in dir.GetFiles())
                {
                    //文件权限设置函数，注意这里没有递归到底层，只到文件这一层。
                    addAcl(file, user, rights, deleteAllOtherRights, false);
                }
                foreach (DirectoryInfo d in dir.GetDirectories())
                {
                    //递归调用文件夹权限设置，非常简单的实现哦。
                    addAcl(d, user, rights, deleteAllOtherRights, includeSubdir, false);
                }
            }
        }

        public static void addAcl(FileInfo file, string user, FileSystemRights rights, bool deleteAllOtherRights, bool addParentDirectoryReadRights)
        {
            if (addParentDirectoryReadRights)
            {
                DirectoryInfo parentDir = file.Directory;
                while (parentDir != null)
                {
                    addAcl(parentDir, user, FileSystemRights.Read, false, false, false);
                    parentDir = parentDir.Parent;
                }
            }
            try
            {
                if ((file.Attributes & FileAttributes.ReadOnly) != 0)
                {
                    file.Attributes = FileAttributes.Normal;
                }
                FileSecurity fSecurity = file.GetAccessControl();
                if (deleteAllOtherRights)
                {
                    fSecurity.SetAccessRule(new FileSystemAccessRule(user, rights, AccessControlType.Allow));
                }
                else
                {
                    fSecurity.AddAccessRule(new FileSystemAccessRule(user, rights, AccessControlType.Allow));
                }
                file.SetAccessControl(fSecurity);
            }
            catch (Exception)
            {
            }
        }
    }
}
