using System;
using System.IO;
using System.IO.IsolatedStorage;
using System.Runtime.CompilerServices;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
    /// <summary>Each test starts on an empty isolated store of its own, as a newly installed app would.</summary>
    public static class TestStore
    {
        [ModuleInitializer]
        internal static void UsePrivateStore()
        {
            // .NET keeps isolated storage under the user's data folder; point it at a temporary one.
            Environment.SetEnvironmentVariable("XDG_DATA_HOME", Directory.CreateTempSubdirectory("tuan-store").FullName);
        }

        public static void Clean()
        {
            using (var store = IsolatedStorageFile.GetUserStoreForApplication())
            {
                foreach (var f in store.GetFileNames("*")) store.DeleteFile(f);
                foreach (var d in store.GetDirectoryNames("*")) DeleteDirectory(store, d);
            }
            IsolatedStorageSettings.Reload();
        }

        static void DeleteDirectory(IsolatedStorageFile store, string dir)
        {
            foreach (var f in store.GetFileNames(dir + "/*")) store.DeleteFile(dir + "/" + f);
            foreach (var d in store.GetDirectoryNames(dir + "/*")) DeleteDirectory(store, dir + "/" + d);
            store.DeleteDirectory(dir);
        }
    }
}
