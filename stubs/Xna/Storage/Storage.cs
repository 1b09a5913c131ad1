// Stand-in for XNA Framework 3.1: the one storage device is a plain folder (the setting
// XNA_STORAGE, default Storage beside the program) and a container a folder inside it.
using System;
using System.IO;

namespace Microsoft.Xna.Framework.Storage
{
    public class StorageDevice
    {
        private readonly string root;

        internal StorageDevice(string root)
        {
            this.root = root;
        }

        /// <summary>
        /// True while the device's folder exists.
        /// </summary>
        public bool IsConnected
        {
            get { return Directory.Exists(root); }
        }

        public StorageContainer OpenContainer(string titleName)
        {
            if (!IsConnected)
            {
                throw new InvalidOperationException("The storage device is not connected.");
            }
            string path = System.IO.Path.Combine(root, titleName);
            Directory.CreateDirectory(path);
            return new StorageContainer(path);
        }
    }

    public class StorageContainer : IDisposable
    {
        internal StorageContainer(string path)
        {
            Path = path;
        }

        public string Path { get; private set; }

        public void Dispose()
        {
        }
    }
}
