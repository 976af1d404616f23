// Stand-in for the XNA 3.1 namespace Microsoft.Xna.Framework.Storage, which no package serves.
// The one storage device is the user's data folder (LocalApplicationData, which follows
// XDG_DATA_HOME), or the folder named by the environment variable XNA_STORAGE_ROOT; a title's
// container is a real folder under it, named after the title.
using System;
using System.IO;

namespace Microsoft.Xna.Framework.Storage
{
    /// <summary>
    /// A storage device: a root folder holding one container folder per title.
    /// </summary>
    public sealed class StorageDevice
    {
        private readonly string rootPath;

        internal StorageDevice(string rootPath)
        {
            this.rootPath = rootPath;
        }

        /// <summary>
        /// The data folder of this user, or XNA_STORAGE_ROOT when that is set.
        /// </summary>
        internal static string DefaultRootPath
        {
            get
            {
                string root = Environment.GetEnvironmentVariable("XNA_STORAGE_ROOT");

                return string.IsNullOrEmpty(root) ?
                    Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData, Environment.SpecialFolderOption.Create) :
                    root;
            }
        }

        /// <summary>
        /// True while the device's root folder exists.
        /// </summary>
        public bool IsConnected
        {
            get { return Directory.Exists(this.rootPath); }
        }

        /// <summary>
        /// Opens the title's container, making its folder when it does not exist yet.
        /// </summary>
        public StorageContainer OpenContainer(string titleName)
        {
            return new StorageContainer(Directory.CreateDirectory(System.IO.Path.Combine(this.rootPath, titleName)).FullName);
        }
    }

    /// <summary>
    /// A title's container: a folder whose files the game reads and writes directly.
    /// </summary>
    public sealed class StorageContainer : IDisposable
    {
        internal StorageContainer(string path)
        {
            this.Path = path;
        }

        /// <summary>
        /// The container's folder.
        /// </summary>
        public string Path { get; private set; }

        /// <summary>
        /// Files are written straight into the folder, so nothing is left to commit.
        /// </summary>
        public void Dispose()
        {
        }
    }
}
