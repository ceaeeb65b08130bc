/*
 * Drives the particle-effect, demo-motion, camera-orbit, skybox and touch-button components
 * through whole engine frames and checks where each one ends up. The expected numbers assume each
 * frame advances one thirtieth of a second, so thirty frames stand for one second of motion.
 */
using ControlFreak2;
using UnityEngine;
using Xunit;

/// <summary>
/// The effect, camera, skybox and touch-button scripts.
/// </summary>
public class EffectsTests : SceneTest
{
    [Fact]
    public void LoopedEffectStopsAfterItsDurationAgainWhenReenabled()
    {
        // The node is created inactive and only activated after the duration is set, so the effect
        // starts with 0.45 s.
        GameObject node = Program.Node("fx", null, false);
        var effect = node.AddComponent<CFX_AutoStopLoopedEffect>();
        var move = node.AddComponent<CFX_Demo_Translate>();
        var particles = node.GetComponent<ParticleSystem>();
        effect.effectDuration = 0.45f;
        node.SetActive(true);
        // At 1/30 s a frame, 13 frames are 0.433 s, short of the 0.45 s duration, and 14 frames
        // are 0.467 s, past it. The second round checks that toggling the component off and on
        // restarts that countdown.
        for (int round = 0; round < 2; round++)
        {
            Program.RunFrames(13);
            Assert.False(particles.isStopped || !move.enabled);
            Program.RunFrames(1);
            Assert.True(particles.isStopped && !move.enabled);
            particles.Play();
            move.enabled = true;
            effect.enabled = false;
            effect.enabled = true;
        }
    }

    [Fact]
    public void RandomDirStartsWithAnglesBetweenMinAndMax()
    {
        // All bounds are positive and below 90, so the Euler angles read back stay in the ranges
        // they were drawn from.
        var dir = new GameObject("d").AddComponent<CFX_Demo_RandomDir>();
        dir.min = new Vector3(10, 20, 30);
        dir.max = new Vector3(40, 50, 60);
        Program.RunFrames(1);
        Vector3 angles = dir.transform.eulerAngles;
        Assert.InRange(angles.x, 10, 40);
        Assert.InRange(angles.y, 20, 50);
        Assert.InRange(angles.z, 30, 60);
    }

    [Fact]
    public void RandomDirectionTranslateMovesAlongItsMaskedAxisAndFalls()
    {
        var mover = new GameObject("m").AddComponent<CFX_Demo_RandomDirectionTranslate>();
        mover.speed = 6;
        mover.gravity = true;
        // After one second the fall under gravity is 9.81 units, x stays at zero, and only z holds
        // some positive part of the 6 units the speed allows.
        Program.RunFrames(30);
        Vector3 at = mover.transform.position;
        Assert.Equal(0f, at.x, 3);
        Assert.Equal(-9.81f, at.y, 3);
        Assert.InRange(at.z, 0.001f, 6f);
    }

    [Fact]
    public void RotateCameraCirclesItsCentreUntilRotatingIsCleared()
    {
        var centre = new GameObject("c").transform;
        var cameras = new[] { new GameObject("a"), new GameObject("b") };
        foreach (GameObject camera in cameras)
        {
            camera.AddComponent<CFX_Demo_RotateCamera>().rotationCenter = centre;
            camera.transform.position = new Vector3(10, 0, 0);
        }
        // Thirty frames turn each camera 30 degrees about the centre from (10, 0, 0), giving x =
        // 10 cos 30° = 8.660 and z = -10 sin 30° = -5. The next thirty frames, with rotating
        // cleared, must leave that unchanged.
        Program.RunFrames(30);
        CFX_Demo_RotateCamera.rotating = false;
        Program.RunFrames(30);
        // The flag is static and shared by every camera, so it is set back before the asserts, and
        // a failing assert cannot leave it cleared for later tests.
        CFX_Demo_RotateCamera.rotating = true;
        foreach (GameObject camera in cameras)
        {
            Assert.Equal(8.660f, camera.transform.position.x, 3);
            Assert.Equal(-5f, camera.transform.position.z, 3);
        }
    }

    [Fact]
    public void TranslateMovesSpeedUnitsASecondAlongItsAxis()
    {
        var move = new GameObject("t").AddComponent<CFX_Demo_Translate>();
        move.rotation = Vector3.zero;
        move.speed = 6;
        Program.RunFrames(30);
        Assert.Equal(6f, move.transform.position.z, 3);
    }

    [Fact]
    public void SkyboxBecomesTheRenderSkyboxKeepingItsShader()
    {
        var setUp = new GameObject("s").AddComponent<SetUpSkybox>();
        setUp.skybox = new Material(Shader.Find("Skybox/Procedural"));
        Program.RunFrames(1);
        // Same, not Equal: the render settings hold the very material that was assigned.
        Assert.Same(setUp.skybox, RenderSettings.skybox);
        Assert.Equal("Skybox/Procedural", RenderSettings.skybox.shader.name);
    }

    [Fact]
    public void ButtonEnabledSetsTheNeutralColour()
    {
        var animator = new GameObject("b").AddComponent<TouchButtonSpriteAnimator>();
        var adapter = animator.gameObject.AddComponent<ControlFreakButtonAdapter>();
        // The adapter is wired to the animator by setting its field by name.
        Program.SetField(adapter, "buttonAnimator", animator);
        adapter.ButtonEnabled = false;
        Assert.Equal(new Color(0.75f, 0.75f, 0.75f, 0.25f), animator.GetStateColor(0));
        adapter.ButtonEnabled = true;
        Assert.Equal(0.75f, animator.GetStateColor(0).a, 3);
    }
}
