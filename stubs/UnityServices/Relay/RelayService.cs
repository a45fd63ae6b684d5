// Stand-in for Unity Relay (Unity Gaming Services); not the real service.
// Host allocations and their join codes are kept in the shared service store (the SAI_LOBBY_STORE file, or process
// memory), so a join code made by one running copy can be joined by another.
using System;
using System.Linq;
using System.Threading.Tasks;
using Unity.Services.Authentication;
using Unity.Services.Core;
using Unity.Services.Relay.Models;
using Unity.Services.StandIn;

namespace Unity.Services.Relay
{
    public enum RelayExceptionReason
    {
        AllocationNotFound = 15008,
        JoinCodeNotFound = 15009,
        InvalidArgument = 15400,
        Unauthorized = 15401,
        ServiceUnavailable = 15503,
    }

    public class RelayServiceException : RequestFailedException
    {
        public RelayServiceException(RelayExceptionReason reason, string message, Exception innerException = null) : base((int)reason, message, innerException) { }
    }

    public interface IRelayService
    {
        Task<Allocation> CreateAllocationAsync(int maxConnections);
        Task<string> GetJoinCodeAsync(Guid allocationId);
        Task<JoinAllocation> JoinAllocationAsync(string joinCode);
    }

    public static class RelayService
    {
        public static IRelayService Instance => StandInRelayService.Shared;
    }

    internal sealed class StandInRelayService : IRelayService
    {
        internal static readonly StandInRelayService Shared = new StandInRelayService();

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

        /// <summary>
        /// maxConnections is ignored here, while the real service uses it as the number of peers
        /// the allocation admits.
        /// </summary>
        public Task<Allocation> CreateAllocationAsync(int maxConnections) => Run(() =>
        {
            var id = Guid.NewGuid();
            ServiceStore.Transact(d => { d.Allocations[id.ToString()] = null; return (true, true); });
            return new Allocation(id);
        });

        public Task<string> GetJoinCodeAsync(Guid allocationId) => Run(() => ServiceStore.Transact(d =>
        {
            if (!d.Allocations.TryGetValue(allocationId.ToString(), out string code))
                throw new RelayServiceException(RelayExceptionReason.AllocationNotFound, $"Allocation {allocationId} was not found.");
            if (code != null) return (code, false);
            code = ServiceStore.NewCode(c => d.Allocations.ContainsValue(c));
            d.Allocations[allocationId.ToString()] = code;
            return (code, true);
        }));

        /// <summary>
        /// The real service returns a JoinAllocation that carries the relay server, key and
        /// connection data; this one returns an empty object after checking only that the code is
        /// in the store.
        /// </summary>
        public Task<JoinAllocation> JoinAllocationAsync(string joinCode) => Run(() =>
        {
            string code = (joinCode ?? "").Trim().ToUpperInvariant();
            if (code.Length == 0) throw new RelayServiceException(RelayExceptionReason.InvalidArgument, "Join code must not be empty.");
            if (!ServiceStore.Read(d => d.Allocations.ContainsValue(code)))
                throw new RelayServiceException(RelayExceptionReason.JoinCodeNotFound, $"Join code '{joinCode}' was not found.");
            return new JoinAllocation();
        });
    }
}
