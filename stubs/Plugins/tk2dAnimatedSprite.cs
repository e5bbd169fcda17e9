// Stands in for 2D Toolkit's sprite animator (tk2dAnimatedSprite and its clip data), written from SoldiersAI2d's calls
// only. Nothing is drawn: the current frame shows as spriteId, the tint as color, the mirroring as scale.
using UnityEngine;

public class tk2dSpriteAnimationFrame
{
    public int spriteId;
    /// <summary>When set, reaching this frame calls the sprite's animationEventDelegate.</summary>
    public bool isEvent;
}

public class tk2dSpriteAnimationClip
{
    public enum WrapMode { Loop, Once }

    public string name;
    public tk2dSpriteAnimationFrame[] frames;
    public float fps = 10f;
    public WrapMode wrapMode = WrapMode.Loop;
}

public class tk2dSpriteAnimation
{
    public tk2dSpriteAnimationClip[] clips;
}

public class tk2dAnimatedSprite : MonoBehaviour
{
    public delegate void AnimationEventDelegate(tk2dAnimatedSprite sprite, tk2dSpriteAnimationClip clip, tk2dSpriteAnimationFrame frame, int frameNum);
    public delegate void AnimationCompleteDelegate(tk2dAnimatedSprite sprite, int clipId);

    public tk2dSpriteAnimation anim;
    public int clipId;
    public Vector3 scale = Vector3.one;
    public Color color = Color.white;
    public int spriteId;
    [System.NonSerialized] public AnimationEventDelegate animationEventDelegate;
    [System.NonSerialized] public AnimationCompleteDelegate animationCompleteDelegate;

    private bool playing;
    private int frame;
    private float clipTime;
    private int plays;

    /// <summary>Starts the named clip from its beginning; its first frame shows on the next Update.</summary>
    public void Play(string name)
    {
        for (int i = 0; i < anim.clips.Length; i++)
        {
            if (anim.clips[i].name == name)
            {
                clipId = i;
                frame = -1;
                clipTime = 0f;
                playing = true;
                plays++;
                return;
            }
        }
    }

    public bool isPlaying() { return playing; }

    /// <summary>
    /// Moves to the frame the clip's fps gives for the time played, passing every frame between. A Once clip
    /// ends after all its frames have had their time; a Loop clip starts over.
    /// </summary>
    void Update()
    {
        if (!playing) return;
        tk2dSpriteAnimationClip clip = anim.clips[clipId];
        clipTime += Time.deltaTime;
        int due = (int)(clipTime * clip.fps);
        int playId = plays;
        while (frame < due)
        {
            if (frame + 1 >= clip.frames.Length)
            {
                if (clip.wrapMode == tk2dSpriteAnimationClip.WrapMode.Once)
                {
                    playing = false;
                    if (animationCompleteDelegate != null) animationCompleteDelegate(this, clipId);
                    return;
                }
                clipTime -= clip.frames.Length / clip.fps;
                due -= clip.frames.Length;
                frame = -1;
            }
            frame++;
            spriteId = clip.frames[frame].spriteId;
            if (clip.frames[frame].isEvent && animationEventDelegate != null)
            {
                animationEventDelegate(this, clip, clip.frames[frame], frame);
                if (plays != playId) return;
            }
        }
    }
}
