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
        public const int MinValue = 10000;
        public const int ClientInvalidUserState = 10000;
        public const int ClientNoActiveSession = 10001;
        public const int InvalidParameters = 10002;
        public const int AccountAlreadyLinked = 10003;
        public const int AccountLinkLimitExceeded = 10004;
        public const int ClientUnlinkExternalIdNotFound = 10005;
        public const int ClientInvalidProfile = 10006;
        public const int InvalidSessionToken = 10007;
        public const int InvalidProvider = 10008;
        public const int BannedUser = 10009;
        public const int EnvironmentMismatch = 10010;
    }

    public sealed class AuthenticationException : RequestFailedException
    {
        public AuthenticationException(int errorCode, string message) : base(errorCode, message) { }
        public AuthenticationException(int errorCode, string message, Exception innerException) : base(errorCode, message, innerException) { }
    }

    public class SignInOptions
    {
        public bool CreateAccount { get; set; } = true;
    }

    public interface IAuthenticationService
    {
        event Action SignedIn;
        event Action SignedOut;
        event Action Expired;
        event Action<RequestFailedException> SignInFailed;
        bool IsSignedIn { get; }
        bool IsAuthorized { get; }
        bool IsExpired { get; }
        bool SessionTokenExists { get; }
        string PlayerId { get; }
        string PlayerName { get; }
        string AccessToken { get; }
        string Profile { get; }
        Task SignInAnonymouslyAsync(SignInOptions options = null);
        Task SignUpWithUsernamePasswordAsync(string username, string password);
        Task SignInWithUsernamePasswordAsync(string username, string password);
        Task<string> GetPlayerNameAsync(bool autoGenerate = true);
        Task<string> UpdatePlayerNameAsync(string playerName);
        void SignOut(bool clearCredentials = false);
        void SwitchProfile(string profile);
        void ClearSessionToken();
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
        string playerId, accessToken, playerName;
        public event Action SignedIn;
        public event Action SignedOut;
        public event Action Expired;
        public event Action<RequestFailedException> SignInFailed;

        public bool IsSignedIn { get { lock (gate) return playerId != null; } }
        public bool IsAuthorized => IsSignedIn;
        public bool IsExpired => false;
        public bool SessionTokenExists { get { lock (gate) return playerId != null; } }
        public string PlayerId { get { lock (gate) return playerId; } }
        public string PlayerName { get { lock (gate) return playerName; } }
        public string AccessToken { get { lock (gate) return accessToken; } }
        public string Profile { get; private set; } = "default";

        public Task SignInAnonymouslyAsync(SignInOptions options = null) =>
            SignIn(() => NewPlayerId());

        public Task SignUpWithUsernamePasswordAsync(string username, string password) => SignIn(() =>
        {
            ValidateCredentials(username, password);
            string key = username.ToLowerInvariant();
            return ServiceStore.Transact(d =>
            {
                if (d.Accounts.ContainsKey(key)) throw new AuthenticationException(AuthenticationErrorCodes.InvalidParameters, "Username already exists.");
                string salt = Convert.ToBase64String(RandomNumberGenerator.GetBytes(16));
                var acc = new AccountRec { Username = username, PlayerId = NewPlayerId(), Salt = salt, PasswordHash = Hash(salt, password), Created = DateTime.UtcNow };
                d.Accounts[key] = acc;
                return (acc.PlayerId, true);
            });
        });

        public Task SignInWithUsernamePasswordAsync(string username, string password) => SignIn(() =>
        {
            if (string.IsNullOrEmpty(username) || string.IsNullOrEmpty(password))
                throw new AuthenticationException(AuthenticationErrorCodes.InvalidParameters, "Username and password are required.");
            string key = username.ToLowerInvariant();
            return ServiceStore.Read(d =>
            {
                if (!d.Accounts.TryGetValue(key, out AccountRec acc) || acc.PasswordHash != Hash(acc.Salt, password))
                    throw new AuthenticationException(AuthenticationErrorCodes.InvalidParameters, "Invalid username or password.");
                return acc.PlayerId;
            });
        });

        public Task<string> GetPlayerNameAsync(bool autoGenerate = true)
        {
            lock (gate)
            {
                if (playerId == null) return Task.FromException<string>(new AuthenticationException(AuthenticationErrorCodes.ClientNoActiveSession, "The player is not signed in."));
                if (playerName == null && autoGenerate) playerName = "Player#" + (uint)playerId.GetHashCode() % 10000;
                return Task.FromResult(playerName);
            }
        }

        public Task<string> UpdatePlayerNameAsync(string name)
        {
            lock (gate)
            {
                if (playerId == null) return Task.FromException<string>(new AuthenticationException(AuthenticationErrorCodes.ClientNoActiveSession, "The player is not signed in."));
                if (string.IsNullOrWhiteSpace(name) || name.Length > 50 || name.Contains(' '))
                    return Task.FromException<string>(new AuthenticationException(AuthenticationErrorCodes.InvalidParameters, "Invalid player name."));
                playerName = name;
                return Task.FromResult(name);
            }
        }

        public void SignOut(bool clearCredentials = false)
        {
            bool was;
            lock (gate) { was = playerId != null; playerId = null; accessToken = null; playerName = null; }
            if (was) SignedOut?.Invoke();
        }

        public void SwitchProfile(string profile)
        {
            if (IsSignedIn) throw new AuthenticationException(AuthenticationErrorCodes.ClientInvalidUserState, "Invalid state for this operation. The player must be signed out to switch profiles.");
            if (string.IsNullOrEmpty(profile) || profile.Length > 30) throw new AuthenticationException(AuthenticationErrorCodes.ClientInvalidProfile, "Invalid profile name.");
            Profile = profile;
        }

        public void ClearSessionToken()
        {
            if (IsSignedIn) throw new AuthenticationException(AuthenticationErrorCodes.ClientInvalidUserState, "Invalid state for this operation. The player is signed in.");
        }

        Task SignIn(Func<string> resolvePlayerId)
        {
            try
            {
                UnityServices.RequireInitialized("Authentication");
                lock (gate)
                    if (playerId != null)
                        throw new AuthenticationException(AuthenticationErrorCodes.ClientInvalidUserState, "Invalid state for this operation. The player is already signed in.");
                string id = resolvePlayerId();
                lock (gate)
                {
                    if (playerId != null)
                        throw new AuthenticationException(AuthenticationErrorCodes.ClientInvalidUserState, "Invalid state for this operation. The player is already signed in.");
                    playerId = id;
                    accessToken = Convert.ToBase64String(RandomNumberGenerator.GetBytes(32));
                }
                SignedIn?.Invoke();
                return Task.CompletedTask;
            }
            catch (RequestFailedException e)
            {
                SignInFailed?.Invoke(e);
                return Task.FromException(e);
            }
            catch (Exception e)
            {
                return Task.FromException(e);
            }
        }

        // Real player ids are 28-character alphanumeric strings.
        static string NewPlayerId()
        {
            const string a = "ABCDEFGHIJKLMNOPQRSTUVWXYZabcdefghijklmnopqrstuvwxyz0123456789";
            var c = new char[28];
            for (int i = 0; i < c.Length; i++) c[i] = a[RandomNumberGenerator.GetInt32(a.Length)];
            return new string(c);
        }

        static void ValidateCredentials(string username, string password)
        {
            if (string.IsNullOrEmpty(username) || username.Length < 3 || username.Length > 20)
                throw new AuthenticationException(AuthenticationErrorCodes.InvalidParameters, "Username must be 3-20 characters.");
            foreach (char ch in username)
                if (!(char.IsAsciiLetterOrDigit(ch) || ch == '.' || ch == '-' || ch == '@' || ch == '_'))
                    throw new AuthenticationException(AuthenticationErrorCodes.InvalidParameters, "Username may contain only letters, digits and . - @ _");
            bool upper = false, lower = false, digit = false, symbol = false;
            foreach (char ch in password ?? "")
            {
                if (char.IsUpper(ch)) upper = true; else if (char.IsLower(ch)) lower = true; else if (char.IsDigit(ch)) digit = true; else symbol = true;
            }
            if (password == null || password.Length < 8 || password.Length > 30 || !(upper && lower && digit && symbol))
                throw new AuthenticationException(AuthenticationErrorCodes.InvalidParameters, "Password must be 8-30 characters with at least one uppercase, one lowercase, one digit and one symbol.");
        }

        static string Hash(string salt, string password) =>
            Convert.ToBase64String(SHA256.HashData(Encoding.UTF8.GetBytes(salt + ":" + password)));
    }
}
