// Stand-in for Unity Relay (Unity Gaming Services); not the real service.
// Allocations and join codes are kept in the shared service store (the SAI_LOBBY_STORE file, or process memory), so a
// join code made by one running copy can be joined by another. Each host allocation gets a relay endpoint
// (SAI_RELAY_ADDRESS, default 127.0.0.1, and a port that was free when allocated); join allocations made from its join
// code carry the same endpoint and the host's ConnectionData as HostConnectionData.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.Threading.Tasks;
using Unity.Services.Authentication;
using Unity.Services.Core;
using Unity.Services.Relay.Models;
using Unity.Services.StandIn;

namespace Unity.Services.Relay
{
    public enum RelayExceptionReason
    {
        NoError = 15000,
        Min = 15000,
        InvalidRequest = 15001,
        InactiveProject = 15006,
        RegionNotFound = 15007,
        AllocationNotFound = 15008,
        JoinCodeNotFound = 15009,
        NoSuitableRelay = 15010,
        InvalidArgument = 15400,
        Unauthorized = 15401,
        Forbidden = 15403,
        EntityNotFound = 15404,
        Conflict = 15409,
        RateLimited = 15429,
        InternalServerError = 15500,
        ServiceUnavailable = 15503,
        NetworkError = 15998,
        Unknown = 15999,
    }

    public class RelayServiceException : RequestFailedException
    {
        public RelayExceptionReason Reason { get; }
        public RelayServiceException(Exception innerException) : this(RelayExceptionReason.Unknown, innerException?.Message ?? "Unknown error", innerException) { }
        public RelayServiceException(long errorCode, string message) : this(Enum.IsDefined(typeof(RelayExceptionReason), (int)errorCode) ? (RelayExceptionReason)(int)errorCode : RelayExceptionReason.Unknown, message, null) { }
        public RelayServiceException(RelayExceptionReason reason, string message) : this(reason, message, null) { }
        public RelayServiceException(RelayExceptionReason reason, string message, Exception innerException) : base((int)reason, message, innerException) { Reason = reason; }
        public override string ToString() => $"{GetType().FullName}: {Reason} ({(int)Reason}): {Message}";
    }

    public interface IRelayService
    {
        Task<Allocation> CreateAllocationAsync(int maxConnections, string region = null);
        Task<string> GetJoinCodeAsync(Guid allocationId);
        Task<JoinAllocation> JoinAllocationAsync(string joinCode);
        Task<List<Region>> ListRegionsAsync();
    }

    public static class RelayService
    {
        public static IRelayService Instance => StandInRelayService.Shared;
        public const string AddressVariable = "SAI_RELAY_ADDRESS";
    }

    internal sealed class StandInRelayService : IRelayService
    {
        internal static readonly StandInRelayService Shared = new StandInRelayService();
        const string DefaultRegion = "local";
        const string JoinCodeAlphabet = "ABCDEFGHJKLMNPQRSTUVWXYZ23456789";

        static Task<T> Run<T>(Func<T> work)
        {
            bool signedIn = AuthenticationService.Instance.IsSignedIn;
            return Task.Run(() =>
            {
                try
                {
                    if (!signedIn) throw new RelayServiceException(RelayExceptionReason.Unauthorized, "Player is not signed in. Sign in with AuthenticationService before using the Relay service.");
                    return work();
                }
                catch (RelayServiceException) { throw; }
                catch (Exception e) { throw new RelayServiceException(RelayExceptionReason.ServiceUnavailable, "Relay service request failed: " + e.Message, e); }
            });
        }

        public Task<Allocation> CreateAllocationAsync(int maxConnections, string region = null)
        {
            string playerId = AuthenticationService.Instance.PlayerId;
            return Run(() =>
            {
                if (maxConnections < 1 || maxConnections > 100) throw new RelayServiceException(RelayExceptionReason.InvalidArgument, "maxConnections must be between 1 and 100.");
                if (region != null && region != DefaultRegion) throw new RelayServiceException(RelayExceptionReason.RegionNotFound, $"Region '{region}' was not found.");
                var rec = new AllocationRec
                {
                    AllocationId = Guid.NewGuid().ToString(), Region = DefaultRegion, Host = Address(), Port = FreePort(),
                    Key = Convert.ToBase64String(RandomNumberGenerator.GetBytes(64)), ConnectionData = Convert.ToBase64String(RandomNumberGenerator.GetBytes(255)),
                    MaxConnections = maxConnections, PlayerId = playerId, Created = DateTime.UtcNow,
                };
                ServiceStore.Transact(d => { d.Allocations[rec.AllocationId] = rec; return (true, true); });
                Guid id = Guid.Parse(rec.AllocationId);
                return new Allocation(id, Endpoints(rec), new RelayServer(rec.Host, rec.Port), Convert.FromBase64String(rec.Key),
                    Convert.FromBase64String(rec.ConnectionData), id.ToByteArray(), rec.Region);
            });
        }

        public Task<string> GetJoinCodeAsync(Guid allocationId) => Run(() => ServiceStore.Transact(d =>
        {
            if (!d.Allocations.TryGetValue(allocationId.ToString(), out AllocationRec rec) || rec.HostAllocationId != null)
                throw new RelayServiceException(RelayExceptionReason.AllocationNotFound, $"Allocation {allocationId} was not found.");
            if (rec.JoinCode != null) return (rec.JoinCode, false);
            rec.JoinCode = ServiceStore.NewCode(c => d.Allocations.Values.Any(a => a.JoinCode == c));
            return (rec.JoinCode, true);
        }));

        public Task<JoinAllocation> JoinAllocationAsync(string joinCode)
        {
            string playerId = AuthenticationService.Instance.PlayerId;
            return Run(() =>
            {
                string code = (joinCode ?? "").Trim().ToUpperInvariant();
                if (code.Length == 0) throw new RelayServiceException(RelayExceptionReason.InvalidArgument, "Join code must not be empty.");
                return ServiceStore.Transact(d =>
                {
                    AllocationRec host = d.Allocations.Values.FirstOrDefault(a => a.JoinCode == code && a.HostAllocationId == null);
                    if (host == null) throw new RelayServiceException(RelayExceptionReason.JoinCodeNotFound, $"Join code '{joinCode}' was not found.");
                    var rec = new AllocationRec
                    {
                        AllocationId = Guid.NewGuid().ToString(), Region = host.Region, Host = host.Host, Port = host.Port,
                        Key = Convert.ToBase64String(RandomNumberGenerator.GetBytes(64)), ConnectionData = Convert.ToBase64String(RandomNumberGenerator.GetBytes(255)),
                        HostAllocationId = host.AllocationId, JoinCode = null, PlayerId = playerId, Created = DateTime.UtcNow,
                    };
                    d.Allocations[rec.AllocationId] = rec;
                    Guid id = Guid.Parse(rec.AllocationId);
                    var ja = new JoinAllocation(id, Endpoints(rec), new RelayServer(rec.Host, rec.Port), Convert.FromBase64String(rec.Key),
                        Convert.FromBase64String(rec.ConnectionData), id.ToByteArray(), rec.Region, Convert.FromBase64String(host.ConnectionData));
                    ja.HostAllocationId = Guid.Parse(host.AllocationId);
                    ja.JoinCode = code;
                    return (ja, true);
                });
            });
        }

        public Task<List<Region>> ListRegionsAsync() => Run(() => new List<Region> { new Region(DefaultRegion, "Local stand-in relay") });

        static List<RelayServerEndpoint> Endpoints(AllocationRec r) => new List<RelayServerEndpoint>
        {
            new RelayServerEndpoint("udp", RelayServerEndpoint.NetworkOptions.Udp, false, false, r.Host, r.Port),
            new RelayServerEndpoint("dtls", RelayServerEndpoint.NetworkOptions.Udp, false, true, r.Host, r.Port),
            new RelayServerEndpoint("ws", RelayServerEndpoint.NetworkOptions.Tcp, true, false, r.Host, r.Port),
            new RelayServerEndpoint("wss", RelayServerEndpoint.NetworkOptions.Tcp, true, true, r.Host, r.Port),
        };

        static string Address()
        {
            string a = Environment.GetEnvironmentVariable(RelayService.AddressVariable);
            return string.IsNullOrWhiteSpace(a) ? "127.0.0.1" : a.Trim();
        }

        // A port that is free for both TCP and UDP on this machine at allocation time.
        static int FreePort()
        {
            for (int attempt = 0; attempt < 20; attempt++)
            {
                var tcp = new TcpListener(IPAddress.Loopback, 0);
                try
                {
                    tcp.Start();
                    int port = ((IPEndPoint)tcp.LocalEndpoint).Port;
                    try { using (var udp = new UdpClient(new IPEndPoint(IPAddress.Loopback, port))) return port; }
                    catch (SocketException) { }
                }
                finally { tcp.Stop(); }
            }
            return 7777;
        }
    }
}
