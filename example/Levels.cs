/*
 * Registers a menu at index 0 and the race scene at index 1; each level's builder runs whenever
 * that level loads. The race builder makes a camera, a menu panel and a car template kept out of
 * the level's objects. It also makes a game controller that is given the template, the start
 * places and text labels grouped under panels, and a ring of trigger gates, one more than there
 * are checkpoint labels.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Builds the game's levels in code, as the editor's scenes would hold them: 0 "MainMenu" and
/// 1 "TimeTrialsDemo".
/// </summary>
public static class Levels
{
    // A car at full throttle and full right steer drives a circle of this radius.
    const float Speed = 20, TurnRate = 60, Radius = Speed / (TurnRate * (float)Math.PI / 180);

    public static void Register()
    {
        // Clearing first lets this run again, as each test does, while keeping the names at the
        // indices that LoadLevel uses.
        Engine.Levels.Clear();
        Engine.Levels.Add(("MainMenu", () => new GameObject("MainMenu").AddComponent<MainMenu>()));
        Engine.Levels.Add(("TimeTrialsDemo", TimeTrialsDemo));
    }

    static void TimeTrialsDemo()
    {
        new GameObject("Camera") { tag = "MainCamera" }.AddComponent<Camera>();
        var canvas = new GameObject("Canvas");
        var menu = new GameObject("Menu") { tag = "Menu" }.AddComponent<MenuController>();
        menu.MainmenuCanvas = Panel("MainmenuCanvas", canvas);
        Label("Restart", menu.MainmenuCanvas).text = "Restart";

        var car = new GameObject("Car");
        // Without this the template would take part in the frame loop and in trigger checks;
        // clones that Instantiate makes from it join the list through the GameObject constructor.
        Engine.Objects.Remove(car); // the prefab is not itself in the level
        car.AddComponent<RaceProgress>();
        car.AddComponent<Collider>();
        var drive = car.AddComponent<CarController>();
        drive.MaxSpeed = Speed;
        drive.TurnSpeed = TurnRate;

        // The camera script sits on the GameController's object.
        var controller = new GameObject("GameController") { tag = "GameController" };
        var game = controller.AddComponent<GameController>();
        controller.AddComponent<CameraFollow>().cameraSize = new Vector2(5, 8);
        game.NumberOfLaps = 3;
        game.CarPrefab = car;
        game.StartPositions = new[] { Place("Start1", new Vector3(0, 0, 0)), Place("Start2", new Vector3(0, 0, -4)) };
        game.checkpoints = Enumerable.Range(1, 4).Select(i => Label("CheckpointLabel" + i, canvas)).ToArray();
        game.RaceStartTimer = Label("RaceStartTimer", canvas);
        (game.v_Single_lapNumber, game.v_Single_laptime, game.v_Single_bestLapTime, game.v_Single_totalLapTime) = Hud(game.Singleplayer = Panel("Singleplayer", canvas), "");
        game.Multiplayer = Panel("Multiplayer", canvas);
        (game.v_Player1_LapNumberText, game.v_Player1_LapTimeText, game.v_Player1_BestLapTime, game.v_Player1_TotalLapTime) = Hud(game.Multiplayer, "P1 ");
        (game.v_Player2_LapNumberText, game.v_Player2_LapTimeText, game.v_Player2_BestLapTime, game.v_Player2_TotalLapTime) = Hud(game.Multiplayer, "P2 ");

        // Gates 0 to N round the circle midway between the two cars' circles, gate 0 a little ahead
        // of the start.
        for (int i = 0; i <= game.checkpoints.Length; i++)
        {
            // Gates sit 72 degrees apart starting at 20 degrees, measured from +z toward +x about
            // (0, 0, -Radius - 2). With Radius about 19.1, gate 0 is near (6.53, 0, -3.15). That
            // centre is Radius + 2 from car 1's start at the origin and Radius - 2 from car 2's
            // start at (0, 0, -4).
            var angle = (20 + i * 360f / (game.checkpoints.Length + 1)) * Math.PI / 180;
            var gate = Place("Checkpoint" + i, new Vector3(Radius * (float)Math.Sin(angle), 0, Radius * (float)Math.Cos(angle) - Radius - 2)).gameObject;
            gate.tag = "Checkpoint";
            gate.AddComponent<Checkpoint>().CheckpointNumber = i;
            var trigger = gate.AddComponent<Collider>();
            trigger.isTrigger = true;
            // The gate fires once a collider comes within 3 plus that collider's radius, which is
            // 4 for the car.
            trigger.radius = 3;
        }
    }

    static (Text, Text, Text, Text) Hud(GameObject panel, string player) =>
        (Label(player + "LapNumber", panel), Label(player + "LapTime", panel), Label(player + "BestLap", panel), Label(player + "TotalTime", panel));

    static Text Label(string name, GameObject panel) => Panel(name, panel).AddComponent<Text>();

    /// <summary>
    /// Parenting lets SetActive on a panel hide every label under it, since activeInHierarchy
    /// checks the parents.
    /// </summary>
    static GameObject Panel(string name, GameObject parent)
    {
        var panel = new GameObject(name);
        panel.transform.parent = parent.transform;
        return panel;
    }

    static Transform Place(string name, Vector3 position)
    {
        var place = new GameObject(name).transform;
        place.position = position;
        return place;
    }
}
