using System.Collections;
using UnityEngine;

namespace Alritix.AOM
{
	/// <summary>
	/// Drops coins where it stands (over the enemy). Each coin bursts out, then flies to the gold
	/// icon, and its share of the gold reaches the balance through GoldBalanceEventBuffer when
	/// it arrives. The coins come from the ObjectPool on the same object.
	/// </summary>
	public class GoldPool : MonoBehaviour
	{
		private const int COINS_PER_DROP = 5;
		private const int COINS_PER_OFFLINE_DROP = 20;
		private const float BURST_TIME = 0.3f;
		private const float FLY_TIME = 0.5f;

		private ObjectPool coinPool;

		private void Awake()
		{
			coinPool = GetComponent<ObjectPool>();
		}

		/// <summary>
		/// Drops a kill's gold, split among the coins, and shows the amount over the enemy.
		/// </summary>
		public void GoldDrop(double amount)
		{
			for (int i = 0; i < COINS_PER_DROP; i++)
			{
				DropCoin(amount / COINS_PER_DROP);
			}

			GameObject text = GameManager.instance.coinTextObjectPool.GetPooledObject();
			if (text != null)
			{
				TapDamageText coinText = text.GetComponent<TapDamageText>();
				coinText.Spawn();
				coinText.textObject.text = "+" + UnitConverter.ConverterDoubleToString(amount);
				text.SetActive(true);
			}
		}

		/// <summary>
		/// A shower of coins for the offline gold; the gold itself is given by the caller.
		/// </summary>
		public void OfflineGoldDrop()
		{
			for (int i = 0; i < COINS_PER_OFFLINE_DROP; i++)
			{
				DropCoin(0);
			}
		}

		private void DropCoin(double gold)
		{
			GameObject coin = coinPool.GetPooledObject();
			// With every coin in the air, the gold goes straight to the buffer.
			if (coin == null)
			{
				if (gold > 0)
				{
					GoldBalanceEventBuffer.instance.AddValue(gold);
				}
				return;
			}

			coin.transform.position = transform.position;
			coin.SetActive(true);
			StartCoroutine(FlyCoin(coin, gold));
		}

		private IEnumerator FlyCoin(GameObject coin, double gold)
		{
			Vector3 start = transform.position;
			Vector3 burst = start + new Vector3(Random.Range(-1.5f, 1.5f), Random.Range(0.5f, 1.5f), 0);
			float t = 0;
			while (t < BURST_TIME)
			{
				t += Time.deltaTime;
				coin.transform.position = start + (burst - start) * Mathf.Clamp01(t / BURST_TIME);
				yield return null;
			}

			Vector3 target = GameManager.instance.goldImage.transform.position;
			t = 0;
			while (t < FLY_TIME)
			{
				t += Time.deltaTime;
				coin.transform.position = burst + (target - burst) * Mathf.Clamp01(t / FLY_TIME);
				yield return null;
			}

			coin.SetActive(false);
			if (gold > 0)
			{
				GoldBalanceEventBuffer.instance.AddValue(gold);
			}
		}
	}
}
