// Stand-in of Unity's UNet networking: one process, no sockets, only the members the game calls.
using System.Collections.Generic;

namespace UnityEngine.Networking
{
    /// <summary>Handles one received message.</summary>
    public delegate void NetworkMessageDelegate(NetworkMessage netMsg);

    /// <summary>Built-in message types.</summary>
    public class MsgType
    {
        public const short Connect = 32;
        public const short Disconnect = 33;
    }

    /// <summary>Base of all messages; each receiver gets its own shallow copy.</summary>
    public abstract class MessageBase
    {
        internal MessageBase Copy()
        {
            return (MessageBase)MemberwiseClone();
        }
    }

    /// <summary>A message on its way to one endpoint (target null: the server).</summary>
    public class NetworkMessage
    {
        public short msgType;
        internal NetworkClient target;
        internal int session;
        private MessageBase payload;

        /// <summary>The receiver's copy of the payload, or an empty T if it is not a T.</summary>
        public T ReadMessage<T>() where T : MessageBase, new()
        {
            return payload as T ?? new T();
        }

        internal static void Post(NetworkClient target, short msgType, MessageBase msg)
        {
            var message = new NetworkMessage();
            message.msgType = msgType;
            message.target = target;
            message.session = target == null ? NetworkServer.session : target.session;
            message.payload = msg == null ? null : msg.Copy();
            NetworkLoop.queue.Add(message);
        }
    }

    /// <summary>Delivers queued messages once per frame; Reset forgets all network state.</summary>
    internal static class NetworkLoop
    {
        internal static List<NetworkMessage> queue = new List<NetworkMessage>();

        internal static void Deliver()
        {
            // What the handlers send now waits for the next frame.
            List<NetworkMessage> batch = queue;
            queue = new List<NetworkMessage>();
            foreach (NetworkMessage message in batch)
            {
                NetworkClient client = message.target;
                // An endpoint shut down since the send gets nothing.
                bool open = message.session == (client == null ? NetworkServer.session : client.session);
                NetworkMessageDelegate handler;
                if (open && (client == null ? NetworkServer.handlers : client.handlers).TryGetValue(message.msgType, out handler))
                {
                    handler(message);
                }
            }
        }

        internal static void Reset()
        {
            NetworkServer.handlers.Clear();
            NetworkServer.Shutdown();
            queue.Clear();
            NetworkDiscovery.StopAll();
        }
    }

    /// <summary>The single in-process server; clients reach it by port.</summary>
    public static class NetworkServer
    {
        internal static readonly Dictionary<short, NetworkMessageDelegate> handlers = new Dictionary<short, NetworkMessageDelegate>();
        internal static readonly List<NetworkClient> connections = new List<NetworkClient>();
        internal static int port;
        internal static int session;
        private static bool isActive;

        public static bool active
        {
            get
            {
                return isActive;
            }
        }

        public static bool Listen(int serverPort)
        {
            isActive = true;
            port = serverPort;
            return true;
        }

        public static void RegisterHandler(short msgType, NetworkMessageDelegate handler)
        {
            handlers[msgType] = handler;
        }

        public static void UnregisterHandler(short msgType)
        {
            handlers.Remove(msgType);
        }

        public static bool SendToAll(short msgType, MessageBase msg)
        {
            connections.ForEach(c => NetworkMessage.Post(c, msgType, msg));
            return isActive;
        }

        /// <summary>Stops listening and disconnects the clients; handlers stay registered.</summary>
        public static void Shutdown()
        {
            connections.ForEach(c => NetworkMessage.Post(c, MsgType.Disconnect, null));
            connections.Clear();
            isActive = false;
            session++;
        }
    }

    /// <summary>A client of the in-process server; the address is not checked.</summary>
    public class NetworkClient
    {
        internal readonly Dictionary<short, NetworkMessageDelegate> handlers = new Dictionary<short, NetworkMessageDelegate>();
        internal int session;

        public void RegisterHandler(short msgType, NetworkMessageDelegate handler)
        {
            handlers[msgType] = handler;
        }

        public void UnregisterHandler(short msgType)
        {
            handlers.Remove(msgType);
        }

        /// <summary>Gets Connect, or Disconnect if no server listens on the port; ignored while connected.</summary>
        public void Connect(string serverIp, int serverPort)
        {
            if (NetworkServer.connections.Contains(this))
            {
                return;
            }
            bool accepted = NetworkServer.active && serverPort == NetworkServer.port;
            if (accepted)
            {
                NetworkServer.connections.Add(this);
                NetworkMessage.Post(null, MsgType.Connect, null);
            }
            NetworkMessage.Post(this, accepted ? MsgType.Connect : MsgType.Disconnect, null);
        }

        public bool Send(short msgType, MessageBase msg)
        {
            bool connected = NetworkServer.connections.Contains(this);
            if (connected)
            {
                NetworkMessage.Post(null, msgType, msg);
            }
            return connected;
        }

        /// <summary>Disconnects; messages still queued for this client are dropped.</summary>
        public void Shutdown()
        {
            session++;
            if (NetworkServer.connections.Remove(this))
            {
                NetworkMessage.Post(null, MsgType.Disconnect, null);
            }
        }
    }

    /// <summary>A running server hands broadcastData to the running clients every broadcastInterval ms of frame time.</summary>
    public class NetworkDiscovery : MonoBehaviour
    {
        private static readonly List<NetworkDiscovery> runningOnes = new List<NetworkDiscovery>();

        public string broadcastData = "";
        public int broadcastInterval = 1000;

        private bool isRunning;
        private bool isServer;
        private double elapsedMs;

        public bool running
        {
            get
            {
                return isRunning;
            }
        }

        public bool Initialize()
        {
            return true;
        }

        public bool StartAsServer()
        {
            return Begin(true);
        }

        public bool StartAsClient()
        {
            return Begin(false);
        }

        public void StopBroadcast()
        {
            isRunning = false;
            runningOnes.Remove(this);
        }

        public virtual void OnReceivedBroadcast(string fromAddress, string data)
        {
        }

        protected virtual void Update()
        {
            if (!isRunning || !isServer)
            {
                return;
            }
            elapsedMs += Time.deltaTime * 1000.0;
            // A microsecond of slack for the rounding of deltaTime; overshoot is not carried over.
            if (elapsedMs + 0.001 < broadcastInterval)
            {
                return;
            }
            elapsedMs = 0.0;
            foreach (NetworkDiscovery listener in runningOnes.ToArray())
            {
                if (isRunning && listener.isRunning && !listener.isServer)
                {
                    listener.OnReceivedBroadcast("localhost", broadcastData);
                }
            }
        }

        protected virtual void OnDestroy()
        {
            StopBroadcast();
        }

        internal static void StopAll()
        {
            runningOnes.ForEach(d => d.isRunning = false);
            runningOnes.Clear();
        }

        private bool Begin(bool asServer)
        {
            if (isRunning)
            {
                return false;
            }
            isServer = asServer;
            isRunning = true;
            elapsedMs = 0.0;
            runningOnes.Add(this);
            return true;
        }
    }
}

namespace UnityEngine.Networking.NetworkSystem
{
    /// <summary>A message carrying one string.</summary>
    public class StringMessage : MessageBase
    {
        public string value;

        public StringMessage()
        {
        }

        public StringMessage(string v)
        {
            value = v;
        }
    }

    /// <summary>A message carrying one int.</summary>
    public class IntegerMessage : MessageBase
    {
        public int value;

        public IntegerMessage()
        {
        }

        public IntegerMessage(int v)
        {
            value = v;
        }
    }
}
