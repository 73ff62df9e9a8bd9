using UnityEngine;

/// <summary>
/// Legacy Animation helpers by clip name. Objects without an Animation component, or without
/// the named clip, are left alone and report not playing.
/// </summary>
public class AnimationUtil
{
    public static void PlayAnimate(GameObject obj, string name, WrapMode mode, float speed = 1.0f)
    {
        Animation anim = obj.GetComponent<Animation>();
        if (anim == null || anim[name] == null)
        {
            return;
        }
        anim[name].wrapMode = mode;
        anim[name].speed = speed;
        anim.Play(name);
    }

    public static void CrossAnimate(GameObject obj, string name, WrapMode mode, float fadeLength = 0.3f)
    {
        Animation anim = obj.GetComponent<Animation>();
        if (anim == null || anim[name] == null)
        {
            return;
        }
        anim[name].wrapMode = mode;
        anim.CrossFade(name, fadeLength);
    }

    public static bool IsPlayingAnimation(GameObject obj, string name)
    {
        Animation anim = obj.GetComponent<Animation>();
        return anim != null && anim.IsPlaying(name);
    }

    /// <summary>
    /// True when the clip has played at least percent (0 to 1) of its length.
    /// </summary>
    public static bool IsAnimationPlayedPercentage(GameObject obj, string name, float percent)
    {
        Animation anim = obj.GetComponent<Animation>();
        if (anim == null || anim[name] == null)
        {
            return false;
        }
        return anim[name].time >= anim[name].length * percent;
    }

    public static void Stop(GameObject obj)
    {
        Animation anim = obj.GetComponent<Animation>();
        if (anim != null)
        {
            anim.Stop();
        }
    }

    public static void Stop(GameObject obj, string name)
    {
        Animation anim = obj.GetComponent<Animation>();
        if (anim != null)
        {
            anim.Stop(name);
        }
    }
}
