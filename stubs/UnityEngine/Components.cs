// Stand-in for the Unity engine's camera, lights, render settings, renderers and animator: they
// keep the values that the scripts set and read, and draw nothing.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Camera : Behaviour
    {
        // The first enabled camera on an active object tagged MainCamera.
        public static Camera main => Engine.Active<Camera>().FirstOrDefault(c => c.enabled && c.CompareTag("MainCamera"));
    }

    public enum LightRenderMode { Auto, ForcePixel, ForceVertex }

    public class Light : Behaviour
    {
        public float intensity = 1;
        public LightRenderMode renderMode;
    }

    public static class RenderSettings
    {
        public static Color ambientLight;
        public static float ambientIntensity = 1;
    }

    public class Renderer : Component
    {
        public bool enabled = true;
    }

    public class SkinnedMeshRenderer : Renderer
    {
        public float[] blendShapeWeights = new float[4];

        public void SetBlendShapeWeight(int index, float value) => blendShapeWeights[index] = value;
        public float GetBlendShapeWeight(int index) => blendShapeWeights[index];
    }

    public class Animator : Behaviour
    {
        public readonly Dictionary<string, object> parameters = new Dictionary<string, object>();

        public void SetBool(string name, bool value) => parameters[name] = value;
        public void SetFloat(string name, float value) => parameters[name] = value;
        public bool GetBool(string name) => parameters.TryGetValue(name, out object value) && (bool)value;
        public float GetFloat(string name) => parameters.TryGetValue(name, out object value) ? (float)value : 0;
    }
}
