/*
 * Types a new line into dialogShowText over 0.5 s with DOTween, after clearing the old text.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

namespace Assets.Scripts.Guide
{
    public class Dialog : MonoBehaviour
    {
        public Text dialogShowText;

        public void ShowNextText(string text)
        {
            dialogShowText.text = string.Empty;
            dialogShowText.DOText(text, 0.5f);
        }
    }
}
