/*
 * Writes add-in diagnostics to one shared TraceSource and prefixes each message with the class and
 * method name of the code that asked for it. The static helpers and the Write methods on each
 * level instance capture the caller's stack frame one level up and hand it to a private Write,
 * which formats, traces and flushes. Measurement times a block used with a using statement,
 * logging total and per-step elapsed time on each Write and on Dispose. Extension methods render
 * an object's public properties or an exception's inner-exception chain as text for those
 * messages.
 */
using System;
using System.Diagnostics;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Text;

namespace East.WordTalker
{
    public class AddInTrace
    {
        /// <summary>
        /// SourceLevels.All lets every event type through the source's own filter, so what is kept
        /// depends on the listeners attached to the "WordTalker" source.
        /// </summary>
        private static TraceSource traceSource = new TraceSource("WordTalker", SourceLevels.All);

        /// <summary>
        /// These are shared per-level instances; the static helpers below route through them, and
        /// callers can also call Write on them directly.
        /// </summary>
        public static AddInTrace Information = new AddInTrace(TraceEventType.Information);
        public static AddInTrace Warning = new AddInTrace(TraceEventType.Warning);
        public static AddInTrace Error = new AddInTrace(TraceEventType.Error);
        public static AddInTrace Critical = new AddInTrace(TraceEventType.Critical);

        private TraceEventType eventType;

        public AddInTrace(TraceEventType eventType)
        {
            this.eventType = eventType;
        }

        /// <summary>
        /// A timer that starts when it is constructed. Its frame is captured once, so every line it
        /// logs names the method that began the measurement rather than the one calling Write or
        /// Dispose.
        /// </summary>
        public class Measurement : IDisposable
        {
            private StackFrame frame;
            private Stopwatch stopwatch;
            private string format;
            /// <summary>
            /// Holds the elapsed time at the previous Write, so the second format slot shows a
            /// per-step interval. It starts at zero, so the first interval equals the total.
            /// </summary>
            private TimeSpan last = TimeSpan.Zero;

            public Measurement(StackFrame frame, string format)
            {
                this.frame = frame;
                this.format = format;
                this.stopwatch = new Stopwatch();
                stopwatch.Start();
            }

            /// <summary>
            /// The format gets {0} as total elapsed time and {1} as time since the previous Write,
            /// e.g. writes at 1.2s and 3.5s log "3.500s" and "2.300s". The message is logged as it
            /// is, braces included.
            /// </summary>
            public void Write(string message)
            {
                string format = this.format;
                if (!string.IsNullOrEmpty(message))
                {
                    // Doubling each brace escapes it for the string.Format call below, so the
                    // message cannot be read as a format placeholder.
                    format += " " + message.Replace("{", "{{").Replace("}", "}}");
                }
                TimeSpan elapsed = stopwatch.Elapsed;
                AddInTrace.Information.Write(frame, string.Format(format, 
                    elapsed.TotalSeconds.ToString("0.000s"),
                    (elapsed - last).TotalSeconds.ToString("0.000s")));
                last = elapsed;
            }

            /// <summary>
            /// Logs a final line without a message. Because last is not updated here, the interval
            /// is the time since the last Write, or the whole span if Write was never called.
            /// </summary>
            public void Dispose()
            {
                stopwatch.Stop();
                TimeSpan elapsed = stopwatch.Elapsed;
                AddInTrace.Information.Write(frame, string.Format(format,
                    elapsed.TotalSeconds.ToString("0.000s"), 
                    (elapsed - last).TotalSeconds.ToString("0.000s")));
            }
        }

        public static Measurement Measure()
        {
            // Frame 1 is the method that called Measure. With this format, 3.5 seconds total after
            // a Write at 1.2 seconds logs "3.500s(2.300s)".
            return new Measurement(new StackTrace().GetFrame(1), "{0}({1})");
        }

        /// <summary>
        /// Each helper builds its StackTrace inside itself, so frame 1 is the code that called the
        /// helper.
        /// </summary>
        public static void TraceInformation(string message)
        {
            Information.Write(new StackTrace().GetFrame(1), message);
        }

        public static void TraceInformation(object arguments)
        {
            // Lists every public property of arguments, e.g. new { Id = 3, Name = "a" } logs
            // "Id=3, Name=a".
            Information.Write(new StackTrace().GetFrame(1), arguments.ToTraceString());
        }

        public static void TraceInformation(string message, object arguments)
        {
            Information.Write(new StackTrace().GetFrame(1), message + " " + arguments.ToTraceString());
        }

        public static void TraceWarning(string message)
        {
            Warning.Write(new StackTrace().GetFrame(1), message);
        }

        public static void TraceWarning(Exception exception)
        {
            Warning.Write(new StackTrace().GetFrame(1), exception.ToTraceString());
        }

        public static void TraceError(string message, Exception exception)
        {
            Error.Write(new StackTrace().GetFrame(1), message + Environment.NewLine + exception.ToTraceString());
        }

        public static void TraceCritical(string message, Exception exception)
        {
            Critical.Write(new StackTrace().GetFrame(1), message + Environment.NewLine + exception.ToTraceString());
        }

        public static void Entry()
        {
            // Entry and Exit mark method boundaries with ">>" and "<<" so the call nesting can be
            // followed in the log.
            Information.Write(new StackTrace().GetFrame(1), ">>");
        }

        public static void Entry(object arguments)
        {
            Information.Write(new StackTrace().GetFrame(1), ">> " + arguments.ToTraceString());
        }

        public static void Exit()
        {
            Information.Write(new StackTrace().GetFrame(1), "<<");
        }

        /// <summary>
        /// NoInlining keeps this method as its own stack frame, so GetFrame(1) is its caller; if it
        /// were inlined, frame 1 would point one level too high.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Write(string message)
        {
            Write(new StackTrace().GetFrame(1), message);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Write(string message, Exception exception)
        {
            Write(new StackTrace().GetFrame(1), message + System.Environment.NewLine + exception.ToTraceString());
        }
        
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void Write(StackFrame frame, string message)
        {
            MethodBase method = frame.GetMethod();
            // DeclaringType.Name is the short type name without its namespace.
            string className = method.DeclaringType.Name;
            traceSource.TraceData(eventType, 0, string.Format("{0} {1} {2}",
                className, method.Name, message));
            traceSource.Flush();
        }
    }

    public static class AddInTraceExtensions
    {
        /// <summary>
        /// Reads the public properties of the runtime type; a property holding null prints with
        /// nothing after "=".
        /// </summary>
        public static string ToTraceString(this object arguments)
        {
            return string.Join(", ", arguments.GetType().GetProperties()
                .Select(e => string.Format("{0}={1}", e.Name, e.GetValue(arguments, null))));
        }

        /// <summary>
        /// Walks the InnerException chain from the outermost exception inward, appending one
        /// ToString result per line. A null exception yields an empty string.
        /// </summary>
        public static string ToTraceString(this Exception ex)
        {
            StringBuilder builder = new StringBuilder();
            while (ex != null)
            {
                builder.AppendLine(ex.ToString());
                ex = ex.InnerException;
            }
            return builder.ToString();
        }
    }
}
