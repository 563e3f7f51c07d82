/*
 * Names a baby: after SetBabyInfo supplies it, confirming writes the typed name, shows that baby
 * in the info panel and hides this one.
 */
using Assets.Scripts.BabyFarm;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.UI.UIPanel
{
    public class SetDogBabyName : UiPanelBase
    {
        public InputField nameInputField;
        private BabyInfo babyInfo;
        /// <summary>
        /// Must be called before the click handler; it also clears old input.
        /// </summary>
        public void SetBabyInfo(BabyInfo info)
        {
            babyInfo = info;
            nameInputField.text = string.Empty;
        }
        public void OnSetBabyNameClick()
        {
            string name = nameInputField.text;
            // Empty names are ignored and the panel stays open.
            if (string.IsNullOrEmpty(name)) return;
            babyInfo.BabyName = name;
            DogBabyInfoPanel panel =(DogBabyInfoPanel)PushPanel(UiPanelType.DogBabyInfoPanel);
            panel.SetShowInfo(babyInfo);
            HideBox();
        }
    }
}
