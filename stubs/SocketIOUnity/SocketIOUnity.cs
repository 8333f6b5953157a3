// Stand-in for the SocketIOUnity package (not served by any registry), over the served SocketIOClient
// 3.0.6. The SynchronizationContext current at construction (the engine's main thread) runs the event
// handlers and OnConnected, whatever the thread scope; emits go out one after another, in call order.
using System;
using System.Threading;
using System.Threading.Tasks;
using Newtonsoft.Json.Linq;
using SocketIOClient;

public class SocketIOUnity : SocketIO
{
    public enum UnityThreadScope
    {
        Update,
        LateUpdate,
        FixedUpdate,
    }

    private readonly SynchronizationContext context;
    private readonly object emitLock = new object();
    private System.Threading.Tasks.Task lastEmit = System.Threading.Tasks.Task.CompletedTask;

    public SocketIOUnity(Uri uri, SocketIOOptions options, UnityThreadScope unityThreadScope = UnityThreadScope.Update)
        : base(uri, options)
    {
        context = SynchronizationContext.Current;
        base.OnConnected += (sender, e) => OnMainThread(() => OnConnected?.Invoke(sender, e));
    }

    public new event EventHandler OnConnected;

    public new void On(string eventName, Action<SocketIOResponse> callback) =>
        base.On(eventName, response => OnMainThread(() => callback(response)));

    public void Emit(string eventName, params object[] data)
    {
        lock (emitLock)
        {
            lastEmit = lastEmit.ContinueWith(_ => EmitAsync(eventName, data), TaskScheduler.Default).Unwrap();
            lastEmit.ContinueWith(t => Console.Error.WriteLine($"Emit {eventName} failed: {t.Exception.GetBaseException()}"),
                TaskContinuationOptions.OnlyOnFaulted);
        }
    }

    /// <summary>
    /// Sends the JSON text as a JSON value (an object for "{...}"), not as a string.
    /// </summary>
    public void EmitStringAsJSON(string eventName, string json) => Emit(eventName, JToken.Parse(json));

    /// <summary>
    /// Off the main thread, so that the close completes even when the frame loop stops right after
    /// (the game quitting).
    /// </summary>
    public void Disconnect() => System.Threading.Tasks.Task.Run(DisconnectAsync).ContinueWith(
        t => Console.Error.WriteLine("Disconnect failed: " + t.Exception.GetBaseException()),
        TaskContinuationOptions.OnlyOnFaulted);

    private void OnMainThread(Action action)
    {
        void Run()
        {
            try
            {
                action();
            }
            catch (Exception e)
            {
                Console.Error.WriteLine(e);
            }
        }

        if (context != null) context.Post(_ => Run(), null);
        else Run();
    }
}
