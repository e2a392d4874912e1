/*
 * Reads the whole stream into a queue of lines when constructed, so the next line can be peeked at
 * before it is consumed.
 */
using System.Collections.Generic;
using System.IO;

namespace TelecontrolCore.Data.Mapping.Read
{
    class CMyStreamReader
    {
        private Queue<string> _ReaderQueue = new Queue<string>();
        public bool EndOfStream { get { return _ReaderQueue.Count == 0; } }

        public CMyStreamReader(Stream stStream)
        {
            StreamReader StreamReader = new StreamReader(stStream);
            while (!StreamReader.EndOfStream)
            {
                this._ReaderQueue.Enqueue(StreamReader.ReadLine());
            }
        }
        /// <summary>
        /// ReadLine and PeekLine throw InvalidOperationException once the queue is empty, so check
        /// EndOfStream first.
        /// </summary>
        public string ReadLine()
        {
            return this._ReaderQueue.Dequeue();
        }

        public string PeekLine()
        {
            return this._ReaderQueue.Peek();
        }
    }
}
