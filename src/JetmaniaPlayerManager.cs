using UnityEngine;

public class JetmaniaPlayerManager : MonoBehaviour {
	public  int numberofPlayers;
	public int teamSize;

	public GameObject adManager;
	public GameObject adManagerPrefab;
	void Start () {
		// Reuses a surviving "Ad Manager" tagged object so scene loads don't create duplicates.
		adManager=GameObject.FindGameObjectWithTag ("Ad Manager");
		if (adManager == null)
		adManager = Instantiate (adManagerPrefab);
		// Keeps the found or new helper across scene loads.
		DontDestroyOnLoad(adManager);
		// The match reads these options, and its LoadTitleMenu destroys them.
		DontDestroyOnLoad(gameObject);
	}
		
	// Update is called once per frame
	void Update () {
	
	}
}
