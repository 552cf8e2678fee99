/*
 * Abstract per-frame tween component that steps a value of type T through a list of keys, blending
 * between neighbouring keys, in the ChangeType modes. Subclasses supply the Value property, the
 * interpolation and a lookup of a previous key on the same object. Initialize disables that
 * previous key and links this one after the last key of its chain. DoUpdate waits out m_Wait, then
 * advances through UpdateValue; once finished it fires onFinish, enables the next key and destroys
 * itself.
 */
using System;
using System.Collections.Generic;
using UnityEngine;


/// <summary>
/// Type of transition.
/// None - Object will immediately set their value and disable itself.
/// StartToEnd - Object will lerp their values from start to end provided and then disable itself.
/// EndToStart - Object will lerp their values from end to start provided and then disable itself.
/// PingPong - Object will lerp their values from start to end and return. It will just stop when it will return to starting point.
/// StartToEndCycled - Object will lerp their values from start to end and then reset back to start point. After that it will continue starttoend lerping. Disabling from outside can cause the internal reset occur in any order.
/// EndToStartCycled - The same meaning as StartToEndCycled.
/// PingPongCycled - The same meaning as StartToEndCycled.
/// </summary>
public enum ChangeType
{
  None,
  StartToEnd,
  EndToStart,
  PingPong,
  StartToEndCycled,
  EndToStartCycled,
  PingPongCycled
};

public abstract class ChangeKey<T> : MonoBehaviourEx {

  public Action onFinish;
  public Action onPing;
  public Action onPong;
  public Action onDirChange;
  public Action onUpdate;
  public Action onEnd;

  /// <summary>
  /// True steps toward higher indices, false toward lower.
  /// </summary>
  private bool m_Direction = true;

  protected ChangeKey<T> Next;
  /// <summary>
  /// m_UpdateInterval is segments per second; m_Itteration counts updates so acceleration grows
  /// over time.
  /// </summary>
  float m_UpdateInterval, m_Itteration;

  protected List<T> ValueList;

  /// <summary>
  /// Index of the key the current segment starts at; m_CurrentTime is the fraction, 0 to 1, through
  /// that segment.
  /// </summary>
  public int m_ValueIndex;
  public float m_Wait, m_Acceleration;
  bool m_isFinished;

  public ChangeType m_Type;
  public float m_CurrentTime;

  protected abstract T Value
  {
    get;
    set;
  }
  protected abstract T Interpolate(T v0, T v1, float amount);
  protected abstract ChangeKey<T> GetPreviousKey();

  protected ChangeKey<T> GetLast(ChangeKey<T> key) {
    if(key.Next == null) {
      return key;
    }
    
    return GetLast(key.Next);
  }
  
  public bool isFinished {
    get { return m_isFinished; }
    set { m_isFinished = value; }
  }

  public ChangeType Type
  {
    get { return m_Type; }
    set { m_Type = value; }
  }

  public float CurrentTime
  {
    get { return m_CurrentTime; }
    set { m_CurrentTime = value; }
  }
      
  protected ChangeKey<T> Initialize(List<T> keyValues, float wait, float time, ChangeType type) {
    ChangeKey<T> previous = GetPreviousKey();
    if (previous != null && previous != this )
    {
      // A StartToEndCycled or PingPongCycled previous key is kept, and this new component is
      // destroyed instead.
      if ( previous.Type == ChangeType.StartToEndCycled || previous.Type == ChangeType.PingPongCycled )
      {
        DebugUtils.Log("Previous key " + typeof(T).Name + " for object " + gameObject.name + " have a cycled type. Check you key logic.");
        Destroy(this);
        return previous;
      }
      else
      {
        previous.enabled = false;
        ChangeKey<T> last = GetLast(previous) ;
        if (last != null)
        {
          last.Next = this;
        }
      }
    }

    // Keeps the division below from dividing by zero.
    if (time<0.00001f)
      time = 0.00001f;

    m_Wait = wait;

    this.ValueList = keyValues;
    // Three keys over 2 seconds give two segments of 1 s, so 1 per second; with a single key
    // Count-1 is 0, time/0 is infinity and the interval is 0.
    m_UpdateInterval = 1 / (time/(this.ValueList.Count-1));
    m_CurrentTime = 0;
    m_ValueIndex = 0;
    m_Type = type;
    if (m_Type == ChangeType.EndToStart || m_Type == ChangeType.EndToStartCycled)
    {
      m_Direction = false;
      m_ValueIndex = keyValues.Count - 1;
    }
    // The starting key is applied at once, before any wait.
    Value = keyValues[m_ValueIndex];
    return this;
  }

  protected ChangeKey<T> Initialize(T start, T end, float wait, float time, ChangeType type) {
    
    List<T> tempList = new List<T>();
    tempList.Add(start);
    tempList.Add(end);
    Initialize(tempList, wait, time, type);
    return this;
  }

  T UpdateValue(float timeDelta) {
      
    // Each update adds m_Acceleration times the number of updates so far to the rate.
    m_CurrentTime += timeDelta * (m_UpdateInterval + m_Acceleration*m_Itteration);
    m_Itteration++;
    // A loop, so one large delta can cross several segments.
    while (m_CurrentTime >= 1)
    {
      m_CurrentTime -= 1;
      if (m_Direction)
      {
        m_ValueIndex += 1;
        // Reaching the last index ends StartToEnd and None, wraps StartToEndCycled to index 0, and
        // turns PingPong modes around.
        if (m_ValueIndex > this.ValueList.Count - 2)
        {
          m_ValueIndex = this.ValueList.Count - 1;
          if (m_Type == ChangeType.StartToEnd || m_Type == ChangeType.None)
          {
            isFinished= true;
            return this.ValueList[m_ValueIndex];
          }
          else if (m_Type == ChangeType.StartToEndCycled)
          {
            if ( onEnd != null ) {
              onEnd();
            }
            T result = this.ValueList[m_ValueIndex];
            m_ValueIndex = 0;
            m_CurrentTime = 0;
            return result;
          }
          else if (m_Type == ChangeType.PingPong || m_Type == ChangeType.PingPongCycled)
          {
            m_Direction = false;
            if (onDirChange != null) {
              onDirChange();
            }  
            if (onPing != null) {
              onPing();
            }
            return this.ValueList[m_ValueIndex];
          }
        }
      }
      else
      {
        m_ValueIndex -= 1;
        // Reaching index 0 ends PingPong and EndToStart, wraps EndToStartCycled to the last key,
        // and turns PingPongCycled forward again.
        if (m_ValueIndex < 1)
        {
          if (m_Type == ChangeType.PingPong || m_Type == ChangeType.EndToStart)
          {
            this.isFinished = true;
            return this.ValueList[m_ValueIndex];
          }
          else if (m_Type == ChangeType.EndToStartCycled)
          {
            if ( onEnd != null ) {
              onEnd();
            }
            m_ValueIndex = this.ValueList.Count - 1;
            T result = this.ValueList[m_ValueIndex] ;
            m_CurrentTime = 0;
            return result;
          }
          else if (m_Type == ChangeType.PingPongCycled)
          {
            m_Direction = true;
            m_ValueIndex = 0;
            m_CurrentTime = 0;
            if (onDirChange != null) {
              onDirChange();
            }  
            if (onPong != null) {
              onPong();
            }

            return this.ValueList[m_ValueIndex];
          }
        }
      }
    }

    // Blends from the current key toward its neighbour in the travel direction by the segment
    // fraction.
    if (m_Direction)
      return Interpolate(this.ValueList[m_ValueIndex], this.ValueList[m_ValueIndex+1], m_CurrentTime);
    else
      return Interpolate(this.ValueList[m_ValueIndex], this.ValueList[m_ValueIndex-1], m_CurrentTime);
  }
      
  public override void DoUpdate(float timeDelta) {
    
    // The finishing value was set on the previous update; callbacks and destruction happen one
    // update later.
    if (this.isFinished)
    {
      if (onFinish != null) {
        onFinish();
      }
      if (this.Next != null)
      {
        Next.enabled = true;
        Next = null;
      }
      Destroy(this);
      return;
    }

    if (m_Wait > 0)
    {
      m_Wait -= timeDelta;
      return;
    }
    
    Value = UpdateValue(timeDelta);
    if (onUpdate != null) {
      onUpdate();
    }
  }

  /// <summary>
  /// Pausing just disables the component.
  /// </summary>
  public bool isPaused {
    get {
      return !enabled;
    }
    set {
      this.enabled = !value;
    }
  }

  /// <summary>
  /// Restarts from the end its type starts at; wait, acceleration count and finished flag stay as
  /// they are.
  /// </summary>
  public void Begin()
  {
    m_CurrentTime = 0;
    m_Direction = !(m_Type == ChangeType.EndToStart || m_Type == ChangeType.EndToStartCycled);
    m_ValueIndex = m_Direction ? 0 : this.ValueList.Count - 1;
  }

  /// <summary>
  /// Marks this key finished so the next DoUpdate destroys it. Non-recursive returns the next key,
  /// which stays linked and is enabled then; recursive stops and unlinks the whole chain and
  /// returns null.
  /// </summary>
  public ChangeKey<T> Stop(bool recursive) {

    this.m_Type = ChangeType.None;
    this.isFinished = true;
    if (this.Next != null)
    {
      if (recursive)
      {
        this.Next.Stop(true); this.Next = null;
      }
      else
      {
        return this.Next;
      }
    }
    return null;
  }
}
