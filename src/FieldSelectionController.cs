/*
 * Builds one gallery page. Init records the owning controller and page index, then
 * LoadCharacterList creates one button per boss index in the page's range of nine. Each button is
 * named Boss_NNN and given its global index. FieldGuideViewController reads characterSelectionList
 * and characterContainer, and enables or disables the buttons through ActiveAllButton.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using UnityEngine.EventSystems;

namespace Alritix.AOM
{
	public class FieldSelectionController : MonoBehaviour, IPointerUpHandler, IPointerDownHandler
    {
		public UIPageViewController containerViewController;
		public int fieldIndex;
		public GameObject characterContainer;
		public GridLayoutGroup characterLayoutGrid;
		public GameObject characterButtonPrefab;
		public List<GameObject> characterSelectionList = new List<GameObject>();
	    
	    

        public void Init(UIPageViewController containerViewController, int currFieldIndex)
        {
            this.containerViewController = containerViewController;
		    this.fieldIndex = currFieldIndex;
		    LoadCharacterList();
	    }

        private void LoadCharacterList()
        {
			var startIndex = fieldIndex * 9;
			// Rounds the boss count up to a multiple of nine, so the last page always gets nine
			// buttons. Example: 20 bosses give 27, and page 2 builds indexes 18 to 26.
			var maxIndex = (FieldGuideManager.Instance.bossCharacterPool.bosses.Count / 9 + ((FieldGuideManager.Instance.bossCharacterPool.bosses.Count % 9) == 0 ? 0 : 1))*9;
            var limitIndex = maxIndex >= (startIndex + 9) ? (startIndex + 9) : maxIndex;
		   
			for (var i = startIndex; i < limitIndex; i++) {
			    var characterButton = GameObject.Instantiate(characterButtonPrefab) as GameObject;
			    characterButton.name = "Boss_" + (i + 1).ToString("000");
			    characterButton.transform.SetParent(characterLayoutGrid.transform, false);

			    var charSelectController = characterButton.GetComponent<CharacterSelectionController>();
			    charSelectController.InitButton(i, containerViewController);
			    characterSelectionList.Add(characterButton);
		    }
	    }



	    /// <summary>
	    /// The pointer events go to virtual hooks that do nothing here, so a subclass can override
	    /// them.
	    /// </summary>
	    public void OnPointerUp(PointerEventData eventData)
        {
		    OnPointUp();
	    }

	    protected virtual void OnPointUp()
        {
	    }


	    public void OnPointerDown(PointerEventData eventData)
        {
		    OnPointDown();
	    }



	    protected virtual void OnPointDown()
        {
	    }



		/// <summary>
		/// Every entry must carry a Button component, or GetComponent returns null here.
		/// </summary>
		public void ActiveAllButton(bool active)
        {
			foreach (GameObject item in characterSelectionList)
			{
				item.GetComponent<Button>().interactable = active;
			}
		}
	}
}
