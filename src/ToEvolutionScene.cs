using UnityEngine;
using UnityEngine.UI;

public class ToEvolutionScene : MonoBehaviour
{
	// Use this for initialization
	private void Start()
	{
		// This needs a Button on the same GameObject.
		GetComponent<Button>().onClick.AddListener(delegate { SceneHandler.Load("Scenes/EvolutionScene");});
	}

	// Update is called once per frame
	private void Update()
	{
	}
}
