/*
 * On entering the animator state, picks an effect pool from Avatar by the particle prefab's name
 * and activates one pooled object from it; the "sp02" test runs before the "poh" test.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace Alritix.AOM
{
	public class Effect01 : StateMachineBehaviour
	{
		public ObjectPool pool;

		public GameObject particles;

		public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
		{
			// Only the name's final character is parsed, so a name ending in "3" selects index 2;
			// a non-digit ending throws.
			int poolNumber = int.Parse(string.Empty + this.particles.name[this.particles.name.Length - 1]);
			if (this.particles.name.Contains("sp02"))
			{
				this.pool = Avatar.instance.shadowCloneEffectPools[poolNumber - 1];
			}
			else if (this.particles.name.Contains("poh"))
			{
				this.pool = Avatar.instance.powerOfHoldingPools[poolNumber - 1];
			}
			else
			{
				this.pool = Avatar.instance.attackEffectPools[poolNumber - 1];
			}
			GameObject pooledObject = this.pool.GetPooledObject();
			pooledObject.SetActive(true);
		}
	}
}
