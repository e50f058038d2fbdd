// Stand-in for the Xbox 360 Guide (Microsoft.Xna.Framework.GamerServices), which exists
// only on an Xbox and which MonoGame does not have. Only the members the game calls.
// The storage device selector chooses this machine's one device at once; no Guide
// overlay is ever shown. IsTrialMode is the purchase check: it answers that the game
// is a trial, and only a test's own call may set it otherwise.
using System;
using System.Threading.Tasks;
using Microsoft.Xna.Framework.Storage;

namespace Microsoft.Xna.Framework.GamerServices
{
    public static class Guide
    {
        public static bool IsVisible
        {
            get { return false; }
        }

        public static bool IsTrialMode { get; internal set; } = true;

        public static IAsyncResult BeginShowStorageDeviceSelector(PlayerIndex player, AsyncCallback callback, object state)
        {
            Task<StorageDevice> result = new Task<StorageDevice>(s => new StorageDevice(), state);
            result.RunSynchronously();
            callback(result);
            return result;
        }

        public static StorageDevice EndShowStorageDeviceSelector(IAsyncResult result)
        {
            return ((Task<StorageDevice>)result).Result;
        }
    }
}
