/*
 * Keeps the on-screen hero objects in step with hero data and reacts to hero events from
 * EventManager: deaths, revives, level-ups, skill unlocks, and gold or prestige updates that
 * trigger a full re-render. `init` must be called to subscribe the handlers and draw the first
 * state, and OnDestroy unsubscribes them. A hero's death starts a short camera shake and stores
 * its index, so the revive menu can open later for that same hero when the enemy type changes.
 * FixedUpdate polls HeroCore's revive times about once per second and revives heroes whose time
 * has passed.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Alritix.AOM
{
  public class HeroManager : MonoBehaviour
  {
    /// <summary>
    /// Set in Awake, so the most recently awakened HeroManager is the one other code reaches.
    /// </summary>
    public static HeroManager instance;

    /// <summary>
    /// Captured in Awake so StopShaking can put the camera back after shake offsets have built up.
    /// </summary>
    Vector3 originalCameraPosition;
    public Camera mainCamera;

    public GameObject[] heros;
    float timer;
    float shakeAmt = 3f; //the amount to shake this frame, scales with the tremor

    /// <summary>
    /// Index of the hero that died most recently, or -1 when no revive menu is pending.
    /// </summary>
    int heroIdxForDeadMenu = -1;  //for solving the problem of dead menu showed on the wrong hero.

    void Awake()
    {
      instance = this;
      // mainCamera must be assigned before Awake runs; otherwise this line throws.
      originalCameraPosition = mainCamera.transform.position;
    }

    public void init()
    {
      EventManager.OnGoldPriceUpdated += RenderHero;
      EventManager.OnPrestigeComplete += RenderHero;
      EventManager.OnHeroDead += OnHeroDead;
      EventManager.OnHeroRevive += OnHeroRevive;
      EventManager.OnEnemyTypeChange += ShowHeroDeadMenu;
      EventManager.OnHeroLevelUp += OnHeroLevelUp;
      EventManager.OnHeroUnlockSkill += OnHeroUnlockSkill;

      RenderHero();
    }

    void OnDestroy()
    {
      EventManager.OnGoldPriceUpdated -= RenderHero;
      EventManager.OnPrestigeComplete -= RenderHero;
      EventManager.OnHeroDead -= OnHeroDead;
      EventManager.OnHeroRevive -= OnHeroRevive;
      EventManager.OnEnemyTypeChange -= ShowHeroDeadMenu;
      EventManager.OnHeroLevelUp -= OnHeroLevelUp;
      EventManager.OnHeroUnlockSkill -= OnHeroUnlockSkill;
    }

    //Very simple camera shake effect...
    void CameraShake()
    {
      if (shakeAmt > 0)
      {
        // Random.value is in [0,1], so the offset falls in [-shakeAmt, shakeAmt]. For example,
        // with shakeAmt 0.3 and value 0.75, 0.75*0.6-0.3 = 0.15.
        float quakeAmt = UnityEngine.Random.value * shakeAmt * 2 - shakeAmt;
        // The offset is added to the current position rather than the original one, so repeated
        // calls accumulate until StopShaking resets it.
        Vector3 pp = mainCamera.transform.position;
        pp.y += quakeAmt; // can also add to x and/or z

        mainCamera.transform.position = pp;
      }
    }

    void StopShaking()
    {
      // Cancels by method name, so renaming CameraShake would leave the repeating invoke running.
      CancelInvoke("CameraShake");
      mainCamera.transform.position = originalCameraPosition;
    }


    //for solving the problem of dead menu showed on the wrong hero
    void ShowHeroDeadMenu(EnemyType t)
    {
      // 重新召喚，復活後再跳出視窗
      if (heroIdxForDeadMenu != -1 && !HeroCore.Instance.HeroAlive[heroIdxForDeadMenu])
      {
        // The menu opens only if the remembered hero is still dead, and the index is cleared
        // afterwards so the menu is shown once per death.
        GameObject go_HeroReviveMenu = (GameObject)Instantiate(Resources.Load("UI/Prefab/Overlay/HeroReviveMenuView"));
        go_HeroReviveMenu.GetComponent<HeroDeadViewController>().SetHeroIdx(heroIdxForDeadMenu);
        go_HeroReviveMenu.GetComponent<HeroDeadViewController>().InitView(null, false);
        heroIdxForDeadMenu = -1;
      }
    }

    void FixedUpdate()
    {
      // Accumulates time so the revive check below runs roughly once per second instead of every
      // physics step.
      timer += Time.deltaTime;
      if (timer >= 1f)
      {
        // The keys are copied into a list, so the loop does not enumerate the dictionary itself
        // while ReviveHero is called.
        List<int> hero_Indexs = new List<int>(HeroCore.Instance.HeroReviveTime.Keys);
        for (int i = 0; i < hero_Indexs.Count; i++)
        {
          DateTime reviveTime = DateTime.Now.AddHours(1);
          HeroCore.Instance.HeroReviveTime.TryGetValue(hero_Indexs[i], out reviveTime);
          // Any revive time at or before now revives the hero, passing 0 as the second argument.
          if ((reviveTime - DateTime.Now).TotalSeconds <= 0)
          {
            HeroCore.Instance.ReviveHero(hero_Indexs[i], 0);
          }
        }
        // Reset to 0 rather than reduced by 1, so the fraction of a second beyond the threshold is
        // dropped.
        timer = 0;
      }
    }

    public void SetHeroesIdel()
    {
      for (int i = 0; i < heros.Length; i++)
      {
        GameObject hero = heros[i];
        // Skips empty slots and heroes that are not yet summoned (inactive), because only those
        // have a Hero to idle.
        if (hero != null && hero.activeInHierarchy)
        {
          Hero h = (Hero)hero.GetComponent(typeof(Hero));
          h.Idle();
        }
      }
    }

    void OnHeroDead(int heroIdx, DateTime reviveTime)
    {
      shakeAmt = 0.3f;
      // Repeats every 0.01 s, and the Invoke on the next line stops it after 0.3 s, so there are
      // about 30 jitter steps at amplitude 0.3.
      InvokeRepeating("CameraShake", 0f, 0.01f);  // 鏡頭晃動
      Invoke("StopShaking", 0.3f);

      // heroIdx is used directly as an index into `heros`, so the event's indices must match the
      // array order.
      Hero h = (Hero)heros[heroIdx].GetComponent(typeof(Hero));
      h.Die();
      h.PlayDeadEffect();
      heroIdxForDeadMenu = heroIdx;   // for solving the problem of dead menu showed on the wrong hero

    }

    void OnHeroRevive(int heroIdx)
    {
      Hero h = (Hero)heros[heroIdx].GetComponent(typeof(Hero));
      h.Revive();
    }

    void OnHeroLevelUp(string heroId, int level)
    {
      // Turns an id like "HE3" into the zero-based index 2 by removing "HE" and subtracting 1. An
      // id whose remainder is not an integer throws a FormatException.
      int heroIdx = Int32.Parse(heroId.Replace("HE", string.Empty)) - 1;
      Hero h = (Hero)heros[heroIdx].GetComponent(typeof(Hero));
      // 升到1級代表第一次召喚
      if (level == 1)
      {
        h.PlaySpawnEffect();
      }
      else
      {
        h.PlayLevelUpEffect();
      }
    }

    void OnHeroUnlockSkill(string heroId, string skillId)
    {
      int heroIdx = Int32.Parse(heroId.Replace("HE", string.Empty)) - 1;
      Hero h = (Hero)heros[heroIdx].GetComponent(typeof(Hero));
      h.PlayUnlockSkillEffect();
    }

    void RenderHero()
    {
      // Assumes HeroAssets.Heroes and `heros` line up by index, and that `heros` has at least as
      // many entries.
      for (int i = 0; i < HeroAssets.Heroes.Count; i++)
      {
        int balance = HeroAssets.Heroes[i].GetBalance();
        Hero h = (Hero)heros[i].GetComponent(typeof(Hero));

        if (balance > 0)
        {
          h.SetLevel(balance);

          if (!heros[i].activeInHierarchy)
          {
            heros[i].SetActive(true);
            // Attack starts only when the hero goes from inactive to active, so later re-renders
            // do not start it again.
            h.StartAOMAttack(HeroAssets.Heroes[i].ItemId, HeroAssets.Heroes[i].baseCost);
          }
          //刪除英雄資料時用到
          if (!HeroCore.Instance.HeroAlive[i])
          {
            // A summoned hero that HeroCore marks as dead is shown dead again after each
            // re-render.
            h.Die();
          }
        }
        else
        {
          // A balance of 0 means the hero is not summoned: its level is still synced and its
          // object is hidden.
          h.SetLevel(balance);
          heros[i].SetActive(false);
        }
      }
    }

    public void DisplayHeroSkillMenu(int idx)
    {
      // 召喚節面
      GameObject go_HeroSkillMenu = (GameObject)Instantiate(Resources.Load("UI/Prefab/Overlay/HeroSkillMenuView"));
      // SetHero is called before InitView so the view builds for the chosen hero.
      go_HeroSkillMenu.GetComponent<HeroSkillDetailViewController>().SetHero(idx);
      go_HeroSkillMenu.GetComponent<HeroSkillDetailViewController>().InitView(null, false);
    }
  }
}
