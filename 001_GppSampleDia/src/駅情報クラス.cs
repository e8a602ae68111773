/*
 * Holds a display position and two names, each name starting as an empty string.
 */
namespace GppSampleDia
{
    public class 駅情報クラス
    {
        // <summary>駅の表示位置</summary>
        public float 表示位置;          // 前の駅からの距離
        public string 名称= string.Empty;
        public string カナ名称= string.Empty;

        public 駅情報クラス()
        {
        }
    }
}
