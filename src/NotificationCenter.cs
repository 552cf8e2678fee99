using System;
using System.Collections.Generic;

public class Notification {
  public readonly object sender;

  public Notification(object sender) {
    this.sender = sender;
  }
}

/// <summary>
/// Named notifications from any object to the observers of that name. Observers compare as
/// delegates do (same method and target), and those of a destroyed object are dropped.
/// </summary>
public static class NotificationCenter {

  static List<KeyValuePair<string, Action<Notification>>> s_observers = new List<KeyValuePair<string, Action<Notification>>>();

  public static void AddObserver(string name, Action<Notification> observer) {
    s_observers.Add(new KeyValuePair<string, Action<Notification>>(name, observer));
  }

  public static void RemoveObserver(Action<Notification> observer) { s_observers.RemoveAll(o => o.Value.Equals(observer)); }

  public static void RemoveAllObserversByNotifiName(string name) { s_observers.RemoveAll(o => o.Key == name); }

  public static void Post(string name, object sender) {
    s_observers.RemoveAll(o => o.Value.Target is UnityEngine.Object && !(UnityEngine.Object)o.Value.Target);
    Notification notification = new Notification(sender);
    foreach (KeyValuePair<string, Action<Notification>> o in s_observers.ToArray()) {
      if (o.Key == name) {
        o.Value(notification);
      }
    }
  }
}
