using UnityEngine;

namespace Alritix.AOM
{
	/// <summary>
	/// Make It Rain: a group of treasure fairies flies by at once, each bringing gold when tapped.
	/// </summary>
	public class TreasureGroupController : MonoBehaviour
	{
		public TreasureController[] fairies;

		/// <summary>
		/// Sends every fairy of the group on its way.
		/// </summary>
		public void FairyGroupStart()
		{
			gameObject.SetActive(true);

			for (int i = 0; i < fairies.Length; i++)
			{
				fairies[i].inGroup = true;
				fairies[i].FairyStart();
			}
		}
	}
}
