using UnityEngine;

public class FightAmunitionManager : MonoBehaviour {
	
	// Use this for initialization
	void Start () {
	}

    public void setAmunition(GameObject hero)
    {
    }


}
