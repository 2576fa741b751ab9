/*
 * Checks CommandLineParser's parsing into CommandLineOptions, and two folder helpers in
 * Utils.Utils: absolute-path validation and numbered folder creation.
 */
using CommandLine;
using System;
using System.IO;
using Xunit;

namespace Portals.Tests
{
    public class CommandLineTests
    {
        /// <summary>
        /// WithParsed runs only when parsing succeeds, so an unknown option or a bad value leaves
        /// parsed null and fails at the NotNull check.
        /// </summary>
        private static CommandLineOptions Parse(params string[] args)
        {
            CommandLineOptions parsed = null;
            Parser.Default.ParseArguments<CommandLineOptions>(args).WithParsed(options => parsed = options);
            Assert.NotNull(parsed);
            return parsed;
        }

        [Fact]
        public void ActionsByNumberWithTheirOptionsAndDefaults()
        {
            // Only -a, -p and -c are given, so X, Y, Width and Height must come out as their
            // defaults 10, 10, 500 and 300.
            var options = Parse("-a", "1", "-p", "/tmp/some folder", "-c");

            Assert.Equal(CommandLineAction.NEW_PORTAL, options.Action);
            Assert.Equal("/tmp/some folder", options.Path);
            Assert.True(options.CreateFolderIfNotExist);
            Assert.Equal((10, 10, 500, 300), (options.X, options.Y, options.Width, options.Height));

            var layout = Parse("-a", "2", "-n", "Work");
            Assert.Equal(CommandLineAction.APPLY_LAYOUT, layout.Action);
            Assert.Equal("Work", layout.Name);
            Assert.Equal(CommandLineAction.APPLY_SETTINGS_PROFILE, Parse("-a", "3", "-n", "Dark").Action);
            // When -a is left out, the action is NONE even though a name is given.
            Assert.Equal(CommandLineAction.NONE, Parse("-n", "Work").Action);
        }

        [Fact]
        public void DirectoryPathMustBeAbsoluteAndExist()
        {
            string existing = Directory.CreateTempSubdirectory().FullName;

            // A relative path and an absolute path to a folder that does not exist are both
            // rejected; only the existing temporary folder passes.
            Assert.False(Utils.Utils.IsDirectoryPathValidAndExists("relative/folder"));
            Assert.False(Utils.Utils.IsDirectoryPathValidAndExists(Path.Combine(existing, "missing")));
            Assert.True(Utils.Utils.IsDirectoryPathValidAndExists(existing));
        }

        [Fact]
        public void GenerateFolderNameCreatesFirstFreeNumberedFolder()
        {
            string parent = Directory.CreateTempSubdirectory().FullName;
            // "New Folder (1)" is already taken, so the helper must skip it, then create and
            // return "New Folder (2)".
            Directory.CreateDirectory(parent + "\\New Folder (1)");

            string generated = Utils.Utils.GenerateFolderName("New Folder", parent);

            Assert.Equal(parent + "\\New Folder (2)", generated);
            Assert.True(Directory.Exists(generated));
            Directory.Delete(generated);
            Directory.Delete(parent + "\\New Folder (1)");
        }
    }
}
