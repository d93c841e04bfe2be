/*
 * Sets up and runs one race. It reads the player count saved by MainMenu, spawns that many cars at
 * StartPositions, passes them to the camera script and links each car's RaceProgress to its HUD
 * texts. A countdown coroutine then starts every car. Cars read track length and lap count from
 * here and call EndRace when they finish, which opens the restart menu after a delay.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class GameController : MonoBehaviour {
    public Text[] checkpoints;
    private bool RaceOver = false;
    
    public int NumberOfLaps;
    public Transform[] StartPositions;
    public GameObject CarPrefab;
    public GameObject[] Cars;
    public RaceProgress[] CarProgress;
    public Text RaceStartTimer;
    private MenuController mainMenu;
    [Header("GUI")]
    public GameObject Multiplayer;
    public GameObject Singleplayer;

    public Text v_Single_laptime;
    public Text v_Single_bestLapTime;
    public Text v_Single_lapNumber;
    public Text v_Single_totalLapTime;

    public Text v_Player1_LapTimeText;
    public Text v_Player1_BestLapTime;
    public Text v_Player1_LapNumberText;
    public Text v_Player1_TotalLapTime;

    public Text v_Player2_LapTimeText;
    public Text v_Player2_BestLapTime;
    public Text v_Player2_LapNumberText;
    public Text v_Player2_TotalLapTime;


    void Start()
    {
        // This key is written by MainMenu. Both arrays share its length, so StartPositions needs
        // at least as many entries.
        Cars = new GameObject[PlayerPrefs.GetInt("Players")];
        CarProgress = new RaceProgress[PlayerPrefs.GetInt("Players")];
        RaceOver = false;
        mainMenu = GameObject.FindGameObjectWithTag("Menu").GetComponent<MenuController>();
        SpawnCars();
        // Runs after SpawnCars, so the camera receives filled slots.
        gameObject.SendMessage("SetCameraTargets", Cars);
        SetGUI();
        StartCoroutine(StartRaceCountdown());
    }

    void SetGUI()
    {
        // Only two players get the split HUD; any other count uses the single-player texts for car
        // 0.
        switch (Cars.Length)
        {
            case 1:
                Singleplayer.SetActive(true);
                Multiplayer.SetActive(false);
                CarProgress[0].SetTexts(v_Single_lapNumber, v_Single_laptime, v_Single_bestLapTime,v_Single_totalLapTime);
                break;
            case 2:
                Singleplayer.SetActive(false);
                Multiplayer.SetActive(true);
                CarProgress[0].SetTexts(v_Player1_LapNumberText, v_Player1_LapTimeText, v_Player1_BestLapTime,v_Player1_TotalLapTime);
                CarProgress[1].SetTexts(v_Player2_LapNumberText, v_Player2_LapTimeText, v_Player2_BestLapTime,v_Player2_TotalLapTime);
                break;
            default:
                Singleplayer.SetActive(true);
                Multiplayer.SetActive(false);
                CarProgress[0].SetTexts(v_Single_lapNumber, v_Single_laptime, v_Single_bestLapTime,v_Single_totalLapTime);
                break;
        }
    }

    void SpawnCars()
    {
        for (int i = 0; i < Cars.Length; i++)
        {
            // Car i spawns at StartPositions[i], turned 90 degrees around Y.
            Cars[i] = Instantiate(CarPrefab, StartPositions[i].position, Quaternion.Euler(new Vector3(0, 90, 0))) as GameObject;
            CarProgress[i] = Cars[i].GetComponent<RaceProgress>();
        }
        
        SetPlayerNumber();
    }
    void SetPlayerNumber()
    {
        for (int i = 0; i < Cars.Length; i++)
        {
            // Player numbers are 1-based.
            Cars[i].SendMessage("SetPlayernumber",(i+1));
        }
    }

    public int GetTrackLength()
    {
        // The count of checkpoint Text entries serves as track length; RaceProgress closes a lap
        // only after the Checkpoint numbered with this value.
        return checkpoints.Length;
    }

    public bool CheckRaceStatus()
    {
        return RaceOver;
    }
    public int GetRaceLength()
    {
        return NumberOfLaps;
    }

    public void EndRace()
    {
        // Only the first car to finish ends the race: ShowRestart toggles, so ShowMenu starts once.
        if (!RaceOver)
        {
            RaceOver = true;
            StartCoroutine(ShowMenu());
        }
    }

    IEnumerator ShowMenu()
    {
        yield return new WaitForSeconds(3);
        mainMenu.ShowRestart();
    }

    IEnumerator StartRaceCountdown()
    {
        // Timeline: 2 s idle, then 3, 2 and 1 shown for a second each. The final 0 is overwritten
        // at once by GO at 5 s, and the timer is cleared at 6 s.
        yield return new WaitForSeconds(2);
        int seconds = 3;
        RaceStartTimer.text = string.Empty + seconds;
        while (seconds > 0)
        {
            yield return new WaitForSeconds(1);
            seconds--;
            RaceStartTimer.text = string.Empty+seconds;
        }
        RaceStartTimer.text = "GO";
        // Cars are released in the same frame that GO appears.
        StartRace();
        yield return new WaitForSeconds(1);
        RaceStartTimer.text = string.Empty;
    }

    void StartRace()
    {
        foreach (RaceProgress progress in CarProgress)
        {
            progress.StartRace();
        }
    }
}
