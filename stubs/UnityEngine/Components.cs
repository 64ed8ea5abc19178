// Stand-in for Unity's built-in components and assets. A Rigidbody only keeps the velocity the
// scripts give it; AudioSource.Play prints the sound's object and clip.
namespace UnityEngine
{
	public sealed class Rigidbody : Component
	{
		public Vector3 velocity, angularVelocity;
	}

	public class Collider : Component
	{
		public bool isTrigger;
	}

	public class Collision
	{
		public GameObject gameObject;
		public Vector3 impactForceSum;
	}

	public sealed class AudioClip : Object
	{
	}

	public sealed class AudioSource : Component
	{
		public AudioClip clip;
		public float volume = 1;
		public bool isPlaying { get; private set; }

		public void Play()
		{
			isPlaying = true;
			Debug.Log("sound: " + name + " (" + clip.name + ")" + (AudioListener.volume == 0 ? " muted" : ""));
		}

		public void Stop() { isPlaying = false; }
	}

	public sealed class Camera : Component
	{
		public float orthographicSize = 5;
	}

	public sealed class GUIText : Component
	{
		public string text;
	}

	public sealed class ParticleSystem : Component
	{
		public void Play() { }
	}

	public sealed class TextAsset : Object
	{
		public byte[] bytes;
		public string text { get { return System.Text.Encoding.UTF8.GetString(bytes); } }
	}
}
