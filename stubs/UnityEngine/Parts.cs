// Stand-in for Unity's small component types (UnityEngine: Animator, SpriteRenderer, AudioSource; UnityEngine.Networking.CertificateHandler): state only, no animation, drawing or sound.
namespace UnityEngine
{
    public class Animator : Behaviour
    {
        // No animation runs here, so evaluating and triggers change nothing the game reads.
        public void Update(float deltaTime) { }
        public void SetTrigger(string name) { }
        public void ResetTrigger(string name) { }
    }

    public class SpriteRenderer : Component
    {
        public Sprite sprite;
    }

    public class AudioSource : Behaviour
    {
        bool playing;
        public AudioClip clip;
        public bool loop;
        public bool isPlaying => playing && clip != null;
        public void Play() => playing = true;
        public void Stop() => playing = false;
    }
}

namespace UnityEngine.Networking
{
    public class CertificateHandler
    {
        protected virtual bool ValidateCertificate(byte[] certificateData) => false;
    }
}
