/*
 * Builds the artifact collection grid, with one cell per artifact icon, and greys out the
 * artifacts the player does not own. InitView builds the cells, sizes the grid's content rect, and
 * colours the cells. It also hooks the colouring to the salvage event so the grid updates after a
 * salvage, and CloseView unhooks it.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using SmartLocalization;
using Soomla.Store;

namespace Alritix.AOM
{
    public class MoetifactMenuViewController : UIOverlayViewController
    {
        public GridLayoutGroup objListLayoutGrid;
        public RectTransform objListLayoutRect;
        public RectTransform objListScrollViewRect;

        /// <summary>
        /// The cells built by InitTable. Each cell is named with its artifact id, which is how
        /// RefreshTable matches ownership.
        /// </summary>
        private List<GameObject> selectionObjList;

        Sprite[] thumbnailIcon;
        string[] thumbnailIconName;

        public override void InitView(UIViewController previousUIOverlayView = null, bool pause = false)
        {
            base.InitView(previousUIOverlayView, pause);

            InitTable();
            RefreshTable();
            EventManager.OnSalvageHandler += RefreshTable;
        }

        private void InitTable()
        {
            selectionObjList = new List<GameObject>();
            if (thumbnailIcon == null && thumbnailIconName == null)
            {
                thumbnailIcon = Resources.LoadAll<Sprite>("Sprites/overlay_icon_artifact/overlay_icon_artifact");
                thumbnailIconName = new string[thumbnailIcon.Length];

                for (int i=0; i < thumbnailIconName.Length; i++)
                {
                    thumbnailIconName[i] = thumbnailIcon[i].name;
                }
            }

            // Creates one cell fewer than the sheet has sprites, named from AR001 upward. With 11
            // sprites this gives AR001 to AR010.
            for (int i=0; i < thumbnailIcon.Length-1; i++)
            {
                GameObject selectionObjectP = (GameObject)Instantiate(Resources.Load("UI/Prefab/MoetifactSelectionObj"));
                string selectionObjName = "AR" + (i + 1).ToString("000");
                selectionObjectP.name = selectionObjName;
                // The icon is found by name, so each id built above must have a sprite of the same
                // name in the sheet.
                selectionObjectP.GetComponent<Image>().sprite = thumbnailIcon[Array.IndexOf(thumbnailIconName, selectionObjName)];
                selectionObjectP.GetComponent<MoetifactAndShopCellController>().item = SearchArtifactVG(selectionObjName);
                selectionObjectP.transform.SetParent(objListLayoutGrid.transform, false);
                selectionObjList.Add(selectionObjectP);
            }

            // The grid is four cells wide; a partial last row counts as a row, so 10 cells give a
            // height of three rows.
            float calWidth = objListLayoutGrid.cellSize.x * 4f;
            float calHeight = objListLayoutGrid.cellSize.y * ((objListLayoutGrid.transform.childCount + 3) / 4);

            // The content is never narrower than the scroll view.
            if (objListScrollViewRect.sizeDelta.x > calWidth)
            {
                calWidth = objListScrollViewRect.sizeDelta.x;
            }

            objListLayoutRect.sizeDelta = new Vector2(calWidth, calHeight);
            // The content rect is moved down by its own height.
            objListLayoutRect.transform.localPosition = new Vector3(0f, -calHeight, 0f);
        }

        /// <summary>
        /// Scans every artifact and keeps the last one whose id matches; returns null when none
        /// match.
        /// </summary>
        private ArtifactVG SearchArtifactVG(string id)
        {
            ArtifactVG artVG = null;

            foreach(ArtifactVG artifactVG in ArtifactAssets.Artifacts)
            {
                if (id == artifactVG.ItemId)
                {
                    artVG = artifactVG;
                }
            }

            return artVG;
        }

        /// <summary>
        /// Every cell is first set to dark grey, and only cells whose name matches an owned
        /// artifact are reset to full white. This makes a re-run after a salvage correct either
        /// way.
        /// </summary>
        private void RefreshTable()
        {
            IList<ArtifactVG> artifactVGList = ArtifactCore.Instance.FindOwnedArtifact();

            for (int i = 0; i < selectionObjList.Count; i++)
            {
                selectionObjList[i].GetComponent<Image>().color = new Color(0.3f, 0.3f, 0.3f, 1f);
                for (int j = 0; j <artifactVGList.Count; j++)
                {
                    if (selectionObjList[i].name == artifactVGList[j].ItemId)
                    {
                        selectionObjList[i].GetComponent<Image>().color = new Color(1f, 1f, 1f, 1f);
                    }
                }
            }
        }

        public void OpenShopMenu()
        {
            Instantiate(Resources.Load("UI/Prefab/ShopOverlay/ShopMenu"));
        }

        public override void CloseView()
        {
            // Removes the handler InitView added, so RefreshTable no longer runs on this closed
            // view.
            EventManager.OnSalvageHandler -= RefreshTable;
            base.CloseView();
        }
    }
}
