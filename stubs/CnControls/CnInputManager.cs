// Stand-in for the CnControls asset's CnInputManager (plain .NET replacement; no Unity here): the
// on-screen joystick axes and buttons, fed by the host or a test for the next frame.
using System.Collections.Generic;
using UnityEngine;

namespace CnControls
{
    public static class CnInputManager
    {
        static readonly Dictionary<string, float> axes = new Dictionary<string, float>();
        static readonly Dictionary<string, int> pressedFrame = new Dictionary<string, int>();
        static readonly Dictionary<string, int> releasedFrame = new Dictionary<string, int>();

        public static float GetAxis(string axisName)
        {
            axes.TryGetValue(axisName, out float value);
            return value;
        }

        public static bool GetButtonDown(string buttonName) { return pressedFrame.TryGetValue(buttonName, out int f) && f == Time.frameCount; }
        public static bool GetButtonUp(string buttonName) { return releasedFrame.TryGetValue(buttonName, out int f) && f == Time.frameCount; }

        // Host side: moves an on-screen axis; it stays until moved again.
        public static void SetAxis(string axisName, float value) { axes[axisName] = value; }

        // Host side: presses or releases an on-screen button; it counts in the next frame.
        public static void PressButton(string buttonName) { pressedFrame[buttonName] = Time.frameCount + 1; }
        public static void ReleaseButton(string buttonName) { releasedFrame[buttonName] = Time.frameCount + 1; }

        public static void Reset()
        {
            axes.Clear();
            pressedFrame.Clear();
            releasedFrame.Clear();
        }
    }
}
