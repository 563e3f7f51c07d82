/*
 * Base class for panels: shows and hides its GameObject and reaches other panels through the
 * UiManager found in Awake.
 */
using System;
using UnityEngine;

namespace Assets.Scripts.UI
{

    public class UiPanelBase : MonoBehaviour
    {
        // 面板类型
        public UiPanelType uiPanelType;

        public UiPanelType UiPanelType
        {
            get { return uiPanelType; }
        }

        private UiManager manager;

        void Awake()
        {
            manager = FindObjectOfType<UiManager>();
        }

        public virtual void OnInit()
        {

        }

        public virtual void ShowBox()
        {
            gameObject.SetActive(true);
            // Being the last sibling draws the panel above its siblings.
            transform.SetAsLastSibling();
        }

        public virtual void HideBox()
        {
            gameObject.SetActive(false);
        }

        // 推出 面板 不关闭 其他面板
        public void PushPanel(string typeStr)
        {
            // Needs an exact UiPanelType name; Enum.Parse throws for anything else, and this
            // overload discards the returned panel.
            UiPanelType type = (UiPanelType)Enum.Parse(typeof(UiPanelType), typeStr);
            manager.ShowBox(type);
        }

        //推出一个面板，返回推出的面板
        public UiPanelBase PushPanel(UiPanelType type)
        {
            return manager.ShowBox(type);
        }

        public UiPanelBase GetPanel(UiPanelType type)
        {
            return manager.GetUiPanel(type);
        }
    }
}
