/*
 * Provides static drawing helpers for the ad GUI. They draw textures at a top-left point, sized by
 * the texture or by a given width and height, or centered on a point. A coroutine fades GUI.color
 * out.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Lantevan.BannerAd
{
    public static class GUISupport
    {
        /// <summary>
        /// Waits the given seconds of frame time, then until waitFor returns true, then lowers
        /// alpha by 0.1 per frame over about ten frames. GUI.color stays at alpha 0 afterwards.
        /// </summary>
        public static IEnumerator FadeInAndOut(float seconds, Func<bool> waitFor)
        {            
            float alpha = 1;
            float timeCount = 0;
            while (timeCount < seconds)
            {
                timeCount += Time.deltaTime;
                yield return 0;
            }
            while (!waitFor())
            {
                yield return 0;
            }
            while (alpha > 0)
            {
                alpha -= 0.1f;

                if (alpha < 0)
                {
                    alpha = 0;
                }
                GUI.color = new Color(1, 1, 1, alpha);
                yield return 0;
            }
        }

        public static GUIButton CreateGUIButton()
        {
            return new GUIButton();
        }

        public static void DrawTexture(Texture2D tex, float x, float y, float scale = 1)
        {
            // Scale multiplies the texture's own size, so 2 draws a 64x64 texture as 128x128.
            GUI.DrawTexture(new Rect(x, y, tex.width * scale, tex.height * scale), tex);
        }

        public static void DrawTexture(Texture2D tex, float x, float y, float width, float height, float scale = 1)
        {
            GUI.DrawTexture(new Rect(x, y, width * scale, height * scale), tex);
        }

        public static void DrawTextureMiddle(Texture2D tex, float midx, float midy, float scaleX = 1, float scaleY = 1)
        {
            float width = tex.width * scaleX;
            float height = tex.height * scaleY;
            // For example, a 100x50 texture centered at (240, 427) with scale 1 starts at (190,
            // 402).
            GUI.DrawTexture(new Rect(midx - width/2, midy - height/2, width, height), tex);
        }
    }
}
