// Stand-in for the Unity engine (UnityEngine): renderers, sprites, textures, fonts, materials, the Animator with
// its state machine behaviours, and audio (nothing is drawn or heard: they record what they were told).
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	#region Assets

	/// <summary>
	/// An image.
	/// </summary>
	public class Texture : Object
	{
		public int width { get; protected set; }
		public int height { get; protected set; }
	}

	/// <summary>
	/// A 2D image.
	/// </summary>
	public class Texture2D : Texture
	{
		public Texture2D(int width, int height)
		{
			this.width = width;
			this.height = height;
		}

		/// <summary>
		/// A texture from file bytes; a PNG gives its size.
		/// </summary>
		internal static Texture2D FromBytes(byte[] data, string name)
		{
			bool png = data.Length >= 24 && data[1] == 'P' && data[2] == 'N' && data[3] == 'G';
			Texture2D t = new Texture2D(png ? BigEndian(data, 16) : 0, png ? BigEndian(data, 20) : 0);
			t.name = name;
			return t;
		}

		private static int BigEndian(byte[] d, int i)
		{
			return (d[i] << 24) | (d[i + 1] << 16) | (d[i + 2] << 8) | d[i + 3];
		}
	}

	/// <summary>
	/// A part of a texture drawn as a 2D image.
	/// </summary>
	public class Sprite : Object
	{
		internal Sprite()
		{
		}

		public Texture2D texture { get; private set; }
		public Rect rect { get; private set; }
		public Vector2 pivot { get; private set; }
		public float pixelsPerUnit { get; private set; } = 100f;

		/// <summary>
		/// A sprite of the rect of texture (pivot given as a fraction of the rect).
		/// </summary>
		public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit)
		{
			Sprite s = new Sprite();
			s.texture = texture;
			s.rect = rect;
			s.pivot = new Vector2(pivot.x * rect.width, pivot.y * rect.height);
			s.pixelsPerUnit = pixelsPerUnit;
			return s;
		}
	}

	/// <summary>
	/// A font.
	/// </summary>
	public class Font : Object
	{
		public Font(string name)
		{
			this.name = name;
		}
	}

	/// <summary>
	/// A shader, found by name.
	/// </summary>
	public class Shader : Object
	{
		private static readonly Dictionary<string, Shader> known = new Dictionary<string, Shader>();

		/// <summary>
		/// The shader of that name (one object per name).
		/// </summary>
		public static Shader Find(string name)
		{
			Shader s;
			if (!known.TryGetValue(name, out s))
			{
				s = known[name] = new Shader { name = name };
			}
			return s;
		}
	}

	/// <summary>
	/// A material: the shader a renderer draws with.
	/// </summary>
	public class Material : Object
	{
		public Shader shader;
	}

	#endregion Assets

	#region Renderers

	/// <summary>
	/// Something that draws its object.
	/// </summary>
	public class Renderer : Component
	{
		private Material mat;

		/// <summary>
		/// Whether it draws.
		/// </summary>
		public bool enabled = true;

		/// <summary>
		/// This renderer's material (sprite default shader until set).
		/// </summary>
		public Material material
		{
			get { return mat ?? (mat = new Material { name = "Sprites-Default", shader = Shader.Find("Sprites/Default") }); }
			set { mat = value; }
		}
	}

	/// <summary>
	/// Draws a sprite.
	/// </summary>
	public class SpriteRenderer : Renderer
	{
		public Sprite sprite;
		public Color color = Color.white;
	}

	#endregion Renderers

	#region Animation

	/// <summary>
	/// The state an Animator plays.
	/// </summary>
	public struct AnimatorStateInfo
	{
		internal string state;

		/// <summary>
		/// Whether the state is the named one.
		/// </summary>
		public bool IsName(string name)
		{
			return state == name;
		}
	}

	/// <summary>
	/// A script attached to a state of an Animator's state machine.
	/// </summary>
	public abstract class StateMachineBehaviour : Object
	{
		/// <summary>
		/// Called when the animator enters the state.
		/// </summary>
		public virtual void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
		{
		}

	}

	/// <summary>
	/// Plays the states of a state machine: records the state and runs the behaviours registered for it.
	/// </summary>
	public class Animator : Behaviour
	{
		private readonly Dictionary<string, List<StateMachineBehaviour>> stateBehaviours = new Dictionary<string, List<StateMachineBehaviour>>();
		private string state;

		/// <summary>
		/// Stand-in wiring (the controller asset's part): b runs when state is entered.
		/// </summary>
		public void AddBehaviour(string state, StateMachineBehaviour b)
		{
			if (!stateBehaviours.ContainsKey(state))
			{
				stateBehaviours[state] = new List<StateMachineBehaviour>();
			}
			stateBehaviours[state].Add(b);
		}

		/// <summary>
		/// Enters the state (from its start): OnStateEnter of its behaviours when the animator is active and enabled.
		/// </summary>
		public void Play(string stateName, int layer = -1, float normalizedTime = float.NegativeInfinity)
		{
			state = stateName;
			if (!enabled || !gameObject.activeInHierarchy)
			{
				return;
			}
			Notify(stateName, b => b.OnStateEnter(this, GetCurrentAnimatorStateInfo(0), Math.Max(layer, 0)));
		}

		/// <summary>
		/// The state last played.
		/// </summary>
		public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
		{
			return new AnimatorStateInfo { state = state };
		}

		private void Notify(string name, Action<StateMachineBehaviour> call)
		{
			List<StateMachineBehaviour> list;
			if (name != null && stateBehaviours.TryGetValue(name, out list))
			{
				foreach (StateMachineBehaviour b in list.ToArray())
				{
					try
					{
						call(b);
					}
					catch (Exception e)
					{
						Debug.LogError(e.ToString());
					}
				}
			}
		}
	}

	#endregion Animation

	#region Audio

	/// <summary>
	/// A sound.
	/// </summary>
	public class AudioClip : Object
	{
		/// <summary>
		/// Length in seconds.
		/// </summary>
		public float length { get; private set; }

		/// <summary>
		/// A clip of lengthSamples samples at frequency per second.
		/// </summary>
		public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
		{
			return new AudioClip { name = name, length = frequency > 0 ? (float)lengthSamples / frequency : 0f };
		}
	}

	/// <summary>
	/// Plays clips: keeps the playing state (for the clip's length, or looping) and the list of what it played.
	/// </summary>
	public class AudioSource : Behaviour
	{
		private double playEnd = -1;

		public AudioClip clip;
		public float volume = 1f;
		public bool mute;
		public bool loop;

		/// <summary>
		/// Stand-in record: every clip played, in order.
		/// </summary>
		public readonly List<AudioClip> playedClips = new List<AudioClip>();

		/// <summary>
		/// Whether a clip is sounding.
		/// </summary>
		public bool isPlaying
		{
			get { return playEnd == double.MaxValue || EngineHost.realtime < playEnd; }
		}

		/// <summary>
		/// Plays clip from the start (an inactive or disabled source does not play).
		/// </summary>
		public void Play()
		{
			if (Playable(clip))
			{
				playedClips.Add(clip);
				playEnd = loop ? double.MaxValue : EngineHost.realtime + clip.length;
			}
		}

		/// <summary>
		/// Stops clip.
		/// </summary>
		public void Stop()
		{
			playEnd = -1;
		}

		/// <summary>
		/// Plays c once, over whatever plays.
		/// </summary>
		public void PlayOneShot(AudioClip c)
		{
			if (Playable(c))
			{
				playedClips.Add(c);
				playEnd = playEnd == double.MaxValue ? playEnd : Math.Max(playEnd, EngineHost.realtime + c.length);
			}
		}

		private bool Playable(AudioClip c)
		{
			if (!enabled || !gameObject.activeInHierarchy)
			{
				Debug.LogWarning("Can not play a disabled audio source");
				return false;
			}
			return c != null;
		}
	}

	#endregion Audio
}
