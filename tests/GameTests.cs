using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class GameTests
{
    /// <summary>
    /// Counts how often the dialog box calls back when a dialog ends, so the dialog test can check
    /// for exactly zero calls and then exactly one.
    /// </summary>
    class Listener : DialogFinished
    {
        public int calls;
        public void DialogFinished() => calls++;
    }

    /// <summary>
    /// Angle in degrees between two directions; the dot product is clamped because rounding can
    /// push it just past 1 or -1, where Acos gives NaN.
    /// </summary>
    static float Angle(Vector3 a, Vector3 b) => MathF.Acos(Mathf.Clamp(Vector3.Dot(a.normalized, b.normalized), -1, 1)) * Mathf.Rad2Deg;

    /// <summary>
    /// Passes when the two points are closer than the tolerance, 0.01 by default, and reports both
    /// vectors on failure.
    /// </summary>
    static void AssertNear(Vector3 expected, Vector3 actual, float tolerance = 0.01f) =>
        Assert.True(Vector3.Distance(expected, actual) < tolerance, $"expected {expected}, got {actual}");

    [Fact]
    public void StartButton_PostsItsTwoEventsAndLoadsThePlanet()
    {
        Play.StartScreen();
        // Cleared after loading so the comparison covers only the click's events, in the order
        // they were posted, each tagged with the name of the object that posted it.
        AkSoundEngine.posted.Clear();
        Host.Step("click Canvas_Start/Button_Start");
        Assert.Equal(new[] { "Stop_MenuMusic@Canvas_Start", "Play_MouseClick@Canvas_Start" }, AkSoundEngine.posted);
        Assert.Equal(1, SceneManager.activeSceneIndex);
        Assert.NotNull(Play.Find("Planet"));
    }

    [Fact]
    public void WalkAndJump_MoveAlongTheFakeCameraAndJumpOnlyFromTheGround()
    {
        Play.StartGame();
        // The direction is read from FakeCamera before moving because walking is expected to
        // follow it: the player ends 4 units along it, the model faces it, and speedPercent is at
        // its full value of 1.
        Vector3 start = Play.Player.position, forward = Play.Find("FakeCamera").transform.forward;
        Host.Step("hold W 10");
        AssertNear(start + forward * 4, Play.Player.position);
        AssertNear(forward, Play.Find("PlayerModel").transform.forward);
        Assert.Equal(1, Play.Animator("PlayerModel").GetFloat("speedPercent"));

        AkSoundEngine.posted.Clear();
        Host.Step("hold Space 3");
        Assert.Equal(new[] { "Play_Jump@Player" }, AkSoundEngine.posted);
        Assert.True(Play.Player.GetComponent<Rigidbody>().velocity.y > 0);
        // Still airborne after the wait: the animator's Ground flag is off and vSpeed equals the
        // body's vertical velocity.
        Host.Step("wait 40");
        Assert.False(Play.Animator("PlayerModel").GetBool("Ground"));
        Assert.Equal(Play.Player.GetComponent<Rigidbody>().velocity.y, Play.Animator("PlayerModel").GetFloat("vSpeed"));
        AkSoundEngine.posted.Clear();
        // A second press in the air must post nothing, so a jump needs the ground.
        Host.Step("hold Space 1");
        Assert.Empty(AkSoundEngine.posted);
    }

    [Fact]
    public void OrbitCamera_TurnsRoundThePlayerAndIsPulledInWhenBlocked()
    {
        Play.StartGame();
        Transform camera = Camera.main.transform;
        // After this mouse input the camera keeps a 7 unit distance, sits 20 degrees round from
        // straight behind the player (-forward), and looks at the player.
        Host.Step("mouse 1 0 10");
        Vector3 offset = camera.position - Play.Player.position;
        Assert.Equal(7, offset.magnitude, 2);
        Assert.Equal(20, Angle(-Vector3.forward, offset), 1);
        AssertNear((Play.Player.position - camera.position).normalized, camera.forward);

        // A solid sphere of radius 1 on layer 9, set halfway along the camera's offset, blocks the
        // view; one step later the camera must be nearer than 6, pulled in from 7.
        var boulder = new GameObject("Boulder") { layer = 9 };
        boulder.transform.position = Play.Player.position + offset / 2;
        boulder.AddComponent<Collider>().radius = 1;
        Host.Step("wait 1");
        Assert.True((camera.position - Play.Player.position).magnitude < 6);
    }

    [Fact]
    public void OrbitCamera_PitchStaysWithinItsClamp()
    {
        Play.StartGame();
        Transform camera = Camera.main.transform;
        // Camera height above the player in degrees: 90 minus the offset's angle from world up, so
        // an offset 60 degrees from up gives 30.
        float Pitch() => 90 - Angle(Vector3.up, camera.position - Play.Player.position);
        // A large move each way must stop at the clamp ends, 30 and -5.
        Host.Step("mouse 0 -50 10");
        Assert.Equal(30, Pitch(), 1);
        Host.Step("mouse 0 50 10");
        Assert.Equal(-5, Pitch(), 1);
    }

    [Fact]
    public void FirstPerson_QSwapsCamerasAndStateAndTheMouseTurnsTheBody()
    {
        Play.StartGame();
        Camera main = Camera.main, firstPerson = Play.Find("FirstPersonCamera").GetComponent<Camera>();
        // Q switches to first person: the state changes and the first-person camera replaces the
        // main one; a second Q switches back.
        Host.Step("hold Q 1");
        Assert.Equal(GameManager.GameState.FirstPerson, Play.State);
        Assert.True(firstPerson.enabled && !main.enabled);
        Vector3 facing = Play.Find("FirstPersonRig").transform.forward;
        // A sideways mouse move turns the rig's forward by 90 degrees.
        Host.Step("mouse 9 0 10");
        Assert.Equal(90, Angle(facing, Play.Find("FirstPersonRig").transform.forward), 1);
        Host.Step("hold Q 1");
        Assert.Equal(GameManager.GameState.InControl, Play.State);
        Assert.True(main.enabled && !firstPerson.enabled);
    }

    [Fact]
    public void FirstPerson_PitchStaysWithinSixtyDegrees()
    {
        Play.StartGame();
        Transform eye = Play.Find("FirstPersonCamera").transform;
        Host.Step("hold Q 1");
        // Euler angles come back in the 0 to 360 range, so 300 is a pitch of -60; large moves each
        // way must stop at -60 and at 60.
        Host.Step("mouse 0 100 10");
        Assert.Equal(300, eye.localEulerAngles.x, 1);
        Host.Step("mouse 0 -300 10");
        Assert.Equal(60, eye.localEulerAngles.x, 1);
    }

    [Fact]
    public void Interact_ShowsTheIndicatorAboveANearFlowerAndEPicksItUp()
    {
        Play.StartGame();
        GameObject indicator = Play.Find("InteractionIndicator"), flower = Play.Find("Flower1");
        Assert.True(indicator.activeSelf);
        // The indicator sits 2 units out along the flower's up.
        AssertNear(flower.transform.position + flower.transform.up * 2, indicator.transform.position);
        Host.Step("hold E 1");
        // E picks the flower up: the count is 1 and the flower tests false, as a destroyed object
        // does; the indicator hides only after a further step.
        Assert.Equal(1, Manager<PlayerResources>.Instance.numberOfFlowers);
        Assert.False(flower);
        Host.Step("wait 1");
        Assert.False(indicator.activeSelf);
    }

    [Fact]
    public void Interact_CountsOnlyLayer12OutsideAndOnlyOtherLayersInside()
    {
        Play.StartGame();
        GameObject indicator = Play.Find("InteractionIndicator");
        // On layer 13 the flower no longer counts outside, so the indicator hides.
        Play.Find("Flower1").layer = 13;
        Host.Step("wait 1");
        Assert.False(indicator.activeSelf);

        // Shift with 3 teleports into the cave, where the crystal, off layer 12, shows the
        // indicator; moving it to layer 12 hides it.
        Host.Step("hold LeftShift+Alpha3 1");
        Host.Step("wait 1");
        Assert.True(indicator.activeSelf);
        Play.Find("CaveCrystal").layer = 12;
        Host.Step("wait 1");
        Assert.False(indicator.activeSelf);
    }

    [Fact]
    public void Pickups_AreCountedOnTheHudAndTheNinthFlowerStartsTheEnding()
    {
        Play.StartGame();
        Play.StandBy("Crystal");
        Host.Step("hold E 1");
        // The ending object is searched in Engine.objects directly because it is inactive, and it
        // must stay so before each of the nine pickups.
        for (int i = 1; i <= 9; i++)
        {
            Assert.False(Engine.objects.First(g => g.name == "Ending").activeSelf);
            Play.StandBy("Flower" + i);
            Host.Step("hold E 1");
        }
        // After one more step the HUD reads 9 flowers and 1 crystal, the ending is shown, and the
        // state is Menu.
        Host.Step("wait 1");
        Assert.Equal("9", Play.Find("FlowersText").GetComponent<Text>().text);
        Assert.Equal("1", Play.Find("CrystalsText").GetComponent<Text>().text);
        Assert.True(Play.Find("Ending").activeSelf);
        Assert.Equal(GameManager.GameState.Menu, Play.State);
    }

    [Fact]
    public void Pickups_ATenthFlowerDoesNotStartTheEnding()
    {
        Play.StartGame();
        // Starting at 9, the E press by the start makes 10, past the count that starts the ending,
        // so it stays inactive.
        Manager<PlayerResources>.Instance.numberOfFlowers = 9;
        Host.Step("hold E 1");
        Assert.Equal(10, Manager<PlayerResources>.Instance.numberOfFlowers);
        Assert.False(Engine.objects.First(g => g.name == "Ending").activeSelf);
    }

    [Fact]
    public void DialogBox_TypesLettersKeepingTagsWhole_EFinishesThenAdvances_AndTellsTheCaller()
    {
        Play.StartGame();
        const string first = "A <b>bold</b> word.";
        var listener = new Listener();
        Manager<DialogBox>.Instance.StartDialog(listener, new[] { first, "Next line." }, Play.Find("TutorialChar"));
        var typed = new List<string>();
        // Steps one at a time, at most 200, recording the text after each until the first line is
        // whole; Talking must be on throughout.
        for (int i = 0; i < 200 && Play.DialogText != first; i++)
        {
            Assert.True(Play.Animator("TutorialChar").GetBool("Talking"));
            Host.Step("wait 1");
            typed.Add(Play.DialogText);
        }
        // A tag is opened and closed around the letters typed so far, so "<b>b</b>" appears before
        // "bold" is complete.
        Assert.Contains("A <b>b</b>", typed);
        Assert.Contains("A <b>bold</b> ", typed);
        // Every partial text has as many <b> as </b> and, with those removed, no stray angle
        // bracket, so a tag is never typed a character at a time.
        Assert.All(typed, text => Assert.Equal(Regex.Matches(text, "<b>").Count, Regex.Matches(text, "</b>").Count));
        Assert.All(typed, text => Assert.DoesNotMatch("[<>]", Regex.Replace(text, "</?b>", "")));
        Host.Step("wait 30");
        Assert.False(Play.Animator("TutorialChar").GetBool("Talking"));

        // E moves to the second line, which after 4 steps is begun but not whole; the next E
        // completes it at once, and only the third E ends the dialog, calls the listener once and
        // removes the box.
        Host.Step("hold E 1");
        Host.Step("wait 4");
        Assert.StartsWith("N", Play.DialogText);
        Assert.NotEqual("Next line.", Play.DialogText);
        Host.Step("hold E 1");
        Assert.Equal("Next line.", Play.DialogText);
        Assert.Equal(0, listener.calls);
        Host.Step("hold E 1");
        Assert.Equal(1, listener.calls);
        Assert.False(Play.Find("DialogBox"));

        // A line that opens with a tag: after 8 steps the text is "<b>I</b> a", the pair kept
        // whole around the typed I.
        Manager<DialogBox>.Instance.StartDialog(listener, new[] { "<b>I</b> am." }, Play.Find("TutorialChar"));
        Host.Step("wait 8");
        Assert.Equal("<b>I</b> a", Play.DialogText);
    }

    [Fact]
    public void Tutorial_MovesTheCameraAndPlaysTheThreeDialogsThenGivesControl()
    {
        Play.StartScreen();
        Host.Step("click Canvas_Start/Button_Start");
        Camera tutorialCamera = Play.Find("Tutorial").GetComponent<Camera>(), main = Engine.objects.First(g => g.name == "Main Camera").GetComponent<Camera>();
        Vector3 cameraStart = tutorialCamera.transform.position;
        // The expected lines come from the same loader and splitter the game uses, so the test
        // follows the dialog data rather than fixed text.
        string[][] dialogs = Manager<DialogLoader>.Instance.LoadCharacterDialog("Tutorial").Select(Manager<DialogLoader>.Instance.SplitDialogNumberIntoSeperateLines).ToArray();
        // During the intro the tutorial camera has moved more than 2 units and the main camera is
        // off.
        Host.Step("wait 150");
        Assert.False(main.enabled);
        Assert.True(Vector3.Distance(cameraStart, tutorialCamera.transform.position) > 2);

        var talkers = new List<string>();
        var lines = new List<string>();
        // Presses E up to 100 times until control returns, recording each whole line once, with
        // which of the two characters is talking.
        for (int i = 0; i < 100 && Play.State != GameManager.GameState.InControl; i++)
        {
            Host.Step("hold E 1");
            // A line is whole once the dialog box shows its "next" sign.
            if (Play.Find("DialogNext") && lines.LastOrDefault() != Play.DialogText)
            {
                lines.Add(Play.DialogText);
                talkers.Add(Play.Animator("TutorialChar").GetBool("Talking") + "/" + Play.Animator("TutorialChar2").GetBool("Talking"));
            }
        }
        Assert.Equal(3, dialogs.Length);
        Assert.Equal(dialogs.SelectMany(d => d), lines);
        // One entry per dialog: the first and third are spoken by TutorialChar, the second by
        // TutorialChar2, and every line of a dialog carries its dialog's speaker.
        string[] speakers = { "True/False", "False/True", "True/False" };
        Assert.Equal(dialogs.SelectMany((d, i) => d.Select(_ => speakers[i])), talkers);
        Assert.Equal(GameManager.GameState.InControl, Play.State);
        // Afterwards Camera.main is the main camera again and the tutorial camera has been
        // destroyed.
        Assert.Same(main, Camera.main);
        Assert.False(tutorialCamera);
    }

    [Fact]
    public void Ending_FadesInPlaysTheCreditsAndReturnsToTheStartScreen()
    {
        Play.StartGame();
        // At 8 flowers the next pickup is the ninth, which starts the ending.
        Manager<PlayerResources>.Instance.numberOfFlowers = 8;
        Host.Step("hold E 1");
        Image background = Play.Find("EndBackground").GetComponent<Image>();
        // The background fades in: near half opaque after 25 steps, fully opaque after 51, with
        // the state then Dialog.
        Host.Step("wait 25");
        Assert.Equal(0.5f, background.color.a, 1);
        Host.Step("wait 26");
        Assert.True(background.color.a >= 1);
        Assert.Equal(GameManager.GameState.Dialog, Play.State);
        Host.Step("wait 10");
        Assert.StartsWith("You", Play.DialogText);
        // Presses E, at most 40 times, until scene 0 is loaded.
        for (int i = 0; i < 40 && SceneManager.activeSceneIndex == 1; i++)
            Host.Step("hold E 1");
        Assert.Equal(0, SceneManager.activeSceneIndex);
    }

    [Fact]
    public void Menus_GameCanvasShowsInControlAndTheMenuButtonsToggleTheInGameMenu()
    {
        Play.StartScreen();
        Host.Step("click Canvas_Start/Button_Start");
        // The splash canvas stays while the tutorial runs and gives way to the minigame canvas
        // once control is given.
        Assert.NotNull(Play.Find("Canvas_SplashScreen"));
        Assert.Null(Play.Find("Canvas_Minigame"));
        Play.ThroughTutorial();
        Assert.Null(Play.Find("Canvas_SplashScreen"));
        Assert.NotNull(Play.Find("Canvas_Minigame"));
        Host.Step("click Canvas_Minigame/Button_Menu");
        Assert.NotNull(Play.Find("Canvas_InGameMenu"));
        Host.Step("click Canvas_InGameMenu/Panel/Button_ExitMenu");
        Assert.Null(Play.Find("Canvas_InGameMenu"));
    }

    [Fact]
    public void Menus_ToMainMenuLoadsSceneZero()
    {
        Play.StartGame();
        Host.Step("click Canvas_Minigame/Button_Menu");
        // The main-menu button lies in the in-game menu, so that is opened first; the click loads
        // scene 0 with its start canvas.
        Host.Step("click Canvas_InGameMenu/Panel/Button_ToMainMenu");
        Assert.Equal(0, SceneManager.activeSceneIndex);
        Assert.NotNull(Play.Find("Canvas_Start"));
    }

    [Fact]
    public void Caves_SwitchTheSunAmbientAndNearCaveLights()
    {
        Play.StartGame();
        Light near = Play.Find("CaveLampLight").GetComponent<Light>(), far = Play.Find("FarCaveLampLight").GetComponent<Light>();
        // A parentless lantern is put first in the manager's list, so the test can check it is
        // switched off outside with the cave lights.
        Light lantern = new GameObject("Lantern").AddComponent<Light>();
        var lights = Play.Player.GetComponent<PlayerLightManager>();
        lights.stuffHavingLight = lights.stuffHavingLight.Prepend(lantern).ToArray();
        // In the cave the sun is gone, ambient light is black, the near lamp is on at per-pixel
        // quality and the far lamp is off at per-vertex quality.
        Host.Step("hold LeftShift+Alpha3 1");
        Host.Step("wait 30");
        Assert.False(Manager<GravityAttractor>.Instance.GetInsideOutside());
        Assert.Null(Play.Find("Sun"));
        Assert.Equal(Color.black, RenderSettings.ambientLight);
        Assert.True(near.enabled);
        Assert.Equal(LightRenderMode.ForcePixel, near.renderMode);
        Assert.False(far.enabled);
        Assert.Equal(LightRenderMode.ForceVertex, far.renderMode);

        // Back outside the sun returns, ambient is white, and the near lamp and the lantern are
        // off.
        Host.Step("hold LeftShift+Alpha1 1");
        Host.Step("wait 2");
        Assert.NotNull(Play.Find("Sun"));
        Assert.Equal(Color.white, RenderSettings.ambientLight);
        Assert.False(near.enabled);
        Assert.False(lantern.enabled);
    }

    [Fact]
    public void Caves_TheOlderLightManagerKeepsTheSunOnAndSwitchesOffALightWithNoParent()
    {
        Play.StartGame();
        Light lantern = new GameObject("Lantern").AddComponent<Light>();
        // The older manager, given an empty list of nearby objects, must leave the sun on while
        // switching off the parentless lantern.
        Play.Player.gameObject.AddComponent<PlayerSoundAndLightManager>().closeGameObjectWithLights = new List<GameObject>();
        Host.Step("wait 2");
        Assert.True(Play.Find("Sun").GetComponent<Light>().enabled);
        Assert.False(lantern.enabled);
    }

    [Fact]
    public void SoundStates_FollowCavesZonesAndTheBeat_AndWalkingPostsFootsteps()
    {
        Play.StartScreen();
        Host.Step("click Canvas_Start/Button_Start");
        // Engine time at load, against which the end of the beat is measured.
        float loaded = Engine.time;
        Play.ThroughTutorial();
        string State(string group) => AkSoundEngine.states[group];
        Assert.Equal("Outside", State("Player_Location"));
        Assert.Equal("Beat", State("BeatChanging"));
        // Each row is a teleport key, a state group and the state that group must hold two steps
        // after the jump.
        foreach (var (keys, group, state) in new[] { ("Alpha3", "Player_Location", "Cave"), ("Alpha1", "Player_Location", "Outside"),
            ("Alpha2", "OutsideEnvironment", "Desert"), ("Alpha4", "OutsideEnvironment", "Forest"), ("Alpha1", "OutsideEnvironment", "Neutral") })
        {
            Host.Step("hold LeftShift+" + keys + " 1");
            Host.Step("wait 2");
            Assert.Equal(state, State(group));
        }
        // The desert zone reaches below the surface: the player goes inside there, then leaves the zone.
        Host.Step("hold LeftShift+Alpha2 1");
        Play.Player.position = Scenes.OnSurface(100, 0, -5);
        Host.Step("wait 2");
        Host.Step("hold LeftShift+Alpha1 1");
        Host.Step("wait 2");
        Assert.Equal("Neutral", State("OutsideEnvironment"));
        AkSoundEngine.posted.Clear();
        // Walking for 30 posts exactly two footstep events from the model.
        Host.Step("hold W 30");
        Assert.Equal(2, AkSoundEngine.posted.Count(e => e == "Play_Footstep@PlayerModel"));
        // Waits up to 3000 steps for the beat to stop, which must come 30 to 60 seconds of engine
        // time after loading.
        for (int i = 0; i < 3000 && State("BeatChanging") == "Beat"; i++)
            Host.Step("wait 1");
        Assert.Equal("NoBeat", State("BeatChanging"));
        Assert.InRange(Engine.time - loaded, 30, 60);
    }

    [Fact]
    public void Teleport_ShiftAndANumberPutThePlayerOnThatMarker()
    {
        Play.StartGame();
        Host.Step("hold LeftShift+Alpha2 1");
        AssertNear(Scenes.OnSurface(100, 0, 1), Play.Player.position);
        Host.Step("hold LeftShift+Alpha3 1");
        AssertNear(new Vector3(0, 60, 0), Play.Player.position);
    }

    [Fact]
    public void Teleport_ANumberPastTheMarkersDoesNothing()
    {
        Play.StartGame();
        Vector3 start = Play.Player.position;
        // Shift with 9 has no marker, so the player stays put.
        Host.Step("hold LeftShift+Alpha9 1");
        AssertNear(start, Play.Player.position);
    }

    [Fact]
    public void Ambient_LakeBlendsTorchFlickersAndMenuPlanetTurns()
    {
        Play.StartScreen();
        // After 50 steps the menu planet has turned to 20 degrees about y.
        Host.Step("wait 50");
        Assert.Equal(20, Play.Find("MenuPlanet").transform.rotation.eulerAngles.y, 1);

        Play.StartGame();
        var lake = Play.Find("Lake").GetComponent<SkinnedMeshRenderer>();
        Light torch = Play.Find("Torch").GetComponent<Light>();
        float[] before = lake.blendShapeWeights.ToArray();
        var intensities = new List<float>();
        // Over 60 steps the lake's weights stay within 0 to 99 and change, and the torch stays
        // within 3 to 6 while taking more than 10 different values, so it flickers.
        for (int i = 0; i < 60; i++)
        {
            Host.Step("wait 1");
            intensities.Add(torch.intensity);
        }
        Assert.All(lake.blendShapeWeights, w => Assert.InRange(w, 0, 99));
        Assert.NotEqual(before, lake.blendShapeWeights);
        Assert.All(intensities, i => Assert.InRange(i, 3, 6));
        Assert.True(intensities.Distinct().Count() > 10);
    }

    [Fact]
    public void Placement_TurnsObjectsToThePlanetAndReplacesThePlaceholder()
    {
        Play.StartGame();
        Transform tree = Play.Find("Tree").transform, stalactite = Play.Find("Stalactite").transform;
        // Up points along the position from the origin for the tree and against it for the
        // stalactite.
        AssertNear(tree.position.normalized, tree.up);
        AssertNear(-stalactite.position.normalized, stalactite.up);
        // The placeholder is gone, and a Rock, named with the (Clone) suffix Instantiate adds,
        // stands at its surface point with a 45 degree y angle and a scale of 2.
        Assert.Null(Play.Find("RockPlaceholder"));
        Transform rock = Play.Find("Rock(Clone)").transform;
        AssertNear(Scenes.OnSurface(-20, 5, 0), rock.position);
        Assert.Equal(45, rock.rotation.eulerAngles.y, 1);
        AssertNear(new Vector3(2, 2, 2), rock.localScale);
    }

    [Fact]
    public void DebugLabel_AddTextAppendsToTheLabel()
    {
        Play.StartGame();
        Text label = Play.Find("DebugText").GetComponent<Text>();
        string before = label.text;
        Manager<DebugTextThing>.Instance.AddText("one");
        Manager<DebugTextThing>.Instance.AddText("two");
        // Each call appends to what the label already held, with no separator.
        Assert.Equal(before + "onetwo", label.text);
    }
}
