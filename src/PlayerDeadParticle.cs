/*
 * Singleton holding pre-placed death effect objects. Init hides all of them, and each Play method
 * moves one object to the given position and activates it. Player.Init calls Init again each run.
 */
using UnityEngine;

public class PlayerDeadParticle : MonoBehaviour {

	public static PlayerDeadParticle instance{get; private set;}

    public GameObject[] particles;
    public GameObject[] destroyParticle;

    void Awake()
    {
        instance = this;
        Init();
    }

    public void Init()
    {
        for(int i = 0; i < particles.Length; i++)
        {
            particles[i].SetActive(false);
        }

        for (int i = 0; i < destroyParticle.Length; i++)
        {
            destroyParticle[i].SetActive(false);
        }
    }

    public void PlayDeadParticle(Vector3 position)
    {
        // The destroy effect follows the selected character: indices 0, 6 and 8 share slot 0, 1
        // and 2 share slot 1, and 3, 4, 5, 7 and 9 map to slots 2 to 6. Any other index shows
        // nothing.
        int index = RecordManager.instance.characterIndex;
		if(index == 0 || index == 6 || index == 8)
		{
			destroyParticle[0].transform.position = position;
			destroyParticle[0].SetActive(true);
		}
		else if(index == 1 || index == 2)
		{
			destroyParticle[1].transform.position = position;
			destroyParticle[1].SetActive(true);
		} 
		else if(index == 3)
		{
			destroyParticle[2].transform.position = position;
			destroyParticle[2].SetActive(true);
		}
		else if(index == 4)
		{
			destroyParticle[3].transform.position = position;
			destroyParticle[3].SetActive(true);
		}
		else if(index == 5)
		{
			destroyParticle[4].transform.position = position;
			destroyParticle[4].SetActive(true);
		}
		else if(index == 7)
		{
			destroyParticle[5].transform.position = position;
			destroyParticle[5].SetActive(true);
		}
		else if(index == 9)
		{
			destroyParticle[6].transform.position = position;
			destroyParticle[6].SetActive(true);
		}
    }

    /// <summary>
    /// particles holds the water effect in slot 0, magma in slot 1 and burn in slot 2.
    /// </summary>
    public void PlayDeadParticleWater(Vector3 position)
    {
        particles[0].transform.position = position;
        particles[0].SetActive(true);
    }

    public void PlayDeadParticleMagma(Vector3 position)
    {
        particles[1].transform.position = position;
        particles[1].SetActive(true);
    }

    public void PlayDeadParticleBurn(Vector3 position)
    {
        particles[2].transform.position = position;
        particles[2].SetActive(true);
    }
}
