/*
 * On start, opens the missions screen through the NUI singleton.
 */
using UnityEngine;

public class MapTest : MonoBehaviour {
	
	void Start () {
        MainSingleton.NUI.OpenMissionsScreen();
    }
	
}
