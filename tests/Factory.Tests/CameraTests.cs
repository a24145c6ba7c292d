/*
 * Loads scene 3 and feeds scripted input to the CameraRig singleton: button presses, held toggles,
 * mouse positions and axis values. It then reads the rig, its pivot and the camera under it by
 * child path. Zoom shows only in the camera's local offset, which the tests expect to move between
 * three levels: (0,3,-4), (0,5.5,-8) and (0,8,-12). Rotation is read from the pivot, and panning
 * and gliding from the rig's position. Long waits after the input let the smoothing settle before
 * a value is checked.
 */
using System;
using Galtefen.Factory;
using UnityEngine;
using Xunit;

namespace Factory.Tests
{
    /// <summary>
    /// The camera rig: zoom, rotation, mouse and key panning, gliding to a location. The rig starts
    /// fully zoomed in, its camera at local (0,3,-4).
    /// </summary>
    public class CameraTests : PlayerTest
    {
        /// <summary>
        /// These getters look the children up by name on every call. If the pivot or camera is
        /// renamed, Find returns null and the test fails on a null reference.
        /// </summary>
        private static Transform rig { get { return CameraRig.Instance.transform; } }
        private static Transform pivot { get { return rig.Find("CameraMountPivot"); } }
        private static Vector3 cameraOffset { get { return rig.Find("CameraMountPivot/Camera").localPosition; } }

        /// <summary>
        /// Two vectors count as equal within 0.05 units of distance, which absorbs a zoom that has
        /// nearly, but not exactly, settled.
        /// </summary>
        private static void near(Vector3 expected, Vector3 actual)
        {
            Assert.True((expected - actual).magnitude < 0.05f, "expected " + expected + ", got " + actual);
        }

        [Fact]
        public void ZoomStepsByButtonWaitsAfterAPanAndFollowsTheWheel()
        {
            // One step out from the nearest level reaches the middle one, and two seconds let the
            // smoothing finish.
            Run("scene 3", "wait 0.1", "button CameraZoomOut", "wait 2");
            near(new Vector3(0f, 5.5f, -8f), cameraOffset);
            // Released pan: zoom is held off for 0.15 s.
            Run("hold CameraPanToggle on", "wait 0.1", "hold CameraPanToggle off", "wait 0.05", "button CameraZoomOut", "wait 2");
            // The press came 0.05 s after the pan ended, inside the 0.15 s hold-off, so the offset
            // stays at the middle level.
            near(new Vector3(0f, 5.5f, -8f), cameraOffset);
            Run("button CameraZoomOut", "wait 2");
            // Once the hold-off has passed, the same button steps on to the farthest level.
            near(new Vector3(0f, 8f, -12f), cameraOffset);
            // A positive wheel value held for one frame steps in by a single level, from (0,8,-12)
            // back to (0,5.5,-8).
            Run("axis Mouse ScrollWheel 0.2", "wait 0.034", "axis Mouse ScrollWheel 0", "wait 2");
            near(new Vector3(0f, 5.5f, -8f), cameraOffset);
        }

        [Fact]
        public void ZoomIsClampedAtBothEnds()
        {
            // Zooming in from the nearest level leaves the camera there.
            Run("scene 3", "wait 0.1", "button CameraZoomIn", "wait 2");
            near(new Vector3(0f, 3f, -4f), cameraOffset);
            // Three steps out from the nearest level stop at the farthest, since only two steps
            // exist.
            Run("button CameraZoomOut", "button CameraZoomOut", "button CameraZoomOut", "wait 2");
            near(new Vector3(0f, 8f, -12f), cameraOffset);
            // One step in from the clamp lands on the middle level, so no extra steps were counted
            // past the end.
            Run("button CameraZoomIn", "wait 2");
            near(new Vector3(0f, 5.5f, -8f), cameraOffset);
        }

        [Fact]
        public void RotatesOnlyWhileHeld()
        {
            // The mouse moves 40 pixels without the rotation toggle held, so the pivot must not
            // turn.
            Run("scene 3", "wait 0.1", "mouse 900 540", "wait 0.034", "mouse 940 540", "wait 0.034");
            EffectTests.same(Quaternion.identity, pivot.rotation);
            Run("hold CameraRotationToggle on", "wait 0.034", "mouse 980 540", "wait 0.034");
            // 40 pixels at 0.25 degrees a pixel.
            EffectTests.same(Quaternion.Euler(0f, 10f, 0f), pivot.rotation);
            // After release, the rotation may still ease for a second but must then stay put.
            Run("hold CameraRotationToggle off", "wait 1");
            Quaternion settled = pivot.rotation;
            Run("wait 0.5");
            EffectTests.same(settled, pivot.rotation);
        }

        [Fact]
        public void MousePanMovesAgainstTheDragThenGlidesToAStop()
        {
            Run("scene 3", "wait 0.1");
            Vector3 start = rig.position;
            // A 20-pixel drag to the left moves the rig 0.5 units to the right, which is 0.025
            // units a pixel, against the drag.
            Run("mouse 900 540", "hold CameraPanToggle on", "wait 0.034", "mouse 880 540", "wait 0.034");
            near(start + new Vector3(0.5f, 0f, 0f), rig.position);
            // After release the rig keeps sliding more than 2 units in one second, then stops
            // exactly, with no movement over the next half second.
            Run("hold CameraPanToggle off", "wait 1");
            float glided = rig.position.x - start.x;
            Assert.True(glided > 2f, "glided " + glided);
            Run("wait 0.5");
            Assert.Equal(glided, rig.position.x - start.x);
        }

        [Fact]
        public void KeyPanSpeedsUpWhileHeld()
        {
            Run("scene 3", "wait 0.1");
            Vector3 start = rig.position;
            // With the axis held, the distance covered in the second half-second must be more than
            // twice that of the first, so the speed grows while the key is held. The z value must
            // stay unchanged to three decimals.
            Run("axis CameraPanHorizontal 1", "wait 0.5");
            float first = rig.position.x - start.x;
            Run("wait 0.5");
            float second = rig.position.x - start.x - first;
            Assert.True(first > 0f && second > 2f * first, "first " + first + ", second " + second);
            Assert.Equal(start.z, rig.position.z, 3);
        }

        [Fact]
        public void GlidesToASentLocationAndToARandomOneOnSpace()
        {
            Run("scene 3", "wait 0.1");
            float height = rig.position.y;
            // The target's y of 7 is ignored. The rig is expected to arrive within 0.25 units of
            // (20, its own height, 30).
            CameraRig.Instance.SendCameraToLocation(new Vector3(20f, 7f, 30f));
            Run("wait 1");
            Vector3 sent = new Vector3(20f, height, 30f);
            Assert.True(Vector3.Distance(sent, rig.position) <= 0.25f, "at " + rig.position);
            Run("key Space", "wait 1");
            Assert.Contains("Generating random camera target location", Output.ToString());
            // The random target lies within 50.5 of 49.5 on x and on z, that is between -1 and
            // 100, at an unchanged height.
            Assert.True(Math.Abs(rig.position.x - 49.5f) <= 50.5f && Math.Abs(rig.position.z - 49.5f) <= 50.5f && rig.position.y == height);
            // The rig has left the sent point, which shows that Space started a new glide.
            Assert.True(Vector3.Distance(sent, rig.position) > 0.25f);
            Assert.Equal(0, Engine.ErrorCount);
        }
    }
}
