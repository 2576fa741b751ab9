/*
 * Checks that FileIOService.Instance.RenameItem renames both a file and a folder within one
 * temporary folder.
 */
using Portals.Services.ProvidedServices;
using System.IO;
using Xunit;

namespace Portals.Tests
{
    public class FileIOServiceTests
    {
        [Fact]
        public void RenameItemRenamesAFileAndAFolder()
        {
            string folder = Directory.CreateTempSubdirectory().FullName;
            string file = Path.Combine(folder, "old.txt");
            File.WriteAllText(file, "content");
            string subfolder = Path.Combine(folder, "Old Folder");
            Directory.CreateDirectory(subfolder);

            FileIOService.Instance.RenameItem(file, Path.Combine(folder, "new.txt"));
            FileIOService.Instance.RenameItem(subfolder, Path.Combine(folder, "New Folder"));

            // The old paths must be gone and the renamed file must keep its content, so a copy
            // that leaves the source behind would fail.
            Assert.False(File.Exists(file));
            Assert.Equal("content", File.ReadAllText(Path.Combine(folder, "new.txt")));
            Assert.False(Directory.Exists(subfolder));
            Assert.True(Directory.Exists(Path.Combine(folder, "New Folder")));
        }
    }
}
