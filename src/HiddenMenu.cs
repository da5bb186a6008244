using UnityEngine;

namespace Alritix.AOM
{
	/// <summary>
	/// The panel that slides over the battle with one of the four bottom menus in it (0 avatar,
	/// 1 heroes, 2 moetifacts, 3 shop).
	/// </summary>
	public class HiddenMenu : MonoBehaviour
	{
		public static HiddenMenu instance;

		/// <summary>
		/// The panel; it is active while a menu shows.
		/// </summary>
		public GameObject hiddenMenu;

		/// <summary>
		/// The menus, by the index that ShowHiddenMenu takes.
		/// </summary>
		public GameObject[] menus;

		private void Awake()
		{
			instance = this;
		}

		/// <summary>
		/// The menu buttons: opens the panel with menu idx in it and the others hidden.
		/// </summary>
		public void ShowHiddenMenu(int idx)
		{
			for (int i = 0; i < menus.Length; i++)
			{
				menus[i].SetActive(i == idx);
			}

			hiddenMenu.SetActive(true);
		}

		/// <summary>
		/// The close button: hides the panel.
		/// </summary>
		public void CloseHiddenMenu()
		{
			hiddenMenu.SetActive(false);
		}
	}
}
