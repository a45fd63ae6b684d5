// Stand-in backing store for the Unity Gaming Services stand-ins (Lobby, Relay, Authentication accounts); not the real service.
// State lives in the JSON file named by SAI_LOBBY_STORE (shared between processes, like two devices sharing the
// real cloud service), or in process memory when the variable is unset. The file is re-read on every call and
// written back after each change, under an exclusive file lock.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;
using System.Threading;

namespace Unity.Services.StandIn
{
    internal sealed class StoreData
    {
        public Dictionary<string, LobbyRec> Lobbies { get; set; } = new Dictionary<string, LobbyRec>();
        public Dictionary<string, AllocationRec> Allocations { get; set; } = new Dictionary<string, AllocationRec>();
        public Dictionary<string, AccountRec> Accounts { get; set; } = new Dictionary<string, AccountRec>();
    }

    internal sealed class LobbyRec
    {
        public string Id { get; set; }
        public string LobbyCode { get; set; }
        public string Name { get; set; }
        public int MaxPlayers { get; set; }
        public bool IsPrivate { get; set; }
        public bool IsLocked { get; set; }
        public string Password { get; set; }
        public string HostId { get; set; }
        public string EnvironmentId { get; set; }
        public DateTime Created { get; set; }
        public DateTime LastUpdated { get; set; }
        public DateTime LastHeartbeat { get; set; }
        public int Version { get; set; }
        public Dictionary<string, DataRec> Data { get; set; } = new Dictionary<string, DataRec>();
        public List<PlayerRec> Players { get; set; } = new List<PlayerRec>();
    }

    internal sealed class DataRec
    {
        public string Value { get; set; }
        public int Visibility { get; set; }
        public int Index { get; set; }
    }

    internal sealed class PlayerRec
    {
        public string Id { get; set; }
        public string ConnectionInfo { get; set; }
        public string AllocationId { get; set; }
        public DateTime Joined { get; set; }
        public DateTime LastUpdated { get; set; }
        public Dictionary<string, DataRec> Data { get; set; } = new Dictionary<string, DataRec>();
    }

    internal sealed class AllocationRec
    {
        public string AllocationId { get; set; }
        public string Region { get; set; }
        public string Host { get; set; }
        public int Port { get; set; }
        public string Key { get; set; }
        public string ConnectionData { get; set; }
        public int MaxConnections { get; set; }
        public string JoinCode { get; set; }
        public string HostAllocationId { get; set; }
        public string PlayerId { get; set; }
        public DateTime Created { get; set; }
    }

    internal sealed class AccountRec
    {
        public string Username { get; set; }
        public string PlayerId { get; set; }
        public string Salt { get; set; }
        public string PasswordHash { get; set; }
        public DateTime Created { get; set; }
    }

    internal static class ServiceStore
    {
        public const string StoreVariable = "SAI_LOBBY_STORE";
        static readonly object Gate = new object();
        static StoreData memory = new StoreData();
        static readonly JsonSerializerOptions Json = new JsonSerializerOptions { WriteIndented = true };

        public static string FilePath
        {
            get { string p = Environment.GetEnvironmentVariable(StoreVariable); return string.IsNullOrWhiteSpace(p) ? null : p; }
        }

        public static T Read<T>(Func<StoreData, T> read) => Transact(d => (read(d), false));

        // Runs `work` on the current state; when it reports a change, the state is written back before the lock is released.
        public static T Transact<T>(Func<StoreData, (T result, bool changed)> work)
        {
            lock (Gate)
            {
                string path = FilePath;
                if (path == null) return work(memory).result;
                using (FileStream fs = OpenLocked(path))
                {
                    StoreData data = Load(fs);
                    var (result, changed) = work(data);
                    if (changed)
                    {
                        fs.Position = 0;
                        fs.SetLength(0);
                        JsonSerializer.Serialize(fs, data, Json);
                        fs.Flush(true);
                    }
                    return result;
                }
            }
        }

        static StoreData Load(FileStream fs)
        {
            if (fs.Length == 0) return new StoreData();
            fs.Position = 0;
            try { return JsonSerializer.Deserialize<StoreData>(fs, Json) ?? new StoreData(); }
            catch (JsonException) { return new StoreData(); }
        }

        static FileStream OpenLocked(string path)
        {
            string dir = Path.GetDirectoryName(Path.GetFullPath(path));
            if (!string.IsNullOrEmpty(dir)) Directory.CreateDirectory(dir);
            var rnd = new Random();
            DateTime giveUp = DateTime.UtcNow.AddSeconds(15);
            while (true)
            {
                try { return new FileStream(path, FileMode.OpenOrCreate, FileAccess.ReadWrite, FileShare.None); }
                catch (IOException) when (DateTime.UtcNow < giveUp) { Thread.Sleep(rnd.Next(3, 20)); }
                catch (UnauthorizedAccessException) when (DateTime.UtcNow < giveUp) { Thread.Sleep(rnd.Next(3, 20)); }
            }
        }

        const string CodeAlphabet = "ABCDEFGHJKLMNPQRSTUVWXYZ23456789";
        public static string NewCode(Func<string, bool> taken)
        {
            while (true)
            {
                var chars = new char[6];
                for (int i = 0; i < chars.Length; i++) chars[i] = CodeAlphabet[System.Security.Cryptography.RandomNumberGenerator.GetInt32(CodeAlphabet.Length)];
                string code = new string(chars);
                if (!taken(code)) return code;
            }
        }
    }
}
