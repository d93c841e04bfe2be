/*
 * Menu button handlers store the player count, 1 or 2, in PlayerPrefs and load the race scene.
 */
using UnityEngine;

public class MainMenu : MonoBehaviour {
    
    public void Singleplayer()
    {
        PlayerPrefs.SetInt("Players", 1);
        StartGame();
    }
    public void Multiplayer()
    {
        PlayerPrefs.SetInt("Players", 2);
        StartGame();
    }

    void StartGame()
    {
        Application.LoadLevel("TimeTrialsDemo");
    }
}
