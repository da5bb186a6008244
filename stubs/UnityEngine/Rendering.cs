// Stand-in for the Unity engine (UnityEngine): renderers, sprites, textures, fonts, materials, the Animator with
// its state machine behaviours, and audio (nothing is drawn or heard: they record what they were told).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	#region Assets

	/// <summary>
	/// A 2D image (named after where it came from).
	/// </summary>
	public class Texture2D : Object
	{
	}

	/// <summary>
	/// A part of a texture drawn as a 2D image.
	/// </summary>
	public class Sprite : Object
	{
		internal Sprite()
		{
		}

		/// <summary>
		/// A sprite cut from texture, named after it (nothing is drawn, so the cut is not kept).
		/// </summary>
		public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit)
		{
			return new Sprite { name = texture.name };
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
		/// This renderer's material (the sprite default shader).
		/// </summary>
		public Material material
		{
			get { return mat ?? (mat = new Material { name = "Sprites-Default", shader = Shader.Find("Sprites/Default") }); }
		}
	}

	/// <summary>
	/// Draws a sprite.
	/// </summary>
	public class SpriteRenderer : Renderer
	{
		public Sprite sprite;
	}

	#endregion Renderers

	#region Animation

	/// <summary>
	/// The state an Animator plays.
	/// </summary>
	public struct AnimatorStateInfo
	{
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
	/// Plays the states of a state machine: runs the behaviours registered for the state entered.
	/// </summary>
	public class Animator : Behaviour
	{
		private readonly Dictionary<string, List<StateMachineBehaviour>> stateBehaviours = new Dictionary<string, List<StateMachineBehaviour>>();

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
			if (!enabled || !gameObject.activeInHierarchy)
			{
				return;
			}
			Notify(stateName, b => b.OnStateEnter(this, new AnimatorStateInfo(), Math.Max(layer, 0)));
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
	/// Plays the clip the editor gave it (nothing sounds here) and keeps whether it plays.
	/// </summary>
	public class AudioSource : Behaviour
	{
		private bool playing;

		public bool mute;

		/// <summary>
		/// Plays from the start (an inactive or disabled source does not play).
		/// </summary>
		public void Play()
		{
			playing = enabled && gameObject.activeInHierarchy;
			if (!playing)
			{
				Debug.LogWarning("AudioSource.Play: the source is disabled or inactive, so nothing plays");
			}
		}

		public void Stop()
		{
			playing = false;
		}
	}

	#endregion Audio
}
