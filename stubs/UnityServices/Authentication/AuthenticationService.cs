// Stand-in for Unity Authentication (Unity Gaming Services); not the real service.
// One identity per process (AuthenticationService.Instance), as in the real SDK. Anonymous sign-in issues a fresh
// player id each time; SignOut then sign in again to act as another player. Username/password accounts are kept
// in the shared service store (SAI_LOBBY_STORE file, or process memory).
using System;
using System.Security.Cryptography;
using System.Text;
using System.Threading.Tasks;
using Unity.Services.Core;
using Unity.Services.StandIn;

namespace Unity.Services.Authentication
{
    public static class AuthenticationErrorCodes
    {
        public const int ClientInvalidUserState = 10000;
        public const int InvalidParameters = 10002;
    }

    public sealed class AuthenticationException : RequestFailedException
    {
        public AuthenticationException(int errorCode, string message) : base(errorCode, message) { }
    }

    /// <summary>
    /// Part of Unity's IAuthenticationService only: no SignedOut, SignInFailed or Expired events
    /// and no AccessToken.
    /// </summary>
    public interface IAuthenticationService
    {
        event Action SignedIn;
        bool IsSignedIn { get; }
        string PlayerId { get; }
        Task SignInAnonymouslyAsync();
        Task SignUpWithUsernamePasswordAsync(string username, string password);
        Task SignInWithUsernamePasswordAsync(string username, string password);
        void SignOut();
    }

    public static class AuthenticationService
    {
        static StandInAuthenticationService instance = new StandInAuthenticationService();
        public static IAuthenticationService Instance => instance;
        // A fresh start of the program (Engine.Reset) is signed out, as a new process is.
        static AuthenticationService() { UnityEngine.Engine.OnReset += () => instance = new StandInAuthenticationService(); }
    }

    internal sealed class StandInAuthenticationService : IAuthenticationService
    {
        readonly object gate = new object();
        string playerId;
        public event Action SignedIn;

        public bool IsSignedIn => PlayerId != null;
        public string PlayerId { get { lock (gate) return playerId; } }

        public Task SignInAnonymouslyAsync() => SignIn(NewPlayerId);

        /// <summary>
        /// No username or password rules are checked here, whereas the real service rejects weak or
        /// badly sized ones, such as passwords under eight characters.
        /// </summary>
        public Task SignUpWithUsernamePasswordAsync(string username, string password) => SignIn(() => ServiceStore.Transact(d =>
        {
            string key = username.ToLowerInvariant();
            if (d.Accounts.ContainsKey(key)) throw Invalid("Username already exists.");
            var acc = new AccountRec { PlayerId = NewPlayerId(), PasswordHash = Hash(password) };
            d.Accounts[key] = acc;
            return (acc.PlayerId, true);
        }));

        public Task SignInWithUsernamePasswordAsync(string username, string password) => SignIn(() => ServiceStore.Read(d =>
            d.Accounts.TryGetValue(username.ToLowerInvariant(), out AccountRec acc) && acc.PasswordHash == Hash(password)
                ? acc.PlayerId : throw Invalid("Invalid username or password.")));

        /// <summary>
        /// Raises no event here; the real SignOut raises SignedOut.
        /// </summary>
        public void SignOut() { lock (gate) playerId = null; }

        Task SignIn(Func<string> resolvePlayerId)
        {
            try
            {
                UnityServices.RequireInitialized("Authentication");
                if (IsSignedIn) throw AlreadySignedIn();
                string id = resolvePlayerId();
                lock (gate)
                {
                    if (playerId != null) throw AlreadySignedIn();
                    playerId = id;
                }
                SignedIn?.Invoke();
                return Task.CompletedTask;
            }
            catch (Exception e)
            {
                return Task.FromException(e);
            }
        }

        static AuthenticationException AlreadySignedIn() =>
            new AuthenticationException(AuthenticationErrorCodes.ClientInvalidUserState, "Invalid state for this operation. The player is already signed in.");

        static AuthenticationException Invalid(string message) => new AuthenticationException(AuthenticationErrorCodes.InvalidParameters, message);

        // Real player ids are 28-character alphanumeric strings.
        static string NewPlayerId() => ServiceStore.NewCode(_ => false, 28, "ABCDEFGHIJKLMNOPQRSTUVWXYZabcdefghijklmnopqrstuvwxyz0123456789");

        static string Hash(string password) => Convert.ToBase64String(SHA256.HashData(Encoding.UTF8.GetBytes(password ?? "")));
    }
}
