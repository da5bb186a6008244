/*
 * Tracks one enemy's hit points and drives its sounds, animations and death. Spawn reads max HP
 * and type from EnemyCore, updates the HUD and, for bosses and mini bosses, starts a once-a-second
 * coroutine that may kill the hero. TakeDamage subtracts damage, shows a pooled damage label and
 * plays throttled hit sounds and the Hit animation. At zero HP it records gallery progress for big
 * bosses and starts Die, which waits and then raises OnDie. Spawn must run before any damage,
 * because the HUD divides by maxHp.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using SmartLocalization;
using UnityEngine;
using UnityEngine.UI;

namespace Alritix.AOM
{
	public class Enemy : MonoBehaviour
	{
		private EnemyType currentEnemyType;

		private double maxHp;

		private double currentHp;

		private bool isDamageable;

		private Animator animator;

		/// <summary>
		/// Time of the last boss hit sound; TakeDamage waits 0.6 s and TouchAnimation 1 s after it
		/// before the sound countdown can advance.
		/// </summary>
		private float lastPlayAudioTime;

		public SpriteRenderer spriteRenderer;

		public GameObject monsterGirl;

		public Animator monsterAnim;

		public GameObject breakEffect;

		public GameObject deadEffect;

		/// <summary>
		/// Break index set by EnemyPool when it loads the boss; on death breakLevel + 1 is stored
		/// as reached and artwork number breakLevel + 2 is loaded, so 0 gives "_base02".
		/// </summary>
		public int breakLevel;

		public Sprite originalSprite;

		public List<float> breakCharPosX;

		public List<float> breakCharPosY;

		/// <summary>
		/// Drawn at random whenever a hit-sound countdown ends, for any enemy type, so it must be
		/// non-empty then.
		/// </summary>
		public List<SoundType> BossOnHitSound;

		private bool willKillHero;

		/// <summary>
		/// Seconds counter passed to EnemyCore.ShouldKillHero: reset to 1 by Spawn and raised after
		/// each one-second wait.
		/// </summary>
		private int killHeroTimer = 1;

		public event EnemyDieEventHandler OnDie;

		public double MaxHp
		{
			get
			{
				return this.maxHp;
			}
		}

		public double CurrentHp
		{
			get
			{
				return this.currentHp;
			}
		}

		public bool IsDamageable
		{
			get
			{
				return this.isDamageable;
			}
		}

		private void Awake()
		{
			this.lastPlayAudioTime = 0f;
			this.animator = base.GetComponent<Animator>();
			foreach (SpriteRenderer spriteRendererChild in base.gameObject.GetComponentsInChildren<SpriteRenderer>())
			{
				if (spriteRendererChild.material != null)
				{
					// Assigns back the shader that Shader.Find returns for the material's own
					// shader name, so the shader is resolved again by name at runtime.
					spriteRendererChild.material.shader = Shader.Find(spriteRendererChild.material.shader.name);
				}
			}
		}

		/// <summary>
		/// Loops while willKillHero holds; it ends once the hero is killed, or once TakeDamage
		/// clears the flag on death, after at most one more wait.
		/// </summary>
		private IEnumerator TryToKillHero()
		{
			while (this.willKillHero)
			{
				if (EnemyCore.Instance.ShouldKillHero(this.killHeroTimer))
				{
					this.willKillHero = false;
					HeroCore.Instance.KillHero(EnemyCore.Instance.Stage);
					this.animator.Play("Attack", 0, 0f);
				}
				yield return new WaitForSeconds(1f);
				this.killHeroTimer++;
			}
		}

		/// <summary>
		/// Hits left before the next sound; zero means a new random count is drawn instead of a
		/// sound. Drawing 20 gives a sound on the 20th eligible hit after that. TakeDamage and
		/// TouchAnimation share this counter.
		/// </summary>
		private int getHitTime_SFXCounter;

		/// <summary>
		/// Throttle for the Hit animation under power of holding: set to 0.1 when the animation
		/// plays, then reduced by Time.deltaTime on each labelled hit.
		/// </summary>
		private float getHitTime_PowerOfHolding;

		public void Spawn()
		{
			this.maxHp = EnemyCore.Instance.SpawnEnemy();
			this.currentEnemyType = EnemyCore.Instance.CurrentEnemyType;
			this.currentHp = this.maxHp;
			// The localization key is the object name plus "_name"; EnemyPool sets that name to
			// the boss id or the prefab name without "(Clone)".
			GameManager.instance.enemyName.GetComponent<Text>().text = SmartLocalization.LanguageManager.Instance.GetTextValue(base.gameObject.name + "_name");
			this.RefreshEnemyHealthHUD();
			SoundManager.instance.PlaySoundWithType(SoundType.EnemySpawn_1);
			this.isDamageable = true;
			this.SpawnAnimation();
			this.killHeroTimer = 1;
			if (this.currentEnemyType == EnemyType.BigBoss || this.currentEnemyType == EnemyType.MiniBoss)
			{
				this.willKillHero = (HeroCore.Instance.TotalAliveHeroLevel > 0);
				base.StartCoroutine(this.TryToKillHero());
			}
			if (this.currentEnemyType == EnemyType.BigBoss)
			{
				SoundManager.instance.PlaySoundWithType(SoundType.BossSpawn_1);
				Gallery girlWithID = GalleryCore.Instance.GetGirlWithID(base.gameObject.name.Replace("Boss_", string.Empty));
				// Boss artwork is reloaded at break stage 01 on every spawn, whatever break level
				// was reached earlier; a boss with no gallery entry keeps its own.
				if (girlWithID != null)
				{
					string bundleName = AOMAssetBundlesConstant.MoetanBundleNameById(int.Parse(girlWithID.girlId));
					AssetBundleLoader.Instance.LoadSpriteAsset(bundleName, "mo_" + girlWithID.girlId + "_base01", this.spriteRenderer, delegate
					{
					});
				}
				if (girlWithID != null && girlWithID.Status != MonsterGirlStatus.Killed)
				{
					girlWithID.Status = MonsterGirlStatus.Showed;
				}
			}
		}

		public void TakeDamage(double damage, bool showDamageLabel, bool playSound = false)
		{
			if (showDamageLabel)
			{
				GameObject pooledObject = GameManager.instance.dmgTextObjectPool.GetPooledObject();
				if (pooledObject)
				{
					TapDamageText damageText = pooledObject.GetComponent<TapDamageText>();
					damageText.textObject.text = UnitConverter.ConverterDoubleToString(damage);
					damageText.Spawn();
					pooledObject.SetActive(true);
				}
			}
			this.currentHp -= damage;
			if (this.currentEnemyType == EnemyType.BigBoss)
			{
				// Both the 0.6 s gate and playSound must hold before the countdown moves at all.
				if (Time.time - this.lastPlayAudioTime >= 0.6 && playSound)
				{
					if (this.getHitTime_SFXCounter == 0)
					{
						this.getHitTime_SFXCounter = UnityEngine.Random.Range(15, 60);
					}
					else
					{
						this.getHitTime_SFXCounter--;
						if (this.getHitTime_SFXCounter == 0)
						{
							this.lastPlayAudioTime = Time.time;
							SoundManager.instance.PlaySoundWithType(this.BossOnHitSound[UnityEngine.Random.Range(0, this.BossOnHitSound.Count)]);
						}
					}
				}
			}
			else if (playSound)
			{
				if (this.getHitTime_SFXCounter == 0)
				{
					// Int Random.Range excludes its upper bound: 15 to 59 hits for a mini boss, 15
					// to 79 for others. This path neither checks nor sets lastPlayAudioTime.
					this.getHitTime_SFXCounter = ((currentEnemyType != EnemyType.MiniBoss) ? UnityEngine.Random.Range(15, 80) : UnityEngine.Random.Range(15, 60));
				}
				else
				{
					this.getHitTime_SFXCounter--;
					if (this.getHitTime_SFXCounter == 0)
					{
						SoundManager.instance.PlaySoundWithType(this.BossOnHitSound[UnityEngine.Random.Range(0, this.BossOnHitSound.Count)]);
					}
				}
			}
			if (this.currentHp > 0.0)
			{
				if (showDamageLabel)
				{
					// Without power of holding every labelled hit plays Hit; with it, only hits
					// that arrive after the throttle has run out.
					bool playHitAnimation = !Avatar.instance.UsingPowerOfHolding;
					if (Avatar.instance.UsingPowerOfHolding)
					{
						if (this.getHitTime_PowerOfHolding <= 0f)
						{
							this.getHitTime_PowerOfHolding = 0.1f;
							playHitAnimation = true;
						}
						else
						{
							this.getHitTime_PowerOfHolding -= Time.deltaTime;
							playHitAnimation = false;
						}
					}
					if (playHitAnimation)
					{
						this.monsterAnim.Play("Hit", 0, 0f);
					}
				}
			}
			else
			{
				// Clearing willKillHero stops TryToKillHero; clamping HP to 0 keeps the HUD from
				// showing a negative value.
				this.willKillHero = false;
				this.isDamageable = false;
				this.currentHp = 0.0;
				if (this.currentEnemyType == EnemyType.BigBoss)
				{
					Gallery girlWithID = GalleryCore.Instance.GetGirlWithID(base.gameObject.name.Replace("Boss_", string.Empty));
					if (girlWithID != null)
					{
						girlWithID.Status = MonsterGirlStatus.Killed;
						// The reached level only rises: breakLevel 1 raises a stored 1 to 2 but
						// leaves a stored 3 as it is.
						if (girlWithID.ReachedBreakLevel < this.breakLevel + 1)
						{
							girlWithID.ReachedBreakLevel = this.breakLevel + 1;
						}
					}
					GameManager.instance.blockScene.SetActive(true);
					GameManager.instance.breakScene.SetActive(true);
					if (girlWithID != null)
					{
						AssetBundleLoader.Instance.LoadSpriteAsset(AOMAssetBundlesConstant.MoetanBundleNameById(int.Parse(girlWithID.girlId)), "mo_" + girlWithID.girlId + "_base" + (this.breakLevel + 2).ToString("00"), GameManager.instance.breakSceneChar, delegate
						{
							this.spriteRenderer.sprite = GameManager.instance.breakSceneChar.sprite;
						});
					}
				}
				else if (this.monsterAnim != null)
				{
					this.monsterAnim.Play("Dead", 0, 0f);
				}
				SoundManager.instance.PlaySoundWithType(SoundType.EnemyDead_1);
				base.StartCoroutine(this.Die());
			}
			this.RefreshEnemyHealthHUD();
		}

		/// <summary>
		/// Big bosses wait 3.6 s. Others activate the first inactive explosion from EnemyPool, play
		/// the explosion sound 0.1 s later and then wait 0.5 s. If every explosion is already
		/// active, only the 0.5 s wait happens. OnDie fires last.
		/// </summary>
		private IEnumerator Die()
		{
			if (this.currentEnemyType == EnemyType.BigBoss)
			{
				yield return new WaitForSeconds(3.6f);
			}
			else
			{
				bool findEff = false;
				foreach (GameObject eff in GameManager.instance.enemyPool.enemyDead_effects)
				{
					if (!findEff && !eff.activeSelf)
					{
						eff.SetActive(true);
						findEff = true;
						yield return new WaitForSeconds(0.1f);
						SoundManager.instance.PlaySoundWithType(SoundType.EnemyExplosion);
					}
				}
				yield return new WaitForSeconds(0.5f);
			}
			if (this.currentEnemyType == EnemyType.BigBoss)
			{
				GameManager.instance.blockScene.SetActive(false);
				GameManager.instance.breakScene.SetActive(false);
				GameManager.instance.enemyPool.moetanDead_effect.GetComponent<SoulAnimationEffect>().Wake();
			}
			if (this.OnDie != null)
			{
				this.OnDie();
			}
		}

		private void RefreshEnemyHealthHUD()
		{
			// Ceiling keeps a live enemy with 0.3 HP shown as 1 HP; the slider takes currentHp /
			// maxHp, so half health gives 0.5.
			GameManager.instance.enemyHPTextObject.GetComponent<Text>().text = UnitConverter.ConverterDoubleToString(Math.Ceiling(this.currentHp)) + " HP ";
			GameManager.instance.sliderObject.GetComponent<Slider>().value = (float)(this.currentHp / this.maxHp);
		}

		public void SpawnAnimation()
		{
			this.monsterAnim.Play("Spawn", 0, 0f);
		}

		public void TouchAnimation()
		{
			// Taps use a 1 s gate and a 3 to 9 countdown on the same counter as hits, so taps and
			// hits both bring the next sound closer.
			if (Time.time - this.lastPlayAudioTime >= 1.0)
			{
				if (this.getHitTime_SFXCounter == 0)
				{
					this.getHitTime_SFXCounter = UnityEngine.Random.Range(3, 10);
				}
				else
				{
					this.getHitTime_SFXCounter--;
					if (this.getHitTime_SFXCounter == 0)
					{
						this.lastPlayAudioTime = Time.time;
						SoundManager.instance.PlaySoundWithType(this.BossOnHitSound[UnityEngine.Random.Range(0, this.BossOnHitSound.Count)]);
					}
				}
			}
			this.monsterAnim.Play("Touch", 0, 0f);
		}
	}
}
