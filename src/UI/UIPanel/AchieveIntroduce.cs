/*
 * Fills the info panel that shows draw chances and toy rewards for a draw level. Level 0 shows two
 * tiers; levels 1 and 2 show three tiers with different numbers. Any other value leaves all texts
 * as they were.
 */
using UnityEngine.UI;

namespace Assets.Scripts.UI.UIPanel
{
    public class AchieveIntroduce:UiPanelBase
    {
        public Text titleText;
        public Text normalProbabilityText;
        public Text fewProbabilityText;
        public Text rareProbabilityText;
    
        public Text normalAwardToyText;
        public Text fewAwardToyText;
        public Text rareAwardToyText;

        public void SetAchieveLevel(int l) {

            switch (l) {
                case 0:
                    titleText.text = "普通抽取概率";
                    normalProbabilityText.text = "普通:70%";
                    fewProbabilityText.text = "稀有:30%";
                    // Level 0 hides the third-tier rows. Levels 1 and 2 switch them back on, since
                    // the same panel is reused for every level.
                    rareProbabilityText.gameObject.SetActive(false);

                    normalAwardToyText.text = "普通:5个";
                    fewAwardToyText.text = "稀有:10个";
                    rareAwardToyText.gameObject.SetActive(false);
                    break;
                case 1:
                    titleText.text = "高級抽取概率";
                    normalProbabilityText.text = "普通:35%";
                    fewProbabilityText.text = "稀有:50%";
                    rareProbabilityText.text = "超稀有:15%";
                    rareProbabilityText.gameObject.SetActive(true);

                    normalAwardToyText.text = "普通:5个";
                    fewAwardToyText.text = "稀有:10个";
                    rareAwardToyText.text = "超稀有:20个";
                    rareAwardToyText.gameObject.SetActive(true);
                    break;
                case 2:
                    titleText.text = "活动抽取概率";
                    normalProbabilityText.text = "普通:25%";
                    fewProbabilityText.text = "稀有:40%";
                    rareProbabilityText.text = "超稀有:35%";
                    rareProbabilityText.gameObject.SetActive(true);

                    normalAwardToyText.text = "普通:10个";
                    fewAwardToyText.text = "稀有:20个";
                    rareAwardToyText.text = "超稀有:40个";
                    rareAwardToyText.gameObject.SetActive(true);
                    break;
            }
        }
    }
}
