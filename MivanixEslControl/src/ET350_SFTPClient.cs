/*
 * Uploads local files to an SFTP server on a single background thread, queuing them per label MAC.
 * UploadFiles appends commands to a FIFO stored under the label's MAC in JobQueu and sets Event.
 * The worker wakes, takes the next command of the lowest MAC, connects on demand, creates the
 * remote folder and uploads. SftpClient_Callback then either re-queues a failed file or, once that
 * label's queue is empty, removes the queue and raises UploadCompleteEvent. JobQueu is shared by
 * callers and the worker and is touched only under its own lock; SftpClient_Stop ends the loop.
 */
using Renci.SshNet;
using Renci.SshNet.Common;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Threading;

namespace Mivanix.EslControl
{
    internal class ET350_SFTPClient
    {
        /// <summary>
        /// Created once in the constructor and left null if the SftpClient constructor throws. It
        /// is shared by the worker and the public connect and disconnect methods, which lock on it.
        /// </summary>
        private SftpClient sftpClient;
        /// <summary>
        /// Auto-reset, so each Set releases one WaitOne. Callers set it after queueing work, and
        /// the worker sets it again after each pass.
        /// </summary>
        internal AutoResetEvent Event = new AutoResetEvent(false);
        /// <summary>
        /// Pending commands grouped by label MAC, with 0 used when there is no label. SortedList
        /// keeps the keys ascending, so the worker always serves the lowest MAC and drains that
        /// label's queue before it moves on to the next.
        /// </summary>
        internal SortedList<UInt64, Queue<Command>> JobQueu = new SortedList<UInt64, Queue<Command>>();
        public Thread SftpSessionThread;
        /// <summary>
        /// Read once per worker pass and set only by SftpClient_Stop.
        /// </summary>
        private Boolean StopThreads = false;

        public delegate void UploadStartedDelegate(String path);
        public event UploadStartedDelegate UploadStartedEvent;

        public delegate void UploadCompleteDelegate(string path, EslLabel esl);
        public event UploadCompleteDelegate UploadCompleteEvent;

        public delegate void SftpTransferFailed(Exception ex);
        public event SftpTransferFailed TransferFailedEvent;

        /// <summary>
        /// Base unit of queued work; the MAC of Esl selects the queue it belongs to.
        /// </summary>
        internal class Command
        {
            public EslLabel Esl;
        }
        /// <summary>
        /// One file transfer. RetryCount counts how often the worker has dequeued it, including
        /// failed attempts that were re-queued.
        /// </summary>
        internal class UploadFileInfo : Command
        {
            public String SourcePath;
            public String DestPath;
            public Int64 FileSize;
            public int RetryCount;
        }
        /// <summary>
        /// Builds the client without connecting, because the worker connects lazily. Errors from
        /// creating the client are only logged.
        /// </summary>
        public ET350_SFTPClient(String ip, int port, String user, String pass)
        {
            try
            {
                sftpClient = new SftpClient(ip, port, user, pass);
            }
            catch (Exception ex)
            {
                EslNetworkController.LogException("SFTPClient: " + ex.Message);
            }

            SftpSessionThread = new Thread(SftpSessionThread_DoWork)
            {
                IsBackground = true,
                Priority = ThreadPriority.AboveNormal,
                Name = "SftpSessionThread",
            };

            // The worker ignores the thread argument. The loop below polls every 100 ms until the
            // thread reports alive, so the constructor returns with the worker running.
            SftpSessionThread.Start(this);
            while (!SftpSessionThread.IsAlive)
            {
                Thread.Sleep(100);
            }
        }

        /// <summary>
        /// Connects only when not already connected. Exceptions are logged and swallowed, so
        /// callers must check IsConnected afterwards, as the worker does.
        /// </summary>
        public void SftpClientConnect()
        {
            try
            {
                lock (sftpClient)
                {
                    if (sftpClient != null)
                    {
                        if (!sftpClient.IsConnected)
                        {
                            sftpClient.Connect();
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                EslNetworkController.LogException("SFTPClient connect: " + ex.Message);
            }
        }

        /// <summary>
        /// Mirror of SftpClientConnect: disconnects only when connected and only logs failures.
        /// </summary>
        public void Disconnect()
        {
            try
            {
                lock (sftpClient)
                {
                    if (sftpClient != null)
                    {
                        if (sftpClient.IsConnected)
                        {
                            sftpClient.Disconnect();
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                EslNetworkController.LogException("SFTPClient disconnect: " + ex.Message);
            }
        }
        /// <summary>
        /// Each pass waits for Event, takes at most one command under the lock, and uploads it
        /// outside the lock so callers can keep queueing during a transfer.
        /// </summary>
        private void SftpSessionThread_DoWork(Object sender)
        {
            while (!StopThreads)
            {
                try
                {
                    if (Event.WaitOne())
                    {
                        Command c = null;
                        UInt64 key = 0;
                        lock (JobQueu)
                        {
                            if ((JobQueu != null) && (JobQueu.Count != 0))
                            {
                                // Keys[0] is the smallest MAC. An empty queue under that key is
                                // removed in this pass, and nothing is uploaded until the next
                                // pass.
                                key = JobQueu.Keys[0];
                                if (JobQueu[key].Count == 0)
                                {
                                    JobQueu.Remove(key);
                                }
                                else
                                {
                                    c = JobQueu[key].Dequeue();
                                }
                            }
                        }
                        // c is null when there was nothing to take. The exact type check means
                        // only UploadFileInfo instances are handled.
                        if (c?.GetType() == typeof(UploadFileInfo))
                        {
                            UploadFileInfo u = (UploadFileInfo)c;
                            u.RetryCount++;
                            // The count is raised before every attempt, so the 11th dequeue of the
                            // same file removes the whole queue for its MAC, including files
                            // behind it, and no completion event is raised.
                            if (u.RetryCount > 10)
                            {
                                lock (JobQueu)
                                {
                                    JobQueu.Remove(key);
                                }
                                Event.Set();
                                continue;
                            }

                            SftpClientConnect();
                            if (sftpClient.IsConnected)
                            {
                                // Example: with WorkingDirectory "/home" and DestPath "img\a.png"
                                // the folder becomes "/home/img" and the target "/home/img/a.png".
                                // The remote file name comes from SourcePath, not from DestPath.
                                String dir = Path.Combine(sftpClient.WorkingDirectory, Path.GetDirectoryName(u.DestPath)).Replace('\\', '/');
                                String newfile = dir + "/" + Path.GetFileName(u.SourcePath);

                                if (!sftpClient.Exists(dir))
                                {
                                    sftpClient.CreateDirectory(dir);
                                }

                                try
                                {
                                    using (FileStream fs = File.OpenRead(u.SourcePath))
                                    {
                                        sftpClient.UploadFile(fs, newfile);
                                        // 100 reports success; the 0xFFFF below reports failure,
                                        // which SftpClient_Callback treats as a request to
                                        // re-queue.
                                        SftpClient_Callback(u, 100);
                                    }
                                }
                                catch (Exception ex)
                                {
                                    EslNetworkController.LogException("Upload of " + u.SourcePath + " failed: " + ex.Message);
                                    SftpClient_Callback(u, 0xFFFF);
                                }
                            }
                            else
                            {
                                // Handled by the outer catch, which logs, disconnects and raises
                                // TransferFailedEvent. The command already taken from the queue is
                                // not put back on this path.
                                throw new IOException("Failed to open SFTP connection");
                            }
                        }
                        // Set on every pass, even when nothing was dequeued, so the next WaitOne
                        // returns at once and the loop cycles at about the pace of the 1 ms sleep
                        // until stopped.
                        Event.Set();
                    }
                    try
                    {
                        // A Thread.Interrupt during this sleep is traced, and the loop continues.
                        Thread.Sleep(1);
                    }
                    catch (ThreadInterruptedException ex)
                    {
                        Trace.WriteLine(ex.Message);
                    }
                }
                catch (Exception ex)
                {
                    EslNetworkController.LogException("SFTPClient: " + ex.Message);
                    // Set again so the next pass resumes with the remaining queued work.
                    Event.Set();

                    try
                    {
                        if (sftpClient.IsConnected)
                        {
                            sftpClient.Disconnect();
                        }
                        OnSftpTransferFailed(ex);
                    }
                    catch (Exception ee)
                    {
                        OnSftpTransferFailed(ee);
                    }
                }
            }
            // Reached only after SftpClient_Stop; the session is closed once the loop exits.
            Disconnect();
        }

        public void SftpClient_Stop()
        {
            // The flag is followed by a wake-up so that a blocked WaitOne returns. The worker
            // finishes its current pass before it sees the flag.
            StopThreads = true;
            Event.Set();
        }

        private void SftpClient_Callback(UploadFileInfo fileinfo, UInt64 uploaded)
        {
            if (fileinfo != null)
            {
                EslLabel esl = fileinfo.Esl;
                // Same MAC rule as UploadFiles, so the file maps back to the queue it was taken
                // from.
                UInt64 mac = (esl == null ? 0 : esl.MAC.Int64);
                bool complete = false;
                lock (JobQueu)
                {
                    // If Purge removed the key meanwhile, neither re-queueing nor completion
                    // happens.
                    if (JobQueu.ContainsKey(mac))
                    {
                        if (uploaded != 0xFFFF)
                        {
                            // Completion is reported only when this label's queue is empty. A
                            // success with more files still queued raises nothing.
                            if (JobQueu[mac].Count == 0)
                            {
                                JobQueu.Remove(mac);
                                complete = true;
                            }
                        }
                        else
                        {
                            // A failed file goes to the back of its label's queue, so the label's
                            // other files are tried before it again.
                            JobQueu[mac].Enqueue(fileinfo);
                        }

                    }
                }
                // Raised outside the lock, as its handlers may queue files or stop the station.
                if (complete)
                    OnUploadComplete(fileinfo.SourcePath, fileinfo.Esl);
                EslNetworkController.LogMessage("Callback UploadFile: " + fileinfo.SourcePath);
                Event.Set();
            }
        }
        internal void UploadFiles(string[] files, String DestinationFolder, EslLabel eslLabel)
        {
            lock (JobQueu)
            {
                if (files != null)
                {
                    // An empty array returns without creating a queue for the label.
                    if (files.Length == 0)
                    {
                        return;
                    }
                }

                // Files without a label share key 0.
                UInt64 mac = (eslLabel == null ? 0 : eslLabel.MAC.Int64);
                Queue<Command> q = null;
                if (!JobQueu.ContainsKey(mac))
                {
                    q = new Queue<Command>();
                    JobQueu.Add(mac, q);
                }
                else
                {
                    q = JobQueu[mac];
                }
                for (int ix = 0; ix < files.Length; ix++)
                {
                    UploadFileInfo fileinfo = new UploadFileInfo
                    {
                        Esl = eslLabel,
                        SourcePath = files[ix],
                        DestPath = DestinationFolder + Path.GetFileName(files[ix]),
                        FileSize = new FileInfo(files[ix]).Length,
                    };
                    q.Enqueue(fileinfo);
                }
                // Wakes the worker only after all files are in, while the lock is still held.
                Event.Set();
            }
        }

        public void Purge(EslLabel e)
        {
            // Drops every pending file of the label. A file the worker has already dequeued still
            // uploads, but its callback then finds no key and raises no completion.
            lock (JobQueu)
            {
                UInt64 mac = (e == null ? 0 : e.MAC.Int64);
                if (JobQueu.ContainsKey(mac))
                {
                    JobQueu.Remove(mac);
                }
            }
        }

        internal void OnUploadComplete(string path, EslLabel esl)
        {
            // Handlers run on the calling thread, which for completion is the worker thread.
            UploadCompleteEvent?.Invoke(path, esl);
        }
        internal void OnUploadStartedEvent(string path)
        {
            UploadStartedEvent?.Invoke(path);
        }
        internal void OnSftpTransferFailed(Exception ex)
        {
            TransferFailedEvent?.Invoke(ex);
        }
    }
}
