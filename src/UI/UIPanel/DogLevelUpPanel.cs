/*
 * Plays a short level-up animation for a dog, then shows how its heart rewards in four minigames
 * change from the previous level to the new one, along with a can reward. ShowBox starts the
 * animation and SetLevelUpInfo fills the result texts. The animation does not touch those texts,
 * so the two calls can come in either order.
 */
using Assets.Scripts.Audio;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.UI.UIPanel
{
    public class DogLevelUpPanel : UiPanelBase
    {
        public Image levelUpImage;
        public Text oriLevelText;
        public Text nowLevelText;
        public Text game1OriText;
        public Text game1Text;
        public Text game2OriText;
        public Text game2Text;
        public Text game3OriText;
        public Text game3Text;
        public Text game4OriText;
        public Text game4Text;
        public Text awardCanText;
        public Transform aniAllTextRoot;

        private AudioManager audioManager;
        private Production.ProduceManager produceManager;
        private ConfigData.ConfigDataManager configDataManager;

        public override void OnInit()
        {
            audioManager = FindObjectOfType<AudioManager>();
            produceManager = FindObjectOfType<Production.ProduceManager>();
            configDataManager = FindObjectOfType<ConfigData.ConfigDataManager>();
        }

        public override void ShowBox()
        {
            base.ShowBox();
            StartCoroutine(LevelUpAnimation());
        }

        private IEnumerator LevelUpAnimation()
        {
            // Relies on the hierarchy: child 0 is the animation group and child 1 the result
            // group.
            GameObject aniObj = transform.GetChild(0).gameObject;
            GameObject showInfoObj = transform.GetChild(1).gameObject;

            aniObj.SetActive(true);
            showInfoObj.SetActive(false);
            
            // All animated texts are hidden first, so a repeated showing replays the reveal from
            // the start.
            for (int i = 0; i < aniAllTextRoot.childCount; i++)
            {
                aniAllTextRoot.GetChild(i).gameObject.SetActive(false);
            }

            // Texts appear one at a time, 0.3 s apart, each with a sound. With four texts the
            // reveal takes 1.2 s, and the results appear 1 s after the last one.
            for (int i = 0; i < aniAllTextRoot.childCount; i++)
            {
                yield return new WaitForSeconds(0.3f);
                audioManager.PlaySound(ClipName.Peng);
                aniAllTextRoot.GetChild(i).gameObject.SetActive(true);
            }

            yield return new WaitForSeconds(1f);
            audioManager.PlaySound(ClipName.LevelUp);
            aniObj.SetActive(false);
            showInfoObj.SetActive(true);
        }

        public void SetLevelUpInfo(int index, int lv, int awardCan)
        {
            // The old level is taken as lv - 1, so the shown comparison matches a level-up of
            // exactly one step.
            int oriLv = lv - 1;
            oriLevelText.text = oriLv.ToString();
            nowLevelText.text = lv.ToString();
            // Each game's reward scales linearly with level: a base of 5 at new level 3 shows 10
            // before and 15 now.
            game1OriText.text = (produceManager.GetDogGameAwardHeartBase(index, 1) * oriLv).ToString();
            game1Text.text = (produceManager.GetDogGameAwardHeartBase(index, 1) * lv).ToString();
            game2OriText.text = (produceManager.GetDogGameAwardHeartBase(index, 2) * oriLv).ToString();
            game2Text.text = (produceManager.GetDogGameAwardHeartBase(index, 2) * lv).ToString();
            game3OriText.text = (produceManager.GetDogGameAwardHeartBase(index, 3) * oriLv).ToString();
            game3Text.text = (produceManager.GetDogGameAwardHeartBase(index, 3) * lv).ToString();
            game4OriText.text = (produceManager.GetDogGameAwardHeartBase(index, 4) * oriLv).ToString();
            game4Text.text = (produceManager.GetDogGameAwardHeartBase(index, 4) * lv).ToString();
            awardCanText.text = awardCan.ToString();
            levelUpImage.sprite = configDataManager.GetDogSprite(index);
            levelUpImage.SetNativeSize();
        }
    }
}
