/*
 * Pen table whose lookup falls back to a default pen created from the given root.
 */
using System;

namespace Gpp
{
    public class GppPenList : GppAbstractFactorList<GppPen>
    {
        public GppPen DefaultPen;

        public GppPenList(GppRoot Root)
        {
            DefaultPen = new GppPen(Root);
        }

        /// <summary>
        /// IDs are 1-based: ID 1 reads _table[0]; zero, negative or too large IDs give DefaultPen.
        /// </summary>
        public GppPen Get(int ID)
        {
            if (ID >= 1 && ID <= _table.Count)
            {
                return _table[ID - 1];
            }
            else
                return DefaultPen;
        }
    }
}
