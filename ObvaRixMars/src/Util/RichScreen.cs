using UnityEngine;

namespace ObvaRix.Mars.Util
{
    /// <summary>
    /// Renders at a lower resolution on weak devices.
    /// </summary>
    public class RichScreen
    {
        public static bool IsScaleResolution => RichUnity.IsLegacyDevice();

        public static RichScreen Instance { get; } = new RichScreen();

        /// <summary>
        /// The device's own resolution, read before any scaling.
        /// </summary>
        private readonly int width = Screen.width;
        private readonly int height = Screen.height;

        /// <summary>
        /// Takes the factor off each side: 0.33 renders at two thirds, and 0 gives the device's
        /// resolution back.
        /// </summary>
        public void Scale(float factor)
        {
            Screen.SetResolution((int) (width * (1f - factor)), (int) (height * (1f - factor)), true);
        }
    }
}
