/*
 * Starts with the menu canvas hidden. Escape or ShowRestart flips its visibility, and RestartLevel
 * reloads the current scene.
 */
using UnityEngine;

public class MenuController : MonoBehaviour {
	public GameObject MainmenuCanvas;
	private bool showMainMenu;
	// Use this for initialization
	void Awake () {
		showMainMenu = false;
		MainmenuCanvas.SetActive (showMainMenu);
	}
	
	// Update is called once per frame
	void Update () {
		if (Input.GetKeyDown (KeyCode.Escape)) {
			ShowRestart ();
		}
	}

	public void ShowRestart()
	{
		// A second call hides the canvas again.
		showMainMenu = !showMainMenu;
		MainmenuCanvas.SetActive (showMainMenu);
	}

	public void RestartLevel()
	{
		Application.LoadLevel(Application.loadedLevel);
	}
}
