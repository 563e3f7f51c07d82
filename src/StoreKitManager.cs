using System.Runtime.InteropServices;
using UnityEngine;

namespace Assets.Scripts
{
    public class StoreKitManager:MonoBehaviour
    {
        [DllImport("__Internal")]
        private static extern void _goComment();
        public void GoToComment()
        {
#if UNITY_IOS && !UNITY_EDITOR
            _goComment();
#endif
        }
    }

}
