/*
 * Stores each hidden-object scene's search progress as a bit set in GameState, under the scene
 * name plus a suffix, saved as a float. SetState only ORs bits in, so progress never clears.
 * GetState reduces the bits to the pass now running: pass 1 while it is enabled and not complete,
 * then pass 2, else Disabled.
 */
using UnityEngine;

public static class HOState
{
    public const string HOStatePrefix = "_ho_stact";
    public const int Disabled       = 0;
    public const int State1Enabled  = (1 << 0); //1
    public const int State1Complete = (1 << 1); //2
    public const int State2Enabled  = (1 << 2); //4
    public const int State2Complete = (1 << 3); //8
    public enum States { SearchPass1 = State1Enabled, SearchPass2 = State2Enabled }

    public static void ProgressTo(string hoName, int progress)
    {
        SetState(hoName, progress);
    }

    public static int GetState(string hoName)
    {
        int state = GetStateOriginal(hoName);
        // For example, stored 7 (pass 1 enabled and complete, pass 2 enabled) gives State2Enabled,
        // and stored 15 gives Disabled.
        if ((state & State1Enabled) != 0 && (state & State1Complete) == 0)
        {
            return State1Enabled;
        }
        else if ((state & State2Enabled) != 0 && (state & State2Complete) == 0)
        {
            return State2Enabled;
        }
        
        return Disabled;
    }

    public static int GetStateOriginal(string hoName)
    {
        object o = GameState.Get(hoName + HOStatePrefix);
        if (o != null)
        {
            return Mathf.RoundToInt((float)o);
        }
        return Disabled;
    }

    public static void SetState(string hoName, int state)
    {
        GameState.Set(hoName + HOStatePrefix, (float)(GetStateOriginal(hoName) | state));
    }
}
