// Engine stand-in (Unity is not rebuilt): Application.internetReachability; the stand-in makes no network calls, so never reachable.
namespace UnityEngine {

  public enum NetworkReachability { NotReachable, ReachableViaCarrierDataNetwork, ReachableViaLocalAreaNetwork }

  public static partial class Application {
    public static NetworkReachability internetReachability { get { return NetworkReachability.NotReachable; } }
  }
}
