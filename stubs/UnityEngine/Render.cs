// Stand-in for Unity's rendering, sound and device parts: Camera, Canvas, Screen, RectTransformUtility,
// Sprite, Texture, RenderTexture, Material, Renderer, MeshRenderer, ParticleSystem, Animator, AudioSource,
// AudioClip, HingeJoint and Handheld. Nothing is drawn or heard: art, sound and device stand-ins hold
// what is set on them. UI world units are screen pixels, the screen centre at the world origin.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Screen
    {
        public static int width { get { return 1080; } }
        public static int height { get { return 1920; } }
    }

    public class Camera : Behaviour
    {
        public float fieldOfView = 60f;
        public RenderTexture targetTexture;

        // The first enabled camera on an active object tagged MainCamera.
        public static Camera main
        {
            get
            {
                foreach (GameObject g in Live)
                {
                    if (g.activeInHierarchy && g.CompareTag("MainCamera"))
                    {
                        Camera c = g.GetComponent<Camera>();
                        if (c != null && c.enabled)
                        {
                            return c;
                        }
                    }
                }
                return null;
            }
        }

        // Perspective projection (vertical fieldOfView, looking along +z) onto the Screen's pixels; z is the depth.
        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Vector3 p = Quaternion.Inverse(transform.rotation) * (position - transform.position);
            float half = p.z * (float)Math.Tan(fieldOfView * Math.PI / 360.0);
            if (half == 0f)
            {
                half = 1e-6f;
            }
            float aspect = (float)Screen.width / Screen.height;
            return new Vector3((p.x / (half * aspect) + 1f) * 0.5f * Screen.width, (p.y / half + 1f) * 0.5f * Screen.height, p.z);
        }
    }

    public class Canvas : Behaviour
    {
        public int sortingOrder;
        public bool overrideSorting;
        public Camera worldCamera;
    }

    public static class RectTransformUtility
    {
        // The screen point, as a world point on the rect's plane (UI world units are pixels around the
        // screen centre), in the rect's local space.
        public static bool ScreenPointToLocalPointInRectangle(RectTransform rect, Vector2 screenPoint, Camera cam, out Vector2 localPoint)
        {
            Vector3 world = new Vector3(screenPoint.x - Screen.width * 0.5f, screenPoint.y - Screen.height * 0.5f, rect.position.z);
            Vector3 local = rect.InverseTransformPoint(world);
            localPoint = new Vector2(local.x, local.y);
            return true;
        }
    }

    public class Sprite : Object
    {
    }

    public class Texture : Object
    {
    }

    public class RenderTexture : Texture
    {
    }

    public class AudioClip : Object
    {
    }

    public class Material : Object
    {
        readonly Dictionary<string, float> floats = new Dictionary<string, float>();

        public void SetFloat(string name, float value)
        {
            floats[name] = value;
        }

        public float GetFloat(string name)
        {
            float value;
            return floats.TryGetValue(name, out value) ? value : 0f;
        }
    }

    public class Renderer : Component
    {
        public int sortingOrder;
        Material mat;

        // A blank material until one is set.
        public Material material
        {
            get { return mat ?? (mat = new Material { name = "Default-Material" }); }
            set { mat = value; }
        }
    }

    public class MeshRenderer : Renderer
    {
    }

    public class ParticleSystemRenderer : Renderer
    {
    }

    public class ParticleSystem : Component
    {
    }

    public class Animator : Behaviour
    {
        // The state last asked for with Play.
        public string currentState { get; private set; }

        public void Play(string stateName)
        {
            currentState = stateName;
        }
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        // Every clip started, by Play or PlayOneShot, in order.
        public readonly List<AudioClip> playedClips = new List<AudioClip>();

        public void Play()
        {
            if (clip != null)
            {
                playedClips.Add(clip);
            }
        }

        public void PlayOneShot(AudioClip oneShot)
        {
            playedClips.Add(oneShot);
        }

        public void Stop()
        {
        }
    }

    public class HingeJoint : Component
    {
        public Rigidbody connectedBody;
    }

    public static class Handheld
    {
        public static void Vibrate()
        {
        }
    }
}
