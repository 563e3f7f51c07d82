/*
 * Holds one daily task row as parsed by ConfigDataManager: its icon, texts and completion target,
 * and its award split into wealth name, sprite and count.
 */
using UnityEngine;

namespace Assets.Scripts.ConfigData
{
    public class EveryDayTaskData
    {
        public Sprite TaskSprite { get; set; }
        public string TaskName { get; set; }
        public string Description { get; set; }
        public int CompleteCount { get; set; }
        public Sprite AwardSprite { get; set; }
        public string AwardWealthName { get; set; }
        public int AwardCount { get; set; }
    }
}
