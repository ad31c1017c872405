// Replacement for Microsoft.Xna.Framework.Storage (XNA 4.0), which MonoGame does not have.
// The one storage device is a folder on this machine: the setting CHAINCRUSHER_SAVE_DIR,
// else ChainCrusher under the user's local application data folder. A container is a sub-folder.
using System;
using System.IO;

namespace Microsoft.Xna.Framework.Storage
{
    public sealed class StorageDevice
    {
        private readonly string root;

        private StorageDevice(string root)
        {
            this.root = root;
        }

        private static StorageDevice Select()
        {
            string dir = Environment.GetEnvironmentVariable("CHAINCRUSHER_SAVE_DIR");
            if (string.IsNullOrEmpty(dir))
                dir = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "ChainCrusher");
            return new StorageDevice(dir);
        }

        public static IAsyncResult BeginShowSelector(AsyncCallback callback, object state)
        {
            StubAsyncResult ar = new StubAsyncResult(callback, state);
            ar.Complete(Select(), null, true);
            return ar;
        }

        public static IAsyncResult BeginShowSelector(PlayerIndex player, AsyncCallback callback, object state)
        {
            return BeginShowSelector(callback, state);
        }

        public static StorageDevice EndShowSelector(IAsyncResult result)
        {
            return (StorageDevice)((StubAsyncResult)result).End();
        }

        public bool IsConnected
        {
            get
            {
                try
                {
                    // Reading this creates the root folder and answers false only when that
                    // throws, whereas XNA's property only reports whether the device is attached.
                    Directory.CreateDirectory(root);
                    return true;
                }
                catch (Exception)
                {
                    return false;
                }
            }
        }

        public IAsyncResult BeginOpenContainer(string displayName, AsyncCallback callback, object state)
        {
            StubAsyncResult ar = new StubAsyncResult(callback, state);
            try
            {
                string dir = Path.Combine(root, displayName);
                Directory.CreateDirectory(dir);
                ar.Complete(new StorageContainer(dir), null, true);
            }
            catch (Exception e)
            {
                ar.Complete(null, e, true);
            }
            return ar;
        }

        public StorageContainer EndOpenContainer(IAsyncResult result)
        {
            return (StorageContainer)((StubAsyncResult)result).End();
        }
    }

    public sealed class StorageContainer : IDisposable
    {
        private readonly string dir;

        internal StorageContainer(string dir)
        {
            this.dir = dir;
        }

        private string PathOf(string file)
        {
            return Path.Combine(dir, file);
        }

        public bool FileExists(string file)
        {
            return File.Exists(PathOf(file));
        }

        public void DeleteFile(string file)
        {
            File.Delete(PathOf(file));
        }

        public Stream CreateFile(string file)
        {
            return File.Create(PathOf(file));
        }

        public Stream OpenFile(string file, FileMode mode)
        {
            return File.Open(PathOf(file), mode);
        }

        /// <summary>
        /// This does nothing in this stub, whereas XNA's container commits its changes on Dispose.
        /// Here files are written straight through their streams.
        /// </summary>
        public void Dispose()
        {
        }
    }
}
