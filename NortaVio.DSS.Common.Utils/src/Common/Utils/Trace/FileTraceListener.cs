/*
 * Sends trace output to one text file. The file is opened for appending when the listener is
 * constructed and stays open until Close, after which writing or flushing throws
 * ObjectDisposedException.
 */
using System;
using System.Diagnostics;
using System.IO;

namespace NortaVio.DSS.Common.Utils.Trace
{
    public class FileTraceListener : TraceListener
    {
        private readonly string filePath;
        private StreamWriter fileStreamWriter;

        public FileTraceListener(string filePath)
        {
            this.filePath = filePath ?? throw new ArgumentNullException("filePath");
            string directoryName = Path.GetDirectoryName(this.filePath);
            // A bare file name has an empty directory part, which Directory.Exists reports as
            // missing, so only paths whose folder already exists are accepted.
            if (!Directory.Exists(directoryName))
                throw new ArgumentException("Каталог " + directoryName + " для записи трассировки не существует.");
            // Passing true appends to an existing trace file rather than overwriting it.
            fileStreamWriter = new StreamWriter(this.filePath, true);
        }

        public override void Write(string message)
        {
            if (fileStreamWriter == null)
                throw new ObjectDisposedException("fileStreamWriter");
            fileStreamWriter.Write(message);
        }

        public override void WriteLine(string message)
        {
            if (fileStreamWriter == null)
                throw new ObjectDisposedException("fileStreamWriter");
            fileStreamWriter.WriteLine(message);
        }

        public override void Flush()
        {
            if (fileStreamWriter == null)
                throw new ObjectDisposedException("fileStreamWriter");
            fileStreamWriter.Flush();
        }

        public override void Close()
        {
            // Close may be called more than once; nulling the writer is what makes Write,
            // WriteLine and Flush throw afterwards.
            fileStreamWriter?.Flush();
            fileStreamWriter?.Close();
            fileStreamWriter = null;
        }
    }
}
