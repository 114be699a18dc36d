/*
 * Frames game messages over a TCP socket as a four-byte length prefix followed by the serialized
 * bytes, in both directions. Connect starts an asynchronous connect and a watcher thread that
 * enforces a five-second timeout. Start then begins a chain of BeginReceive callbacks that use
 * dataToken to rebuild frames split across reads, and raise MessageReceived with each deserialized
 * Message. Request sends a frame and blocks on a synchronous read of one reply. RequestOnce
 * instead hands the next frame's raw bytes to a one-off handler. Dispose clears the handlers and
 * drops the socket, which ends the receive chain.
 */
using System;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using UnityEngine;
using CyvaTec.Games.Entity;
using CyvaTec.Games.Framework;
using CyvaTec.Games.Runtime.Serialization.Protobuf;


namespace CyvaTec.Games.Framework.Networking
{
    public class Connection : IGameServiceMethodCaller, IDisposable
    {
        /// <summary>
        /// Supplies the Address text that Connect parses with IPAddress.Parse, and the Port; only
        /// Connect reads it.
        /// </summary>
        private readonly EndpointData endpoint;
        private bool isDisposed;
        /// <summary>
        /// Holds the partial prefix and message between receive callbacks, so a frame split over
        /// several reads is reassembled; it is reset after each complete frame.
        /// </summary>
        private DataToken dataToken = new DataToken();
        public Socket socket;
        /// <summary>
        /// The shared target of every BeginReceive; its length also caps the first allocation for
        /// an incoming message in both receive paths.
        /// </summary>
        private byte[] buffer = new byte[2048];
        public Action<Message> MessageReceived = null;
        public Action<Message> MessageSended = null;
        public Action<object> Disconnected = null;
        /// <summary>
        /// Set by RequestOnce and consumed by the next complete frame in the asynchronous receive
        /// path.
        /// </summary>
        private Action<byte[]> receiveAct = null;
        public Connection(EndpointData endpoint)
        {
            this.endpoint = endpoint;
        }

        /// <summary>
        /// Builds one frame and writes it with a single Send: the prefix is count in the machine
        /// byte order used by BitConverter, so 300 payload bytes go out as a 304-byte array.
        /// </summary>
        private void SendBytes(byte[] bytes, int offset, int count)
        {
            // First we send the number of bytes then the data.
            byte[] countAsBytes = BitConverter.GetBytes(count);
            byte[] buffer = new byte[countAsBytes.Length + count];
            Buffer.BlockCopy(countAsBytes, 0, buffer, 0, countAsBytes.Length);
            Buffer.BlockCopy(bytes, offset, buffer, countAsBytes.Length, count);
            int bytesSend = socket.Send(buffer, 0, buffer.Length, 0);
        }

        private void NotifyDisconnectedEvent()
        {
            // Notify the event.
            if (Disconnected != null)
            {
                Disconnected(this);
            }
        }
        private void NotifyMessageReceivedEvent(Message e)
        {
            // Notify the event.
            if (MessageReceived != null)
            {
                MessageReceived(e);
            }
        }

        /// <summary>
        /// Reads one frame synchronously for Request; it uses its own local buffers and does not
        /// touch dataToken.
        /// </summary>
        private byte[] ReceiveBytes()
        {
            int received;
            int bytesRead = 0;

            // First we retrieve the number of bytes to read then the data.
            byte[] buffer = new byte[4];
            // Once four bytes are in, the requested size is zero, Receive returns 0 and the loop
            // ends.
            while ((received = this.socket.Receive(buffer, bytesRead, buffer.Length - bytesRead, 0)) > 0)
            {
                bytesRead += received;
            }
            bytesRead = 0;
            int count = BitConverter.ToInt32(buffer, 0);
            if (count < 0)
            {
                throw new ProtocolViolationException("Invalid message length: " + count);
            }
            // The buffer grows with the data that actually arrives.
            byte[] receiveBuffer = new byte[Math.Min(count, this.buffer.Length)];
            while (bytesRead < count)
            {
                if (bytesRead == receiveBuffer.Length)
                {
                    Array.Resize(ref receiveBuffer, (int)Math.Min(count, (long)receiveBuffer.Length * 2));
                }
                received = this.socket.Receive(receiveBuffer, bytesRead, receiveBuffer.Length - bytesRead, 0);
                // A zero return means the peer closed the connection; the loop stops and the array
                // is returned as it stands.
                if (received <= 0)
                {
                    break;
                }
                bytesRead += received;
            }

            return receiveBuffer;
        }

        /// <summary>
        /// Runs its body only once: the finally block marks the object disposed and nulls the
        /// socket even if Shutdown throws, so a pending receive callback finds no socket and stops.
        /// MessageSended stays set.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!this.isDisposed)
            {
                try
                {
                    this.MessageReceived = null;
                    this.Disconnected = null;

                    if (this.socket != null)
                    {
                        this.socket.Shutdown(SocketShutdown.Both);
                    }
                }
                finally
                {
                    this.socket = null;
                    this.isDisposed = true;
                }
            }
        }

        public bool IsConnected()
        {
            return socket != null && socket.Connected;
        }

        /// <summary>
        /// connectover can run twice: once from BeginConnect when the connect completes, and once
        /// from ConnectWait if five seconds pass first, so callers can tell the cases apart by
        /// ar.IsCompleted.
        /// </summary>
        public void Connect(Action<IAsyncResult> connectover)
        {
            IPAddress ip = IPAddress.Parse(this.endpoint.Address);
            IPEndPoint endPoint = new IPEndPoint(ip, this.endpoint.Port);
            Socket tc = new Socket(ip.AddressFamily, SocketType.Stream, ProtocolType.Tcp);
            try
            {
                IAsyncResult ar = tc.BeginConnect(endPoint, new AsyncCallback(connectover), null);

                ThreadStart childref = new ThreadStart(()=>ConnectWait(ar,connectover));
                Thread td = new Thread(childref);
                td.Start();
            }
            catch (Exception e)
            {
                tc.Shutdown(SocketShutdown.Both);
                DebuggerTest.Log("socket连接失败"+e.Message);
            }

            // The socket is stored even when the try block failed, so IsConnected reports on that
            // socket rather than seeing null.
            this.socket = tc;
        }

        //为了连接超时增加的方法
        private void ConnectWait(IAsyncResult ar,Action<IAsyncResult> connectover)
        {
                 bool status =  ar.AsyncWaitHandle.WaitOne(5000); //判断超时
                if (!ar.IsCompleted)            //没连成心中的系统报已超时
                {
                    connectover(ar);
               }
        }

        /// <summary>
        /// Call after the connect has completed; it starts the receive chain that each callback
        /// renews.
        /// </summary>
        public void Start()
        {
              AsynRecive();

        }

        public void AsynRecive()
        {
            
            try {
                // Each callback parses what arrived and calls AsynRecive again at its end, so at
                // most one receive is pending at a time.
                socket.BeginReceive(buffer, 0, buffer.Length, 0, (asyncResult) => {
                    // count is the number of fresh bytes in the shared 2048-byte buffer; offset
                    // walks through them.
                    // A disposed, closed or reset socket ends receiving here; an exception on this
                    // pool thread would end the process.
                    Socket s = socket;
                    int count = 0;
                    try { if (s != null) count = s.EndReceive(asyncResult); } catch (Exception) { }
                    if (count <= 0) return;
                    int offset = 0;

                    //处理粘包，需要考虑数据量跨包异常
                    while (count > 0)
                    {
                        if (socket==null)
                        {
                            Debug.Log("socket已销毁");
                            break;
                        }
                            // Read the number of bytes.
                            if (!dataToken.IsPrefixReady)
                        {
                            // The prefix may itself be split: with 3 prefix bytes done and 10
                            // fresh ones, only 1 is copied here and the other 9 go on to the
                            // message body.
                            int bytesToRead = Math.Min(4 - dataToken.prefixBytesDone, count);
                            Buffer.BlockCopy(buffer, offset, dataToken.byteArrayForPrefix, dataToken.prefixBytesDone, bytesToRead);
                            offset = offset + bytesToRead;
                            count = count - bytesToRead;
                            dataToken.prefixBytesDone = dataToken.prefixBytesDone + bytesToRead;

                            if (dataToken.IsPrefixReady)
                            {
                                dataToken.messageLength = BitConverter.ToInt32(dataToken.byteArrayForPrefix, 0);
                                // A negative length ends the receive chain: the state is reset,
                                // Disconnected is raised and no further receive is started.
                                if (dataToken.messageLength < 0)
                                {
                                    Debug.Log("消息长度无效：" + dataToken.messageLength);
                                    dataToken.Reset();
                                    NotifyDisconnectedEvent();
                                    return;
                                }
                                // The message buffer grows with the data that actually arrives.
                                dataToken.byteArrayForMessage = new byte[Math.Min(dataToken.messageLength, buffer.Length)];
                            }
                        }

                        // Read the data. A zero-length message is ready as soon as its prefix is.
                        if (dataToken.IsPrefixReady)
                        {
                            // Example: messageLength 10, 4 done, 20 fresh bytes: 6 are copied and
                            // complete the message, and the remaining 14 start the next frame on
                            // the next loop pass.
                            int bytesToRead = Math.Min(dataToken.messageLength - dataToken.messageBytesDone, count);
                            int needed = dataToken.messageBytesDone + bytesToRead;
                            if (needed > dataToken.byteArrayForMessage.Length)
                            {
                                byte[] grown = dataToken.byteArrayForMessage;
                                // Example: a 5000-byte message with 2048 bytes stored that
                                // receives 2048 more needs 4096, so the array grows to min(5000,
                                // max(4096, 4096)) = 4096.
                                Array.Resize(ref grown, (int)Math.Min(dataToken.messageLength, Math.Max(needed, (long)grown.Length * 2)));
                                dataToken.byteArrayForMessage = grown;
                            }
                            Buffer.BlockCopy(buffer, offset, dataToken.byteArrayForMessage, dataToken.messageBytesDone, bytesToRead);
                            offset = offset + bytesToRead;
                            count = count - bytesToRead;
                            dataToken.messageBytesDone = dataToken.messageBytesDone + bytesToRead;
                            if (dataToken.IsMessageReady)
                            {
                                // A one-off handler gets the raw bytes of the next message
                                // alone, and MessageReceived is skipped for it.
                                if (receiveAct != null)
                                {
                                    receiveAct(dataToken.byteArrayForMessage);
                                    receiveAct = null;
                                }
                                else
                                {
                                // Deserialization and the MessageReceived handlers run on the
                                // socket callback thread, not on Unity's main thread.
                                Message m = ProtoSerializer.Deserialize<Message>(dataToken.byteArrayForMessage);

                                NotifyMessageReceivedEvent(m);
                                }
                                // Readies dataToken for the next frame's prefix, which may already
                                // be waiting further on in the same buffer.
                                dataToken.Reset();
                            }
                        }
                    }
                    AsynRecive();
                }, null);
            }
            catch (Exception ex )
            {
                Debug.Log("异常信息："+ex.Message);

            }
        }
        
        /// <summary>
        /// Sends one frame and blocks the caller until one reply frame is read synchronously, then
        /// deserializes it as T.
        /// </summary>
        public T Request<T>(ISerializable request) where T : ISerializable
        {
            byte[] bytes = ProtoSerializer.Serialize(request);
            this.SendBytes(bytes, 0, bytes.Length);
            bytes = this.ReceiveBytes();
            return ProtoSerializer.Deserialize<T>(bytes);
        }

        public void RequestOnce(ISerializable request, Action<byte[]> action)
        {
            byte[] bytes = ProtoSerializer.Serialize(request);
            this.SendBytes(bytes, 0, bytes.Length);
            // The handler is cleared once it has the reply, so later frames go to MessageReceived.
            receiveAct = action;
        }

        /// <summary>
        /// Builds a Message from method and argument and queues it with NetManager instead of
        /// sending it on this socket.
        /// </summary>
        public void Invoke(object obj, int method, byte[] argument)
        {
            NetManager.EnQueRequest(new Message
            {
                Method = method,
                Argument = argument
            });
        }

        /// <summary>
        /// Any failure while serializing or sending is logged and reported as Disconnected;
        /// MessageSended fires only after Send has returned.
        /// </summary>
        public void SendMessage(Message message)
        {
            try
            {
                byte[] bytes = ProtoSerializer.Serialize(message);
                this.SendBytes(bytes, 0, bytes.Length);

                if (this.MessageSended != null)
                {
                    this.MessageSended(message);
                }
            }
            catch (Exception ex)
            {
                DebuggerTest.LogError(string.Format("消息发送异常"+ex.Message));
                NotifyDisconnectedEvent();
            }
        }

        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }
        /// <summary>
        /// Disconnect(true) lets the socket be reused; unlike Dispose, the socket field and the
        /// handlers stay set.
        /// </summary>
        public void DisConnect()
        {
            if (socket != null && socket.Connected)
            {
                socket.Disconnect(true);
            }
        }

    }
}
