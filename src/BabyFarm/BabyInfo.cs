namespace Assets.Scripts.BabyFarm
{
    /// <summary>
    /// Saved data for one baby dog. ParentId1 selects the house and ParentId2 the slot inside it.
    /// </summary>
    public class BabyInfo
    {
        /// <summary>
        /// id，唯一识别
        /// </summary>
        public string Identity { get; set; }

        /// <summary>
        /// 狗宝名称
        /// </summary>
        public string BabyName { get; set; }

        /// <summary>
        /// 狗宝稀有品质
        /// </summary>
        public int Quality { get; set; }

        /// <summary>
        /// 狗父亲房间index
        /// </summary>
        public int ParentId1 { get; set; }

        /// <summary>
        /// 狗父亲在房间里的位置index
        /// </summary>
        public int ParentId2 { get; set; }

        /// <summary>
        /// 头部的形状index
        /// </summary>
        public int ShapeIndex { get; set; }

        /// <summary>
        /// 头部的颜色Hex
        /// </summary>
        public string ColorHexStr { get; set; }

        /// <summary>
        /// 出生日期
        /// </summary>
        public string Birthday { get; set; }

        /// <summary>
        /// 头部的花纹index
        /// </summary>
        public int StyleIndex { get; set; }
    }
}
