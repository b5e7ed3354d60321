/*
 * Drives the example's scene end to end. Each test writes a map and a script into the working
 * directory, builds through Program.BuildScene, and runs frames with Program.Run or Program.Frame.
 * It then checks the robot's transform, the state fields, the cylinder handlers, the tagged sound
 * objects, the HUD and the score file. Build must come first because it resets the static scene
 * and refreshes state. Deleting the score file beforehand means its presence proves this run wrote
 * it.
 */
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Xunit;

// the engine's scene is static: one test at a time
[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class GameTests
{
    const string ScoreFile = "C:\\challenge\\score.txt";

    /// <summary>
    /// Assigned again by each Build, since the robot and its components are new every time.
    /// </summary>
    RobotStateHandler state;

    // builds the example's scene on a map and a script written here
    void Build(string map, params string[] script)
    {
        File.WriteAllText("map.txt", map);
        File.WriteAllLines("script.txt", script);
        File.Delete(ScoreFile);
        Program.BuildScene("map.txt", "script.txt");
        state = Program.robot.GetComponent<RobotStateHandler>();
    }

    static AudioSource Sound(string tag)
    {
        return GameObject.FindWithTag(tag).GetComponent<AudioSource>();
    }

    static List<CylinderHandler> Cylinders()
    {
        return GameObject.scene.FindAll(o => o.tag == "cylindre").ConvertAll(o => o.GetComponent<CylinderHandler>());
    }

    [Fact]
    public void MapPlacesACylinderByType()
    {
        // Each map line is x, z, then type, with either comma or dot decimals: "1,5 -2 1" puts
        // cylinder 1 at (1.5, 0, -2). One Frame is enough, because Frame starts the cylinders that
        // a Start created.
        Build("1,5 -2 1\n3.5 4 2\n-3 2,5 3\n5 5 4", "FINISH");
        Program.Frame();

        List<CylinderHandler> c = Cylinders();
        Assert.Equal(4, c.Count);
        Assert.Equal(new Vector3(1.5f, 0.0f, -2.0f), c[0].transform.position);
        Assert.Equal(new Vector3(3.5f, 0.0f, 4.0f), c[1].transform.position);
        Assert.Equal(new Vector3(-3.0f, 0.0f, 2.5f), c[2].transform.position);
        Assert.Equal(new[] { 1, 2, 3, 4 }, c.ConvertAll(h => h.iID));
        // Types 1 to 3 give gains 1, 2, 3 and weights 1, 2, 2. Type 4 gives 0 for both, has no
        // material, and is still full.
        Assert.Equal(new[] { 1.0f, 2.0f, 3.0f, 0.0f }, c.ConvertAll(h => h.fGain));
        Assert.Equal(new[] { 1.0f, 2.0f, 2.0f, 0.0f }, c.ConvertAll(h => h.fWeight));
        Assert.Equal(new[] { "red-cylinder-opaque", "green-cylinder-opaque", "blue-cylinder-opaque", null },
                     c.ConvertAll(h => h.GetComponent<Renderer>().material?.name));
        Assert.True(c[3].isFull);
    }

    [Theory]
    [InlineData("2", 2.0f)]
    [InlineData("-1", -1.0f)]
    public void GoDrivesTheDistanceThenTheNextLineRuns(string distance, float x)
    {
        Build("", "GO " + distance, "FINISH");
        Program.Run();

        // The 0.05 margin allows for the last frame's step.
        Assert.InRange(Program.robot.transform.position.x, x - 0.05f, x + 0.05f);
        // The yaw starts at 0, and Translate at yaw 0 leaves z unchanged, so GO moves only along
        // x.
        Assert.Equal(0.0f, Program.robot.transform.position.z, 3);
        Assert.Equal("FINISH", Program.scripter.szCurrentCommand);
    }

    [Fact]
    public void StopEndsAndTheNextLineRuns()
    {
        Build("", "GO 1", "STOP", "GO 1", "FINISH");
        Program.Run();

        // Two GO 1 lines around STOP end near x = 2. Because FINISH still follows, the score is
        // written.
        Assert.InRange(Program.robot.transform.position.x, 1.9f, 2.05f);
        Assert.True(File.Exists(ScoreFile));
    }

    // a positive angle turns the yaw down
    [Theory]
    [InlineData("90", 270.0f, 1.0f)]
    [InlineData("-90", 90.0f, -1.0f)]
    public void TurnTurnsTheYaw(string angle, float yaw, float z)
    {
        // TURN 90 leaves the yaw at 270. GO moves along local x, as the previous test shows, and
        // Translate then adds -1·sin(270°) = +1 to z. TURN -90 gives yaw 90 and z = -1.
        Build("", "TURN " + angle, "GO 1", "FINISH");
        Program.Run();

        // une marche d'angle par frame pres
        Assert.InRange(Program.robot.transform.eulerAngles.y, yaw - 2.5f, yaw + 2.5f);
        Assert.Equal(z, Program.robot.transform.position.z, 0.1f);
    }

    [Fact]
    public void PastItsLastLineTheScriptEnds()
    {
        // With no FINISH the script simply runs out of lines. The robot stops and no score is
        // written.
        Build("", "GO 1");
        Program.Run();

        Assert.False(Program.robot.GetComponent<GameController>().isScriptRunning);
        Assert.Equal(0.0f, Program.robot.GetComponent<GameController>().dbSpeed);
        Assert.InRange(Program.robot.transform.position.x, 0.95f, 1.05f);
        Assert.False(File.Exists(ScoreFile));
    }

    [Fact]
    public void FinishWritesTheScoreAndPlaysTheSound()
    {
        Build("", "GO 1", "FINISH");
        Program.Run();

        // The expected text is built with the culture that BuildScene set, so its decimals match
        // the file.
        Assert.Equal("gain = " + state.fTotalGain + " fuel = " + state.fFuel + " temps = " + state.fRemainingTime,
                     File.ReadAllText(ScoreFile));
        Assert.True(state.fFuel < 20000.0f && state.fRemainingTime < 600.0f);
        Assert.True(Sound("finish-sound").isPlaying);
        Assert.False(Sound("gameover-sound").isPlaying);
    }

    [Fact]
    public void ACylinderIsCollectedOnce()
    {
        // Cylinder 1 (type 2) sits at x 1.5, z 0, on the robot's path, which it crosses twice. The
        // gain of 2 shows a second pass adds nothing. Cylinder 2 is 3 m off the path and stays
        // full.
        Build("1.5 0 2\n1.5 3 3", "GO 3", "GO -3", "FINISH");
        Program.Run();

        Assert.Equal(2.0f, state.fTotalGain);
        Assert.Equal(2.0f, state.fTotalWeight);
        Assert.True(Sound("hit-sound").isPlaying);
        List<CylinderHandler> c = Cylinders();
        Assert.False(c[0].isFull);
        Assert.Equal("gray-cylinder", c[0].GetComponent<Renderer>().material.name);
        Assert.True(c[1].isFull);
    }

    [Fact]
    public void MassBurnsFuelAndSlowsTheRobot()
    {
        // The type-3 cylinder sits where the robot starts, so distance 0 collects it in the first
        // frame. Its mass of 2 gives Vmax = exp(-0.1396) ≈ 0.8697, and fuel falls by 3·2 + 100 =
        // 106 per metre.
        Build("0 0 3", "GO 2", "FINISH");
        Program.Run();

        Assert.Equal(2.0f, state.fTotalWeight);
        Assert.Equal(20000.0f - (3.0f * 2.0f + 100.0f) * state.fTotalD, state.fFuel, 0.1f);
        Assert.Equal(Math.Exp(-0.0698 * 2.0), state.fVmax, 4);
    }

    // STOP : le temps s'ecoule apres la fin du script
    [Theory]
    [InlineData("GO 100", true)]
    [InlineData("GO 100", false)]
    [InlineData("STOP", true)]
    public void OutOfTimeOrFuelStopsTheRobot(string line, bool time)
    {
        // The first frame lets Start run and the line begin. Setting time to 0.1 s, or fuel to 1,
        // makes the robot run out within the next ten frames.
        Build("", line);
        Program.Frame();
        if (time)
        {
            state.fRemainingTime = 0.1f;
        }
        else
        {
            state.fFuel = 1.0f;
        }
        for (int i = 0; i < 10; i++)
        {
            Program.Frame();
        }

        Assert.Equal(0.0f, Program.robot.GetComponent<GameController>().dbSpeed);
        // x below 1 shows that GO 100 was cut short.
        Assert.True(Program.robot.transform.position.x < 1.0f);
        Assert.True(File.Exists(ScoreFile));
        Assert.True(Sound("gameover-sound").isPlaying);

        // then the script doesn't go on and the score isn't written again
        File.Delete(ScoreFile);
        Program.Frame();
        Program.Frame();
        Assert.Equal(0.0f, Program.robot.GetComponent<GameController>().dbSpeed);
        Assert.False(File.Exists(ScoreFile));
    }

    [Fact]
    public void HudShowsTheState()
    {
        Build("", "GO 2", "FINISH");
        // Ten frames are too few to finish GO 2, so the HUD still shows that command.
        for (int i = 0; i < 10; i++)
        {
            Program.Frame();
        }

        string text = Program.hud.text;
        Assert.Contains("Gain = 0 ", text);
        Assert.Contains(" Fuel = " + state.fFuel + " ", text);
        Assert.Contains(" masse = 0 ", text);
        Assert.Contains(" temps restant = " + state.fRemainingTime + " ", text);
        // The HUD labels the robot's z coordinate as y.
        Assert.Contains(" x = " + state.fX + " y = " + state.fZ + " ", text);
        // With zero mass, exp(0) gives a Vmax of 1.
        Assert.Contains(" Vmax = 1m/s", text);
        Assert.EndsWith("performing GO 2", text);
    }
}
