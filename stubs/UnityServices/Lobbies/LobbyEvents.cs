// Stand-in for Unity Lobby (Unity Gaming Services) lobby event subscriptions; not the real service.
// A subscription polls the shared lobby store every 0.25 s and raises the callbacks on the SynchronizationContext
// that was current when SubscribeToLobbyEventsAsync was called (directly on a pool thread when there was none).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Unity.Services.Lobbies;

public class LobbyEventCallbacks
{
    public event Action KickedFromLobby;
    public event Action LobbyDeleted;

    internal void OnKickedFromLobby() => KickedFromLobby?.Invoke();
    internal void OnLobbyDeleted() => LobbyDeleted?.Invoke();
}

namespace Unity.Services.Lobbies
{
    public interface ILobbyEvents { }

    internal sealed class LobbySubscription : ILobbyEvents
    {
        const int PollMs = 250;
        static readonly List<LobbySubscription> Active = new List<LobbySubscription>();
        // A fresh start of the program (Engine.Reset) holds no subscriptions.
        static LobbySubscription() { UnityEngine.Engine.OnReset += () => { lock (Active) foreach (var s in Active.ToList()) s.Stop(); }; }

        readonly string lobbyId, playerId;
        readonly SynchronizationContext context;
        readonly LobbyEventCallbacks callbacks;
        readonly object gate = new object();
        Timer timer;
        bool running;
        volatile bool leavingOnPurpose;

        LobbySubscription(string lobbyId, string playerId, LobbyEventCallbacks callbacks, SynchronizationContext context)
        {
            this.lobbyId = lobbyId; this.playerId = playerId; this.callbacks = callbacks ?? new LobbyEventCallbacks(); this.context = context;
        }

        internal static LobbySubscription Start(string lobbyId, string playerId, LobbyEventCallbacks callbacks, SynchronizationContext context)
        {
            var s = new LobbySubscription(lobbyId, playerId, callbacks, context);
            lock (Active)
            {
                if (Active.Any(x => x.lobbyId == lobbyId && x.playerId == playerId))
                    throw new LobbyServiceException(LobbyExceptionReason.AlreadySubscribedToLobby, "You are already subscribed to this lobby.");
                Active.Add(s);
            }
            lock (s.gate)
            {
                s.running = true;
                s.timer = new Timer(_ => s.Tick(), null, PollMs, Timeout.Infinite);
            }
            return s;
        }

        // Marks this process's subscriptions for (lobby, player) as leaving on purpose, so the removal is not reported as a kick.
        internal static void MarkLeaving(string lobbyId, string playerId, bool leaving)
        {
            lock (Active) foreach (var s in Active.Where(s => s.lobbyId == lobbyId && s.playerId == playerId)) s.leavingOnPurpose = leaving;
        }

        void Stop()
        {
            lock (gate) { running = false; timer?.Dispose(); timer = null; }
            lock (Active) Active.Remove(this);
        }

        void Tick()
        {
            lock (gate) if (!running) return;
            try
            {
                var (exists, member) = StandInLobbyService.Peek(lobbyId, playerId);
                lock (gate) if (!running) return;
                if (!exists || !member)
                {
                    bool kicked = exists && !leavingOnPurpose;
                    Stop();
                    if (!exists) Post(callbacks.OnLobbyDeleted);
                    else if (kicked) Post(callbacks.OnKickedFromLobby);
                    return;
                }
            }
            catch (Exception e)
            {
                Console.Error.WriteLine("[Lobby stand-in] event poll failed: " + e.Message);
            }
            lock (gate) if (running) timer?.Change(PollMs, Timeout.Infinite);
        }

        void Post(Action a)
        {
            if (context != null) context.Post(_ => a(), null);
            else try { a(); } catch (Exception e) { Console.Error.WriteLine("[Lobby stand-in] lobby event callback threw: " + e); }
        }
    }
}
