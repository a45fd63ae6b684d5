// Stand-in backing store for the Unity Gaming Services stand-ins (Lobby, Relay, Authentication accounts); not the real service.
// State lives in the JSON file named by SAI_LOBBY_STORE (shared between processes, like two devices sharing the
// real cloud service), or in process memory when the variable is unset. The file is re-read on every call and
// written back after each change, under an exclusive file lock.
using System;
using System.Collections.Generic;
using System.IO;
using System.Security.Cryptography;
using System.Text.Json;
using System.Threading;

namespace Unity.Services.StandIn
{
    internal sealed class StoreData
    {
        public Dictionary<string, LobbyRec> Lobbies { get; set; } = new Dictionary<string, LobbyRec>();
        // Host allocation id -> its join code (null until asked for).
        public Dictionary<string, string> Allocations { get; set; } = new Dictionary<string, string>();
        public Dictionary<string, AccountRec> Accounts { get; set; } = new Dictionary<string, AccountRec>();
    }

    internal sealed class LobbyRec
    {
        public string Id { get; set; }
        public string LobbyCode { get; set; }
        public string Name { get; set; }
        public int MaxPlayers { get; set; }
        public bool IsPrivate { get; set; }
        public string Password { get; set; }
        public string HostId { get; set; }
        public DateTime Created { get; set; }
        public Dictionary<string, DataRec> Data { get; set; } = new Dictionary<string, DataRec>();
        public List<PlayerRec> Players { get; set; } = new List<PlayerRec>();
    }

    internal sealed class DataRec
    {
        public string Value { get; set; }
        public int Visibility { get; set; }
    }

    internal sealed class PlayerRec
    {
        public string Id { get; set; }
        // When the player's copy last showed itself (heartbeat or event connection); null if it never did.
        public DateTime? Seen { get; set; }
        public Dictionary<string, DataRec> Data { get; set; } = new Dictionary<string, DataRec>();
    }

    internal sealed class AccountRec
    {
        public string PlayerId { get; set; }
        public string PasswordHash { get; set; }
    }

    internal static class ServiceStore
    {
        static readonly object Gate = new object();
        static StoreData memory = new StoreData();

        public static T Read<T>(Func<StoreData, T> read) => Transact(d => (read(d), false));

        // Runs `work` on the current state; when it reports a change, the state is written back before the lock is released.
        public static T Transact<T>(Func<StoreData, (T result, bool changed)> work)
        {
            lock (Gate)
            {
                string path = Environment.GetEnvironmentVariable("SAI_LOBBY_STORE");
                if (string.IsNullOrWhiteSpace(path)) return work(memory).result;
                using (FileStream fs = OpenLocked(path))
                {
                    StoreData data = new StoreData();
                    try { if (fs.Length > 0) data = JsonSerializer.Deserialize<StoreData>(fs) ?? data; }
                    catch (JsonException) { }
                    var (result, changed) = work(data);
                    if (changed)
                    {
                        fs.SetLength(0);
                        JsonSerializer.Serialize(fs, data);
                        fs.Flush(true);
                    }
                    return result;
                }
            }
        }

        static FileStream OpenLocked(string path)
        {
            string dir = Path.GetDirectoryName(Path.GetFullPath(path));
            Directory.CreateDirectory(dir);
            DateTime giveUp = DateTime.UtcNow.AddSeconds(15);
            while (true)
            {
                try { return new FileStream(path, FileMode.OpenOrCreate, FileAccess.ReadWrite, FileShare.None); }
                catch (Exception e) when ((e is IOException || e is UnauthorizedAccessException) && DateTime.UtcNow < giveUp) { Thread.Sleep(Random.Shared.Next(3, 20)); }
            }
        }

        // A random code of `length` characters from `alphabet` that `taken` does not refuse.
        public static string NewCode(Func<string, bool> taken, int length = 6, string alphabet = "ABCDEFGHJKLMNPQRSTUVWXYZ23456789")
        {
            while (true)
            {
                var chars = new char[length];
                for (int i = 0; i < length; i++) chars[i] = alphabet[RandomNumberGenerator.GetInt32(alphabet.Length)];
                string code = new string(chars);
                if (!taken(code)) return code;
            }
        }
    }
}
