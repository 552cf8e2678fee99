/*
 * Advances an integer frame number at a fixed fps between a start and an end frame, following
 * ChangeType modes; the caller passes the current frame and gets the new one back. Set fps and
 * mode, then call Play. A negative time delta plays the other way until deltas turn positive.
 */
using System;
using UnityEngine;

public class FrameChanger {

  bool m_playing;
  float m_fps;
  int m_startFrame;
  int m_endFrame;
  float m_frameTime;
  bool m_playingBackwards;

  int m_direction = 1;
  ChangeType m_mode = ChangeType.None;

  public Action onFinish;

  public int DoUpdate(int curFrame, float timeDelta) {
    // Stopped, zero fps or None mode return the frame unchanged.
    if (!m_playing || m_fps == 0 || m_mode == ChangeType.None) {
      return curFrame;
    }
    if (timeDelta < 0) {
      timeDelta = -timeDelta;
      if (!m_playingBackwards) {
        m_playingBackwards = true;
        m_direction *= -1;
      }
    } else if (m_playingBackwards) {
      m_playingBackwards = false;
      m_direction *= -1;
    }
    m_frameTime -= timeDelta;
    // m_frameTime is the time left until the next step. At fps 10, a 0.25 s delta from 0.1 gives
    // -0.15, then two steps, leaving 0.05.
    while (m_frameTime <= 0) {
      m_frameTime += 1.0f/m_fps;
      // Past the end frame: PingPong modes reverse, StartToEnd stops and reports, other modes jump
      // to the start frame, which takes a tick of its own.
      if (m_direction == 1 && curFrame + m_direction > m_endFrame) {
        if (m_mode == ChangeType.PingPong || m_mode == ChangeType.PingPongCycled) {
          m_direction = -m_direction;
        } else if (m_mode == ChangeType.StartToEnd) {
          Stop();
          OnFinish();
          break;
        } else {
          curFrame = m_startFrame;
          continue;
        }
      } 
      else if (m_direction == -1 && curFrame + m_direction < m_startFrame) {
        if (m_mode == ChangeType.PingPongCycled) {
          m_direction = -m_direction;
        } else if (m_mode == ChangeType.PingPong || m_mode == ChangeType.EndToStart)  {
          Stop();
          OnFinish();
          break;
        } else {
          curFrame = endFrame;
          continue;
        }
      } 
      curFrame += m_direction;
    }

    return curFrame;
  }
  

  public int startFrame 
  {
    get { return m_startFrame; }
    set { m_startFrame = value; }
  }

  public int endFrame
  {
    get { return m_endFrame; }
    set { m_endFrame = value; }
  }

  public float fps {
    get { return m_fps; }
    set { m_fps = value; }
  }

  public ChangeType mode {
    get { return m_mode; }
    set { m_mode = value; }
  }

  public void Play() {
    m_playing = true;
    // Resets the timer to one full frame and picks the direction from the mode.
    m_frameTime = 1.0f/m_fps;
    m_direction = 1;
    switch (m_mode) {
      case ChangeType.EndToStart:
      case ChangeType.EndToStartCycled:
        m_direction = -1;
        break;
    }
  }

  public void Stop() {
    m_playing = false;
  }

  void OnFinish() {
    if (onFinish != null) {
      onFinish();
    }
  }
  
  public void RewindExtraTime(float extraTime) {
    m_frameTime = 1.0f/fps;
  }
}
