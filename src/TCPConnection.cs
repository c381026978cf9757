/*
 * Opens a TCP client without blocking. Once connected, a background thread polls the socket,
 * gathers the available bytes into one buffer, parses them as a single ServerToClient message and
 * raises OnMessageReceived on the main thread through MainThread.Call. Outgoing protobuf messages
 * are written raw to the network stream. The Unity thread, the connect callback and the receiver
 * thread all share the SocketReady and Connecting flags. CloseSocket or a detected disconnect ends
 * the receiver loop.
 */
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using Google.Protobuf;
using UnityEngine;

public class TCPConnection : MonoBehaviour
{
    #region private members 	

    private Thread m_recieverThread;
    private TcpClient mySocket;
    private StreamReader theReader;

    private NetworkStream theStream;

    private StreamWriter theWriter;

    #endregion

    #region public members 	

    /// <summary>
    /// Set by SetupSocket and cleared when the connect callback finishes or fails, so overlapping
    /// connect attempts are refused.
    /// </summary>
    public bool Connecting;

    public string conHost = "203.0.113.10";
    public string conName = "Localhost";
    public int conPort = 8111;

    /// <summary>
    /// Set only after the stream, reader and writer exist. Clearing it stops the receiver loop and
    /// makes WriteSocket drop messages.
    /// </summary>
    [HideInInspector] public bool SocketReady;

    #endregion

    #region networking

    /// <summary>
    /// The empty default delegate means raising the event with no subscribers does nothing.
    /// Handlers run on the main thread.
    /// </summary>
    public event Action<ServerToClient> OnMessageReceived = delegate { };

    /// <summary>
    /// Returns at once. The outcome arrives in OnTcpClientConnected on another thread, so
    /// SocketReady is still false when this call ends.
    /// </summary>
    public void SetupSocket()
    {
        if (Connecting) return;
        Debug.LogError("Connecting...");
        Connecting = true;

        try
        {
            mySocket = new TcpClient();

            mySocket.BeginConnect(conHost, conPort, OnTcpClientConnected, mySocket);
        }
        catch (Exception e)
        {
            Debug.Log("Socket error:" + e);
            // Resetting Connecting lets the next Update retry.
            Connecting = false;
        }
    }

    private void OnTcpClientConnected(IAsyncResult asyncResult)
    {
        try
        {
            var client = (TcpClient) asyncResult.AsyncState;
            // EndConnect throws if the connect failed, and the outer catch then clears Connecting
            // so a retry can happen.
            client.EndConnect(asyncResult);

            var ipa = ((IPEndPoint) client.Client.RemoteEndPoint).Address;
            theStream = client.GetStream();
            theStream.ReadTimeout = 5000;
            Debug.Log("Connection established to " + ipa + ".");

            theWriter = new StreamWriter(theStream);
            theReader = new StreamReader(theStream);
            // This must be set before the receiver starts, because CheckData loops only while it
            // is true.
            SocketReady = true;
            Connecting = false;

            // Start the Receiver Thread
            try
            {
                m_recieverThread = new Thread(CheckData);
                m_recieverThread.Start();
            }
            catch (Exception e)
            {
                Debug.LogError("Thread start" + e.Message);
            }
        }
        catch (Exception e)
        {
            Debug.LogError("Error in retrieving informations." + e.StackTrace);
            Connecting = false;
        }
    }

    private void CheckData()
    {
        try
        {
            // CloseSocket clears SocketReady, which ends this loop.
            while (SocketReady)
            {
                ServerToClient message = null;
                if (mySocket.Connected)
                {
                    // Poll with SelectRead is true when data is readable or the peer has closed.
                    // Readable with zero bytes available therefore means the connection is gone.
                    if (mySocket.Client.Poll(10, SelectMode.SelectRead) && mySocket.Client.Available == 0)
                    {
                        Debug.LogError("Connection lost");
                        SocketReady = false;
                        // Ends the receiver thread (Thread.Abort is not supported on .NET).
                        return;
                    }

                    if (mySocket.Client.Available > 0)
                    {
                        Debug.LogError(mySocket.Client.Available + " bytes message recieved");
                        MemoryStream fullMessage = new MemoryStream();
                        // This drains only what is buffered right now. Bytes that arrive after
                        // Available reaches zero are parsed on a later pass as a separate message.
                        while (mySocket.Client.Available > 0)
                        {
                            try
                            {
                                var data = new byte[mySocket.Client.Available];
                                var received = mySocket.Client.Receive(data, 0, data.Length, SocketFlags.None);
                                fullMessage.Write(data, 0, received);
                            }
                            catch (SocketException s)
                            {
                                Debug.LogError("CheckData read" + s.Message);
                            }
                        }

                        Debug.LogError("Read finished");
                        try
                        {
                            // Parsing happens on the receiver thread. Only the logging and event
                            // invocation are queued to the main thread, where Unity APIs may be
                            // used.
                            message = ServerToClient.Parser.ParseFrom(fullMessage.ToArray());
                            MainThread.Call(() =>
                            {
                                Debug.Log("[SERVER] " + message);
                                OnMessageReceived?.Invoke(message);
                            });
                        }
                        catch (Exception e)
                        {
                            // Unparseable bytes are dropped and polling continues.
                            Debug.LogError(e.Message);
                        }
                    }
                }

                // The 10 ms sleep keeps the poll loop from spinning.
                Thread.Sleep(10);
            }
        }
        catch
        {
            // Any failure ends this thread quietly.
        }
    }

    public void WriteSocket(IMessage message)
    {
        if (!SocketReady)
            return;

        // This writes to the underlying network stream directly, bypassing the StreamWriter's
        // buffer.
        message.WriteTo(theWriter.BaseStream);
    }


    public ServerToClient ReadSocket()
    {
        return null;
    }

    //Disconnect from the socket.
    public void CloseSocket()
    {
        // Repeat calls, and calls before a connection exists, return here and do nothing.
        if (!SocketReady)
            return;

        Debug.Log("Closing socket");
        theWriter.Close();
        theReader.Close();
        mySocket.Close();
        // The receiver thread sees this on its next check and leaves its loop.
        SocketReady = false;
    }

    public void MaintainConnection()
    {
        // When the stream can no longer be read, a new connect is started. SetupSocket ignores the
        // call if a connect is already underway.
        if (!theStream.CanRead) SetupSocket();
    }

    #endregion

    #region initialization and destruction

    private void OnDestroy()
    {
        Debug.LogError("[TCP Connection] killing " + conName);
        CloseSocket();
    }

    #endregion
}
