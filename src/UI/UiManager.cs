/*
 * Maps each panel under uipanelRoot to its UiPanelType in OnInit. OnStart then initialises every
 * panel, so it must come after OnInit. ShowBox and HideBox look a panel up by type; for an unknown
 * type they log an error and return null.
 */
using System.Collections.Generic;
using Assets.Scripts.UI.UIPanel;
using UnityEngine;

namespace Assets.Scripts.UI
{
    public class UiManager:MonoBehaviour,IManagerInit,IManagerStart
    {
        private Dictionary<UiPanelType, UiPanelBase> uiPanelTable;
        [Header("面板列表")]
        public Transform uipanelRoot;

        public void OnInit()
        {
            uiPanelTable = new Dictionary<UiPanelType, UiPanelBase>();

            for (int i = 0; i < uipanelRoot.childCount; i++) {
                var panelBase = uipanelRoot.GetChild(i).GetComponent<UiPanelBase>();
                // Each child must carry a UiPanelBase, and two children with the same type make
                // Add throw.
                uiPanelTable.Add(panelBase.UiPanelType,panelBase);
            }
        }

        public void OnStart()
        {
            foreach (var uiPanelBase in uiPanelTable.Values) {
                uiPanelBase.OnInit();
            }
        }

        public UiPanelBase GetUiPanel(UiPanelType type)
        {
            // Unlike ShowBox and HideBox, this throws KeyNotFoundException for an unregistered
            // type.
            return uiPanelTable[type];
        }

        public UiPanelBase ShowBox(UiPanelType type)
        {
            UiPanelBase uiPanel;
            uiPanelTable.TryGetValue(type, out uiPanel);
            // A missing key leaves uiPanel null; Unity's null check also catches a destroyed
            // panel.
            if (!uiPanel) {
                Debug.LogError("no this type");
                return null;
            }
            uiPanel.ShowBox();
            return uiPanel;
        }

        public UiPanelBase HideBox(UiPanelType type)
        {
            UiPanelBase uiPanel;
            uiPanelTable.TryGetValue(type, out uiPanel);
            if (!uiPanel) {
                Debug.LogError("no this type");
                return null;
            }
            uiPanel.HideBox();
            return uiPanel;
        }
    }
}
