// Stand-in for Unity Services Core (Unity Gaming Services); not the real service.
using System;
using System.Threading.Tasks;

namespace Unity.Services.Core
{
    /// <summary>
    /// Unity's enum also has Initializing; here the state goes straight from Uninitialized to
    /// Initialized.
    /// </summary>
    public enum ServicesInitializationState { Uninitialized, Initialized }

    public static class UnityServices
    {
        public static ServicesInitializationState State { get; private set; }

        static UnityServices() { UnityEngine.Engine.OnReset += () => State = ServicesInitializationState.Uninitialized; }

        public static Task InitializeAsync()
        {
            State = ServicesInitializationState.Initialized;
            return Task.CompletedTask;
        }

        internal static void RequireInitialized(string service)
        {
            if (State != ServicesInitializationState.Initialized)
                throw new ServicesInitializationException($"You are attempting to access the {service} service before initialization. Call UnityServices.InitializeAsync() first.");
        }
    }

    public class ServicesInitializationException : Exception
    {
        public ServicesInitializationException(string message) : base(message) { }
    }

    public class RequestFailedException : Exception
    {
        public int ErrorCode { get; }
        public RequestFailedException(int errorCode, string message, Exception innerException = null) : base(message, innerException) { ErrorCode = errorCode; }
        public override string ToString() => $"{GetType().FullName} ({ErrorCode}): {Message}";
    }
}

// The game imports this namespace.
namespace Unity.Services.Core.Environments
{
    /// <summary>
    /// Empty here; Unity's class adds SetEnvironmentName to InitializationOptions.
    /// </summary>
    public static class EnvironmentsOptionsExtensions { }
}
