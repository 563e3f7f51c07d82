/*
 * Collects blackboard text from an input field and, on confirm, stores it in the scene's baby farm
 * manager, then hides the panel.
 */
using Assets.Scripts.BabyFarm;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.UI.UIPanel
{
    public class SetBabyfarmBalckboard : UiPanelBase
    {
        public InputField inputField;
        private BabyFarmMamager babyFarmMamager;

        public override void OnInit()
        {
            babyFarmMamager = GameObject.FindObjectOfType<BabyFarmMamager>();
        }
        public override void ShowBox()
        {
            base.ShowBox();
            // Cleared on each show so earlier text does not carry over.
            inputField.text = string.Empty;
        }
        public void OnSetBlacboardContentClick()
        {
            string content = inputField.text;
            // Empty input leaves the panel open and the blackboard unchanged.
            if (string.IsNullOrEmpty(content)) return;
            babyFarmMamager.BlackboardContent.Value = content;
            HideBox();
        }
    }
}
