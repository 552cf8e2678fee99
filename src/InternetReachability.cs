/*
 * Returns true whenever the engine reports carrier or local-area network reachability.
 */
using UnityEngine;

public static class InternetReachability {
  public static bool ConnectedToInternet() { return Application.internetReachability != NetworkReachability.NotReachable; }
}
