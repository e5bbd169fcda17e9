/*
 * Gives the GUI scale factors that map an 854x480 reference layout (480x854 in portrait) onto the
 * current screen. Orientation and reference size are set by the static constructor and recomputed
 * on each read of rateX, rateY or rate. The public fields can therefore be stale between reads.
 */
using UnityEngine;

namespace Lantevan.Base
{
    public static class ScreenUtil
    {
        public static bool isPortrait;
        public static int STANDARD_WIDTH;
        public static int STANDARD_HEIGHT;

        static ScreenUtil()
        {
            // A square screen counts as landscape, since width < height is false.
            isPortrait = Screen.width < Screen.height;
            if (isPortrait)
            {
                STANDARD_WIDTH = 480;
                STANDARD_HEIGHT = 854;
            }
            else
            {
                STANDARD_WIDTH = 854;
                STANDARD_HEIGHT = 480;
            }
        }

        private static void CheckOrientation()
        {
            isPortrait = Screen.width < Screen.height;
            if (isPortrait)
            {
                STANDARD_WIDTH = 480;
                STANDARD_HEIGHT = 854;
            }
            else
            {
                STANDARD_WIDTH = 854;
                STANDARD_HEIGHT = 480;
            }
        }

        public static float rateX
        {
            get
            {
                CheckOrientation();
                // Multiplying by 1.0f makes this a float division; a 1280-wide landscape screen
                // gives 1280 / 854 ≈ 1.499, where int division would give 1.
                return 1.0f * Screen.width / STANDARD_WIDTH;
            }
        }

        public static float rateY
        {
            get
            {
                CheckOrientation();
                return 1.0f * Screen.height / STANDARD_HEIGHT;
            }
        }

        public static Vector2 rate
        {
            get
            {
                CheckOrientation();
                return new Vector2(1.0f * Screen.width / STANDARD_WIDTH, 1.0f * Screen.height / STANDARD_HEIGHT);
            }
        }

    }
}
