// Stand-in for the Xbox 360 storage device (Microsoft.Xna.Framework.Storage), which
// MonoGame does not have. Only the members the game calls. A container is a real
// folder named after it under the user's data folder, or under the folder that the
// INFLUENCE_SAVE_DIR environment setting names, so that the game's own File and
// XmlSerializer calls read and write real files.
using System;
using System.IO;

namespace Microsoft.Xna.Framework.Storage
{
    public class StorageDevice
    {
        public bool IsConnected
        {
            get { return true; }
        }

        public StorageContainer OpenContainer(string titleName)
        {
            string root = Environment.GetEnvironmentVariable("INFLUENCE_SAVE_DIR");
            if (string.IsNullOrEmpty(root))
            {
                root = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData, Environment.SpecialFolderOption.Create);
            }
            return new StorageContainer(Path.Combine(root, titleName));
        }
    }

    public class StorageContainer : IDisposable
    {
        public StorageContainer(string path)
        {
            Path = path;
            Directory.CreateDirectory(path);
        }

        public string Path { get; private set; }

        public void Dispose()
        {
        }
    }
}
