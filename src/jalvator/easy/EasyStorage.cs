/*
 * Wraps XNA storage so game code can pick a storage device and then read or write named files in
 * one container, either blocking or through a queue. Callers run select first and poll checkDevice
 * until the selector callback has stored a device. save and load open the container and wait for
 * it, while ReqLoad and ReqSave only queue a request that update advances one step per call. Every
 * path passes the opened stream to a caller delegate whose bool result chooses between NONE and
 * READ or WRITE, and the public error field keeps the outcome of the latest operation.
 */
using System;
using System.IO;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Storage;

namespace jalvator.easy {
    public class EasyStorage {

        public enum ERROR {
            NONE,
            CONNECT, //接続されていない
            NOFILE, //データがみつからない
            READ, //読み込み出来ない
            WRITE, //書き込み出来ない
        }

        public enum RESULT { BUSY, OK, NO }

        /// <summary>
        /// Load and save callbacks receive the open stream and return false to report failure. The
        /// queued path can also pass null when no device is connected or the file is missing, so
        /// these callbacks must accept a null stream.
        /// </summary>
        public delegate bool LoadDelegate(Stream stream);
        public delegate bool SaveDelegate(Stream stream);

        /// <summary>
        /// One queued request. Each constructor sets exactly one of load and save, and async_idle
        /// uses that to tell loads from saves.
        /// </summary>
        protected struct AsyncCell {
            public string name;
            public LoadDelegate load;
            public SaveDelegate save;

            public AsyncCell(string name, LoadDelegate load) {
                this.name = name;
                this.load = load;
                this.save = null;
            }

            public AsyncCell(string name, SaveDelegate save) {
                this.name = name;
                this.load = null;
                this.save = save;
            }
        }

        protected enum Task {
            Idle,
            Load,
            Save,
        }

        /// <summary>
        /// Container name passed to every BeginOpenContainer call; select sets it, so select must
        /// run before any file operation.
        /// </summary>
        protected string cont_name = "";

        protected Task task;
        protected Queue<AsyncCell> async_table;
        /// <summary>
        /// The request being worked on and its pending container open; both stay in use from
        /// async_idle until async_load or async_save returns true.
        /// </summary>
        protected AsyncCell cell;
        protected IAsyncResult async_result;

        protected StorageDevice device;
        /// <summary>
        /// True while the device selector is open; it stops a second select and makes checkDevice
        /// report BUSY.
        /// </summary>
        protected bool dev_select;

        public ERROR error;

        public EasyStorage() {
            device = null;
            dev_select = false;

            error = ERROR.NONE;

            async_table = new Queue<AsyncCell>();
            task = Task.Idle;
        }

        public void update() {
            async();
        }

        /// <summary>
        /// Clears the old device before showing the selector, so isConnect stays false until
        /// GetStorageDevice runs when the selector completes.
        /// </summary>
        public void select(string name) {
            if (dev_select) return;
            cont_name = name;
            device = null;
            dev_select = true;
            StorageDevice.BeginShowSelector(GetStorageDevice, null);
        }

        public void select(PlayerIndex no, string name) {
            if (dev_select) return;
            cont_name = name;
            device = null;
            dev_select = true;
            StorageDevice.BeginShowSelector(no, GetStorageDevice, null);
        }

        private void GetStorageDevice(IAsyncResult result) {
            device = StorageDevice.EndShowSelector(result);
            dev_select = false;
        }

        /// <summary>
        /// Polling result of select: BUSY while the selector is open, then OK with a device, or NO
        /// when the selector gave none.
        /// </summary>
        public RESULT checkDevice() {
            if (dev_select) return RESULT.BUSY;
            if (device != null) return RESULT.OK;
            return RESULT.NO;
        }

        public bool isConnect() {
            return device != null && device.IsConnected;
        }

        public bool save(string name, SaveDelegate write) {
            if (!isConnect()) {
                error = ERROR.CONNECT;
                return false;
            }

            IAsyncResult result =
                device.BeginOpenContainer(cont_name, null, null);
            // Blocks the calling thread until the container is open.
            result.AsyncWaitHandle.WaitOne();

            StorageContainer cont = device.EndOpenContainer(result);
            result.AsyncWaitHandle.Close();

            bool ans = true;
            // An existing file is deleted first, so the new data goes into a freshly created file.
            if (cont.FileExists(name))
                cont.DeleteFile(name);
            Stream stream = cont.CreateFile(name);
            if (!write(stream)) ans = false;
            stream.Close();
            cont.Dispose();

            if (ans) {
                error = ERROR.NONE;
                return true;
            }
            error = ERROR.WRITE;
            return false;
        }

        public bool load(string name, LoadDelegate read) {
            if (!isConnect()) {
                error = ERROR.CONNECT;
                return false;
            }

            IAsyncResult result =
                device.BeginOpenContainer(cont_name, null, null);
            result.AsyncWaitHandle.WaitOne();

            StorageContainer cont = device.EndOpenContainer(result);
            result.AsyncWaitHandle.Close();

            // A missing file ends the load without calling read, unlike the queued path, which
            // calls read with null.
            if (!cont.FileExists(name)) {
                cont.Dispose();
                error = ERROR.NOFILE;
                return false;
            }
            Stream stream = cont.OpenFile(name, FileMode.Open);

            bool ans = true;
            if (!read(stream)) ans = false;
            stream.Close();
            cont.Dispose();

            if (ans) {
                error = ERROR.NONE;
                return true;
            }
            error = ERROR.READ;
            return false;
        }

        public void ReqLoad(string name, LoadDelegate read) {
            async_table.Enqueue(new AsyncCell(name, read));
        }

        public void ReqSave(string name, SaveDelegate write) {
            async_table.Enqueue(new AsyncCell(name, write));
        }

        /// <summary>
        /// One step of the queue state machine, called from update. Idle starts the next request;
        /// Load or Save return to Idle once their container has opened and the delegate has run.
        /// </summary>
        protected void async() {
            switch (task) {
                case Task.Idle: async_idle(); break;
                case Task.Load:
                    if (async_load()) task = Task.Idle;
                    break;
                case Task.Save:
                    if (async_save()) task = Task.Idle;
                    break;
            }
        }

        protected void async_idle() {
            if (async_table.Count == 0) return;
            cell = async_table.Dequeue();
            // A cell with neither delegate is dropped and the state stays Idle.
            if (cell.load != null) task = Task.Load;
            else if (cell.save != null) task = Task.Save;
            else return;

            if (isConnect()) {
                async_result =
                    device.BeginOpenContainer(cont_name, null, null);
                error = ERROR.NONE;
            } else {
                // Without a device the request fails at once: its delegate gets a null stream so
                // the caller still hears back, and the queue moves on at the next call.
                error = ERROR.CONNECT;
                switch (task) {
                    case Task.Load: cell.load(null); break;
                    case Task.Save: cell.save(null); break;
                }
                task = Task.Idle;
            }
        }

        protected bool async_load() {
            // Returning false keeps task at Load, so the next update polls again.
            if (!async_result.IsCompleted) return false;
            StorageContainer cont = device.EndOpenContainer(async_result);
            async_result.AsyncWaitHandle.Close();
            // Missing file: read gets null and error becomes NOFILE.
            if (!cont.FileExists(cell.name)) {
                cell.load(null);
                cont.Dispose();
                error = ERROR.NOFILE;
                return true;
            }
            Stream stream = cont.OpenFile(cell.name, FileMode.Open);

            if (cell.load(stream))
                error = ERROR.NONE;
            else
                error = ERROR.READ;
            stream.Close();
            cont.Dispose();
            return true;
        }

        protected bool async_save() {
            if (!async_result.IsCompleted) return false;
            StorageContainer cont = device.EndOpenContainer(async_result);
            async_result.AsyncWaitHandle.Close();
            if (cont.FileExists(cell.name))
                cont.DeleteFile(cell.name);
            Stream stream = cont.CreateFile(cell.name);
            if (cell.save(stream))
                error = ERROR.NONE;
            else {
                error = ERROR.WRITE;
            }
            stream.Close();
            cont.Dispose();
            return true;
        }
    }
}
