/*
 * Writes trace output to the named file, stamping each WriteLine message with the current local
 * date and time.
 */
using System;
using System.Diagnostics;

namespace East.WordTalker
{
    public class DebugTraceListener : TextWriterTraceListener
    {
        public DebugTraceListener(string fileName) : base(fileName) { }

        public override void WriteLine(string message)
        {
            base.WriteLine(DateTime.Now + " " + message);
        }
    }
}
