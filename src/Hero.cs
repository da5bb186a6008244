using System;
using System.Collections.Generic;
using UnityEngine;

namespace Alritix.AOM
{
	/// <summary>
	/// A hero on the battle field. Once summoned it attacks the current enemy every second with
	/// its part of the heroes' DPS, until it dies or idles; it also plays its effects.
	/// </summary>
	public class Hero : MonoBehaviour
	{
		private const float ATTACK_INTERVAL = 1.0f;
		private const float EFFECT_TIME = 1.0f;

		public GameObject spawnEffect;
		public GameObject levelUpEffect;
		public GameObject unlockSkillEffect;
		public GameObject deadEffect;

		private int heroNumber;
		private double baseCost;
		private int level;
		private bool attacking;
		private bool dead;
		private float attackTimer;
		private Dictionary<GameObject, float> effectTimers = new Dictionary<GameObject, float>();

		#region ScriptLife cycle
		private void Update()
		{
			if (attacking && !dead)
			{
				attackTimer += Time.deltaTime;
				if (attackTimer >= ATTACK_INTERVAL)
				{
					attackTimer -= ATTACK_INTERVAL;
					Attack();
				}
			}

			if (effectTimers.Count > 0)
			{
				List<GameObject> effects = new List<GameObject>(effectTimers.Keys);
				foreach (GameObject effect in effects)
				{
					effectTimers[effect] -= Time.deltaTime;
					if (effectTimers[effect] <= 0)
					{
						effectTimers.Remove(effect);
						effect.SetActive(false);
					}
				}
			}
		}
		#endregion ScriptLife cycle

		#region Attack
		/// <summary>
		/// The hero's level, from its store balance.
		/// </summary>
		public void SetLevel(int level)
		{
			this.level = level;
		}

		/// <summary>
		/// Starts the attacks of hero heroId ("HE1", "HE2"...), whose base cost is baseCost; a hero
		/// summoned anew is alive (one still dead is laid down again by Die).
		/// </summary>
		public void StartAOMAttack(string heroId, double baseCost)
		{
			dead = false;
			heroNumber = Int32.Parse(heroId.Replace("HE", string.Empty));
			this.baseCost = baseCost;
			attackTimer = 0;
			attacking = true;
		}

		/// <summary>
		/// Stops attacking.
		/// </summary>
		public void Idle()
		{
			attacking = false;
			GetComponent<Animator>().Play("Idle", 0, 0f);
		}

		public void Die()
		{
			dead = true;
			GetComponent<Animator>().Play("Dead", 0, 0f);
		}

		public void Revive()
		{
			dead = false;
			attackTimer = 0;
			GetComponent<Animator>().Play("Idle", 0, 0f);
		}

		private void Attack()
		{
			GameManager gm = GameManager.instance;
			if (!gm.gameStarted || gm.inPrestige || gm.enemy == null || !gm.enemy.IsDamageable)
			{
				return;
			}

			double damage = Dps();
			if (damage > 0)
			{
				GetComponent<Animator>().Play("Attack", 0, 0f);
				gm.enemy.TakeDamage(damage, false);
			}
		}

		// HeroCore's total DPS of the living heroes (with their buffs and War Cry), shared by
		// each living hero's base DPS.
		private double Dps()
		{
			double total = 0;
			for (int i = 0; i < HeroAssets.Heroes.Count; i++)
			{
				int lv = HeroAssets.Heroes[i].GetBalance();
				if (lv > 0 && HeroCore.Instance.HeroAlive[i])
				{
					total += DamageFormulas.HeroBaseDPS(i + 1, lv, HeroAssets.Heroes[i].baseCost);
				}
			}

			if (total <= 0)
			{
				return 0;
			}

			return HeroCore.Instance.TotalHeroDPS * DamageFormulas.HeroBaseDPS(heroNumber, level, baseCost) / total;
		}
		#endregion Attack

		#region Effects
		public void PlaySpawnEffect()
		{
			PlayEffect(spawnEffect);
		}

		public void PlayLevelUpEffect()
		{
			PlayEffect(levelUpEffect);
		}

		public void PlayUnlockSkillEffect()
		{
			PlayEffect(unlockSkillEffect);
		}

		public void PlayDeadEffect()
		{
			PlayEffect(deadEffect);
		}

		private void PlayEffect(GameObject effect)
		{
			effect.SetActive(false);
			effect.SetActive(true);
			effectTimers[effect] = EFFECT_TIME;
		}
		#endregion Effects
	}
}
