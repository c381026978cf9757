/*
 * Tests the in-game chat against a chat relay on loopback. ChatScene wires a ChatTest to its own
 * socket client pointed at a given port. Each test waits until the relay has seen the logins and
 * the send buttons are on, then drives the buttons and reads the bubbles back through Lines. The
 * pet set in the constructor is the one every scene logs in with.
 */
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Threading;
using ServerStandIn;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using Object = UnityEngine.Object;

/// <summary>
/// The chat test scene: ChatTest with its socket client, input, send button, bubble prefab and chat
/// view, talking to the chat relay stand-in on loopback. The game handler holds the pet whose name
/// the client logs in and writes with.
/// </summary>
public class ChatTests : EngineTest
{
    public ChatTests()
    {
        Make<PetSettingsHandler>();
        Make<GameHandler>().SetPetData(new PetData { Uid = "pet", Name = "Rex" });
    }

    private static ChatTest ChatScene(int port)
    {
        var root = new GameObject("ChatCanvas");
        // Components added to an inactive object get Awake only on activation, so ChatTest starts
        // after all its fields are set.
        root.SetActive(false);
        var chat = root.AddComponent<ChatTest>();
        chat.ChatClient = new GameObject("ChatClient").AddComponent<SocketMonoBehaviour>();
        chat.ChatClient.TcpConnection.conHost = "127.0.0.1";
        chat.ChatClient.TcpConnection.conPort = port;
        chat.ChatInputField = Make<InputField>("Input");
        chat.ChatSendButton = Make<Button>("Send");
        chat.ChatSendButton.onClick.AddListener(chat.SendChatMessage);
        chat.ChatViewContent = new GameObject("Content");
        chat.VerticalScrollBar = Make<Scrollbar>("Scrollbar");
        chat.ChatBubblePrefab = new GameObject("ChatBubble");
        // The prefab is registered under this path so a Resources lookup of it returns this
        // object.
        Resources.Register("MiscTests/ChatBubble", chat.ChatBubblePrefab);
        // The bubble needs a child Text, since that is what Lines reads the message from.
        new GameObject("Text", typeof(RectTransform), typeof(Text)).transform.SetParent(chat.ChatBubblePrefab.transform);
        root.SetActive(true);
        return chat;
    }

    private static string[] Lines(ChatTest chat)
    {
        // The true flag includes inactive bubbles. With no bubble yet, the result is an empty
        // array.
        return chat.ChatViewContent.GetComponentsInChildren<Text>(true).Select(t => t.text).ToArray();
    }

    [Fact]
    public void MessageSentByOneClientShowsInTheOthersChat()
    {
        using (var relay = ChatRelay.Start(0))
        {
            var alice = ChatScene(relay.Port);
            var bob = ChatScene(relay.Port);
            Assert.True(WaitFor(() => relay.Logins.Count == 2 && alice.ChatSendButton.interactable && bob.ChatSendButton.interactable));
            // Both scenes share the one GameHandler pet, so both log in as Rex.
            Assert.Equal(new[] { "Rex", "Rex" }, relay.Logins);

            alice.ChatInputField.text = "hello";
            alice.ChatSendButton.onClick.Invoke();

            Assert.True(WaitFor(() => Lines(bob).Length == 1));
            Assert.Equal("Rex : hello", Lines(bob)[0]);
            // The sender gets no bubble of its own, and its input is cleared after sending.
            Assert.Empty(Lines(alice));
            Assert.Equal("", alice.ChatInputField.text);
        }
    }

    [Fact]
    public void AChatOpenedBeforeItsRelayConnectsOnceItIsUpAndClosingItEndsItsReader()
    {
        // A loopback port nobody listens on yet: the send button stays off.
        var probe = new TcpListener(IPAddress.Loopback, 0);
        // Binding port 0 makes the OS pick a free port; stopping the listener leaves it unused.
        probe.Start();
        int port = ((IPEndPoint)probe.LocalEndpoint).Port;
        probe.Stop();

        var chat = ChatScene(port);
        // The condition never holds, so this just lets frames run for the limit of 1 while the
        // client fails to connect.
        WaitFor(() => false, 1);
        Assert.False(chat.ChatClient.Connected);
        Assert.False(chat.ChatSendButton.interactable);

        // The relay opens on the very port the client already failed on, so the login here can
        // only come from the client retrying.
        using (var relay = ChatRelay.Start(port))
        {
            Assert.True(WaitFor(() => relay.Logins.Count == 1 && chat.ChatSendButton.interactable));
            // Reflection fetches the client's private receiver thread, so the test can wait for it
            // to end.
            var reader = (Thread)typeof(TCPConnection).GetField("m_recieverThread", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(chat.ChatClient.TcpConnection);
            Object.Destroy(chat.ChatClient.gameObject);
            FrameDriver.Step();
            // Join returns true only if that thread exits within 2000 ms after the client object
            // is destroyed.
            Assert.True(reader.Join(2000));
        }
    }
}
