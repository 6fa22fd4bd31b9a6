// Stand-in for the Unity engine (UnityEngine.XR) and for the Firebase Analytics library
// (Firebase.Analytics, an outside library): the game imports both namespaces and uses nothing
// from them; a namespace exists only with a type in it.
namespace UnityEngine.XR
{
    static class XRPlaceholder { }
}

namespace Firebase.Analytics
{
    static class FirebaseAnalyticsPlaceholder { }
}
