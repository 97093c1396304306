// Stand-in for the MQTTnet 5 client (net8.0 only, so not usable from net48): an MQTT 3.1.1 client over TCP, QoS 0 and 1.
using System.Buffers;
using System.Collections.Concurrent;
using System.Net.Sockets;
using System.Text;
using MQTTnet.Protocol;

namespace MQTTnet
{
    public interface IMqttClient : IDisposable
    {
        bool IsConnected { get; }
        event Func<MqttClientConnectedEventArgs, Task> ConnectedAsync;
        event Func<MqttClientDisconnectedEventArgs, Task> DisconnectedAsync;
        event Func<MqttApplicationMessageReceivedEventArgs, Task> ApplicationMessageReceivedAsync;
        Task ConnectAsync(MqttClientOptions options, CancellationToken cancellationToken = default);
        Task ReconnectAsync(CancellationToken cancellationToken = default);
        Task PublishAsync(MqttApplicationMessage applicationMessage, CancellationToken cancellationToken = default);
        Task SubscribeAsync(MqttClientSubscribeOptions options, CancellationToken cancellationToken = default);
        Task UnsubscribeAsync(MqttClientUnsubscribeOptions options, CancellationToken cancellationToken = default);
    }

    public class MqttClientFactory
    {
        public IMqttClient CreateMqttClient() => new MqttClient();

        public MqttClientSubscribeOptionsBuilder CreateSubscribeOptionsBuilder() => new MqttClientSubscribeOptionsBuilder();
    }

    internal class MqttClient : IMqttClient
    {
        private const byte CONNECT = 0x10, CONNACK = 0x20, PUBLISH = 0x30, PUBACK = 0x40, SUBSCRIBE = 0x82, SUBACK = 0x90,
            UNSUBSCRIBE = 0xA2, UNSUBACK = 0xB0, PINGREQ = 0xC0;

        private readonly object _WriteLock = new object();
        // Packets waiting for their PUBACK, SUBACK or UNSUBACK, by packet id.
        private readonly ConcurrentDictionary<ushort, TaskCompletionSource<bool>> _Pending = new ConcurrentDictionary<ushort, TaskCompletionSource<bool>>();
        private MqttClientOptions _Options;
        private TcpClient _Tcp;
        private Stream _Stream;
        private CancellationTokenSource _Run;
        private int _PacketId;
        // Received messages go to the handlers one after another, apart from the reading, so that a
        // handler may await a publish (its PUBACK is read meanwhile), as in MQTTnet.
        private Task _Delivery = Task.CompletedTask;

        public bool IsConnected { get; private set; }

        public event Func<MqttClientConnectedEventArgs, Task> ConnectedAsync;
        public event Func<MqttClientDisconnectedEventArgs, Task> DisconnectedAsync;
        public event Func<MqttApplicationMessageReceivedEventArgs, Task> ApplicationMessageReceivedAsync;

        /// <summary>
        /// The cancellation token is ignored here, unlike MQTTnet, which uses it to cancel the
        /// connect; no MqttClientConnectResult is returned either, only a plain Task.
        /// </summary>
        public async Task ConnectAsync(MqttClientOptions options, CancellationToken cancellationToken = default)
        {
            _Options = options;
            Close();
            var tcp = new TcpClient();
            await tcp.ConnectAsync(options.Host, options.Port);
            _Tcp = tcp;
            _Stream = tcp.GetStream();

            bool hasUser = options.UserName != null, hasPassword = hasUser && options.Password != null;
            var body = new MemoryStream();
            WriteString(body, "MQTT");
            body.WriteByte(4);
            body.WriteByte((byte)((options.CleanSession ? 0x02 : 0) | (hasUser ? 0x80 : 0) | (hasPassword ? 0x40 : 0)));
            WriteUInt16(body, (ushort)options.KeepAlivePeriod.TotalSeconds);
            WriteString(body, options.ClientId);
            if (hasUser) WriteString(body, options.UserName);
            if (hasPassword) WriteString(body, options.Password);
            Send(CONNECT, body);

            var (type, connack) = await ReadPacketAsync(_Stream);
            if (type != CONNACK || connack.Length < 2 || connack[1] != 0)
            {
                Close();
                throw new IOException("MQTT connect refused, return code " + (connack.Length < 2 ? -1 : connack[1]));
            }
            IsConnected = true;
            _Run = new CancellationTokenSource();
            Stream stream = _Stream;
            _ = Task.Run(() => ReceiveLoop(stream));
            _ = Task.Run(() => KeepAliveLoop(_Run.Token));
            await Raise(ConnectedAsync, new MqttClientConnectedEventArgs());
        }

        public Task ReconnectAsync(CancellationToken cancellationToken = default)
        {
            if (_Options == null)
                throw new InvalidOperationException("The MQTT client was never connected.");
            return ConnectAsync(_Options, cancellationToken);
        }

        /// <summary>
        /// Unlike MQTTnet, the token is ignored and no publish result is returned. The task
        /// completes on the PUBACK for QoS 1, or at once for QoS 0.
        /// </summary>
        public Task PublishAsync(MqttApplicationMessage applicationMessage, CancellationToken cancellationToken = default)
        {
            var body = new MemoryStream();
            WriteString(body, applicationMessage.Topic);
            int qos = (int)applicationMessage.QualityOfServiceLevel;
            Task acknowledged = qos == 0 ? Task.CompletedTask : NextPacketId(body);
            byte[] payload = applicationMessage.Payload.ToArray();
            body.Write(payload, 0, payload.Length);
            Send((byte)(PUBLISH | qos << 1 | (applicationMessage.Retain ? 1 : 0)), body);
            return acknowledged;
        }

        /// <summary>
        /// The SUBACK's granted codes are never read, so a refused filter still completes the task,
        /// and there is no MqttClientSubscribeResult as in MQTTnet. The cancellation token is
        /// ignored.
        /// </summary>
        public Task SubscribeAsync(MqttClientSubscribeOptions options, CancellationToken cancellationToken = default)
        {
            var body = new MemoryStream();
            Task acknowledged = NextPacketId(body);
            foreach (var filter in options.TopicFilters)
            {
                WriteString(body, filter.Topic);
                body.WriteByte((byte)filter.QualityOfServiceLevel);
            }
            Send(SUBSCRIBE, body);
            return acknowledged;
        }

        public Task UnsubscribeAsync(MqttClientUnsubscribeOptions options, CancellationToken cancellationToken = default)
        {
            var body = new MemoryStream();
            Task acknowledged = NextPacketId(body);
            foreach (var topic in options.TopicFilters)
                WriteString(body, topic);
            Send(UNSUBSCRIBE, body);
            return acknowledged;
        }

        public void Dispose() => Close();

        private void Close()
        {
            _Run?.Cancel();
            var tcp = _Tcp;
            _Stream = null;
            _Tcp = null;
            IsConnected = false;
            tcp?.Close();
        }

        private async Task ReceiveLoop(Stream stream)
        {
            try
            {
                while (true)
                {
                    var (type, body) = await ReadPacketAsync(stream);
                    if ((type & 0xF0) == PUBLISH)
                        _Delivery = _Delivery.ContinueWith(_ => Received(type, body)).Unwrap();
                    else if ((type == PUBACK || type == SUBACK || type == UNSUBACK) && _Pending.TryRemove(ReadUInt16(body, 0), out var done))
                        done.TrySetResult(true);
                }
            }
            catch (Exception)
            {
            }
            // A closed connection that Close did not end is a lost one.
            if (stream != _Stream)
                return;
            IsConnected = false;
            foreach (var id in _Pending.Keys)
                if (_Pending.TryRemove(id, out var pending))
                    pending.TrySetException(new IOException("MQTT connection lost."));
            await Raise(DisconnectedAsync, new MqttClientDisconnectedEventArgs());
        }

        private async Task Received(byte type, byte[] body)
        {
            int qos = (type >> 1) & 3;
            int topicLength = ReadUInt16(body, 0);
            int offset = 2 + topicLength;
            if (qos > 0)
            {
                var ack = new MemoryStream();
                ack.Write(body, offset, 2);
                offset += 2;
                Send(PUBACK, ack);
            }
            var payload = new byte[body.Length - offset];
            Array.Copy(body, offset, payload, 0, payload.Length);
            var message = new MqttApplicationMessage
            {
                Topic = Encoding.UTF8.GetString(body, 2, topicLength),
                Payload = new ReadOnlySequence<byte>(payload),
                QualityOfServiceLevel = (MqttQualityOfServiceLevel)qos,
                Retain = (type & 1) != 0
            };
            // As in MQTTnet, an exception in a handler does not end the connection.
            try
            {
                await Raise(ApplicationMessageReceivedAsync, new MqttApplicationMessageReceivedEventArgs(message));
            }
            catch (Exception)
            {
            }
        }

        private async Task KeepAliveLoop(CancellationToken token)
        {
            if (_Options.KeepAlivePeriod <= TimeSpan.Zero)
                return;
            try
            {
                while (true)
                {
                    await Task.Delay(_Options.KeepAlivePeriod, token);
                    Send(PINGREQ, new MemoryStream());
                }
            }
            catch (Exception)
            {
            }
        }

        private static async Task Raise<T>(Func<T, Task> handlers, T args)
        {
            if (handlers == null)
                return;
            foreach (Func<T, Task> handler in handlers.GetInvocationList())
                await handler(args);
        }

        private Task NextPacketId(MemoryStream body)
        {
            ushort id = (ushort)(Interlocked.Increment(ref _PacketId) % 65535 + 1);
            var done = new TaskCompletionSource<bool>();
            _Pending[id] = done;
            WriteUInt16(body, id);
            return done.Task;
        }

        private void Send(byte type, MemoryStream body)
        {
            // Sending while not connected throws IOException here, where MQTTnet throws its
            // MqttClientNotConnectedException.
            Stream stream = _Stream ?? throw new IOException("The MQTT client is not connected.");
            var packet = new MemoryStream();
            packet.WriteByte(type);
            long length = body.Length;
            do
            {
                byte digit = (byte)(length % 128);
                length /= 128;
                packet.WriteByte(length > 0 ? (byte)(digit | 0x80) : digit);
            } while (length > 0);
            body.WriteTo(packet);
            lock (_WriteLock)
                packet.WriteTo(stream);
        }

        private static async Task<(byte, byte[])> ReadPacketAsync(Stream stream)
        {
            byte type = (await ReadAsync(stream, 1))[0];
            int length = 0;
            for (int shift = 0; ; shift += 7)
            {
                byte digit = (await ReadAsync(stream, 1))[0];
                length |= (digit & 0x7F) << shift;
                if ((digit & 0x80) == 0)
                    break;
            }
            return (type, await ReadAsync(stream, length));
        }

        private static async Task<byte[]> ReadAsync(Stream stream, int count)
        {
            var buffer = new byte[count];
            for (int read = 0; read < count;)
            {
                int n = await stream.ReadAsync(buffer, read, count - read);
                if (n == 0)
                    throw new EndOfStreamException();
                read += n;
            }
            return buffer;
        }

        private static ushort ReadUInt16(byte[] buffer, int offset) => (ushort)(buffer[offset] << 8 | buffer[offset + 1]);

        private static void WriteUInt16(Stream stream, ushort value)
        {
            stream.WriteByte((byte)(value >> 8));
            stream.WriteByte((byte)value);
        }

        private static void WriteString(Stream stream, string value)
        {
            byte[] bytes = Encoding.UTF8.GetBytes(value ?? "");
            WriteUInt16(stream, (ushort)bytes.Length);
            stream.Write(bytes, 0, bytes.Length);
        }
    }
}
