// Stands in for the Unity engine's UnityEngine.XR and the Firebase Analytics library's
// Firebase.Analytics: the game imports both namespaces and uses nothing from them. They are
// declared empty here, in the game's own compilation, as an empty namespace is seen only there.
namespace UnityEngine.XR { }

namespace Firebase.Analytics { }
