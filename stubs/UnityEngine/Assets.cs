// Stands in for the Unity engine: art and sound (Sprite, SpriteAtlas, AudioClip, TextAsset) as blank placeholders, Animator and AudioSource.
using System.Collections.Generic;

namespace UnityEngine
{
	public class Sprite : Object
	{
	}

	public class AudioClip : Object
	{
	}

	public class TextAsset : Object
	{
		public string text { get; internal set; }
	}

	// Keeps parameters; plays nothing.
	public class Animator : Behaviour
	{
		private Dictionary<string, object> parameters = new Dictionary<string, object>();

		public void SetBool(string name, bool value) { parameters[name] = value; }
		public bool GetBool(string name) { return parameters.TryGetValue(name, out object v) && (bool)v; }
		public void Play(string stateName, int layer, float normalizedTime) { }

		internal override Component Copy()
		{
			Animator a = (Animator)base.Copy();
			a.parameters = new Dictionary<string, object>(parameters);
			return a;
		}
	}

	// Plays nothing; isPlaying stays true from Play until Stop (a clip never ends here).
	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public bool loop;
		public bool isPlaying { get; private set; }

		public void Play() { isPlaying = (object)clip != null; }
		public void Stop() { isPlaying = false; }
	}
}

namespace UnityEngine.U2D
{
	public class SpriteAtlas : Object
	{
		public Sprite GetSprite(string name)
		{
			return new Sprite { name = name };
		}
	}
}
