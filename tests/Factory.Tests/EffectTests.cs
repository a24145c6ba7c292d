/*
 * Creates bare GameObjects for effect components, sets their public fields and lets the player run
 * frames. It then checks transforms, materials and particle state against values worked out from
 * elapsed time. Tests that load scene 3 use the game's time control, so pausing through
 * GameUIManager can freeze the game-time effects, while the other tests build everything they use
 * themselves. The file also checks that FactoryMixTester logs PASSED and that MaterialFactory
 * caches materials by shader name until Dispose.
 */
using System;
using Galtefen.Factory;
using UnityEngine;
using UnityEngine.PostProcessing;
using Xunit;
using Object = UnityEngine.Object;

namespace Factory.Tests
{
    /// <summary>
    /// The effect scripts no scene holds: each test builds objects, adds the scripts and runs frames
    /// as the engine would. Also the mix self-check and the post-processing material cache.
    /// </summary>
    public class EffectTests : PlayerTest
    {
        /// <summary>
        /// Names the object after the component type and sets its position before adding the
        /// component, so the component's first callbacks already see that position.
        /// </summary>
        private static T make<T>(Vector3 position) where T : Component
        {
            GameObject gameObject = new GameObject(typeof(T).Name);
            gameObject.transform.position = position;
            return gameObject.AddComponent<T>();
        }

        /// <summary>
        /// Compares by the normalised dot product, so a quaternion and its negation, which stand
        /// for the same rotation, both pass. The threshold of 0.99999 allows only tiny drift.
        /// </summary>
        internal static void same(Quaternion expected, Quaternion actual)
        {
            float dot = Quaternion.Dot(expected, actual) / (float)Math.Sqrt(Quaternion.Dot(expected, expected) * Quaternion.Dot(actual, actual));
            Assert.True(Math.Abs(dot) > 0.99999f, "expected " + expected.eulerAngles + ", got " + actual.eulerAngles);
        }

        [Fact]
        public void GameTimeEffectsRiseSpinAndTickAndStopWhilePaused()
        {
            Run("scene 3", "wait 0.1");
            OutputEffect fx = make<OutputEffect>(Vector3.zero);
            RotateAboutLocalAxis spinner = make<RotateAboutLocalAxis>(Vector3.zero);
            // Half a turn a second about local X, so 0.5 s gives 0.5 × 0.5 × 360 = 90 degrees.
            spinner.m_localAxisOfRotation = Axis.X;
            spinner.m_Frequency = 0.5f;
            TimeTester tester = make<TimeTester>(Vector3.zero);
            tester.paddle = new GameObject("Paddle").transform;
            tester.clockHand = new GameObject("ClockHand").transform;
            Run("wait 0.5");
            // After 0.5 s the effect has risen 0.75 units, which is 1.5 a second. Its scale has
            // been multiplied by 0.9 fifteen times, that is 30 steps a second.
            Assert.Equal(0.75f, fx.transform.position.y, 2);
            Assert.Equal(Math.Pow(0.9, 15), fx.transform.localScale.x, 2);
            same(Quaternion.AngleAxis(90f, Vector3.right), spinner.transform.localRotation);
            // The clock hand turns -3 degrees about z in half a second, while the paddle has not
            // moved yet.
            same(Quaternion.Euler(0f, 0f, -3f), tester.clockHand.rotation);
            same(Quaternion.identity, tester.paddle.rotation);

            Run("press GameUIManager PauseTime");
            Quaternion spun = spinner.transform.localRotation, hand = tester.clockHand.rotation;
            Run("wait 0.5");
            // Unity's overloaded == reports a destroyed object as null. While paused, the spinner
            // and the hand must hold their rotations.
            Assert.True(fx == null);
            same(spun, spinner.transform.localRotation);
            same(hand, tester.clockHand.rotation);
            // Resuming for 0.6 s turns the paddle to 90 degrees about y.
            Run("press GameUIManager PauseTime", "wait 0.6");
            same(Quaternion.Euler(0f, 90f, 0f), tester.paddle.rotation);
            Assert.Equal(0, Engine.ErrorCount);
        }

        [Fact]
        public void FrameTimeEffectsMovePulseScrollAndStop()
        {
            // The mover starts at x 94, and after 0.75 s it must be between -11 and -10 on x.
            FakeMover mover = make<FakeMover>(new Vector3(94f, 1f, 2f));
            ActionIndicator pulse = make<ActionIndicator>(Vector3.zero);
            Material shared = new Material(Shader.Find("Standard"));
            UVScroller scroller = make<UVScroller>(Vector3.zero);
            scroller.gameObject.AddComponent<MeshRenderer>().sharedMaterial = shared;
            CFX_Demo_RandomDir turned = make<CFX_Demo_RandomDir>(Vector3.zero);
            CFX_Demo_RandomDirectionTranslate flung = make<CFX_Demo_RandomDirectionTranslate>(Vector3.zero);
            CFX_AutoStopLoopedEffect stopper = make<CFX_AutoStopLoopedEffect>(Vector3.zero);
            CFX_Demo_Translate drift = stopper.gameObject.AddComponent<CFX_Demo_Translate>();
            // The duration is read on enable.
            stopper.effectDuration = 0.3f;
            stopper.gameObject.SetActive(false);
            stopper.gameObject.SetActive(true);
            Run("wait 0.5");
            // The pulse scale is 2 at 0.5 s and 1.5 by 0.75 s.
            Assert.Equal(2f, pulse.transform.localScale.x, 2);
            // Reading .material gives the renderer its own copy. The scroll of 0.05 in 0.5 s shows
            // on that copy, while the shared material keeps offset 0.
            Assert.Equal(0.05f, scroller.GetComponent<MeshRenderer>().material.mainTextureOffset.y, 3);
            Assert.Equal(0f, shared.mainTextureOffset.y);
            Assert.True((turned.transform.up - Vector3.up).magnitude < 0.001f, "turned up to " + turned.transform.up);
            Vector3 flight = flung.transform.position;
            // The flung object moves only along +z, and no further than 15.01 in 0.5 s.
            Assert.True(flight.x == 0f && flight.y == 0f && flight.z > 0f && flight.z <= 15.01f, "flew to " + flight);
            // At 0.3 s the stopper has stopped its particle system and disabled the translate
            // script on the same object, which then stays where it stopped.
            Assert.False(stopper.GetComponent<ParticleSystem>().isPlaying);
            Assert.False(drift.enabled);
            Vector3 stoppedAt = drift.transform.position;
            Run("wait 0.25");
            Assert.Equal(1.5f, pulse.transform.localScale.y, 1);
            Assert.True(mover.transform.position.x < -10f && mover.transform.position.x >= -11f, "mover at " + mover.transform.position);
            Assert.Equal(stoppedAt, drift.transform.position);
            Assert.Equal(0, Engine.ErrorCount);
        }

        [Fact]
        public void BillboardsFaceTheCameraAndTheDemoCameraCircles()
        {
            // The camera is tagged MainCamera, the tag Camera.main looks for. It sits at (10,5,0),
            // so the billboards at the origin have a known direction to face.
            GameObject camera = new GameObject("Camera") { tag = "MainCamera" };
            camera.AddComponent<Camera>();
            camera.transform.position = new Vector3(10f, 5f, 0f);
            SimpleBillboardAtCamera simple = make<SimpleBillboardAtCamera>(Vector3.zero);
            FlatBillboardAtCamera flat = make<FlatBillboardAtCamera>(Vector3.zero);
            CFX_Demo_RotateCamera circler = make<CFX_Demo_RotateCamera>(new Vector3(5f, 0f, 0f));
            circler.rotationCenter = new GameObject("Centre").transform;
            Run("wait 1");
            // The simple billboard points its forward at the camera. The flat one stays level and
            // turns only about y, to 90 degrees, facing +x.
            Assert.True((simple.transform.forward - new Vector3(10f, 5f, 0f).normalized).magnitude < 0.001f, "faces " + simple.transform.forward);
            same(Quaternion.Euler(0f, 90f, 0f), flat.transform.rotation);
            // Starting 5 units east of the centre, one second of circling puts it at 5·(cos 30°,
            // 0, −sin 30°) = (4.330, 0, −2.5), a 30-degree turn about y.
            Assert.True((circler.transform.position - new Vector3(4.330f, 0f, -2.5f)).magnitude < 0.01f, "at " + circler.transform.position);
            Assert.Equal(0, Engine.ErrorCount);
        }

        [Fact]
        public void MixTesterLogsPassed()
        {
            Run("scene 3", "wait 0.1");
            // Once added, the tester runs its mix check without any further call. The log must
            // contain PASSED and no FAILED.
            make<FactoryMixTester>(Vector3.zero);
            Run("wait 0.1");
            Assert.Contains("PASSED", Output.ToString());
            Assert.DoesNotContain("FAILED", Output.ToString());
        }

        [Fact]
        public void MaterialFactoryCachesOneNamedMaterialPerShaderUntilDisposed()
        {
            MaterialFactory factory = new MaterialFactory();
            // The same shader name returns the same cached material. Its name is "PostFX - "
            // followed by the part of the shader name after the slash, or the whole name when
            // there is no slash.
            Material color = factory.Get("Unlit/Color");
            Assert.Same(color, factory.Get("Unlit/Color"));
            Assert.Equal("PostFX - Color", color.name);
            Assert.Equal("Unlit/Color", color.shader.name);
            Material standard = factory.Get("Standard");
            Assert.NotSame(color, standard);
            Assert.Equal("PostFX - Standard", standard.name);
            // A shader name that cannot be found throws ArgumentException.
            Assert.Throws<ArgumentException>(() => factory.Get("Hidden/NoSuchShader"));
            // Dispose destroys the cached materials, which compare equal to null after a frame.
            // The next Get then builds a new material.
            factory.Dispose();
            Run("wait 0.034");
            Assert.True(color == null && standard == null);
            Assert.NotSame(color, factory.Get("Unlit/Color"));
        }
    }
}
