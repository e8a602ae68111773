/*
 * Abstract base for objects without children; it adds only the disposal sequence. Dispose first
 * lets the subclass release its ID-keyed resources, then removes the entry at ID - 1 from the
 * root's list and sets the ID to 0.
 */
using System;
using System.Drawing.Drawing2D;
using System.Collections.Generic;

namespace Gpp
{
    public abstract class GppSimpleObject:GppObject
    {

        #region コンストラクタ

        protected GppSimpleObject(GppRoot Root, GppObjectType Type)
            :base(Root, Type)
        {
            
        }

        protected GppSimpleObject(GppRoot Root, GppObjectType Type, string Name)
            : base(Root, Type, Name)
        {
            
        }

        protected GppSimpleObject(GppSimpleObject Object, string Name)
            : base(Object, Name)
        {
        }

        #endregion


        #region パブリックメソッド

        public override void Dispose()
        {
            // Runs before the ID is cleared, while subclasses can still use it.
            this.Dispose(_id);
            if (this._root != null)
            {
                // A 0 ID means the object was never registered or is already disposed, so nothing
                // is removed.
                if (_id != 0)
                    this._root.objects.Remove(this._id - 1);
            }

            this._id = 0;
        }

        #endregion


    }
}
