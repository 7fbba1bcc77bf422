/*
 * Shows a buy sprite for each listed character only while that character is still locked and the
 * start-game announcement has been seen. This check runs on Awake, when the view loads and
 * whenever the view regains focus. HideButtons switches every sprite off without checking
 * anything. ShowButtons applies the lock rule again, then after one second pops each sprite up
 * from zero scale.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using Landano.CYLAVEL.Common;
using Landano.CYLAVEL.MicroGames;

namespace Landano.CYLAVEL
{
    public class CharacterBuyButtonVisualManager : ViewComponent
    {
        /// <summary>
        /// Pairs a character with the sprite that offers it for purchase. Entries are filled in
        /// through the inspector list below.
        /// </summary>
        [Serializable]
        public struct BuyButtonVisualData
        {
            public eCharacterName m_CharacterName;
            public GameObject m_BuySprite;
        }

        public List<BuyButtonVisualData> m_BuyVisuals;

        public void Awake()
        {
            UpdateVisuals();
        }

        public override void GainFocus(Dictionary<string, object> parameters)
        {
            base.GainFocus(parameters);

            UpdateVisuals();
        }

        public override void OnViewLoaded(Dictionary<string, object> parameters)
        {
            base.OnViewLoaded(parameters);

            UpdateVisuals();
        }

        public void HideButtons()
        {
            foreach (BuyButtonVisualData visual in m_BuyVisuals)
            {
                visual.m_BuySprite.SetActive(false);
            }
        }

        public void ShowButtons()
        {
            UpdateVisuals();

            foreach (BuyButtonVisualData visual in m_BuyVisuals)
            {
                // Each entry schedules its own one-second delay. The tween runs whether or not the
                // sprite is active, so sprites that UpdateVisuals turned off stay hidden.
                DelayCall.BySeconds(1f, () =>
                {
                    if (visual.m_BuySprite != null)
                    {
                        visual.m_BuySprite.transform.localScale = Vector3.zero;
                        visual.m_BuySprite.transform.DOScale(Vector3.one, 0.3f);
                    }
                }, string.Empty);
            }
        }

        private void UpdateVisuals()
        {
            foreach (BuyButtonVisualData visual in m_BuyVisuals)
            {
                bool setToVisible;
                // The sprite is hidden if the character is already unlocked or the announcement
                // has not been seen. For example, a locked character after the announcement gives
                // true, while an unlocked one gives false in every case.
                if (Singleton<CharacterPackManager>.Instance.IsCharacterUnlocked(visual.m_CharacterName) || CYLAVELSaveDataHandler.HasSeenStartGameAnnouncement == false)
                {
                    setToVisible = false;
                }
                else
                {
                    setToVisible = true;
                }
                visual.m_BuySprite.SetActive(setToVisible);
            }
        }
    }
}
