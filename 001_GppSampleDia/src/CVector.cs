/*
 * Models a segment from p[0] to p[1] whose direction data (dx, dy, len, rad, ang) is cached by
 * inital when built from endpoints; the copy constructor copies that cache rather than recomputing
 * it. add and sub move both endpoints by one offset, which keeps the cache valid. pair returns a
 * sideways-shifted parallel copy, and point returns a position a given distance along the segment
 * from p[0].
 */
using System;
using System.Drawing;

namespace GppSampleDia
{
    public class CVector
    {
        /// <summary>
        /// Index 0 is the start and index 1 the end; the PointF[] constructor keeps the caller's
        /// array, so add and sub change that array too.
        /// </summary>
        public PointF[] p;      //ポイント配列p[2]
        public double dx;       //x移動量  
        public double dy;       //y移動量
        public double len;      //長さ
        public double rad;      //radian
        public double ang;      //angle

        public CVector()
        {
            p = new PointF[2];
            p[0] = new PointF(0f, 0f);
            p[1] = new PointF(0f, 0f);
            dx = 0;
            dy = 0;
            len = 0;
            rad = 0;
            ang = 0;
        }

        public CVector(PointF inPs, PointF inPe)
        {
            p = new PointF[2];
            p[0] = inPs;
            p[1] = inPe;
            inital();
        }
        public CVector(PointF[] inP)
        {
            p = inP;
            inital();
        }
        public CVector(float xs, float ys, float xe, float ye)
        {
            p = new PointF[2];
            p[0].X = xs;
            p[0].Y = ys;
            p[1].X = xe;
            p[1].Y = ye;

            inital();
        }
        public CVector(CVector vec)
        {
            p = new PointF[2];

            p[0] = vec.p[0];
            p[1] = vec.p[1];

            dx = vec.dx;
            dy = vec.dy;
            len = vec.len;
            rad = vec.rad;
            ang = vec.ang;
        }
        /// <summary>
        /// Exactly horizontal or vertical segments skip the square root.
        /// </summary>
        private void inital()
        {
            if (p[0].Y == p[1].Y)
            {
                dx = p[1].X - p[0].X;
                dy = 0;
                len = Math.Abs(dx);
            }
            else if (p[0].X == p[1].X)
            {
                dx = 0;
                dy = p[1].Y - p[0].Y;
                len = Math.Abs(dy);
            }
            else
            {
                dx = (double)p[1].X - (double)p[0].X;
                dy = (double)p[1].Y - (double)p[0].Y;
                len = Math.Sqrt(dx * dx + dy * dy);
            }
            if (len == 0)
            {
                // Prevents division by zero below; a zero-length segment then gets rad π/2 and ang
                // 90.
                len = 0.000001;
            }
            // Acos yields 0 to π, and negating when dy is below zero spreads rad over −π to π;
            // (0,0) to (3,−4) gives len 5, rad about −0.927, ang about −53.13.
            rad = Math.Acos(dx / len);
            if (dy < 0)
            {
                rad = -rad;
            }
            ang = rad / Math.PI * 180;      //  角度計算
            return;
        }
        public void add(PointF inP)
        {
            p[0].X += inP.X;
            p[0].Y += inP.Y;
            p[1].X += inP.X;
            p[1].Y += inP.Y;
            return;
        }
        public void sub(PointF inP)
        {
            p[0].X -= inP.X;
            p[0].Y -= inP.Y;
            p[1].X -= inP.X;
            p[1].Y -= inP.Y;
            return;
        }
        public CVector pair(float inR)    // スジの重なりを考慮
        {
            // 重複を考慮したベクトルを返す
            CVector tvec = new CVector(this);
            if (inR != 0)
            {
                if (p[0].Y == p[1].Y)
                {
                    // Horizontal segments shift by inR in Y whatever their X direction.
                    tvec.p[0].Y += inR;
                    tvec.p[1].Y += inR;
                }
                else
                {
                    // Offsets p[0] along the normal (−s, c) and rebuilds the end at the same
                    // length and direction; (0,0) to (0,10) with inR 2 becomes (−2,0) to (−2,10).
                    double th = (p[0].X <= p[1].X) ? inR : -inR;
                    double s = dy / len;
                    double c = dx / len;
                    double tx = th * -s + p[0].X;
                    double ty = th * c + p[0].Y;

                    tvec.p[0].X = (float)tx;
                    tvec.p[0].Y = (float)ty;
                    tvec.p[1].X = (float)(len * c + tx);
                    tvec.p[1].Y = (float)(len * s + ty);
                }
            }
            return (tvec);
        }

        public PointF point(float inR)   // 指定長さのポイントを求める
        {
            // 指定長さのポイントを求める
            PointF tPos = new PointF(0, 0);
            if (dy == 0)
            {
                // With dy zero, the direction comes only from which endpoint has the larger X, so
                // inR counts from p[0] towards p[1].
                float tDir = (p[0].X <= p[1].X) ? inR : -inR;
                tPos.X = p[0].X + tDir;
                tPos.Y = p[0].Y;
            }
            else
            {
                double s = dy / len;   //  短い距離の時オーバーフローの可能性
                double c = dx / len;
                tPos.X = (float)(inR * c + p[0].X);
                tPos.Y = (float)(inR * s + p[0].Y);
            }
            return (tPos);
        }
    }
}
