/*
 * Draws an image button that reports a click only when a press starts inside it and the release
 * follows while still inside. The pressed flag persists between GUI passes, so each on-screen
 * button needs its own instance.
 */
using UnityEngine;

namespace Lantevan.BannerAd
{
    public class GUIButton
    {
        bool _pressed;
        public GUIButton()
        {
        }

        public bool OnGUI(Texture2D normal, Texture2D press, float x, float y)
        {
            Texture2D tex = normal;
            if (Input.GetMouseButton(0))
            {
                float mouseX = Input.mousePosition.x;
                // Screen mouse y grows upward while GUI y grows downward, so it is flipped. The
                // inverse GUI matrix then maps the point into the scaled space of x and y.
                float mouseY = Screen.height - Input.mousePosition.y;

                Vector3 changed = GUI.matrix.inverse.MultiplyPoint(new Vector3(mouseX, mouseY, 1));
        
        		mouseX = changed.x;
        		mouseY = changed.y;
        
                // The hit test uses normal's size for both textures and excludes the edges.
                if (mouseX > x && mouseX < x + normal.width && mouseY > y && mouseY < y + normal.height)
                {
                    if (!_pressed && Input.GetMouseButtonDown(0))
                    {
                        _pressed = true;
                    }

                    tex = press;
                }
            }
            
            bool click = false;

            if (_pressed)
            {
                if (Input.GetMouseButtonUp(0))
                {
                    _pressed = false;
                    click = true;
                }

                // Moving off the button while holding cancels the press, so a release outside
                // gives no click.
                if (tex == normal)
                {
                    _pressed = false;
                }
            }

            GUI.DrawTexture(new Rect(x, y, tex.width, tex.height), tex);

            return click;
        }

    }
}
