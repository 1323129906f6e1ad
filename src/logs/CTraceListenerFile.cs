/*
 * Writes trace output to a new log file named with the local time at creation, to the second, plus
 * .log. The constructor opens the file and writes a header. Each Write or WriteLine then adds an
 * "Event at" stamp, an optional category and the message, and flushes at once. Dispose flushes and
 * closes the file, and I/O failures in opening, writing and closing are caught and ignored.
 */
using System;
using System.IO;
using System.Diagnostics;

namespace brivatia.online.sync.common.logs {
    public class CTraceListenerFile : TraceListener {

        private string strPath = string.Empty;
        /// <summary>
        /// Two listeners created in the same second in the same folder get the same name. The
        /// second one's open fails against the first one's write handle, so the second listener
        /// writes nothing.
        /// </summary>
        private string strFile = DateTime.Now.ToString("yyyyMMddHHmmss") + ".log";
        private FileStream objFS = null;
        private TextWriter objTW = null;

        /// <summary>
        /// With no path, strPath stays empty and the file is created in the process's current
        /// directory.
        /// </summary>
        public CTraceListenerFile() {
            mOpen();
        }

        public CTraceListenerFile(string path) {
            strPath = CSUtils.PathComplete(path);
            mOpen();
        }

        private void mClose() {

            if (objFS == null) return;

            try {
                objTW.Flush();
                objFS.Flush();
                objFS.Close();
                objFS = null;
                objTW = null;
            }
            catch {
                // do nothing
            }

        }

        private void mOpen() {

            try {
                objFS = File.Open(strPath + strFile, FileMode.Create, FileAccess.Write, FileShare.Read);
                objTW = new StreamWriter(objFS);
                // This header goes through the overridden WriteLine, so it also gets an "Event at"
                // prefix.
                WriteLine("Log started at " + DateTime.Now.ToString() + Environment.NewLine);
            }
            catch {
                objTW = null;
                objFS = null;
            }

        }

        private void mWrite(string data) {

            try {
                // After a failed open both writers are null, so every write is silently dropped.
                if (objFS == null) return;
                if (objTW == null) return;
                objTW.Write(data);
                objTW.Flush();
            }
            catch {
                // do nothing
            }

        }

        public override void Write(string message) {
            mWrite("Event at " + DateTime.Now.ToString() + Environment.NewLine + message);
        }
        public override void WriteLine(string message) {
            mWrite("Event at " + DateTime.Now.ToString() + Environment.NewLine + message + Environment.NewLine);
        }
        public override void Write(string message, string category) {
            mWrite("Event at " + DateTime.Now.ToString() + " category " + category + Environment.NewLine + message);
        }
        public override void WriteLine(string message, string category) {
            mWrite("Event at " + DateTime.Now.ToString() + " category " + category + Environment.NewLine + message + Environment.NewLine);
        }

        protected override void Dispose(bool disposing) {

            mClose();
            base.Dispose(disposing);

        }

    }

}
