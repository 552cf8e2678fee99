using UnityEngine;

/// <summary>
/// A sprite in a composition. Its Animator holds its lifetime and key tracks; when it and the
/// animator run on manual updates, the sequence it is in puts it at the sequence's time: shown only
/// within its lifetime, its keys and its frames at the time since the lifetime start.
/// </summary>
public class CompositionElement : Sprite
{
    public Animator animator { get { return GetComponent<Animator>(); } }

    /// <summary>
    /// An element for a composition built in code, with the texture at the Resources path; it
    /// takes no mouse and is run by the sequence it is put in.
    /// </summary>
    public static CompositionElement Create(string texturePath)
    {
        GameObject go = new GameObject(System.IO.Path.GetFileName(texturePath));
        go.AddComponent<Animator>().manualUpdate = true;
        CompositionElement element = go.AddComponent<CompositionElement>();
        element.Prepare();
        element.Init(Shader.Find(c_defaultShader), SubstituteHDTextures.ResourcesLoad(texturePath));
        return element;
    }

    protected void Prepare()
    {
        manualUpdate = true;
        omitColliderAutoCreation = true;
        ignoreMouse = true;
    }

    /// <summary>
    /// Puts the element at the time of the sequence that holds it.
    /// </summary>
    public void Follow(float time)
    {
        Animator a = animator;
        bool alive = a == null || a.IsAlive(time);
        if (visible != alive)
            visible = alive;
        if (!alive)
            return;
        float local = a == null ? time : time - a.lifeStart;
        if (a != null && a.manualUpdate)
            a.Sample(local);
        if (manualUpdate)
            SetTime(local);
    }

    /// <summary>
    /// Shows the frame that the frame animation (autoPlayType at FPS) reaches after time seconds.
    /// </summary>
    protected virtual void SetTime(float time)
    {
        int count = framesCount;
        if (autoPlayType == ChangeType.None || count < 2 || FPS <= 0f)
            return;
        int step = Mathf.Max(0, Mathf.FloorToInt(time * FPS)), last = count - 1;
        switch (autoPlayType)
        {
            case ChangeType.StartToEnd: frame = Mathf.Min(step, last); break;
            case ChangeType.StartToEndCycled: frame = step % count; break;
            case ChangeType.EndToStart: frame = last - Mathf.Min(step, last); break;
            case ChangeType.EndToStartCycled: frame = last - step % count; break;
            default:
                int k = autoPlayType == ChangeType.PingPong ? Mathf.Min(step, 2 * last) : step % (2 * last);
                frame = k <= last ? k : 2 * last - k;
                break;
        }
    }
}
