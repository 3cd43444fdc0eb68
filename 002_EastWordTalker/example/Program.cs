// The example host: plays Word's part for the add-in (the stand-in Word, its ribbon host and task panes) and drives it
// with commands read from standard input. What it shows is printed by the stand-ins.
using System;
using System.IO;
using System.Threading;
using East.WordTalker;
using Microsoft.Office.Core;
using Microsoft.Office.Interop.Word;
using Microsoft.Office.Tools;

static class Program
{
    /// <summary>
    /// Exits with 1 unless the single argument names an existing file.
    /// </summary>
    static int Main(string[] args)
    {
        if (args.Length != 1 || !File.Exists(args[0]))
        {
            Console.Error.WriteLine("usage: mono WordTalkerHost.exe DOCUMENT.txt < COMMANDS");
            return 1;
        }
        // The ribbon is loaded and the add-in started before the document opens, so commands act
        // on an add-in that is already running.
        var word = new Application();
        var addIn = new ThisAddIn(word, new CustomTaskPaneCollection());
        var ribbon = new RibbonHost(addIn.CreateRibbonExtensibilityObject());
        ribbon.Load();
        addIn.Startup();
        word.Documents.Open(Path.GetFullPath(args[0]));
        string line;
        while ((line = Console.ReadLine()) != null)
        {
            // Splitting with null separators splits on whitespace and drops empty entries, so a
            // blank line yields no tokens and is skipped without error.
            var command = line.Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
            try
            {
                if (command.Length == 3 && command[0] == "select")
                {
                    word.Selection.SetRange(int.Parse(command[1]), int.Parse(command[2]));
                }
                else if (command.Length == 2 && command[0] == "wait")
                {
                    Thread.Sleep(int.Parse(command[1]));
                }
                else if (command.Length == 1 || command.Length == 2)
                {
                    // Any one- or two-token line not matched above is treated as a ribbon control
                    // id with an optional argument, so "select 5" or a bare "wait" reach Execute
                    // too.
                    ribbon.Execute(command[0], command.Length == 2 ? command[1] : null);
                }
                else if (command.Length > 0)
                {
                    throw new FormatException("a command is a control id with at most one argument, select START END or wait MS");
                }
            }
            catch (Exception ex)
            {
                // A failing command, including one with a bad number, is reported and the loop
                // goes on to the next line.
                Console.Error.WriteLine($"bad command: {line} ({ex.Message})");
            }
        }
        addIn.Shutdown();
        return 0;
    }
}
