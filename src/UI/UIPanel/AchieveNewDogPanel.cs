/*
 * Plays the reveal for a newly obtained dog and its house. SetAchieveIndex must run before
 * ShowBox: it stores the index and fills sprites and texts from ConfigDataManager. If
 * WealthManager already holds that index, it credits the toy award at once and marks the result as
 * a duplicate. ShowBox resets the child panels and starts a coroutine that plays the box
 * animation, then either closes and pushes a TipPanel for a duplicate or pops in the dog panel.
 * Tapping the dog panel pops in the house panel, and tapping that hands the index to HouseManager
 * and closes this panel and the shop.
 */
using System.Collections;
using Assets.Scripts.Audio;
using Assets.Scripts.ConfigData;
using Assets.Scripts.Wealth;
using Assets.Scripts.GameMap;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.UI.UIPanel
{
    public class AchieveNewDogPanel:UiPanelBase
    {
        public Image aniDogImg;
        public Image dogImg;
        public Image houseImg;
        public Text dogNameText;
        public Text houseNameText;
        public Text dogTypeText;
        public Text dogQualityText;
        public Text houseQualityText;

        private ConfigDataManager configDataManager;
        private WealthManager wealthManager;
        private HouseManager houseManager;
        private AudioManager audioManager;
        private ShareManager shareManager;

        /// <summary>
        /// Set by SetAchieveIndex when the index is already a key of HouseInfoDictionary; the
        /// coroutine reads it to choose the tip branch instead of showing the dog panel.
        /// </summary>
        private bool isOwnSameDog;

        /// <summary>
        /// Toy amount already credited for a duplicate, kept only so the tip can show it.
        /// </summary>
        private int awardToy;

        /// <summary>
        /// Index of the revealed dog, reused by the share button to build the texture key.
        /// </summary>
        private int achieveIndex;

        public override void OnInit()
        {
            configDataManager = FindObjectOfType<ConfigDataManager>();
            wealthManager = FindObjectOfType<WealthManager>();
            houseManager = FindObjectOfType<HouseManager>();
            audioManager = FindObjectOfType<AudioManager>();
            shareManager = FindObjectOfType<ShareManager>();
        }

        public void SetAchieveIndex(int index,int award)
        {
            achieveIndex = index;
            isOwnSameDog = false;
            var sprite = configDataManager.GetDogSprite(index);
            var sprite2 = configDataManager.GetHouseSprite(index);
            var item =  configDataManager.HouseDogInfoDictionary[index];
            // The animated image is filled before the ownership check because the reveal animation
            // plays for duplicates too.
            aniDogImg.sprite = sprite;
            aniDogImg.SetNativeSize();
            if (wealthManager.HouseInfoDictionary.ContainsKey(index))
            {
                isOwnSameDog = true;
                awardToy = award;
                wealthManager.AddToy(award);
                // Duplicates stop here: the award is added immediately, before any animation, and
                // the detail panels keep whatever they showed last time.
                return;
            }

            string dogName = item.DogName;
            string houseName = item.HouseName;
            dogImg.sprite = sprite;
            dogImg.SetNativeSize();
            houseImg.sprite = sprite2;
            houseImg.SetNativeSize();
            dogNameText.text = dogName;
            houseNameText.text = houseName;
            dogTypeText.text = "品种:" + item.DogType;
            dogQualityText.text = "稀有程度:" + item.Quality;
            houseQualityText.text = "稀有程度:" + item.Quality;

            Button dogShowButton = transform.Find("AchieveDogPanel").GetComponent<Button>();
            Button houseShowButton =
                transform.Find("AchieveHousePanel").GetComponent<Button>();
            // The panel is reused, so old listeners are cleared first; otherwise each call would
            // stack another handler and one tap would run several times.
            dogShowButton.onClick.RemoveAllListeners();
            houseShowButton.onClick.RemoveAllListeners();
                dogShowButton.onClick.AddListener(() =>
                {
                    houseShowButton.gameObject.SetActive(true);
                    houseShowButton.transform.DOScale(0, 0.3f).From();
                });
            houseShowButton.onClick.AddListener(() =>
            {
                HideBox();
                // The house index goes to HouseManager with false as the second argument, and the
                // shop panel is closed along with this one.
                houseManager.OnCanbuildHouse(index,false);
                GetPanel(UiPanelType.ShopPanel).HideBox();
            });
        }

        

        public override void ShowBox()
        {
            base.ShowBox();
            // Each opening starts with only the animation visible; the coroutine reveals the dog
            // panel and the dog button reveals the house panel.
            transform.Find("AchieveAnimation").gameObject.SetActive(true);
            transform.Find("AchieveDogPanel").gameObject.SetActive(false);
            transform.Find("AchieveHousePanel").gameObject.SetActive(false);
            StartCoroutine(WaitArchieveAnimation());
        }

        IEnumerator WaitArchieveAnimation()
        {
            audioManager.PlaySound(ClipName.NewDogBox);
            var achieveAni = transform.Find("AchieveAnimation").GetComponent<Animator>();
            achieveAni.Play(0);
            var showHead = achieveAni.transform.Find("Image");
            showHead.gameObject.SetActive(false);
            // Timing is 2.5 s for the box animation, then 0.3 s for the head image to grow from
            // scale 0 to 1 inside a further 1 s wait, about 3.5 s before the result.
            yield return new WaitForSeconds(2.5f);

            showHead.gameObject.SetActive(true);
            showHead.localScale = Vector3.zero;
            showHead.DOScale(1, 0.3f);
            yield return new WaitForSeconds(1);
            if (isOwnSameDog)
            {
                HideBox();
                var tipPanel = (TipPanel)PushPanel(UiPanelType.TipPanel);
                tipPanel.SetTip("這条狗狗您已經拥有了!");
                tipPanel.SetTip(string.Format("作为補偿,奖励您棒球:{0}个",awardToy));
                yield break;
            }
            var dogShow = transform.Find("AchieveDogPanel");
            dogShow.gameObject.SetActive(true);
            // DOScale with From tweens from scale 0 up to the current scale, so the dog panel pops
            // in.
            dogShow.DOScale(0, 0.3f).From();
        }

        public void OnShareDogButtonClick()
        {
            System.Action shareSuccess = () =>
            {
                wealthManager.AddCan(10);
                var tipPanel = (TipPanel)PushPanel(UiPanelType.TipPanel);
                tipPanel.SetTip("主人獲得了10个罐头");
            };
            // The key is the prefix plus the index, so index 7 gives ShareDog7; the 10 cans and
            // the tip come only when ShareManager invokes the callback.
            shareManager.ShareConstantTexture("ShareDog"+achieveIndex, shareSuccess);
        }
    }
}
