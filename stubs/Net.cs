// Replacement for Microsoft.Xna.Framework.Net (XNA 4.0), which MonoGame does not have.
// It carries network sessions between game processes on this machine over TCP: the host listens at
// the address CHAINCRUSHER_NET_HOST (default: loopback) and port CHAINCRUSHER_NET_PORT (default 31415),
// one other game finds and joins it there. Sessions hold two gamers at most.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using System.Threading.Tasks;

namespace Microsoft.Xna.Framework.Net
{
    public enum NetworkSessionType { Local, SystemLink, PlayerMatch, Ranked }

    [Flags]
    public enum SendDataOptions { None = 0, Reliable = 1, InOrder = 2, ReliableInOrder = 3 }

    public class NetworkException : Exception
    {
        public NetworkException(string message) : base(message) { }
    }

    public class NetworkSessionJoinException : NetworkException
    {
        public NetworkSessionJoinException(string message) : base(message) { }
    }

    public class PacketWriter : BinaryWriter
    {
        public PacketWriter() : base(new MemoryStream()) { }

        // the bytes written so far; the writer is empty afterwards
        internal byte[] Take()
        {
            MemoryStream ms = (MemoryStream)BaseStream;
            Flush();
            byte[] data = new byte[ms.Position];
            Array.Copy(ms.GetBuffer(), data, data.Length);
            ms.SetLength(0);
            return data;
        }
    }

    public class PacketReader : BinaryReader
    {
        public PacketReader() : base(new MemoryStream()) { }

        internal void Fill(byte[] data)
        {
            MemoryStream ms = (MemoryStream)BaseStream;
            ms.SetLength(0);
            ms.Write(data, 0, data.Length);
            ms.Position = 0;
        }
    }

    public class NetworkSessionProperties
    {
        private readonly Dictionary<int, int?> values = new Dictionary<int, int?>();

        public int? this[int index]
        {
            get { int? v; return values.TryGetValue(index, out v) ? v : null; }
            set { values[index] = value; }
        }
    }

    public class NetworkGamer
    {
        public string Gamertag { get; internal set; }
        internal Link link;                 // the connection to a remote gamer
    }

    public class LocalNetworkGamer : NetworkGamer
    {
        internal NetworkSession session;
        internal readonly ConcurrentQueue<KeyValuePair<NetworkGamer, byte[]>> inbox =
            new ConcurrentQueue<KeyValuePair<NetworkGamer, byte[]>>();

        public bool IsDataAvailable { get { return !inbox.IsEmpty; } }

        // to every other gamer of the session
        public void SendData(PacketWriter data, SendDataOptions options)
        {
            // options is not used: every packet goes over TCP and so arrives reliably and in
            // order, whereas XNA with None or Reliable alone may drop packets or deliver them out
            // of order.
            byte[] bytes = data.Take();
            foreach (NetworkGamer g in session.gamers)
                if (g.link != null)
                    g.link.Send(Link.DATA, w => { w.Write(Gamertag); w.Write(bytes.Length); w.Write(bytes); });
        }

        public int ReceiveData(PacketReader data, out NetworkGamer sender)
        {
            KeyValuePair<NetworkGamer, byte[]> p;
            if (session.disposed)
                throw new ObjectDisposedException("LocalNetworkGamer");     // its session has ended
            if (!inbox.TryDequeue(out p))
                throw new InvalidOperationException("no data");
            sender = p.Key;
            data.Fill(p.Value);
            return p.Value.Length;
        }
    }

    public class GamerJoinedEventArgs : EventArgs
    {
        public NetworkGamer Gamer { get; private set; }
        public GamerJoinedEventArgs(NetworkGamer gamer) { Gamer = gamer; }
    }

    public class GamerLeftEventArgs : EventArgs
    {
        public NetworkGamer Gamer { get; private set; }
        public GamerLeftEventArgs(NetworkGamer gamer) { Gamer = gamer; }
    }

    public class AvailableNetworkSession
    {
        public string HostGamertag { get; internal set; }
        public int OpenPublicGamerSlots { get; internal set; }
    }

    public class AvailableNetworkSessionCollection : ReadOnlyCollection<AvailableNetworkSession>, IDisposable
    {
        internal AvailableNetworkSessionCollection(IList<AvailableNetworkSession> list) : base(list) { }
        public void Dispose() { }
    }

    // One TCP connection with its frames: [int length][byte type][payload]
    internal class Link
    {
        public const byte FIND = 1, INFO = 2, JOIN = 3, WELCOME = 4, FULL = 5, DATA = 6;

        private readonly TcpClient tcp;
        private readonly Stream stream;
        private readonly object wlock = new object();

        public Link(TcpClient tcp)
        {
            this.tcp = tcp;
            tcp.NoDelay = true;
            stream = tcp.GetStream();
        }

        public static IPEndPoint EndPoint()
        {
            string host = Environment.GetEnvironmentVariable("CHAINCRUSHER_NET_HOST");
            string port = Environment.GetEnvironmentVariable("CHAINCRUSHER_NET_PORT");
            IPAddress addr = string.IsNullOrEmpty(host) ? IPAddress.Loopback : IPAddress.Parse(host);
            return new IPEndPoint(addr, string.IsNullOrEmpty(port) ? 31415 : int.Parse(port));
        }

        public static Link Connect()
        {
            IPEndPoint ep = EndPoint();
            TcpClient c = new TcpClient(ep.AddressFamily);
            c.Connect(ep);
            return new Link(c);
        }

        public void Send(byte type, Action<BinaryWriter> body)
        {
            MemoryStream ms = new MemoryStream();
            BinaryWriter w = new BinaryWriter(ms);
            w.Write(type);
            if (body != null)
                body(w);
            w.Flush();
            lock (wlock)
            {
                try
                {
                    stream.Write(BitConverter.GetBytes((int)ms.Length), 0, 4);
                    stream.Write(ms.GetBuffer(), 0, (int)ms.Length);
                }
                catch (Exception)
                {
                    Close();
                }
            }
        }

        // the next frame, null when the connection is gone
        public BinaryReader Receive()
        {
            try
            {
                byte[] len = ReadExactly(4);
                return new BinaryReader(new MemoryStream(ReadExactly(BitConverter.ToInt32(len, 0))));
            }
            catch (Exception)
            {
                return null;
            }
        }

        private byte[] ReadExactly(int n)
        {
            byte[] buf = new byte[n];
            stream.ReadExactly(buf, 0, n);
            return buf;
        }

        public void Close()
        {
            tcp.Close();
        }
    }

    public sealed class NetworkSession : IDisposable
    {
        internal readonly List<NetworkGamer> gamers = new List<NetworkGamer>();
        private readonly List<LocalNetworkGamer> locals = new List<LocalNetworkGamer>();
        private readonly ConcurrentQueue<Action> events = new ConcurrentQueue<Action>();
        private readonly int maxGamers;
        private TcpListener listener;
        internal bool disposed;

        public event EventHandler<GamerJoinedEventArgs> GamerJoined;
        public event EventHandler<GamerLeftEventArgs> GamerLeft;

        public bool IsHost { get; private set; }
        public ReadOnlyCollection<NetworkGamer> AllGamers { get { lock (gamers) return new List<NetworkGamer>(gamers).AsReadOnly(); } }
        public ReadOnlyCollection<LocalNetworkGamer> LocalGamers { get { return locals.AsReadOnly(); } }

        private NetworkSession(string tag, bool host, int maxGamers)
        {
            IsHost = host;
            this.maxGamers = maxGamers;
            LocalNetworkGamer me = new LocalNetworkGamer();
            me.Gamertag = tag;
            me.session = this;
            lock (inSession)
                inSession.Add(tag);
            locals.Add(me);
            gamers.Add(me);
            events.Enqueue(() => Raise(GamerJoined, new GamerJoinedEventArgs(me)));
        }

        private static readonly HashSet<string> inSession = new HashSet<string>();

        // the first signed-in gamer who is in no other session of this process
        private static string LocalTag()
        {
            lock (inSession)
            {
                for (int i = 0; i < 4; i++)
                {
                    GamerServices.SignedInGamer g = GamerServices.Gamer.SignedInGamers[(PlayerIndex)i];
                    if (g != null && !inSession.Contains(g.Gamertag))
                        return g.Gamertag;
                }
            }
            throw new NetworkException("no gamer is free to join a session");
        }

        private static IAsyncResult Run(AsyncCallback callback, object state, Func<object> work)
        {
            StubAsyncResult ar = new StubAsyncResult(callback, state);
            Task.Run(() =>
            {
                object value = null;
                Exception error = null;
                try { value = work(); }
                catch (Exception e) { error = e is NetworkException ? e : new NetworkException(e.Message); }
                ar.Complete(value, error, false);
            });
            return ar;
        }

        // host a session at the setting's address
        public static IAsyncResult BeginCreate(NetworkSessionType sessionType, int maxLocalGamers, int maxGamers,
            int privateGamerSlots, NetworkSessionProperties sessionProperties, AsyncCallback callback, object asyncState)
        {
            string tag = LocalTag();
            return Run(callback, asyncState, () =>
            {
                // sessionType, maxLocalGamers, privateGamerSlots and sessionProperties are not
                // used: every type, Local included, listens over TCP here, while an XNA Local
                // session uses no network.
                NetworkSession s = new NetworkSession(tag, true, maxGamers);
                s.listener = new TcpListener(Link.EndPoint());
                s.listener.Start();
                new Thread(s.AcceptLoop) { IsBackground = true }.Start();
                return s;
            });
        }

        public static NetworkSession EndCreate(IAsyncResult result)
        {
            return (NetworkSession)((StubAsyncResult)result).End();
        }

        // the session hosted at the setting's address, if any
        public static IAsyncResult BeginFind(NetworkSessionType sessionType, int maxLocalGamers,
            NetworkSessionProperties searchProperties, AsyncCallback callback, object asyncState)
        {
            // sessionType and searchProperties are not used: the one session at the address is
            // returned whatever its properties, while XNA lists only sessions whose properties
            // match the search.
            return Run(callback, asyncState, () =>
            {
                List<AvailableNetworkSession> list = new List<AvailableNetworkSession>();
                try
                {
                    Link l = Link.Connect();
                    l.Send(Link.FIND, null);
                    BinaryReader r = l.Receive();
                    l.Close();
                    if (r != null && r.ReadByte() == Link.INFO)
                        list.Add(new AvailableNetworkSession { HostGamertag = r.ReadString(), OpenPublicGamerSlots = r.ReadInt32() });
                }
                catch (SocketException)
                {
                    // nobody hosts
                }
                return new AvailableNetworkSessionCollection(list);
            });
        }

        public static AvailableNetworkSessionCollection EndFind(IAsyncResult result)
        {
            return (AvailableNetworkSessionCollection)((StubAsyncResult)result).End();
        }

        public static IAsyncResult BeginJoin(AvailableNetworkSession availableSession, AsyncCallback callback, object asyncState)
        {
            string tag = LocalTag();
            return Run(callback, asyncState, () =>
            {
                Link l;
                try
                {
                    l = Link.Connect();
                }
                catch (SocketException e)
                {
                    throw new NetworkSessionJoinException(e.Message);
                }
                l.Send(Link.JOIN, w => w.Write(tag));
                BinaryReader r = l.Receive();
                if (r == null || r.ReadByte() != Link.WELCOME)
                {
                    l.Close();
                    throw new NetworkSessionJoinException("the session is full");
                }
                NetworkSession s = new NetworkSession(tag, false, 2);
                s.AddRemote(r.ReadString(), l);
                return s;
            });
        }

        public static NetworkSession EndJoin(IAsyncResult result)
        {
            StubAsyncResult ar = (StubAsyncResult)result;
            ar.AsyncWaitHandle.WaitOne();
            if (ar.Error is NetworkSessionJoinException)
                throw ar.Error;
            return (NetworkSession)ar.End();
        }

        private void AcceptLoop()
        {
            while (!disposed)
            {
                Link l;
                try
                {
                    l = new Link(listener.AcceptTcpClient());
                }
                catch (Exception)
                {
                    return;
                }
                BinaryReader r = l.Receive();
                byte type = (r == null) ? (byte)0 : r.ReadByte();
                int open;
                lock (gamers)
                    open = maxGamers - gamers.Count;
                if (type == Link.FIND)
                {
                    l.Send(Link.INFO, w => { w.Write(locals[0].Gamertag); w.Write(open); });
                    l.Close();
                }
                else if (type == Link.JOIN && open > 0)
                {
                    string tag = r.ReadString();
                    l.Send(Link.WELCOME, w => w.Write(locals[0].Gamertag));
                    AddRemote(tag, l);
                }
                else
                {
                    l.Send(Link.FULL, null);
                    l.Close();
                }
            }
        }

        private void AddRemote(string tag, Link l)
        {
            NetworkGamer g = new NetworkGamer();
            g.Gamertag = tag;
            g.link = l;
            lock (gamers)
                gamers.Add(g);
            events.Enqueue(() => Raise(GamerJoined, new GamerJoinedEventArgs(g)));
            new Thread(() => ReadLoop(g)) { IsBackground = true }.Start();
        }

        private void ReadLoop(NetworkGamer g)
        {
            BinaryReader r;
            while ((r = g.link.Receive()) != null)
            {
                if (r.ReadByte() != Link.DATA)
                    continue;
                r.ReadString();     // the sender's gamertag: this link's gamer
                byte[] data = r.ReadBytes(r.ReadInt32());
                locals[0].inbox.Enqueue(new KeyValuePair<NetworkGamer, byte[]>(g, data));
            }
            events.Enqueue(() =>
            {
                lock (gamers)
                    gamers.Remove(g);
                Raise(GamerLeft, new GamerLeftEventArgs(g));
            });
        }

        private void Raise<T>(EventHandler<T> handler, T args)
        {
            if (handler != null)
                handler(this, args);
        }

        // raises the joins and leaves seen since the last call
        public void Update()
        {
            Action a;
            while (!disposed && events.TryDequeue(out a))
                a();
        }

        /// <summary>
        /// Does nothing here; in XNA it moves the session from the lobby to the playing state and
        /// raises GameStarted.
        /// </summary>
        public void StartGame()
        {
        }

        public void Dispose()
        {
            if (disposed)
                return;
            disposed = true;
            lock (inSession)
                inSession.Remove(locals[0].Gamertag);
            if (listener != null)
                listener.Stop();
            lock (gamers)
                foreach (NetworkGamer g in gamers)
                    if (g.link != null)
                        g.link.Close();
        }
    }
}
