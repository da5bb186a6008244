using UnityEngine;
using UnityEngine.UI;
using SmartLocalization;

namespace Alritix.AOM
{
	/// <summary>
	/// Shows a tip on the loading overlay. The tips are the language table's "tips_1" to
	/// "tips_{tipsCount}".
	/// </summary>
	public class TipsManager : MonoBehaviour
	{
		public Text tipsText;
		public int tipsCount = 5;

		/// <summary>
		/// Shows tip number index (from 1), or a random tip for -1.
		/// </summary>
		public void ChangeTips(int index)
		{
			if (index == -1)
			{
				// The integer Range leaves out its upper bound, so 1 to tipsCount.
				index = UnityEngine.Random.Range(1, tipsCount + 1);
			}

			tipsText.text = LanguageManager.Instance.GetTextValue("tips_" + index);
		}
	}
}
