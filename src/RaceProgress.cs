/*
 * Tracks one car's laps by counting checkpoint triggers in order and timing each lap. It writes
 * the lap count, current, best and total times to HUD texts set through SetTexts. Controls stay
 * disabled from Awake until GameController calls StartRace. Once the lap count passes the race
 * length, it totals the lap times, stops the car and reports to GameController.
 */
using UnityEngine;
using UnityEngine.UI;

public class RaceProgress : MonoBehaviour {
	
    public int CurrentCheckpoint;
    private GameController gc;
    private int trackLength;

    private Text LapProgressText;
    private Text CurrentLapTime;
    private Text BestLapTime;
    private Text TotalLapTime;

    private bool RaceStarted;
    private float laptime;
    private float[] lapTimes;
    private float bestLaptimeFloat;
    private int CurrentLap;
    private int raceLength;

    private float totalTime;
    public void SetTexts(Text lapProgressText, Text currentLapTimeText, Text bestLapTimeText, Text totalLapTime)
    {
        LapProgressText = lapProgressText;
        CurrentLapTime = currentLapTimeText;
        BestLapTime = bestLapTimeText;
        TotalLapTime = totalLapTime;
    }

    void Awake()
    {
        gc = GameObject.FindGameObjectWithTag("GameController").GetComponent<GameController>();
        CurrentLap = 0;
        RaceStarted = false;
        gameObject.SendMessage("DisableControls");
    }

    void Start()
    {
        // -1 means no checkpoint yet, so checkpoint 0 must come first.
        CurrentCheckpoint = -1;
        trackLength = gc.GetTrackLength();
        raceLength = gc.GetRaceLength();
        // One slot per lap.
        lapTimes = new float[Mathf.Max(raceLength, 0)];
        // Any lap under 1000 s becomes the first best time.
        bestLaptimeFloat = 1000;
    }

    public void StartRace()
    {
        RaceStarted = true;
        gameObject.SendMessage("EnableControls");
    }
	
	// Update is called once per frame
	void Update () {
        if (RaceStarted)
        {
            laptime += Time.deltaTime;
            CurrentLapTime.text = laptime.ToString("0.00");
        }

	}

    void OnTriggerEnter(Collider col)
    {
        //The first one has to be started off exactly right
        if (col.tag == "Checkpoint")
        {
            
            int rec = col.gameObject.GetComponent<Checkpoint>().GetCheckpoint();

            // With trackLength 3, checkpoints must go 0, 1, 2, 3 before 0 counts again.
            if (rec == 0 && (CurrentCheckpoint == -1 || CurrentCheckpoint == trackLength))
            {
                NewCheckpoint(rec);
                CurrentCheckpoint = 0;
            }
            // Out-of-order or repeated checkpoints are ignored.
            if (rec == CurrentCheckpoint + 1)//if a higher checkpoint is reached;
            {
                CurrentCheckpoint = rec;
                NewCheckpoint(rec);
            }

        }
    }

    void NewCheckpoint(int checkpointNumber)
    {
        //when a new lap is completed
        if (checkpointNumber == 0)
        {
            // The first crossing of 0 starts lap 1 without recording a time.
            if (CurrentLap != 0)
            {
                if (bestLaptimeFloat > laptime)
                {
                    bestLaptimeFloat = laptime;
                    BestLapTime.text = bestLaptimeFloat.ToString("0.00");
                }
                lapTimes[CurrentLap-1] = laptime;
                laptime = 0;
            }
            CurrentLap++;
            UpdateLapNumber();
        }
    }

    void UpdateLapNumber()
    {
        // With 3 laps, the fourth crossing of 0 makes CurrentLap 4 and finishes the race.
        if (CurrentLap > raceLength)
        {
            FinishRace();
        }
        else
        {
            LapProgressText.text = CurrentLap +"/"+raceLength;
        }
    }

    void FinishRace()
    {
        for (int i = 0; i < lapTimes.Length; i++)
        {
            // The total is the sum of the recorded laps, not the running timer.
            totalTime += lapTimes[i];
        }
        RaceStarted = false;
        CurrentLapTime.text = string.Empty;
        TotalLapTime.text = totalTime.ToString("0.00");
        gameObject.SendMessage("DisableControls");
        gameObject.SendMessage("ApplyBreaks");
        gc.EndRace();
    }
}
