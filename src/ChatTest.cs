/*
 * Drives a test screen that chats over a socket and tracks a count of displayed drarovio. Start
 * subscribes to incoming messages, and each simple message becomes a chat bubble coloured by
 * sender. Update keeps the send button in step with the connection and sends a Login on the frame
 * the client turns connected. While loading, it also drives the progress bar, first through the
 * precompute counters and then the preload counters. RefreshUI scales the slider to a quantity and
 * enables Add and Remove only when the resulting count stays within 0 and MaxCount.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Debug = UnityEngine.Debug;
using Color = UnityEngine.Color;
using Random = UnityEngine.Random;

/// <summary>
/// Test screen: socket chat, counters showing animation preload progress, and a slider that sets
/// how many drarovio to add or remove.
/// </summary>
public class ChatTest : MonoBehaviour
{
	/// <summary>
	/// Upper bound for displayed drarovio. The slider's 0..1 value is scaled by it.
	/// </summary>
	private const int MaxCount = 54;
	private const int MenkoyByLine = 6;
	/// <summary>
	/// Remove pops from this stack, so the object pushed last is destroyed first.
	/// </summary>
	private readonly Stack<GameObject> Menkois = new Stack<GameObject>();
	private readonly Dictionary<string, ChatPlayer> _chatPlayers = new Dictionary<string, ChatPlayer>();

	/// <summary>
	/// Static, so fallback sender keys keep counting across instances of this screen.
	/// </summary>
	private static int _currentPlayerIndex;
	public Button AddButton;
	public GameObject ChatBubblePrefab;
	public SocketMonoBehaviour ChatClient;
	public InputField ChatInputField;
	public GameObject ChatDrarovioPrefab;
	public Button ChatSendButton;
	public GameObject ChatViewContent;
	public Slider QuantitySlider;
	public Text QuantityText;
	public Button RemoveButton;
	public Text StatusText;
	public Scrollbar VerticalScrollBar;

	/// <summary>
	/// The number counted as shown. _currentSliderQuantity is the slider value scaled by MaxCount
	/// and is recomputed in RefreshUI.
	/// </summary>
	private int _currentQuantity;
	private int _currentSliderQuantity;

	public GameObject LoadingContainer;
	public Slider LoadingProgSlider;
	public Text LoadingProgText;

	private List<string> _swfToLoad = new List<string>();

	private int _precomputeTotalCount;
	private int _precomputeCurrentCount;
	private int _loadingTotalCount;
	private int _loadingCurrentCount;
	private bool _loading;

	private float _startLoadTime;
	/// <summary>
	/// Update moves from the precompute counters to the loading counters once the precompute count
	/// reaches its total, and it stops both when loading completes.
	/// </summary>
	private bool _precompute;


	// Use this for initialization
	private void Start()
	{
		ChatSendButton.interactable = false;
		ChatClient.TcpConnection.OnMessageReceived += OnMessageRecieved;
	}

	private void OnMessageRecieved(ServerToClient message)
	{
		switch (message.OneOfCase)
		{
			case ServerToClient.OneOfOneofCase.ClientList:
				return;
			case ServerToClient.OneOfOneofCase.None:
				return;
			case ServerToClient.OneOfOneofCase.SimpleMessage:
				WriteLineToChat(message.SimpleMessage.Text);
				break;
		}
	}

	// Update is called once per frame
	private void Update()
	{
		if (_loading)
		{
			if (_precompute)
			{
				LoadingProgText.text = "Calculating anim weight... " + _precomputeCurrentCount + " / " + _precomputeTotalCount;
				// The float cast keeps the fraction: 3 of 12 gives 0.25 instead of the 0 that
				// integer division would give.
				LoadingProgSlider.value = (float)_precomputeCurrentCount / _precomputeTotalCount;
				if (_precomputeCurrentCount >= _precomputeTotalCount)
				{
					_precompute = false;
					Debug.LogError("total=" + _loadingTotalCount);
				}
			}
			else
			{
				LoadingProgText.text = "Preloading anims... " + _loadingCurrentCount + " / " + _loadingTotalCount;
				LoadingProgSlider.value = (float)_loadingCurrentCount / _loadingTotalCount;
				if (_loadingCurrentCount >= _loadingTotalCount)
				{
					_loading = false;
					Debug.LogError("Full load in " + (Time.time - _startLoadTime));
				}
			}
		}

		// The previous state is read before it is overwritten, so the login below is sent only on
		// the frame the connection first appears.
		var interactable = ChatSendButton.interactable;
		ChatSendButton.interactable = ChatClient.Connected;

		if (!interactable && ChatClient.Connected)
		{
			var toServer = new ClientToServer();
			var login = new Login();
			login.Name = GameHandler.Instance.PetDataController.Name;
			toServer.Login = login;
			ChatClient.SendToServer(toServer);
		}
	}

	private ChatPlayer CheckPlayer(string line)
	{
		var ip = string.Empty;

		try
		{
			// The sender key is the text between the first '[' and the next ':', so "name [abc:5]"
			// gives "abc". A line without '[' throws on the index, and the catch gives it a fresh
			// counter value, so each such line counts as a new sender.
			var player = line.Split('[')[1];
			ip = player.Split(':')[0];
		}
		catch (Exception)
		{
			++_currentPlayerIndex;
			ip = _currentPlayerIndex.ToString();
		}

		if (!_chatPlayers.ContainsKey(ip))
		{
			// Red stays at or below 0.5. Green and blue are halved when the previous channel
			// exceeds 0.4 and quartered otherwise, so no channel goes above 0.5.
			var red = Random.value / 2;
			var green = Random.value / (red > 0.4 ? 2 : 4);
			var blue = Random.value / (green > 0.4 ? 2 : 4);
			var color = new Color(red, green, blue, 1);

			_chatPlayers.Add(ip, new ChatPlayer(color, ip));
		}

		return _chatPlayers[ip];
	}

	private void WriteLineToChat(string line)
	{
		var player = CheckPlayer(line);

		var chatBubble = Instantiate(ChatBubblePrefab);
		var textChatBubble = chatBubble.transform.GetComponentInChildren<Text>();
		textChatBubble.text = line;
		textChatBubble.color = player.Color;
		chatBubble.transform.SetParent(ChatViewContent.transform);
		chatBubble.transform.localScale = Vector3.one;

		VerticalScrollBar.value = 0;
	}

	public void SendChatMessage()
	{
		var message = GameHandler.Instance.PetDataController.Name;
		var toServer = new ClientToServer();
		var simpleMessage = new SimpleMessage();
		// The sent text is the pet's name, " : ", then the typed text, and the input field is
		// cleared after sending.
		simpleMessage.Text = message + " : " + ChatInputField.text;
		toServer.SimpleMessage = simpleMessage;
		ChatClient.SendToServer(toServer);
		ChatInputField.text = string.Empty;
	}

	public void Remove()
	{
		// Pops and destroys exactly _currentSliderQuantity objects. RefreshUI enables Remove only
		// when the shown count is at least that many.
		for (var i = 0; i < _currentSliderQuantity; ++i)
		{
			var drarovio = Menkois.Pop();
			Destroy(drarovio);
		}

		_currentQuantity -= _currentSliderQuantity;
		RefreshUI();
	}

	public void RefreshUI()
	{
		// The cast truncates: a slider value of 0.5 gives 27, and 0.99 gives 53.46, which becomes
		// 53.
		_currentSliderQuantity = (int)(QuantitySlider.value * MaxCount);
		QuantityText.text = _currentSliderQuantity.ToString();
		StatusText.text = "Status : " + _currentQuantity + " Drarovio(s) affiché(s)";

		// With 50 shown and a slider quantity of 5, Add is disabled because 55 exceeds 54.
		AddButton.interactable = _currentSliderQuantity > 0 && !(_currentSliderQuantity + _currentQuantity > MaxCount);
		// With 3 shown and a slider quantity of 5, Remove is disabled because the count would drop
		// to -2.
		RemoveButton.interactable = _currentSliderQuantity > 0 && !(_currentQuantity - _currentSliderQuantity < 0);
	}

	public void Quit()
	{
		SceneHandler.Load("Scenes/main");
	}

	/// <summary>
	/// Holds the random colour picked the first time a sender key is seen, along with that key.
	/// </summary>
	private class ChatPlayer
	{
		private readonly Color _color;
		private readonly string _ip;

		public ChatPlayer(Color color, string ip)
		{
			_color = color;
			_ip = ip;
		}

		public Color Color
		{
			get { return _color; }
		}

		public string Ip
		{
			get { return _ip; }
		}
	}
}
