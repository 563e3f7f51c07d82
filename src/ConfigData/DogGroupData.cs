/*
 * Holds one dog group award row as ConfigDataManager parses it: the raw node plus its completion
 * target and award.
 */
using LitJson;
using UnityEngine;

namespace Assets.Scripts.ConfigData
{
    public class DogGroupData
    {
        public JsonData DogGroupJd { get; set; }
        public string GroupName { get; set; }
        public int CompleteCount { get; set; }
        public Sprite AwardSprite { get; set; }
        public string AwardWealthName { get; set; }
		public int AwardCount { get; set; }
    }
}
