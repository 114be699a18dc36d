/*
 * These tests check that the protobuf serializer round-trips the game's messages, writes the
 * expected wire bytes and skips fields and groups it does not know. They also check that
 * Connection frames messages both ways over a real loopback TCP pair. Serialization goes through
 * RoundTrip or ProtoSerializer directly. The connection test builds incoming frames with Frame and
 * reads outgoing ones with ReadExactly, both using a 4-byte length prefix in BitConverter's byte
 * order.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using CyvaTec.Games.Entity;
using CyvaTec.Games.Framework.Networking;
using CyvaTec.Games.Runtime.Security;
using CyvaTec.Games.Runtime.Serialization.Protobuf;
using Xunit;

// The maker's protobuf runtime (src/CyvaTec/Games/Runtime/Serialization/Protobuf) on the game's own messages.
public class ProtocolTests
{
    /// <summary>
    /// Serializes the value and reads the bytes back as T, so T should be the value's own message
    /// type.
    /// </summary>
    static T RoundTrip<T>(ISerializable value) where T : ISerializable
    {
        return ProtoSerializer.Deserialize<T>(ProtoSerializer.Serialize(value));
    }

    [Fact]
    public void LoginResponseWithNestedGroupsRoundTrips()
    {
        // The token built here is only checked for its 64-character length at the end of the test.
        IAuthorization auth = new ClientCredentials("wx_18", "secret").Create();
        LoginResponse sent = new LoginResponse
        {
            ErrCode = LoginStatusCode.Forbidden,
            ErrMsg = "维护中",
            Endpoint = new EndpointData { Address = "127.0.0.1", Port = 60000 },
            GameLoginRequest = new GameLoginRequest
            {
                Authorization = new AuthorizationData { Account = auth.Account, Timestamp = auth.Timestamp, Token = auth.Token },
                BirthTimestamp = -5,
                GameId = 1
            }
        };
        LoginResponse got = RoundTrip<LoginResponse>(sent);

        // The ToString comparison covers whatever ToString renders. The asserts below pin the
        // cases that matter: an enum, a ushort port above short's range, and a negative int.
        Assert.Equal(sent.ToString(), got.ToString());
        Assert.Equal(LoginStatusCode.Forbidden, got.ErrCode);
        Assert.Equal((ushort)60000, got.Endpoint.Port);
        Assert.Equal("wx_18", got.GameLoginRequest.Authorization.Account);
        Assert.Equal(-5, got.GameLoginRequest.BirthTimestamp);
        Assert.Equal(64, auth.Token.Length);
    }

    [Fact]
    public void RepeatedMailsRoundTripAndEmptyBytesGiveDefaults()
    {
        GetMailsResponse sent = new GetMailsResponse { Total = 2, Index = 0 };
        // The first item sets the creation timestamp and leaves Content unset. The second item
        // sets the largest long id and an empty Title, so both defaults and 64-bit values must
        // survive.
        sent.Items.Add(new MailData { Id = 7, Title = "t1", AwardString = "[{\"Type\":1,\"Count\":5}]", Status = MailStatus.Unread, CreationTimestamp = 1700000000 });
        sent.Items.Add(new MailData { Id = long.MaxValue, Title = "", Content = "c2", Status = MailStatus.Received });
        GetMailsResponse got = RoundTrip<GetMailsResponse>(sent);

        Assert.Equal(2, got.Items.Count);
        Assert.Equal(sent.ToString(), got.ToString());
        Assert.Equal(MailStatus.Received, got.Items[1].Status);
        Assert.Equal(long.MaxValue, got.Items[1].Id);

        // Zero bytes must deserialize to a message with no fields set rather than fail.
        Message empty = ProtoSerializer.Deserialize<Message>(new byte[0]);
        Assert.False(empty.HasMethod);
    }

    [Fact]
    public void WireFormatIsProtobuf()
    {
        // int32 -1 is a sign-extended ten-byte varint; a nested message is a group (field 3: 0x1B .. 0x1C).
        Assert.Equal(new byte[] { 0x08, 0xFF, 0xFF, 0xFF, 0xFF, 0xFF, 0xFF, 0xFF, 0xFF, 0xFF, 0x01 },
            ProtoSerializer.Serialize(new Message { Method = -1 }));
        // 0x08 0x00 is field 1 written as 0 even though ErrCode is unset. 0x1B opens group field
        // 3, 0x10 0x50 is field 2 with port 80, and 0x1C closes the group.
        Assert.Equal(new byte[] { 0x08, 0x00, 0x1B, 0x10, 0x50, 0x1C },
            ProtoSerializer.Serialize(new LoginResponse { Endpoint = new EndpointData { Port = 80 } }));
    }

    [Fact]
    public void UnknownFieldsAndGroupsAreSkipped()
    {
        // Fields 9, 10 and a nested group 11 are unknown to EndpointData and come before the real
        // fields. Mis-skipping the inner group would misread the port and address that follow.
        ProtoWriter w = new ProtoWriter();
        w.WriteFieldHeader(9, WireType.Variant); w.WriteInt64(-3);
        w.WriteFieldHeader(10, WireType.String); w.WriteString("x");
        w.WriteFieldHeader(11, WireType.StartGroup);
        // Each sub-item opened after a StartGroup header is closed by EndSubItem, giving group 1
        // inside group 11.
        SubItemToken outer = w.StartSubItem(null);
        w.WriteFieldHeader(1, WireType.StartGroup);
        SubItemToken inner = w.StartSubItem(null);
        w.WriteFieldHeader(2, WireType.Variant); w.WriteInt32(4);
        w.EndSubItem(inner);
        w.EndSubItem(outer);
        // The port comes before the address here, so field order on the wire must not matter.
        w.WriteFieldHeader(2, WireType.Variant); w.WriteUInt16(8080);
        w.WriteFieldHeader(1, WireType.String); w.WriteString("10.0.0.1");

        EndpointData got = ProtoSerializer.Deserialize<EndpointData>(w.ToArray());
        Assert.Equal("10.0.0.1", got.Address);
        Assert.Equal((ushort)8080, got.Port);
    }

    [Fact]
    public void ConnectionFramesMessagesBothWays()
    {
        // Port 0 lets the OS choose a free port. The listener stops after one accept because only
        // this pair is needed.
        TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
        listener.Start();
        Socket client = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp);
        client.Connect((IPEndPoint)listener.LocalEndpoint);
        Socket server = listener.AcceptSocket();
        listener.Stop();
        // The test connects the client itself and hands it over through the socket field, so the
        // endpoint's port 1 is never dialled.
        Connection connection = new Connection(new EndpointData { Address = "127.0.0.1", Port = 1 }) { socket = client };
        try
        {
            // Sending: 4-byte little-endian length, then the serialized Message.
            byte[] argument = new byte[3000];
            // A non-zero final byte makes a truncated or zero-filled argument fail the equality
            // check.
            argument[2999] = 9;
            connection.SendMessage(new Message { Method = 427309976, Argument = argument });
            byte[] prefix = ReadExactly(server, 4);
            int length = BitConverter.ToInt32(prefix, 0);
            Message sent = ProtoSerializer.Deserialize<Message>(ReadExactly(server, length));
            Assert.Equal(427309976, sent.Method);
            Assert.Equal(argument, sent.Argument);

            // Receiving: a one-off reply, then an empty frame and two more in the same write, then a large one
            // split inside its prefix; only the reply goes to the one-off handler.
            List<Message> received = new List<Message>();
            List<byte[]> replies = new List<byte[]>();
            // Four messages should reach MessageReceived. The method-6 frame goes to the one-off
            // handler instead.
            CountdownEvent done = new CountdownEvent(4);
            // Callbacks take locks because, per the dispose comment below, delivery runs on a pool
            // thread.
            connection.MessageReceived = m => { lock (received) received.Add(m); done.Signal(); };
            connection.RequestOnce(new Message { Method = 5 }, b => { lock (replies) replies.Add(b); });
            // Reading the request off the server confirms RequestOnce sends it before any reply
            // arrives.
            Assert.Equal(5, ProtoSerializer.Deserialize<Message>(ReadExactly(server, BitConverter.ToInt32(ReadExactly(server, 4), 0))).Method);
            connection.Start();
            List<byte> bytes = new List<byte>();
            bytes.AddRange(Frame(new Message { Method = 6 }));
            // A zero length with no payload should arrive as an empty Message, hence method 0 and
            // HasMethod false below.
            bytes.AddRange(BitConverter.GetBytes(0));
            bytes.AddRange(Frame(new Message { Method = 397383181 }));
            bytes.AddRange(Frame(new Message { Method = -1852180846, Argument = new byte[] { 1, 2 } }));
            server.Send(bytes.ToArray());
            byte[] big = Frame(new Message { Method = 50532319, Argument = new byte[5000] });
            // Two bytes, then a 50 ms pause, make the reader likely see half a length prefix and
            // have to wait for the rest.
            server.Send(big, 0, 2, SocketFlags.None);
            Thread.Sleep(50);
            server.Send(big, 2, big.Length - 2, SocketFlags.None);

            // Wait returns false if fewer than four signals arrive within five seconds.
            Assert.True(done.Wait(5000));
            Assert.Equal(6, ProtoSerializer.Deserialize<Message>(Assert.Single(replies)).Method);
            // Checking the order requires messages to be delivered in the order they were written.
            Assert.Equal(new[] { 0, 397383181, -1852180846, 50532319 }, received.ConvertAll(m => m.Method));
            Assert.False(received[0].HasMethod);
            Assert.Equal(new byte[] { 1, 2 }, received[2].Argument);
            Assert.Equal(5000, received[3].Argument.Length);
        }
        finally
        {
            // Disposing while a receive is pending must not throw on the pool thread.
            connection.Dispose();
            server.Close();
        }
    }

    /// <summary>
    /// Builds the same layout SendMessage produced earlier: the payload length, then the serialized
    /// message.
    /// </summary>
    static byte[] Frame(Message message)
    {
        byte[] payload = ProtoSerializer.Serialize(message);
        byte[] frame = new byte[4 + payload.Length];
        BitConverter.GetBytes(payload.Length).CopyTo(frame, 0);
        payload.CopyTo(frame, 4);
        return frame;
    }

    /// <summary>
    /// Receive may return fewer bytes than asked, so it loops. A return of 0 means the peer closed,
    /// which fails the assert instead of looping forever.
    /// </summary>
    static byte[] ReadExactly(Socket socket, int count)
    {
        byte[] buffer = new byte[count];
        for (int read = 0; read < count;)
        {
            int n = socket.Receive(buffer, read, count - read, SocketFlags.None);
            Assert.True(n > 0);
            read += n;
        }
        return buffer;
    }
}
