// Stand-in for the XNA Framework 3.1 storage and gamer services: one storage device that is always
// connected, with containers under SavedGames/ in the working directory; nobody is signed in, and
// the game is the unpaid trial copy unless a test's own call sets Guide.SimulateTrialMode false.
using System;
using System.IO;
using System.Threading;

namespace Microsoft.Xna.Framework.Storage
{
    public class StorageDevice
    {
        internal StorageDevice() { }
        public bool IsConnected { get { return true; } }
        public StorageContainer OpenContainer(string titleName) { return new StorageContainer(titleName); }
    }

    public class StorageContainer : IDisposable
    {
        internal StorageContainer(string titleName)
        {
            Path = System.IO.Path.Combine(Directory.GetCurrentDirectory(), "SavedGames", titleName);
            Directory.CreateDirectory(Path);
        }
        public string Path { get; private set; }
        public void Dispose() { }
    }
}

namespace Microsoft.Xna.Framework.GamerServices
{
    using Microsoft.Xna.Framework.Storage;

    public class GamerServicesComponent : GameComponent
    {
        public GamerServicesComponent(Game game) : base(game) { }
    }

    public class GamerPrivileges
    {
        public bool AllowPurchaseContent { get { return false; } }
    }

    public class SignedInGamer
    {
        SignedInGamer() { }
        public bool IsSignedInToLive { get { return false; } }
        public GamerPrivileges Privileges { get { return new GamerPrivileges(); } }
    }

    public class SignedInGamerCollection
    {
        public SignedInGamer this[PlayerIndex index] { get { return null; } }
    }

    public class Gamer
    {
        public static SignedInGamerCollection SignedInGamers { get { return new SignedInGamerCollection(); } }
    }

    public static class Guide
    {
        /// <summary>
        /// Starts true, unlike XNA, where SimulateTrialMode starts false.
        /// </summary>
        static bool simulateTrialMode = true;

        public static bool SimulateTrialMode { get { return simulateTrialMode; } set { simulateTrialMode = value; } }
        public static bool IsTrialMode { get { return simulateTrialMode; } }
        public static bool IsVisible { get { return false; } }

        public static void ShowMarketplace(PlayerIndex player) { }

        class Completed : IAsyncResult
        {
            public object AsyncState { get { return null; } }
            public WaitHandle AsyncWaitHandle { get { return new ManualResetEvent(true); } }
            public bool CompletedSynchronously { get { return true; } }
            public bool IsCompleted { get { return true; } }
        }

        /// <summary>
        /// The callback is never invoked here, while XNA calls it once the device selection
        /// finishes.
        /// </summary>
        public static IAsyncResult BeginShowStorageDeviceSelector(AsyncCallback callback, object state) { return new Completed(); }
        public static StorageDevice EndShowStorageDeviceSelector(IAsyncResult result) { return new StorageDevice(); }
    }
}
