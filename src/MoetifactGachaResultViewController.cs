/*
 * Shows the reveal animation for one gacha result and hides it again. The caller sets the result
 * id, then calls InitView, which plays a sound, picks the icon and localized name, and starts the
 * start animation. Update then counts down ten seconds and plays the end animation, unless the
 * instance is marked as a child.
 */
using UnityEngine;
using System;
using UnityEngine.UI;
using SmartLocalization;

namespace Alritix.AOM
{
    public class MoetifactGachaResultViewController : UIOverlayViewController
    {
        public Animator mfAnimator;
        public Image mfIcon;
        public Text mfName;

        Sprite[] thumbnailIcon;
        string[] thumbnailIconName;

        float timer;
        /// <summary>
        /// Seconds the result stays up before it is hidden automatically.
        /// </summary>
        float time = 10f;
        /// <summary>
        /// While this is empty, InitView does nothing beyond the base call, so SetMoetifactItemId
        /// must come first.
        /// </summary>
        string mfId = string.Empty;
        bool scriptOn;

        public bool isChild;
        public GameObject parentObj;

        public override void InitView(UIViewController previousUIOverlayView = null, bool pause = false)
        {
            base.InitView(previousUIOverlayView, pause);
            if (mfId != string.Empty)
            {
                SoundManager.instance.PlaySoundWithType(SoundType.GachaResult);
                timer = time;
                // The cached sheet is reused when it already holds the id, so consecutive results
                // from the same sheet do not reload it.
                if (thumbnailIconName == null || Array.IndexOf(thumbnailIconName, mfId) < 0)
                {
                    // The four key items take their icons from the diamond sheet and every other
                    // result from the artifact sheet; the sheet is loaded again when the cached one
                    // lacks the id.
                    if (mfId.Equals(AOMAssets.SummerKeyGIVG.ItemId)
                    || mfId.Equals(AOMAssets.ForestKeyGIVG.ItemId)
                    || mfId.Equals(AOMAssets.SchoolKeyGIVG.ItemId)
                    || mfId.Equals(AOMAssets.AnotherWorldKeyGIVG.ItemId)
                    )
                    {
                        thumbnailIcon = Resources.LoadAll<Sprite>("Sprites/table_ui_diamond/table_ui_diamond");
                        thumbnailIconName = new string[thumbnailIcon.Length];
                    }
                    else
                    {
                        thumbnailIcon = Resources.LoadAll<Sprite>("Sprites/table_ui_artifact/table_ui_artifact");
                        thumbnailIconName = new string[thumbnailIcon.Length];
                    }

                    for (int i=0; i < thumbnailIconName.Length; i++)
                    {
                        thumbnailIconName[i] = thumbnailIcon[i].name;
                    }
                }
                
                // The sprite whose name equals the result id is the icon.
                mfIcon.sprite = thumbnailIcon[Array.IndexOf(thumbnailIconName, mfId)];
                mfName.text = LanguageManager.Instance.GetTextValue(mfId + "_name");
                mfAnimator.Play("ArtifactGachaResult_Start");
                scriptOn = true;
            }
        }

        /// <summary>
        /// Only instances that are not children count down. Once the timer reaches zero,
        /// OffGachaResult clears scriptOn, so it fires once per InitView.
        /// </summary>
        void Update()
        {
            if (!isChild)
            {
                if (scriptOn)
                {
                    if (timer > 0)
                    {
                        timer -= Time.deltaTime;
                    }
                    else
                    {
                        OffGachaResult();
                    }
                }
            }
        }

        public void SetMoetifactItemId(string mfId)
        {
            this.mfId = mfId;
        }

        public void OffGachaResult()
        {
            SoundManager.instance.StopSound();
            // The timer is reset so a later InitView starts a full ten seconds.
            timer = time;
            scriptOn = false;
            mfAnimator.Play("ArtifactGachaResult_End");
        }

        public override void CloseView()
        {
            base.CloseView();
        }
    }
}
