using UnityEngine;
using Assets.Scripts.game.miniGames.WhacAMole;


public class Hole : MonoBehaviour
{
    /// <summary>
    /// Every command below goes to this mole, so it must be assigned first.
    /// </summary>
    public Mole MyMole;

    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }
    public void SpawnMole(MoleType type, float outDuration)
    {
        MyMole.GoOut(type, outDuration);
    }

    public void MissMole()
    {
        MyMole.GoIn();
    }

    public void DeSpawnMole()
    {
        MyMole.DeSpawn();
    }

    public bool IsHittable()
    {
        return MyMole.Hittalbe();
    }

    public void Tap()
    {
        MyMole.Tap();
    }

    /// <summary>
    /// Only the render object is switched off; the Mole component itself gets no call.
    /// </summary>
    public void HideMole()
    {
        MyMole.Render.gameObject.SetActive(false);
    }
}
