/*
 * Writes timing and entry/exit lines to System.Diagnostics.Trace, labelled with the calling
 * method's name and using its declaring type's name as the category. Each public method captures
 * the caller's frame through GetFrame and passes a format whose {0} is that method name to
 * WriteInternal. Measure returns a disposable that logs elapsed times until disposed.
 */
using System;
using System.ComponentModel.Design;
using System.Diagnostics;
using System.Linq;
using System.Runtime.CompilerServices;

namespace East.WordTalker
{
    public class DebugTrace
    {
        public class Measurement : IDisposable
        {
            StackFrame frame;

            Stopwatch stopwatch;

            string format;

            /// <summary>
            /// Elapsed time at the previous Write, used for the per-step figure; Dispose reads it
            /// but does not update it.
            /// </summary>
            TimeSpan last = TimeSpan.Zero;

            public Measurement(StackFrame frame, string format)
            {
                this.frame = frame;
                this.format = format;

                stopwatch = new Stopwatch();
                stopwatch.Start();
            }

            public void Write(string message)
            {
                var format = this.format;
                if (!string.IsNullOrEmpty(message))
                {
                    // Braces in the message are doubled because it becomes part of the format
                    // string; a message "{x}" is then logged literally instead of breaking
                    // string.Format.
                    format += " " + message.Replace("{", "{{").Replace("}", "}}");
                }

                var elapsed = stopwatch.Elapsed;
                WriteInternal(frame, format,
                    elapsed.TotalSeconds.ToString("0.000s"),
                    (elapsed - last).TotalSeconds.ToString("0.000s"));
                last = elapsed;
            }

            public void Dispose()
            {
                // Logs the same two figures as Write but with no message, giving the total time
                // and the time since the last Write.
                stopwatch.Stop();

                var elapsed = stopwatch.Elapsed;
                WriteInternal(frame, format,
                    elapsed.TotalSeconds.ToString("0.000s"),
                    (elapsed - last).TotalSeconds.ToString("0.000s"));
            }
        }

        public static Measurement Measure()
        {
            // The format takes the method name, total elapsed seconds and seconds since the
            // previous Write, so a call at 1.250s after one at 0.800s logs "Method: 1.250s(0.450s)".
            return new Measurement(GetFrame(1), "{0}: {1}({2})");
        }

        public static void Write(string message)
        {
            WriteInternal(GetFrame(1), "{0}: {1}", message);
        }

        public static void Write(string format, params object[] args)
        {
            WriteInternal(GetFrame(1), "{0}: {1}", string.Format(format, args));
        }

        public static void Write(object arguments)
        {
            // Lists the object's public properties, so Write(new { id = 3 }) logs "Caller: id=3".
            var message = string.Join(", ", arguments.GetType().GetProperties()
                .Select(e => string.Format("{0}={1}", e.Name, e.GetValue(arguments, null))));
            WriteInternal(GetFrame(1), "{0}: {1}", message);
        }

        public static void Entry()
        {
            WriteInternal(GetFrame(1), ">> {0}");
        }

        public static void Entry(object arguments)
        {
            var args = string.Join(", ", arguments.GetType().GetProperties()
                .Select(e => string.Format("{0}={1}", e.Name, e.GetValue(arguments, null))));
            WriteInternal(GetFrame(1), ">> {0}({1})", args);
        }

        public static void Exit()
        {
            WriteInternal(GetFrame(1), "<< {0}");
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private static StackFrame GetFrame(int skipFrames)
        {
            // One extra frame is skipped to pass over GetFrame itself, so GetFrame(1) called from
            // a public method returns that method's caller; NoInlining keeps these frame counts
            // stable.
            return new StackTrace().GetFrame(skipFrames + 1);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private static void WriteInternal(StackFrame frame, string format, params object[] args)
        {
            var method = frame.GetMethod();
            var category = method.DeclaringType.Name;
            Trace.WriteLine(string.Format(format, new[] { method.Name }.Concat(args).ToArray()), category);
        }
    }
}
