// A stand-in for the Unity engine, written from the game's calls: not Unity's code.
// Audio is silent: a clip is an empty asset and PlayOneShot does nothing.
namespace UnityEngine
{
    public sealed class AudioClip : Object
    {
        /// <summary>Stand-in's own: Unity makes clips by import; the host makes blank ones.</summary>
        public AudioClip() { }
    }

    public class AudioSource : Behaviour
    {
        /// <summary>Would play the clip once at the volume scale; silent here.</summary>
        public void PlayOneShot(AudioClip clip, float volumeScale) { }
    }
}
