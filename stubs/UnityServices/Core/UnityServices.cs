// Stand-in for Unity Services Core (Unity Gaming Services); not the real service.
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Unity.Services.Core
{
    public enum ServicesInitializationState { Uninitialized, Initializing, Initialized }

    public class InitializationOptions
    {
        internal readonly Dictionary<string, object> Values = new Dictionary<string, object>();
        public InitializationOptions() { }
        public InitializationOptions SetOption(string key, object value) { Values[key] = value; return this; }
        public bool TryGetOption(string key, out object value) => Values.TryGetValue(key, out value);
    }

    public static class UnityServices
    {
        static readonly object Gate = new object();
        static Task initTask;
        public static ServicesInitializationState State { get; private set; } = ServicesInitializationState.Uninitialized;
        public static string ExternalUserId { get; set; }
        public static event Action Initialized;
        public static event Action<Exception> InitializeFailed;
        internal static InitializationOptions Options { get; private set; }
        internal static string EnvironmentName =>
            Options != null && Options.Values.TryGetValue(Environments.EnvironmentsOptionsExtensions.EnvironmentNameKey, out object v) && v is string s ? s : "production";

        static UnityServices() { UnityEngine.Engine.OnReset += () => { lock (Gate) { initTask = null; State = ServicesInitializationState.Uninitialized; } }; }

        public static Task InitializeAsync() => InitializeAsync(new InitializationOptions());

        public static Task InitializeAsync(InitializationOptions options)
        {
            lock (Gate)
            {
                if (State == ServicesInitializationState.Initialized || initTask != null) return initTask ?? Task.CompletedTask;
                State = ServicesInitializationState.Initializing;
                Options = options ?? new InitializationOptions();
                State = ServicesInitializationState.Initialized;
                initTask = Task.CompletedTask;
            }
            Initialized?.Invoke();
            return initTask;
        }

        internal static void RequireInitialized(string service)
        {
            if (State != ServicesInitializationState.Initialized)
                throw new ServicesInitializationException($"You are attempting to access the {service} service before initialization. Call UnityServices.InitializeAsync() first.");
        }
    }

    public class ServicesInitializationException : Exception
    {
        public ServicesInitializationException() { }
        public ServicesInitializationException(string message) : base(message) { }
        public ServicesInitializationException(string message, Exception inner) : base(message, inner) { }
    }

    public class RequestFailedException : Exception
    {
        public int ErrorCode { get; }
        public RequestFailedException(int errorCode, string message) : this(errorCode, message, null) { }
        public RequestFailedException(int errorCode, string message, Exception innerException) : base(message, innerException) { ErrorCode = errorCode; }
        public override string ToString() => $"{GetType().FullName} ({ErrorCode}): {Message}";
    }

    public static class CommonErrorCodes
    {
        public const int Unknown = 0;
        public const int TransportError = 1;
        public const int Timeout = 2;
        public const int ServiceUnavailable = 3;
        public const int ApiMissing = 4;
        public const int RequestRejected = 5;
        public const int TooManyRequests = 50;
        public const int InvalidToken = 51;
        public const int TokenExpired = 52;
        public const int Forbidden = 53;
        public const int NotFound = 54;
        public const int InvalidRequest = 55;
    }
}

namespace Unity.Services.Core.Environments
{
    public static class EnvironmentsOptionsExtensions
    {
        internal const string EnvironmentNameKey = "com.unity.services.core.environment-name";
        public static InitializationOptions SetEnvironmentName(this InitializationOptions self, string environmentName)
        {
            if (string.IsNullOrWhiteSpace(environmentName)) throw new ArgumentException("Environment name cannot be null or empty.", nameof(environmentName));
            return self.SetOption(EnvironmentNameKey, environmentName);
        }
    }
}
