/*
 * Writes trace output to the console, prefixing each message with the local time and, for the
 * category overloads, with the category before the message.
 */
using System;
using System.Diagnostics;

namespace brivatia.online.sync.common.logs {
    public class CTraceListenerConsole : TraceListener {

        public override void Write(string message) {
            Console.Write(DateTime.Now.ToString() + ": " + message);
        }
        public override void WriteLine(string message) {
            Console.WriteLine(DateTime.Now.ToString() + ": " + message);
        }
        /// <summary>
        /// Routes through the single-argument Write so the timestamp is added once, giving "time:
        /// category, message".
        /// </summary>
        public override void Write(string message, string category) {
            Write(category + ", " + message);
        }
        public override void WriteLine(string message, string category) {
            WriteLine(category + ", " + message);
        }

    }

}
