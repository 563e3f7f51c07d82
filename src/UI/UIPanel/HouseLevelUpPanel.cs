/*
 * Plays a level-up reveal and fills in the before-and-after stats for a house. Each ShowBox starts
 * LevelUpAnimation, which shows the texts under aniAllTextRoot one by one with a sound and then
 * swaps to the stats view. SetLevelUpInfo writes the values shown in that view: level, limit,
 * speed, image and can award. It reads production figures from ProduceManager and the sprite from
 * ConfigDataManager.
 */
using System.Collections;
using Assets.Scripts.Audio;
using Assets.Scripts.ConfigData;
using Assets.Scripts.Production;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.UI.UIPanel
{
    public class HouseLevelUpPanel : UiPanelBase
    {
        /// <summary>
        /// 升级后显示的图片
        /// </summary>
        public Image levelUpImage;
        /// <summary>
        /// 原等级文本
        /// </summary>
        public Text oriLevelText;
        /// <summary>
        /// 现等级文本
        /// </summary>
        public Text nowLevelText;
        /// <summary>
        /// 原产出上限文本
        /// </summary>
        public Text oriProduceLimitText;
        /// <summary>
        /// 现产出上限文本
        /// </summary>
        public Text nowProduceLimitText;
        /// <summary>
        /// 原产速文本
        /// </summary>
        public Text oriProduceSpeedText;
        /// <summary>
        /// 现产速文本
        /// </summary>
        public Text nowProduceSpeedText;
        /// <summary>
        /// 奖励罐头文本
        /// </summary>
        public Text awardCanText;
        /// <summary>
        /// 动画文本父节点，用于循环访问
        /// </summary>
        public Transform aniAllTextRoot;

        /// <summary>
        /// 音频管理器
        /// </summary>
        private AudioManager audioManager;
        /// <summary>
        /// 产出管理器
        /// </summary>
        private ProduceManager produceManager;
        /// <summary>
        /// 配置管理器
        /// </summary>
        private ConfigDataManager configDataManager;

        public override void OnInit()
        {
            audioManager = FindObjectOfType<AudioManager>();
            produceManager = FindObjectOfType<ProduceManager>();
            configDataManager = FindObjectOfType<ConfigDataManager>();
        }

        public override void ShowBox()
        {
            base.ShowBox();
            // A new coroutine starts on every show, and it always begins by hiding all the
            // animated texts.
            StartCoroutine(LevelUpAnimation());
        }

        /// <summary>
        /// 展示升级文本动画
        /// </summary>
        private IEnumerator LevelUpAnimation()
        {
            // Relies on child order: child 0 is the animation node and child 1 the stats node.
            GameObject aniObj = transform.GetChild(0).gameObject; //动画文本节点
            GameObject showInfoObj = transform.GetChild(1).gameObject; //显示升级后数值信息节点

            aniObj.SetActive(true);
            showInfoObj.SetActive(false);

            //先全隐藏
            for (int i = 0; i < aniAllTextRoot.childCount; i++)
            {
                aniAllTextRoot.GetChild(i).gameObject.SetActive(false);
            }

            //逐渐显示
            for (int i = 0; i < aniAllTextRoot.childCount; i++)
            {
                // Each text appears 0.3 s after the previous one. With 4 texts, the last appears
                // at 1.2 s and the stats view at 2.2 s.
                yield return new WaitForSeconds(0.3f);
                audioManager.PlaySound(ClipName.Peng);
                aniAllTextRoot.GetChild(i).gameObject.SetActive(true);
            }

            yield return new WaitForSeconds(1);
            audioManager.PlaySound(ClipName.LevelUp);
            aniObj.SetActive(false);
            showInfoObj.SetActive(true);
        }

        /// <summary>
        /// 设置升级信息
        /// </summary>
        /// <param name="index">房屋索引</param>
        /// <param name="lv">升级到几级</param>
        /// <param name="awardCan">升级奖励罐头量</param>
        public void SetLevelUpInfo(int index, int lv, int awardCan)
        {
            // lv is the new level, so the previous level is lv - 1. For example, lv 5 shows 4 → 5,
            // and both stat pairs are queried at levels 4 and 5.
            int oriLevel = lv - 1;
            oriLevelText.text = oriLevel.ToString();
            nowLevelText.text = lv.ToString();
            // The last argument picks the figure: false for the limit texts, true for the speed
            // texts.
            oriProduceLimitText.text = produceManager.GetHouseProduceBone(index, oriLevel, false).ToString();
            nowProduceLimitText.text = produceManager.GetHouseProduceBone(index, lv, false).ToString();
            oriProduceSpeedText.text = produceManager.GetHouseProduceBone(index, oriLevel, true).ToString();
            nowProduceSpeedText.text = produceManager.GetHouseProduceBone(index, lv, true).ToString();
            levelUpImage.sprite = configDataManager.GetHouseSprite(index);
            // The image is resized to the sprite's native size for each house.
            levelUpImage.SetNativeSize();
            awardCanText.text = awardCan.ToString();
        }
    }
}
