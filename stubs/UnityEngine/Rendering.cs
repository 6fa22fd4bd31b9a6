// Stand-in for the Unity engine (UnityEngine.dll): rendering, animation, physics and camera pieces,
// as plain holders of the state the scripts set; nothing is drawn, animated or simulated.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Texture : Object { }
    public class Texture2D : Texture { }
    public sealed class Sprite : Object { }

    public class Material : Object
    {
        public Texture mainTexture { get; set; }
    }

    public class Renderer : Component
    {
        [SerializeField] Material[] m_Materials = { new Material() };
        bool instanced;

        // As in Unity, reading materials gives this renderer its own copies of them.
        public Material[] materials
        {
            get
            {
                if (!instanced) m_Materials = m_Materials.Select(m => m == null ? null : Instantiate(m)).ToArray();
                instanced = true;
                return m_Materials;
            }
            set { m_Materials = value ?? new Material[0]; instanced = true; }
        }
    }
    public class SkinnedMeshRenderer : Renderer { }

    public struct AnimatorStateInfo { }

    // Keeps the parameters the scripts set; no state machine runs.
    public class Animator : Behaviour
    {
        readonly Dictionary<string, object> parameters = new Dictionary<string, object>();
        readonly HashSet<string> triggers = new HashSet<string>();
        public void SetTrigger(string name) => triggers.Add(name);
        public void SetInteger(string name, int value) => parameters[name] = value;
    }

    public abstract class StateMachineBehaviour : ScriptableObject
    {
        public virtual void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
        public virtual void OnStateMachineEnter(Animator animator, int stateMachinePathHash) { }
    }

    public class ScriptableObject : Object { }

    public struct ContactPoint
    {
        public Vector3 point { get; internal set; }
    }

    public class Collision
    {
        public GameObject gameObject { get; internal set; }
        public ContactPoint[] contacts { get; internal set; } = new ContactPoint[0];
    }

    public class Camera : Behaviour
    {
        /// <summary>The first enabled Camera on an active GameObject tagged "MainCamera".</summary>
        public static Camera main => Object.FindObjectsOfType<Camera>().FirstOrDefault(c => c.enabled && c.CompareTag("MainCamera"));
    }

    public sealed class Canvas : Behaviour
    {
        [SerializeField] Camera m_Camera;
        public Camera worldCamera { get => m_Camera; set => m_Camera = value; }
    }
}
