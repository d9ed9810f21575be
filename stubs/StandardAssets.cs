// Stand-in for the engine maker's Standard Assets (UnityStandardAssets): the cross-platform input's
// named virtual axes, which the device sets as the on-screen joystick or the tilt would, the tilt
// input's centre, and the destroyer that removes a particle effect once it has played.
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace UnityStandardAssets.CrossPlatformInput
{
    public static class CrossPlatformInputManager
    {
        static readonly Dictionary<string, float> axes = new Dictionary<string, float>();

        public static float GetAxis(string name)
        {
            float value;
            return axes.TryGetValue(name, out value) ? value : 0;
        }

        public static void SetAxis(string name, float value) { axes[name] = value; }
    }

    public class TiltInput : MonoBehaviour
    {
        public float centreAngleOffsetY;
    }
}

namespace UnityStandardAssets.Utility
{
    public class ParticleSystemDestroyer : MonoBehaviour
    {
        public float minDuration = 1;

        IEnumerator Start()
        {
            yield return new WaitForSeconds(minDuration);
            while (GetComponentsInChildren<ParticleSystem>().Any(p => p.isPlaying))
                yield return null;
            Destroy(gameObject);
        }
    }
}
