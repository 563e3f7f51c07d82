/*
 * Wraps one HouseDogInfo row, which pairs a house with its dog; ConfigDataManager keys these by
 * Index. The constructor copies every field up front, so each listed key must exist in the row.
 */
using LitJson;

namespace Assets.Scripts.ConfigData
{
    public class HouseDogData
    {
        /// <summary>
        /// Index is the only numeric field. All others, Quality included, are kept in string form
        /// via ToString, unlike the integer quality used by ConfigDataManager's count getters.
        /// </summary>
        public HouseDogData(JsonData jd)
        {
            Index = Constant.CastInt(jd["Index"]);
            Quality = jd["Quality"].ToString();
            HouseName = jd["HouseName"].ToString();
            HouseDescription = jd["HouseDescription"].ToString();
            HouseType = jd["HouseType"].ToString();
            DecorateName1 = jd["DecorateName1"].ToString();
            DecorateName2 = jd["DecorateName2"].ToString();
            DecorateName3 = jd["DecorateName3"].ToString();
            DecorateName4 = jd["DecorateName4"].ToString();
            DogName = jd["DogName"].ToString();
            DogType = jd["DogType"].ToString();
            DogDescription = jd["DogDescription"].ToString();
            ActionName1 = jd["ActionName1"].ToString();
            ActionName2 = jd["ActionName2"].ToString();
            ActionName3 = jd["ActionName3"].ToString();
            ActionName4 = jd["ActionName4"].ToString();
            DogColor = jd["DogColor"].ToString();
        }

        public int Index { get; set; }
        public string Quality { get; set; }
        public string HouseName { get; set; }
        public string HouseDescription { get; set; }
        public string HouseType { get; set; }
        /// <summary>
        /// The four decoration names and four action names are numbered slots, each read from the
        /// column with the matching number.
        /// </summary>
        public string DecorateName1 { get; set; }
        public string DecorateName2 { get; set; }
        public string DecorateName3 { get; set; }
        public string DecorateName4 { get; set; }
        public string DogName { get; set; }
        public string DogType { get; set; }
        public string DogDescription { get; set; }
        public string ActionName1 { get; set; }
        public string ActionName2 { get; set; }
        public string ActionName3 { get; set; }
        public string ActionName4 { get; set; }
        public string DogColor { get; set; }
    }
}
