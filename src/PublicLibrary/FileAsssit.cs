/*
 * Unpacks a zip archive into a folder and packs every file under a folder into a zip whose entry
 * names are relative to it. Both methods treat backslash and '/' alike, and unpacking refuses any
 * entry that would land outside the target folder.
 */
using System.IO;
using ICSharpCode.SharpZipLib.Zip;

namespace smokeRpt
{
    // docx的解压与压缩
    static class FileAsssit
    {
        public static void UnZipFile(string zipFile, string dir)
        {
            // 条目只能解压到dir之内（\与/都是分隔符）
            string root = Path.GetFullPath(dir.Replace('\\', '/')).TrimEnd(Path.DirectorySeparatorChar) + Path.DirectorySeparatorChar;
            using (ZipInputStream zip = new ZipInputStream(File.OpenRead(zipFile)))
            {
                ZipEntry entry;
                while ((entry = zip.GetNextEntry()) != null)
                {
                    string target = Path.Combine(dir, entry.Name);
                    // Example: an entry named "../x.xml" resolves above root and stops the
                    // extraction with an exception, while files from earlier entries stay on disk.
                    if (!Path.GetFullPath(target.Replace('\\', '/')).StartsWith(root))
                        throw new InvalidDataException("压缩包中的路径不在目录内：" + entry.Name);
                    // File entries need their parent folder made first, because an archive need
                    // not list folder entries.
                    Directory.CreateDirectory(entry.IsDirectory ? target : Path.GetDirectoryName(target));
                    if (entry.IsFile)
                    {
                        using (FileStream fs = File.Create(target))
                            zip.CopyTo(fs);
                    }
                }
            }
        }

        // 条目名相对于dir，以'/'分隔
        public static void ZipFile(string dir, string zipFile)
        {
            string root = dir.Replace('\\', '/').TrimEnd('/') + "/";
            using (ZipOutputStream zip = new ZipOutputStream(File.Create(zipFile)))
            {
                // Entries are written without Zip64 extensions.
                zip.UseZip64 = UseZip64.Off;
                foreach (string file in Directory.GetFiles(dir, "*", SearchOption.AllDirectories))
                {
                    // Example: dir "C:\w\d" and file "C:\w\d\word\a.xml" give root "C:/w/d/" and
                    // entry "word/a.xml". This relies on GetFiles returning paths that begin with
                    // dir as passed.
                    zip.PutNextEntry(new ZipEntry(file.Replace('\\', '/').Substring(root.Length)));
                    using (FileStream fs = File.OpenRead(file))
                        fs.CopyTo(zip);
                }
            }
        }
    }
}
