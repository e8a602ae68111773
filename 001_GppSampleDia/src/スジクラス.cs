/*
 * スジクラス holds a name and a list of 駅間スジクラス entries, each pointing back through suji and storing
 * indices, times, line width and color.
 */
using System.Collections.Generic;
using System.Drawing;
namespace GppSampleDia
{
    public class スジクラス
    {
        public string name;
        public List<駅間スジクラス> st = new List<駅間スジクラス>();
        public スジクラス()
        {
        }
    }

    public class 駅間スジクラス
    {
        public スジクラス suji;
        public int index;
        public int sindex;
        public int eindex;

        public int stime;
        public int etime;

        public float lwidth;
        public Color lcolor;

        public string name;
        public 駅間スジクラス()
        {
        }
    }
}
