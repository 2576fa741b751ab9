/*
 * Declares the command-line switches read by the CommandLineParser library. Each property's Option
 * attribute gives its short letter, long name, default and help text, and the parser fills an
 * instance from the arguments. Any switch that is left out keeps its Default.
 */
using CommandLine;
using System;
using System.Linq;

namespace Portals
{
    public class CommandLineOptions
    {
        [Option('a', "Action", Default = CommandLineAction.NONE, HelpText = "The action to be performed. 1 = Create New Portal, 2 = Apply a Layout")]
        public CommandLineAction Action { get; set; }

        [Option('p', "Path", Default = null, HelpText = "The path to the folder where the portal will be created from.")]
        public string Path { get; set; }

        /// <summary>
        /// If the geometry switches are omitted, the window is 500 by 300 at 10,10. That differs
        /// from the 375 by 225 size a new Portal object starts with.
        /// </summary>
        [Option('x', "XPos", Default = 10, HelpText = "Portal Window X position.")]
        public int X { get; set; }

        [Option('y', "YPos", Default = 10, HelpText = "Portal Window Y position.")]
        public int Y { get; set; }

        [Option('w', "Width", Default = 500, HelpText = "Portal Window width.")]
        public int Width { get; set; }

        [Option('h', "Height", Default = 300, HelpText = "Portal Window height.")]
        public int Height { get; set; }

        [Option('c', "CreateFolderIfNotExist", Default = false, HelpText = "Create the folder if the passed folder name is missing or ommitted.")]
        public bool CreateFolderIfNotExist { get; set; }

        [Option('n', "Name", Default = null, HelpText = "The name of the layout or settings profile to be applied.")]
        public string Name { get; set; }


    }

}
