/*
 * Tests scenery components one by one on bare GameObjects, with no game scene except the grenades
 * built by GameScene.BuildGrenade. Each test sets public fields and then either steps the engine
 * or sends messages such as OnDrawGizmos and OnTriggerEnter directly. It checks transforms, render
 * settings, line renderers and the Gizmos.lines record, which the SceneTest constructor clears so
 * that counts belong to one test.
 */
using UnityEngine;
using Xunit;

/// <summary>
/// Day/night, fog, circles, platforms, markers, the solar system, ships, waypoints and start-up.
/// </summary>
public class SceneryTests : SceneTest
{
    /// <summary>
    /// Maps eulerAngles.y from 0..360 to a signed angle, so a heading of 335 becomes -25 and fits
    /// the symmetric ranges below.
    /// </summary>
    static float Yaw(Transform transform)
    {
        float yaw = transform.eulerAngles.y;
        return yaw > 180 ? yaw - 360 : yaw;
    }

    /// <summary>
    /// With updateFrequency 0.25 the exposure is still 0 after 0.2 s but set by 0.4 s, so the first
    /// sample falls between the checks. The world centre has turned 8 degrees after four 0.1 s
    /// steps with rotSpeedY 2.
    /// </summary>
    [Fact]
    public void DayNightTurnsTheWorldAndSetsExposureFromTheSensorMean()
    {
        var cycle = new GameObject("DayNight").AddComponent<DayNightCycleController>();
        cycle.rotateSolarSystem = true;
        cycle.rotSpeedY = 2f;
        cycle.centreOfWorld = new GameObject("Centre");
        cycle.lightMultiplier = 2f;
        cycle.updateFrequency = 0.25f;
        cycle.renderTex = new RenderTexture(32, 32, 16);
        Color[] pixels = cycle.renderTex.pixels;
        // Pixels are addressed as row * 32 + column in the 32-wide texture.
        pixels[29 * 32 + 17] = new Color(1, 1, 1, 1);
        pixels[16 * 32 + 10] = new Color(0.5f, 0.5f, 0.5f, 1);
        pixels[8 * 32 + 25] = new Color(1, 0.5f, 0, 1);
        RenderSettings.skybox = new Material(Shader.Find("Skybox/Procedural"));
        Frames(0.2f);
        Assert.Equal(0f, RenderSettings.skybox.GetFloat("_Exposure"));
        Frames(0.2f);
        Assert.Equal(1.5f, RenderSettings.skybox.GetFloat("_Exposure"), 4);
        Assert.Equal(8f, cycle.centreOfWorld.transform.eulerAngles.y, 3);

        // Lighting another pixel at 0.5 s does not change the exposure by 0.6 s; the change shows
        // only by 0.8 s, after a later sample.
        pixels[7 * 32 + 16] = new Color(1, 1, 1, 1);
        Frames(0.1f);
        Assert.Equal(1.5f, RenderSettings.skybox.GetFloat("_Exposure"), 4);
        Frames(0.2f);
        Assert.Equal(2f, RenderSettings.skybox.GetFloat("_Exposure"), 4);
    }

    [Fact]
    public void FogFollowsItsColourEveryFrame()
    {
        // The fog colour is copied into RenderSettings on every step, so later edits to fogColor
        // follow.
        var fog = new GameObject("Fog").AddComponent<FogController>();
        fog.fogColor = new Color(0.2f, 0.3f, 0.4f, 1);
        Engine.Step(0.1f);
        Assert.Equal(fog.fogColor, RenderSettings.fogColor);
        fog.fogColor = Color.grey;
        Engine.Step(0.1f);
        Assert.Equal(Color.grey, RenderSettings.fogColor);
    }

    [Fact]
    public void CircleDrawsAroundTheObject()
    {
        // The default circle has 629 points at radius 3 around the object; every hundredth point
        // is checked, and the first lies at angle 0.01 rad.
        var circle = new GameObject("Circle").AddComponent<DrawCircle>();
        circle.transform.position = new Vector3(1, 2, 0);
        Engine.Step(0.1f);
        LineRenderer line = circle.GetComponent<LineRenderer>();
        Assert.Equal(629, line.positionCount);
        for (int i = 0; i < line.positionCount; i += 100)
            Assert.Equal(3f, Vector3.Distance(new Vector3(1, 2, 0), line.GetPosition(i)), 3);
        AssertNear(new Vector3(1 + 3 * Mathf.Cos(0.01f), 2 + 3 * Mathf.Sin(0.01f), 0), line.GetPosition(0));
    }

    [Fact]
    public void PlatformMovesOnItsEllipseAndDrawsItsPath()
    {
        var platform = new GameObject("Platform").AddComponent<GizmoController>();
        // The platform's ellipse is centred on its start position (5, 0, 1), with lengthX 2 as the
        // horizontal half-width.
        platform.transform.position = new Vector3(5, 0, 1);
        platform.moveGameObject = true;
        platform.lengthX = 2f;
        platform.durationVertical = 2f;
        platform.drawEllipseHighlightInGame = true;
        Engine.Step(0.1f);
        AssertNear(new Vector3(5 + 2 * Mathf.Cos(0.6f), Mathf.Sin(0.3f), 1), platform.transform.position);
        LineRenderer line = platform.GetComponent<LineRenderer>();
        Assert.True(line.enabled);
        AssertNear(new Vector3(5 + 2 * Mathf.Cos(0.01f), Mathf.Sin(0.01f), 1), line.GetPosition(0));
        // The in-game path line follows drawEllipseHighlightInGame on the next step.
        platform.drawEllipseHighlightInGame = false;
        Engine.Step(0.1f);
        Assert.False(line.enabled);

        platform.drawEllipseInEditorXY = platform.drawEllipseInEditorXZ = true;
        platform.gameObject.SendMessage("OnDrawGizmos");
        Assert.Equal(78, Gizmos.lines.FindAll(l => l.color.Equals(Color.blue)).Count);
        var cross = Gizmos.lines.FindAll(l => l.color.Equals(Color.yellow));
        Assert.Equal(3, cross.Count);
        AssertNear(new Vector3(3, 0, 1), cross[1].from);
        AssertNear(new Vector3(7, 0, 1), cross[1].to);
    }

    [Fact]
    public void PlatformCarriesWhatEntersAndDropsWhatLeaves()
    {
        var platform = new GameObject("Platform").AddComponent<GizmoController>();
        platform.moveGameObject = true;
        Engine.Step(0.1f);
        Collider rider = new GameObject("Rider").AddComponent<SphereCollider>();
        rider.transform.position = new Vector3(0, 2, 0);
        // Entering makes the platform the rider's parent while keeping its world position at (0,
        // 2, 0); one step later the rider has moved by the platform's own displacement.
        platform.gameObject.SendMessage("OnTriggerEnter", rider);
        Assert.Same(platform.transform, rider.transform.parent);
        AssertNear(new Vector3(0, 2, 0), rider.transform.position);

        Vector3 before = platform.transform.position;
        Engine.Step(0.1f);
        AssertNear(new Vector3(0, 2, 0) + platform.transform.position - before, rider.transform.position);
        Vector3 dropped = rider.transform.position;
        // After exit and a step the rider has no parent and stays where it was dropped.
        platform.gameObject.SendMessage("OnTriggerExit", rider);
        Engine.Step(0.1f);
        Assert.Null(rider.transform.parent);
        AssertNear(dropped, rider.transform.position);

        // A grenade passing through goes back under its root; one exploding on board leaves the
        // platform standing.
        Collider passing = Object.Instantiate(GameScene.BuildGrenade(), Vector3.zero, Quaternion.identity).GetComponentInChildren<Collider>();
        // Each grenade's collider sits on a child under the grenade root, so the passing one is
        // checked against that root as its parent.
        Collider riding = Object.Instantiate(GameScene.BuildGrenade(), Vector3.zero, Quaternion.identity).GetComponentInChildren<Collider>();
        Transform root = passing.transform.parent;
        Engine.Step(0.1f);
        platform.gameObject.SendMessage("OnTriggerEnter", passing);
        platform.gameObject.SendMessage("OnTriggerExit", passing);
        platform.gameObject.SendMessage("OnTriggerEnter", riding);
        Assert.Same(root, passing.transform.parent);
        Frames(4.5f);
        Assert.Null(GameObject.Find("GrenadeRoot") ?? GameObject.Find("Grenade"));
        Assert.NotNull(GameObject.Find("Platform"));
    }

    [Fact]
    public void InfoMarkerMeshFollowsItsFlag()
    {
        // The mesh renderer's enabled state follows showInEditorPlayMode, updated on each step.
        var info = new GameObject("Info").AddComponent<GizmoInfo>();
        MeshRenderer mesh = info.gameObject.AddComponent<MeshRenderer>();
        Engine.Step(0.1f);
        Assert.False(mesh.enabled);
        info.showInEditorPlayMode = true;
        Engine.Step(0.1f);
        Assert.True(mesh.enabled);
    }

    [Fact]
    public void SolarSystemTurnsAboutX()
    {
        var solarSystem = new GameObject("SolarSystem").AddComponent<SolarSystemController>();
        solarSystem.rotationSpeed = 10f;
        Time.timeScale = 0.5f;
        // Rotation uses scaled time: 10 degrees per second times 1 s times scale 0.5 gives 5
        // degrees.
        Engine.Step(1f);
        Assert.Equal(5f, solarSystem.transform.eulerAngles.x, 3);
    }

    [Fact]
    public void SpaceshipFliesAlongItsHeadingAndRespawnsInsideItsClamps()
    {
        // After one second the ship sits 10 units along its own forward, with a heading within 25
        // degrees of straight.
        var ship = new GameObject("Ship").AddComponent<Spaceship>();
        Engine.Step(1f);
        Assert.InRange(Yaw(ship.transform), -25f, 25f);
        AssertNear(ship.transform.forward * 10, ship.transform.position);

        // Placed at z 1499, the ship crosses 1500 within the next second. It then reappears at z
        // -1500 with x, y, heading and a new respawn distance inside the checked ranges.
        ship.transform.position = new Vector3(0, 0, 1499);
        Engine.Step(0.1f);
        Assert.Equal(1500f, ship.distanceToRespawn);
        Engine.Step(1f);
        Vector3 position = ship.transform.position;
        Assert.Equal(-1500f, position.z);
        Assert.InRange(position.x, -300f, 300f);
        Assert.InRange(position.y, 130f, 190f);
        Assert.InRange(ship.distanceToRespawn, 1500f, 3000f);
        Assert.InRange(Yaw(ship.transform), -25.5f, 25.5f);
    }

    [Fact]
    public void WaypointDrawsTheLinkToItsNext()
    {
        var first = new GameObject("First").AddComponent<WaypointMarker>();
        var last = new GameObject("Last").AddComponent<WaypointMarker>();
        first.nextWaypoint = last.gameObject;
        last.transform.position = new Vector3(0, 0, 5);
        // Both gizmo messages go to both markers, but only two lines result: the grey link from
        // the first marker to the next one's position, then one yellow line.
        foreach (string message in new[] { "OnDrawGizmos", "OnDrawGizmosSelected" })
        {
            first.gameObject.SendMessage(message);
            last.gameObject.SendMessage(message);
        }
        Assert.Equal(2, Gizmos.lines.Count);
        Assert.Equal((Vector3.zero, new Vector3(0, 0, 5), Color.grey), Gizmos.lines[0]);
        Assert.Equal(Color.yellow, Gizmos.lines[1].color);
    }

    [Fact]
    public void StartupWakesItsObjectsBeforeAnyStart()
    {
        // The fog object starts inactive. Its colour reaches RenderSettings within the same step
        // that the start-up component wakes it.
        var fog = new GameObject("Fog");
        fog.AddComponent<FogController>().fogColor = Color.green;
        fog.SetActive(false);
        new GameObject("Startup").AddComponent<EnableObjectsOnStartup>().objectsToWakeUp = new[] { fog };
        Engine.Step(0.1f);
        Assert.True(fog.activeSelf);
        Assert.Equal(Color.green, RenderSettings.fogColor);
    }
}
