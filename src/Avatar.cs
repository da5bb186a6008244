using System;
using UnityEngine;

namespace Alritix.AOM
{
	/// <summary>
	/// The player's fighter. A tap on the enemy is its strike, with AvatarCore's tap damage or, at
	/// the critical chance, its critical damage. It also applies the active skills while they run
	/// (Shadow Clone strikes by itself, Berserker Rage and Critical Strike switch AvatarCore's
	/// flags, Heavenly Strike strikes once when activated) and the items Power of Holding (strikes
	/// stream while the finger is held) and Doom (a strike that kills).
	/// Its animator states ("Attack1"..., "ShadowClone1"..., "PowerOfHolding1"...) carry the
	/// Effect01 behaviours that take an effect from these pools.
	/// </summary>
	public class Avatar : MonoBehaviour
	{
	#region Fields

		private const float POWER_OF_HOLDING_DURATION = 30.0f;
		private const float POWER_OF_HOLDING_HITS_PER_SECOND = 10.0f;

		public static Avatar instance;

		public ObjectPool[] attackEffectPools;
		public ObjectPool[] shadowCloneEffectPools;
		public ObjectPool[] powerOfHoldingPools;

		/// <summary>
		/// The clone figure, shown while Shadow Clone runs.
		/// </summary>
		public GameObject shadowClone;

		private bool usingPowerOfHolding;
		private float powerOfHoldingRemain;
		private float powerOfHoldingTimer;
		private float shadowCloneTimer;
		private bool heavenlyStrikeCooling;

	#endregion Fields

		/// <summary>
		/// True while the Power of Holding item runs.
		/// </summary>
		public bool UsingPowerOfHolding
		{
			get
			{
				return usingPowerOfHolding;
			}
		}

		#region ScriptLife cycle
		private void Awake()
		{
			instance = this;

			EventManager.OnPowerOfHoldingItemActive += OnPowerOfHoldingItemActive;
			EventManager.OnDoomItemActive += OnDoomItemActive;
		}

		private void OnDestroy()
		{
			EventManager.OnPowerOfHoldingItemActive -= OnPowerOfHoldingItemActive;
			EventManager.OnDoomItemActive -= OnDoomItemActive;
		}

		private void Start()
		{
			// A cooldown already running at start was an earlier activation.
			heavenlyStrikeCooling = AvatarSkillCore.Instance.HeavenlyStrikeRemainCD() > 0;
		}

		private void Update()
		{
			AvatarSkillCore skills = AvatarSkillCore.Instance;
			AvatarCore ac = AvatarCore.Instance;

			// The flags are set only on a change, as each set recalculates AvatarCore.
			bool berserkerRage = skills.BerserkerRageRemainDuration() > 0;
			if (ac.BerserkerRageEnabled != berserkerRage)
			{
				ac.BerserkerRageEnabled = berserkerRage;
			}

			bool criticalStrike = skills.CriticalStrikeRemainDuration() > 0;
			if (ac.CriticalStrikeASEnabled != criticalStrike)
			{
				ac.CriticalStrikeASEnabled = criticalStrike;
			}

			// Heavenly Strike has no running time: its activation starts the cooldown.
			bool cooling = skills.HeavenlyStrikeRemainCD() > 0;
			if (cooling && !heavenlyStrikeCooling)
			{
				HeavenlyStrike();
			}
			heavenlyStrikeCooling = cooling;

			ShadowCloneUpdate(skills.ShadowCloneRemainDuration() > 0);
			PowerOfHoldingUpdate();
		}
		#endregion ScriptLife cycle

		#region Strikes
		/// <summary>
		/// The player's tap on the enemy.
		/// </summary>
		public void TapAttack()
		{
			if (CanStrike())
			{
				PlayEffect("Attack", attackEffectPools.Length);
				Strike(true);
			}
		}

		// Tap or critical damage; the player's own strikes count in the tap stats.
		private void Strike(bool byPlayer)
		{
			bool critical = UnityEngine.Random.Range(0.0f, 1.0f) < AvatarCore.Instance.CriticalChance;
			double damage = critical ? AvatarCore.Instance.CriticalDamage : AvatarCore.Instance.TapDamage;

			GameManager.instance.enemy.TakeDamage(damage, true, true);

			if (byPlayer)
			{
				GamePlayStatManager.Instance.Tap(critical);
			}
		}

		private bool CanStrike()
		{
			GameManager gm = GameManager.instance;
			return gm.gameStarted && !gm.inPrestige && gm.enemy != null && gm.enemy.IsDamageable;
		}

		private void HeavenlyStrike()
		{
			if (CanStrike())
			{
				GetComponent<Animator>().Play("HeavenlyStrike", 0, 0f);
				GameManager.instance.enemy.TakeDamage(AvatarCore.Instance.HeavenlyStrikeDamage, true, true);
			}
		}

		private void ShadowCloneUpdate(bool running)
		{
			if (shadowClone.activeSelf != running)
			{
				shadowClone.SetActive(running);
				shadowCloneTimer = 0;
			}

			if (running)
			{
				// A fairy clone comes also without the skill, at the first level's rate.
				int level = Math.Max(1, AOMAssets.ShadowCloneASVG.GetBalance());
				float interval = 1.0f / DamageFormulas.ActiveSkillShadowCloneTapsPerSecondForSkillLevel(level);

				shadowCloneTimer += Time.deltaTime;
				while (shadowCloneTimer >= interval)
				{
					shadowCloneTimer -= interval;
					if (CanStrike())
					{
						PlayEffect("ShadowClone", shadowCloneEffectPools.Length);
						Strike(false);
					}
				}
			}
		}

		private void PowerOfHoldingUpdate()
		{
			if (usingPowerOfHolding)
			{
				powerOfHoldingRemain -= Time.deltaTime;
				if (powerOfHoldingRemain <= 0)
				{
					usingPowerOfHolding = false;
					return;
				}

				if (Input.GetMouseButton(0) || Input.touchCount > 0)
				{
					float interval = 1.0f / POWER_OF_HOLDING_HITS_PER_SECOND;

					powerOfHoldingTimer += Time.deltaTime;
					while (powerOfHoldingTimer >= interval)
					{
						powerOfHoldingTimer -= interval;
						if (CanStrike())
						{
							PlayEffect("PowerOfHolding", powerOfHoldingPools.Length);
							Strike(false);
						}
					}
				}
				else
				{
					powerOfHoldingTimer = 0;
				}
			}
		}

		// State name plus a random effect number from 1 to count.
		private void PlayEffect(string state, int count)
		{
			GetComponent<Animator>().Play(state + UnityEngine.Random.Range(1, count + 1), 0, 0f);
		}
		#endregion Strikes

		#region Items
		private void OnPowerOfHoldingItemActive()
		{
			usingPowerOfHolding = true;
			powerOfHoldingRemain = POWER_OF_HOLDING_DURATION;
			powerOfHoldingTimer = 0;
		}

		private void OnDoomItemActive()
		{
			if (CanStrike())
			{
				GameManager.instance.enemy.TakeDamage(GameManager.instance.enemy.CurrentHp, true, true);
			}
		}
		#endregion Items
	}
}
