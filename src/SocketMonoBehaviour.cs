/*
 * Attaches a TCPConnection component in Awake and, each frame, starts a new connect attempt
 * whenever the connection is neither ready nor in progress. Outgoing protobuf messages go straight
 * to that connection and are logged.
 */
using Google.Protobuf;
using UnityEngine;

public class SocketMonoBehaviour : MonoBehaviour
{
    [HideInInspector] public TCPConnection TcpConnection;
    private string _serverMsg;
    public bool Connected => TcpConnection.SocketReady;

    private void Awake()
    {
       TcpConnection = gameObject.AddComponent<TCPConnection>();
    }

    private void Start()
    {
    }

    private void Update()
    {
        // Checking Connecting as well keeps Update from starting a second attempt while the
        // earlier connect is still pending.
        if (!TcpConnection.SocketReady && !TcpConnection.Connecting)
        {
            Debug.Log("Attempting to connect..");
            TcpConnection.SetupSocket();
        }
    }

    public void SendToServer(IMessage message)
    {
        TcpConnection.WriteSocket(message);
        Debug.Log("[CLIENT] -> " + message);
    }
}
